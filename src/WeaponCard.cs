/*
 * Displays one weapon card. Init adds the card's layouter to the parent cell, scales the design
 * sizes and positions by GameManager.RetinaMultiplier, parents the card to the cell and passes the
 * weapon info to InitializeCard. ChooseCard toggles the selected look (highlight, shine, z
 * offset), resets sprite sizes to their regular dimensions and manages an idle effect according to
 * weapon priority. When selecting, it also raises the static OnCardClick. Button handlers are
 * attached in OnEnable and detached in OnDisable, and pressing the card stops and rewinds the
 * upgrade scale tween.
 */
using System;
using UnityEngine;

public class WeaponCard : MonoBehaviour
{
    /// <summary>
    /// Static, so one handler hears selections from every card. It is raised only when a card is
    /// chosen, never when one is deselected.
    /// </summary>
    public static Action<WeaponCard> OnCardClick;

    private const string LEVEL_PREFIX = "LVL ";
    private const string SLASH = "/";

    private const string BLUE_ARROW_SPRITE_NAME = "arrow_blue";
    private const string GREEN_ARROW_SPRITE_NAME = "arrow_green";

    private const string CARD_PRIORITY_RARE_SPRITE_NAME = "pad_card_rare";
    private const string CARD_PRIORITY_EPIC_SPRITE_NAME = "pad_card_rare_2";

    [SerializeField]
    private GUILayouter internalLayouter;

    [SerializeField]
    private tk2dUIItem cardButton;
    [SerializeField]
    private tk2dUIItem upgradeButton;

    [SerializeField]
    private GameObject upgradeRoot;
    [SerializeField]
    private GameObject weaponNameRoot;

    [SerializeField]
    private GUILayouter progressBarLayouter;
    [SerializeField]
    private GUILayouter maxLevelLayouter;

    [SerializeField]
    private tk2dSlicedSprite backSprite;
    [SerializeField]
    private tk2dSlicedSprite chosenSprite;
    [SerializeField]
    private tk2dSlicedSprite shineSprite;
    [SerializeField]
    private tk2dSprite rareSprite;

    /// <summary>
    /// Design sizes that Init scales in place, so a second Init call multiplies them again.
    /// </summary>
    [SerializeField]
    private Vector2 backSpriteRegularDimensions;
    [SerializeField]
    private Vector2 backSpriteUpgradeDimensions;

    [SerializeField]
    private Vector2 chosenSpriteRegularDimensions;
    [SerializeField]
    private Vector2 chosenSpriteUpgradeDimensions;

    [SerializeField]
    private Vector2 shineSpriteRegularDimensions;
    [SerializeField]
    private Vector2 shineSpriteUpgradeDimensions;

    [SerializeField]
    private tk2dTextMesh weaponNameLabel;
    [SerializeField]
    private tk2dTextMesh weaponLevelLabel;
    [SerializeField]
    private tk2dTextMesh weaponLevelShadowLabel;

    [SerializeField]
    private tk2dSprite weaponIcon;

    [SerializeField]
    private tk2dSlicedSprite progressBarSprite;
    [SerializeField]
    private tk2dSlicedSprite progressBarFullSprite;
    [SerializeField]
    private tk2dSlicedSprite progressBarBackSprite;
    [SerializeField]
    private tk2dSprite arrowSprite;
    [SerializeField]
    private tk2dTextMesh cardsLabel;
    [SerializeField]
    private tk2dTextMesh cardsShadowLabel;
    [SerializeField]
    private tk2dTextMesh upgradeCoinsValueLabel;

    [SerializeField]
    private TweenScale upgradeCardTweenScale;

    [SerializeField]
    private GameObject levelRoot;
    [SerializeField]
    private tk2dSprite lockSprite;
    [SerializeField]
    private Shader defaultShader;
    [SerializeField]
    private Shader lockShader;
    [SerializeField]
    private Color lockColor;

    [SerializeField]
    private TweenScale successfulUpgradeTween;

    [SerializeField]
    private Transform fxTransform;

    private bool isChoose;

    private GUIWeapon cachedWeaponInfo;
    public GUIWeapon CachedWeaponInfo { get { return cachedWeaponInfo; } }

    private int cardsCount;
    private int level;
    private int maxCardsCount;

    private ContentManager cachedContentManager;
    private ContentManager CachedContentManager
    {
        get
        {
            if (cachedContentManager == null)
            {
                cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
            }

            return cachedContentManager;
        }
    }

    /// <summary>
    /// Holds the idle effect spawned by ChooseCard, if any; a new one is only created while this is
    /// null.
    /// </summary>
    private GameObject fxIdle;

    private void OnEnable()
    {
        // Attached on each enable and detached on disable, so a disabled card ignores clicks and
        // presses.
        cardButton.OnClick += CardButton_OnClick;
        upgradeButton.OnClick += UpgradeButton_OnClick;

        cardButton.OnDown += CardButton_OnDown;
    }

