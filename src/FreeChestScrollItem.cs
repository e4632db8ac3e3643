/*
 * Shows one free chest in the chest shop list, switching between an open panel while chests are in
 * stock and a get-now panel with a countdown when the count is zero. LateUpdate polls the proposal
 * timer each frame; once it runs out it grants one chest and sets ProgressManager's
 * IsFreeChestAdded so the grant happens once per cycle. Taking the last chest calls ReloadTimer,
 * which starts a new cycle and clears that flag. VideoChestAvailabilityByAds (1 = ad chest
 * offered) decides the idle effect, the ad path and which get-now button shows. Init must run
 * before a chest is granted or clicked, because those paths use the chest animation it creates.
 */
using UnityEngine;
using System.Text;
using System;

public class FreeChestScrollItem : ChestShopScrollItem
{
    #region Constants

    /// <summary>
    /// Prefix of the open counter label, so a count of 3 reads "x3".
    /// </summary>
    private const string OPEN_PREFIX = "x";
    private const string CHEST_ANIMATION_OPEN_NAME = "opening";
    private const string CHEST_ANIMATION_APPEAR_NAME = "appear";

    #endregion

    #region Properties

    #region Editor Properties

    [SerializeField]
    private GUILayoutCell chestCell;

    [SerializeField]
    private Vector3 chestScale;
    [SerializeField]
    private Vector3 chestPosition;

    [SerializeField]
    private float chestAnimationMovingDelay = 0.35f;

    [SerializeField]
    private ChestInfo currentChest;
    [Header("Chest Background Settings")]
    [SerializeField]
    private GameObject chestIdleEffect;

    [Header("Chest Item Open Processing")]
    [SerializeField]
    private GUILayouter openLayouter;

    [SerializeField]
    private tk2dTextMesh openTextMesh;
    [SerializeField]
    private tk2dTextMesh openChestTextMesh;

    [Header("Chest Item Get Now Processing")]
    [SerializeField]
    private GUILayouter getNowLayouter;

    [SerializeField]
    private tk2dUIItem getNowLockedButton;

    [SerializeField]
    private tk2dUIItem getNowButton;

    [SerializeField]
    private tk2dTextMesh getNowTextMesh;

    [SerializeField]
    private TweenScale openButtonTweenScale;

    [SerializeField]
    private TweenScale getNowButtonTweenScale;



    [SerializeField]
    private double countDownTime = 0.01;

    #endregion

    #endregion

    /// <summary>
    /// Looks up ProgressManager.Instance on first use and reuses it; while the lookup returns null
    /// it is retried on each access.
    /// </summary>
    private ProgressManager CachedProgressManager
    {
        get
        {
            if (cachedProgressManager == null)
            {
                cachedProgressManager = ProgressManager.Instance;
            }

            return cachedProgressManager;
        }
    }


    private ChestAnimation chestAnimation;
    private ProposalManager cachedProposalManager;
    private ProgressManager cachedProgressManager;

    private GameObject activeChestIdleEffect;

    private ProposalManager CachedProposalManager
    {
        get
        {
            if (cachedProposalManager == null)
            {
                cachedProposalManager = ProposalManager.Instance;
            }

            return cachedProposalManager;
        }
    }

