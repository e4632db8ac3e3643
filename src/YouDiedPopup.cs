/*
 * Shows a death popup with a countdown, an ad button and one or more coin-price buttons. Update
 * advances the timer every frame, and each timer change writes the remaining count into the label.
 * At zero it stops the timer and runs the same close path as the close button. The caller
 * configures button states, the price and three callbacks; the ad and coin buttons only invoke
 * their callbacks, while closing invokes the close callback before the base popup closes.
 */
using System;
using UnityEngine;

public class YouDiedPopup : GUIPopup
{
    private GUITimer timer = new GUITimer();

    [SerializeField]
    private tk2dTextMesh timerLabel;

    [SerializeField]
    private GameObject oneButtonObject;

    [SerializeField]
    private GameObject twoButtonObject;

    [SerializeField]
    private tk2dUIItem[] coinsButtons;

    [SerializeField]
    private tk2dUIItem adButton;

    [SerializeField]
    private tk2dSprite adButtonSprite;

    [SerializeField]
    private tk2dSprite[] coinsButtonSprites;

    [SerializeField]
    private tk2dTextMesh adLabel;

    [SerializeField]
    private tk2dTextMesh[] coinsLabels;

    [SerializeField]
    private tk2dSprite[] coinsSprites;

    [SerializeField]
    private tk2dSprite adSprite;

    [SerializeField]
    private Color disabledColor;

    [SerializeField]
    private Color coinsColor;

    [SerializeField]
    private Color adColor;

    private const string DISABLED_BUTTON = "btn_skip";
    private const string ENABLED_COINS_BUTTON = "btn_green";
    private const string ENABLED_AD_BUTON = "btn_yellow";
    private const string ENABLED_COINS_SPRITE = "coin_stroke";
    private const string DISABLED_COINS_SPRITE = "coin_gray";
    private const string ENABLED_GEMS_SPRITE = "gem_icon";
    private const string DISABLED_GEMS_SPRITE = "gem_icon";

    private Action adCallback;

    private Action coinsCallback;

    private Action closeCallback;

    /// <summary>
    /// Assign a new timer before the popup is enabled, since OnEnable attaches the label handler to
    /// whichever timer is held at that moment.
    /// </summary>
    public GUITimer Timer
    {
        get
        {
            return timer;
        }
        set
        {
            timer = value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        timer.OnTimerChanged += Timer_OnTimerChanged;
        foreach (var button in coinsButtons)
        {
            button.OnClick += CoinsButton_OnClick;
        }
        adButton.OnClick += AdButton_OnClick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        timer.OnTimerChanged -= Timer_OnTimerChanged;
        foreach (var button in coinsButtons)
        {
            button.OnClick -= CoinsButton_OnClick;
        }
        adButton.OnClick -= AdButton_OnClick;
    }

    private void Update()
    {
        // The countdown advances only while this component runs, using frame time.
        timer.UpdateTimer(Time.deltaTime);
    }

    public void SetCoinsCount(int count)
    {
        // The same price goes to every coin label, covering both the one-button and two-button
        // layouts.
        foreach (var label in coinsLabels)
        {
            label.text = count.ToString();
        }
    }

    public void SetButtonsEnabled(bool isAd, bool isCoinsEnough, bool changeCoinsOnGems, bool isOneButton)
    {
        // Exactly one of the two layouts is active, chosen by isOneButton.
        oneButtonObject.SetActive(isOneButton);
        twoButtonObject.SetActive(!isOneButton);

        // Disabling the tk2dUIItem components blocks clicks; sprites and colors are switched to
        // match each state.
        adButton.enabled = isAd;
        adButtonSprite.SetSprite(isAd ? ENABLED_AD_BUTON : DISABLED_BUTTON);
        adLabel.color = isAd ? adColor : disabledColor;
        adSprite.color = isAd ? adColor : disabledColor;

        foreach (var button in coinsButtons)
        {
            button.enabled = isCoinsEnough;
        }

        foreach (var buttonSprite in coinsButtonSprites)
        {
            buttonSprite.SetSprite(isCoinsEnough ? ENABLED_COINS_BUTTON : DISABLED_BUTTON);
        }

        foreach (var spriteLabel in coinsLabels)
        {
            spriteLabel.color = isCoinsEnough ? coinsColor : disabledColor;
        }

        foreach (var sprite in coinsSprites)
        {
            // In gem mode each currency sprite shows the gem icon whether or not the player can
            // afford it; otherwise it shows the colored or gray coin.
            if (changeCoinsOnGems)
				sprite.SetSprite(isCoinsEnough ? ENABLED_GEMS_SPRITE : ENABLED_GEMS_SPRITE);
			else
				sprite.SetSprite(isCoinsEnough ? ENABLED_COINS_SPRITE : DISABLED_COINS_SPRITE);
        }
    }

    public void SetAdCallback(Action callback)
    {
        adCallback = callback;
    }

    public void SetCoinsCallback(Action callback)
    {
        coinsCallback = callback;
    }

    public void SetCloseCallback(Action callback)
    {
        closeCallback = callback;
    }

    private void Timer_OnTimerChanged(int obj)
    {
        timerLabel.text = obj.ToString();
        // The timer is switched off before closing so it does not tick again while the popup
        // closes.
        if (obj == 0)
        {
            timer.IsTimerActive = false;
            CloseButton_OnClick();
        }
    }
    
    protected override void CloseButton_OnClick()
    {
        // The close callback runs before the base close, for both a button tap and a timeout.
        if (closeCallback != null)
        {
            closeCallback();
        }

        base.CloseButton_OnClick();
    }

    private void AdButton_OnClick()
    {
        // The ad and coin buttons do not close the popup; any follow-up is left to the callback.
        if (adCallback != null)
        {
            adCallback();
        }
    }

    private void CoinsButton_OnClick()
    {
        if (coinsCallback != null)
        {
            coinsCallback();
        }
    }
}