    private void OnDisable()
    {
        cardButton.OnClick -= CardButton_OnClick;
        upgradeButton.OnClick -= UpgradeButton_OnClick;

        cardButton.OnDown -= CardButton_OnDown;
    }

    public void Init(GUIWeapon weaponInfo, GUILayoutCell parentCell)
    {
        // Adds the internal layouter's object to the parent cell's LayoutHandlerObjects list.
        parentCell.LayoutHandlerObjects.Add(internalLayouter.gameObject);

        //! Need to scale anchors to a size of dimensions
        //! Cause they were designed as @2 version
        backSpriteRegularDimensions *= GameManager.RetinaMultiplier;
        backSpriteUpgradeDimensions *= GameManager.RetinaMultiplier;

        chosenSpriteRegularDimensions *= GameManager.RetinaMultiplier;
        chosenSpriteUpgradeDimensions *= GameManager.RetinaMultiplier;

        shineSpriteRegularDimensions *= GameManager.RetinaMultiplier;
        shineSpriteUpgradeDimensions *= GameManager.RetinaMultiplier;

        //! Ok here we don't need to scale CachedTransform cause we're setting dimensions
        //! to double of initial value, so the border will double scale too
        backSprite.CachedTransform.localPosition *= GameManager.RetinaMultiplier;
        chosenSprite.CachedTransform.localPosition *= GameManager.RetinaMultiplier;
        shineSprite.CachedTransform.localPosition *= GameManager.RetinaMultiplier;

        //! Scale progressBar size
        progressBarSprite.dimensions *= GameManager.RetinaMultiplier;
        progressBarFullSprite.dimensions *= GameManager.RetinaMultiplier;
        progressBarBackSprite.dimensions *= GameManager.RetinaMultiplier;

        // Places the card at the cell's origin; ChooseCard later shifts it along z.
        transform.parent = parentCell.transform;
        transform.localPosition = Vector3.zero;

        cachedWeaponInfo = weaponInfo;
        InitializeCard(cachedWeaponInfo);
    }

    public void ChooseCard(bool isNeedToChoose)
    {
        isChoose = isNeedToChoose;

        chosenSprite.gameObject.SetActive(isNeedToChoose);
        // A selected card moves to z = -5 relative to its cell; a deselected card returns to the
        // cell origin.
        this.transform.localPosition = isNeedToChoose == true ? Vector3.forward * -5 : Vector3.zero;

        //! Reset cards dimensions
        backSprite.dimensions = backSpriteRegularDimensions;
        chosenSprite.dimensions = chosenSpriteRegularDimensions;
        shineSprite.dimensions = shineSpriteRegularDimensions;

        shineSprite.gameObject.SetActive(isNeedToChoose);

        if (isNeedToChoose == true)
        {
            // Rare cards get one ArsenalIdle effect while selected. The null check stops a
            // repeated selection from spawning a second effect.
            if (CachedWeaponInfo.Priority == WeaponPriority.Rare && fxIdle == null)
            {
                fxIdle = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ArsenalIdle, fxTransform, false);
            }
        }
        else
        {
            // On deselect, an existing effect is destroyed only for Rare weapons; for other
            // priorities it is kept, scaled to 0.9 and moved 15 units up. If there is no effect,
            // an Epic weapon starts an ArsenalRareIdle effect.
            if (fxIdle != null)
            {
                if (CachedWeaponInfo.Priority == WeaponPriority.Rare)
                {
                    UnityEngine.Object.Destroy(fxIdle);
                }

                fxIdle.transform.localScale = 0.9f * Vector3.one;
                fxIdle.transform.localPosition = 15 * Vector3.up;
            }
            else if (CachedWeaponInfo.Priority == WeaponPriority.Epic)
            {
                fxIdle = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ArsenalRareIdle, fxTransform, false);
            }
        }

        // Raised after the visuals change, so handlers see the card already in its selected state.
        if (isNeedToChoose && OnCardClick != null)
        {
            OnCardClick(this);
        }
    }

    /// <summary>
    /// Runs the card setup again with the info that Init stored.
    /// </summary>
    public void UpdateCardInfo()
    {
        InitializeCard(cachedWeaponInfo);
    }

    private void InitializeCard(GUIWeapon weaponInfo)
    {
        
    }

    private void CardButton_OnClick()
    {
        
    }

    private void UpgradeButton_OnClick()
    {
        
    }

    /// <summary>
    /// Pressing the card disables the upgrade card scale tween and rewinds it.
    /// </summary>
    private void CardButton_OnDown()
    {
        upgradeCardTweenScale.enabled = false;
        upgradeCardTweenScale.ResetTween();
    }
}