    /// <summary>
    /// Overridden with an empty body, so the base class Start logic does not run for this item;
    /// setup is done in Init.
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    /// Subscriptions here are undone in OnDisable, so a hidden item ignores clicks and the static
    /// OnChestEnd event.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        getNowButton.OnClick += GetNowButton_OnClick;
        ChestAnimation.OnChestEnd += ChestAnimation_OnChestEnd;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        getNowButton.OnClick -= GetNowButton_OnClick;
        ChestAnimation.OnChestEnd -= ChestAnimation_OnChestEnd;
    }

    /// <summary>
    /// Runs every frame. When the remaining time is zero or less and no chest has been granted this
    /// cycle, it adds one chest, refreshes the labels, shows the open panel and offers the ad chest
    /// again. Without the IsFreeChestAdded check a chest would be added on every frame until
    /// ReloadTimer runs. The countdown label is rewritten every frame either way.
    /// </summary>
    private void LateUpdate()
    {
        if (CachedProposalManager.TimerChestTimeNeed <= TimeSpan.Zero && !CachedProgressManager.IsFreeChestAdded)
        {
            currentChest.AddChests(1);
            CachedProgressManager.IsFreeChestAdded = true;

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(OPEN_PREFIX);
            stringBuilder.Append(currentChest.CountAvailable.ToString());

            openTextMesh.text = stringBuilder.ToString();
            SetOpenChestText(currentChest.CountAvailable);
            SetItemState(ChestScrollItemType.AvailableToOpen);

            // Makes the ad offer usable again; GetNowButton_OnClick only acts while this is 1.
            CachedProgressManager.VideoChestAvailabilityByAds = 1;
            SwitchChestBackgroundEffect();
        }

        getNowTextMesh.text = CachedProposalManager.GetProposalTimeString(CachedProposalManager.TimerChestTimeNeed);
    }

    /// <summary>
    /// Adds the root layouter to the parent cell if one is given, places the item, fills the
    /// labels, spawns the chest animation under chestCell and picks the panel from the count. The
    /// spawn offset is chestPosition times RetinaMultiplier times GuiScale: an offset of (0,10,0)
    /// with multipliers 2 and 1.5 lands 30 units above the cell. With no chests, the locked get-now
    /// button shows when the ad chest was used (flag 0) or a subscription is active.
    /// </summary>
    public override void Init(Vector3 position, GUILayoutCell parentCell = null)
    {
        if (parentCell != null)
        {
            parentCell.LayoutHandlerObjects.Add(rootLayouter.gameObject);
        }

        transform.localPosition = position;
        headerTextMesh.text = currentChest.Name;

        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(OPEN_PREFIX);
        stringBuilder.Append(currentChest.CountAvailable.ToString());

        openTextMesh.text = stringBuilder.ToString();
        SetOpenChestText(currentChest.CountAvailable);

        chestAnimation = Instantiate(currentChest.ChestAnimation, chestCell.transform.position + chestPosition * GameManager.RetinaMultiplier * GUIManager.GuiScale, Quaternion.identity, chestCell.transform) as ChestAnimation;
        chestAnimation.gameObject.transform.localScale = chestScale;
        // Silver is the type ChestAnimation_OnChestEnd checks before offering the notifications
        // popup.
        chestAnimation.ChestType = ChestsType.Silver;
        SwitchChestBackgroundEffect();

        if (currentChest.CountAvailable > 0)
        {
            SetItemState(ChestScrollItemType.AvailableToOpen);
        }
        else
        {
            SetItemState(ChestScrollItemType.GetNow);
            SetGetNowByttonState(CachedProgressManager.VideoChestAvailabilityByAds == 0
                || SubscriptionManager.Instance.IsSubscriptionActive);
        }
    }
    /// <summary>
    /// Keeps at most one idle effect: it is created at the chest animation's position and scale
    /// when a chest can be opened now or through an ad, and destroyed otherwise. After Destroy,
    /// Unity's overloaded null check treats the field as null, so a later call can create a new
    /// effect.
    /// </summary>
    private void SwitchChestBackgroundEffect()
    {
        if (currentChest.CountAvailable > 0 || CachedProgressManager.VideoChestAvailabilityByAds == 1)
        {
            if (activeChestIdleEffect == null)
            {
                activeChestIdleEffect = Instantiate(chestIdleEffect, chestCell.transform) as GameObject;
                activeChestIdleEffect.transform.position = chestAnimation.transform.position;
                activeChestIdleEffect.transform.localScale = chestAnimation.transform.localScale;
            }
        }
        else
        {
            Destroy(activeChestIdleEffect);
        }
    }
    /// <summary>
    /// Uses the singular key only for exactly one chest; zero and larger counts both get the plural
    /// text.
    /// </summary>
    private void SetOpenChestText(int countOfAvailableChests)
    {
        openChestTextMesh.text = countOfAvailableChests == 1 ? LocalisationManager.Instance.GetTextByKey("ui.screen.chestshop.item.chest.one")
                                                             : LocalisationManager.Instance.GetTextByKey("ui.screen.chestshop.item.chests.many");
    }
    /// <summary>
    /// Starts a new free-chest cycle: stores the offset-adjusted current time in
    /// LastTimerChestDate, bumps the cycle number and clears IsFreeChestAdded so LateUpdate can
    /// grant the next chest when the timer runs out again.
    /// </summary>
    private void ReloadTimer()
    {
        ProgressManager.Instance.LastTimerChestDate = CachedProposalManager.DateTimeNowWithOffSet;
        ProgressManager.Instance.LastTimerChestNumber++;
        CachedProgressManager.IsFreeChestAdded = false;
    }
    /// <summary>
    /// Shows exactly one of the two panels. Entering AvailableToOpen also replays the chest appear
    /// animation and restarts the open button tween.
    /// </summary>
    private void SetItemState(ChestScrollItemType state)
    {
        openLayouter.gameObject.SetActive(state == ChestScrollItemType.AvailableToOpen);
        getNowLayouter.gameObject.SetActive(state == ChestScrollItemType.GetNow);
        if (state == ChestScrollItemType.AvailableToOpen)
        {
            chestAnimation.PlayChestAppearAnimation();
            // Setting and applying the begin state at once before setting the end state makes the
            // button scale in from its begin size.
            openButtonTweenScale.SetBeginState();
            openButtonTweenScale.SetBeginStateImmediately();
            openButtonTweenScale.SetEndState();
        }
    }

    /// <summary>
    /// True shows the locked button and hides the active one. False does the reverse and also plays
    /// the appear animation and the button tween.
    /// </summary>
    private void SetGetNowByttonState(bool state)
    {
        getNowLockedButton.gameObject.SetActive(state);
        getNowButton.gameObject.SetActive(!state);
        if (!state)
        {
            chestAnimation.PlayChestAppearAnimation();
            getNowButtonTweenScale.SetBeginState();
            getNowButtonTweenScale.SetBeginStateImmediately();
            getNowButtonTweenScale.SetEndState();
        }
    }

    /// <summary>
    /// Refreshes the counter after a chest was taken and shows the get-now panel once none remain.
    /// The timer restarts only if it had already run out, or if this opening came from an ad while
    /// the ad flag was still 1. Opening the last chest by click with two hours left keeps the
    /// running countdown.
    /// </summary>
    private void OpenChest(bool isByAds = false)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(OPEN_PREFIX);
        stringBuilder.Append(currentChest.CountAvailable.ToString());

        openTextMesh.text = stringBuilder.ToString();
        if (currentChest.CountAvailable == 0)
        {
            SetItemState(ChestScrollItemType.GetNow); 
            if (CachedProposalManager.TimerChestTimeNeed <= TimeSpan.Zero || (CachedProgressManager.VideoChestAvailabilityByAds == 1 && isByAds))
            {
                ReloadTimer();
            }
        }
    }

    /// <summary>
    /// Plays the opening, removes one chest, then updates text, panel, timer, idle effect and
    /// get-now buttons. OpenChest must follow AddChests(-1) because it tests the new count for
    /// zero.
    /// </summary>
    protected override void GetButton_OnClick()
    {
        chestAnimation.PlayChestAnimation();
        currentChest.AddChests(-1);
        SetOpenChestText(currentChest.CountAvailable);
        OpenChest(false);
        SwitchChestBackgroundEffect();
        SetGetNowByttonState(CachedProgressManager.VideoChestAvailabilityByAds == 0
            || SubscriptionManager.Instance.IsSubscriptionActive);
    }

    /// <summary>
    /// Acts only while the ad chest is offered, and opens a chest only if the video callback
    /// reports success. OpenChest runs before the flag is set to 0 because its timer reload needs
    /// the flag at 1. Clearing the flag afterwards stops a second ad chest in the same cycle.
    /// </summary>
    private void GetNowButton_OnClick()
    {
        if (CachedProgressManager.VideoChestAvailabilityByAds == 1)
        {
            AdvertisingManager.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.FREE_CHEST;
            AdvertisingManager.Instance.ShowVideo((bool noProblems) =>
            {
                if (noProblems)
                {
                    chestAnimation.PlayChestAnimation();
                    OpenChest(true);
                    CachedProgressManager.VideoChestAvailabilityByAds = 0;
                    SwitchChestBackgroundEffect();
                    SetGetNowByttonState(CachedProgressManager.VideoChestAvailabilityByAds == 0 || SubscriptionManager.Instance.IsSubscriptionActive);
                }
            });
        }
    }

    /// <summary>
    /// The event is static, so this runs for every chest animation that ends. Only for silver
    /// chests, while notifications are not purchased, does it show the notifications popup half a
    /// second later through Scheduler.
    /// </summary>
    private void ChestAnimation_OnChestEnd(ChestsType chestsType)
    {
        if (chestsType == ChestsType.Silver && !ProgressManager.Instance.IsNotificationsPurchased)
        {
            Scheduler.Instance.CallMethodWithDelay(this, () => { GUIManager.ShowPopup(PopupType.Notifications); }, 0.5f);
        }
    }
}
