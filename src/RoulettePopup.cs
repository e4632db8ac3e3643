/*
 * Shows chest rewards in one of two modes: a Spine roulette spin for a single reward, or a
 * horizontal scroll of reward cells when several chests are opened at once. Show picks the mode
 * from the size of RouletteManager.CurrentForGetRewards. In single mode, events on the spin
 * animation's timeline drive slot preparation, feedback and the claim buttons. Claiming either
 * goes through RouletteManager.GetReward for coins and gems, or hands the reward to the
 * open-weapon popup for weapon and tank rewards; the matching ChestInfo count is lowered as
 * rewards are taken. Coin and gem bars follow ProgressManager updates while the popup is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class RoulettePopup : GUIPopup
{
    /// <summary>
    /// These names must match event names in the skeleton data. The cached EventData properties
    /// look them up by these strings, and a name absent from the data leaves its property null.
    /// </summary>
    private const string SPIN_EVENT_END = "Spin_End";
    private const string SPIN_EVENT_SLOT_CHANGE = "Item_Switch";
    private const string SPIN_EVENT_FADE_START = "Fade_Start";
    private const string SPIN_EVENT_EFFECTS_START = "Effects_Start";
    private const string SPIN_EVENT_SWITCH_SOUND = "Switch_Sound";
    /// <summary>
    /// Looked up by CachedSpinAnimation and played on track 0 when the show transition finishes.
    /// </summary>
    private const string SPIN_ANIMATION_NAME = "spin";
    /// <summary>
    /// Local upward offset of each slot from its bone, applied in bone space by CreateSlots.
    /// </summary>
    private const float SLOT_Y_OFFSET = 15f;
    private const float SCROLL_VIEW_CELLS_INTERVAL = 15f;
    /// <summary>
    /// Bounds for how many chests one skip-multiple press opens, using CountAvailable - 1: with 4
    /// available it opens 3, with 20 available it is capped at 9.
    /// </summary>
    private const int MIN_CHESTS_ONE_TIME_OPENING = 1;
    private const int MAX_CHESTS_ONE_TIME_OPENING = 9;

    /// <summary>
    /// CoroutineOpenReward waits timeCloseDelay + getRewardCreateCoinsEffectDelay in real time
    /// before closing; with these defaults that is 1 + 0.5 = 1.5 seconds.
    /// </summary>
    [SerializeField] private float getRewardCreateCoinsEffectDelay = 0.5f;
    [SerializeField] private float getRewardWeaponIdleDelay = 1.5f;
    [SerializeField] private float timeCloseDelay = 1f;
    [SerializeField] private float getMultipleRewardPeriod = 0.3f;

    [SerializeField]
    private GameObject backObject;

    [SerializeField]
    private SkeletonAnimation rouletteAnimation;

    [SerializeField]
    private GUIControl hideControl;

    [SerializeField]
    private GUIRouletteSlot slotPrefab;

    [SerializeField]
    private GUILayouter claimLayouter;
    [SerializeField]
    private tk2dUIItem claimSingleButton;

    [SerializeField]
    private GUILayouter multipleClaimLayouter;
    [SerializeField]
    private tk2dUIItem claimMultipleButton;
    [SerializeField]
    private tk2dUIItem skipMultipleButton;
    [SerializeField]
    private tk2dTextMesh skipMultipleLabel;

    [Header("Coins:")]
    [SerializeField]
    private tk2dTextMesh currentCoinsLabel;
    [SerializeField]
    private GUILayoutCell coinsCell;
    [SerializeField]
    private GUILayouter coinsLayouter;
    [SerializeField]
    private GUILayoutCell rootCoinsCell;
    [SerializeField]
    private Transform coinsTransforms;

    [Header("Gems:")]
    [SerializeField]
    private tk2dTextMesh currentGemsLabel;
    [SerializeField]
    private GUILayoutCell gemsCell;
    [SerializeField]
    private GUILayouter gemsLayouter;
    [SerializeField]
    private GUILayoutCell rootGemsCell;
    [SerializeField]
    private Transform gemsTransforms;

    [Header("Scroll")]
    [SerializeField]
    private tk2dUIScrollView rewardScrollView;
    [SerializeField]
    private GUIRouletteScrollCell scrollCellPrefab;
    [SerializeField]
    private GUILayoutCell parentCell;
    [SerializeField]
    private GameObject scrollGameObject;
    [SerializeField]
    private tk2dUIItem scrollClaimButton;

    /// <summary>
    /// Filled lazily by the properties below. RouletteAnimation_Event compares incoming event data
    /// against them by reference.
    /// </summary>
    private EventData cachedEvenetSpinEnd = null;
    private EventData cachedEventSlotChange = null;
    private EventData cachedEventFadeStart = null;
    private EventData cachedEventEffectsStart = null;
    private EventData cachedEventSwitchSound = null;
    private Spine.Animation cachedSpinAnimation = null;

    /// <summary>
    /// Built once in Awake from the skeleton's bones. Index 16 is the slot flagged IsWinnerSlot;
    /// its position and reward drive the win effect and the weapon card start point.
    /// </summary>
    private List<GUIRouletteSlot> cachedSlots = new List<GUIRouletteSlot>();

    /// <summary>
    /// Scroll cells for multi-chest mode. InitializeScroll reuses entries by index, and
    /// DeinitializeScroll destroys them and empties the list.
    /// </summary>
    private List<GUIRouletteScrollCell> cachedScrollCells = new List<GUIRouletteScrollCell>();

    private RouletteManager cachedRouletteManager = null;

    private RouletteReward currentReward = null;

    private int currentRewardNumber = 0;

    /// <summary>
    /// Static event raised when the multi-chest claim sequence reaches its end, and after a
    /// currency claim's close animation.
    /// </summary>
    public static event Action OnMultipleChestsOpened;

    /// <summary>
    /// Resolves the RouletteManager singleton on first access and keeps the reference for later
    /// calls.
    /// </summary>
    private RouletteManager CachedRouletteManager
    {
        get
        {
            if (cachedRouletteManager == null)
            {
                cachedRouletteManager = SingletonMonoBehaviour<RouletteManager>.Instance;
            }
            return cachedRouletteManager;
        }
    }

    /// <summary>
    /// Finds the spin animation by name on first use so the lookup runs only once; the result stays
    /// null if the skeleton data has no such animation.
    /// </summary>
    private Spine.Animation CachedSpinAnimation
    {
        get
        {
            if (cachedSpinAnimation == null)
            {
                cachedSpinAnimation = rouletteAnimation.Skeleton.Data.FindAnimation(SPIN_ANIMATION_NAME);
            }
            return cachedSpinAnimation;
        }
    }

    /// <summary>
    /// Each event property loads only when skeletonDataAsset is assigned. While the asset is
    /// missing it returns null, and the lookup is retried on the next access.
    /// </summary>
    private EventData CachedEvenetSpinEnd
    {
        get
        {
            if (cachedEvenetSpinEnd == null && rouletteAnimation.skeletonDataAsset)
            {
                cachedEvenetSpinEnd = rouletteAnimation.skeletonDataAsset.GetSkeletonData(true).FindEvent(SPIN_EVENT_END);
            }
            return cachedEvenetSpinEnd;
        }
    }

    private EventData CachedEventSlotChange
    {
        get
        {
            if (cachedEventSlotChange == null && rouletteAnimation.skeletonDataAsset)
            {
                cachedEventSlotChange = rouletteAnimation.skeletonDataAsset.GetSkeletonData(true).FindEvent(SPIN_EVENT_SLOT_CHANGE);
            }
            return cachedEventSlotChange;
        }
    }

    private EventData CachedEventFadeStart
    {
        get
        {
            if (cachedEventFadeStart == null && rouletteAnimation.skeletonDataAsset)
            {
                cachedEventFadeStart = rouletteAnimation.skeletonDataAsset.GetSkeletonData(true).FindEvent(SPIN_EVENT_FADE_START);
            }
            return cachedEventFadeStart;
        }
    }

    private EventData CachedEventEffectsStart
    {
        get
        {
            if (cachedEventEffectsStart == null && rouletteAnimation.skeletonDataAsset)
            {
                cachedEventEffectsStart = rouletteAnimation.skeletonDataAsset.GetSkeletonData(true).FindEvent(SPIN_EVENT_EFFECTS_START);
            }
            return cachedEventEffectsStart;
        }
    }

    private EventData CachedEventSwitchSound
    {
        get
        {
            if (cachedEventSwitchSound == null && rouletteAnimation.skeletonDataAsset)
            {
                cachedEventSwitchSound = rouletteAnimation.skeletonDataAsset.GetSkeletonData(true).FindEvent(SPIN_EVENT_SWITCH_SOUND);
            }
            return cachedEventSwitchSound;
        }
    }

    /// <summary>
    /// Returns 2 on retina and 1 otherwise; InitializeScroll uses it to scale the 15-unit gap
    /// between cells.
    /// </summary>
    private float Multiplier
    {
        get
        {
            return (tk2dSystem.IsRetina) ? 2f : 1f;
        }
    }

    /// <summary>
    /// Slots are created once per instance, so enabling and showing the popup later only refreshes
    /// their contents.
    /// </summary>
    private void Awake()
    {
        cachedSlots = CreateSlots();
    }

    /// <summary>
    /// Each subscription made here is undone in OnDisable, so repeated enable/disable cycles do not
    /// stack handlers. Both claim layouts start hidden, and EndAction reveals the multiple-claim
    /// layout only after the spin ends.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        InitializeCoinsBar();
        InitializeGemsBar();

        rouletteAnimation.State.Event += RouletteAnimation_Event;
        ProgressManager.CoinsUpdate += OnCoinsUpdate;
        ProgressManager.GemsUpdate += ProgressManager_GemsUpdate;

        claimLayouter.gameObject.SetActive(false);
        multipleClaimLayouter.gameObject.SetActive(false);

        claimSingleButton.OnClick += ClaimSingleButton_OnClick;
        claimMultipleButton.OnClick += ClaimMultipleButton_OnClick;
        skipMultipleButton.OnClick += SkipMultipleButton_OnClick;
        scrollClaimButton.OnClick += ScrollClaimButton_OnClick;
    }

    /// <summary>
    /// Mirrors OnEnable, so no handler outlives the popup's enabled period.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        rouletteAnimation.State.Event -= RouletteAnimation_Event;

        ProgressManager.CoinsUpdate -= OnCoinsUpdate;
        ProgressManager.GemsUpdate -= ProgressManager_GemsUpdate;

        claimSingleButton.OnClick -= ClaimSingleButton_OnClick;
        claimMultipleButton.OnClick -= ClaimMultipleButton_OnClick;
        skipMultipleButton.OnClick -= SkipMultipleButton_OnClick;
        scrollClaimButton.OnClick -= ScrollClaimButton_OnClick;
    }

    public override void Show(Action<GUIControl> onFinished, bool immediately = false, float delay = 0f, bool callInvokes = true)
    {
        // InitializeScroll changes contentLength step by step, so it must start from zero on each
        // show.
        rewardScrollView.contentLength = 0;

        Action<GUIControl> action = null;

        // open multiple chests
        if (SingletonMonoBehaviour<RouletteManager>.Instance.CurrentForGetRewards.Count > 1)
        {
            // Multi-chest mode: the roulette is hidden and rewards go to the scroll instead.
            rouletteAnimation.gameObject.SetActive(false);

            action = delegate (GUIControl control)
            {
                if (onFinished != null)
                {
                    onFinished(control);
                }
            };
            // open again from scrollview if popup was bugged
            if (CachedRouletteManager.CurrentRewardIndex >= 1)
            {
                // A CurrentRewardIndex of at least 1 means earlier rewards in the list were
                // already claimed, so claiming resumes at the current index without showing the
                // scroll again.
                ClaimMultipleRewards();
            }
            else
            {
                scrollGameObject.SetActive(true);
                InitializeScroll(SingletonMonoBehaviour<RouletteManager>.Instance.CurrentForGetRewards);
            }
        }
        else
        {
            // Single-reward mode: the roulette is visible and the scroll is hidden.
            rouletteAnimation.gameObject.SetActive(true);

            hideControl.HideImmediately();
            // The spin is set, the pose is reset and the tracks are cleared, leaving the skeleton
            // in its setup pose with nothing playing during the show transition; the spin starts
            // again in the completion callback below.
            rouletteAnimation.State.SetAnimation(0, CachedSpinAnimation, false);
            rouletteAnimation.Skeleton.SetToSetupPose();
            rouletteAnimation.State.ClearTracks();

            currentRewardNumber = 0;

            scrollGameObject.SetActive(false);

            // Loads CurrentRewards into the slots before the spin becomes visible.
            InitializeSlots();

            action = ((GUIControl control) =>
            {
                if (onFinished != null)
                {
                    onFinished(control);
                }

                rouletteAnimation.State.SetAnimation(0, CachedSpinAnimation, false);
            });
        }

        base.Show(action, immediately, delay, callInvokes);
    }

    public override void Hide(Action<GUIControl> onFinished, bool immediately = false, float delay = 0f, bool callInvokes = true)
    {
        // Slots and scroll cells are cleared on every hide, so the next Show rebuilds them from
        // RouletteManager.
        DeinitializeSlots();
        DeinitializeScroll();

        // This branch runs only in single-reward mode with a coin or gem reward; it runs the
        // scroll-end callback and restores music. In multi-chest mode, ClaimMultipleRewards does
        // this when the sequence ends.
        if (CachedRouletteManager.CurrentForGetRewards.Count <= 1)
        {
            switch (CachedRouletteManager.CurrentReward.type)
            {
                case RouletteRewardType.Coins1:
                case RouletteRewardType.Coins2:
                case RouletteRewardType.Coins3:
                case RouletteRewardType.Coins4:
                case RouletteRewardType.Gems1:
                case RouletteRewardType.Gems2:
                    if (CachedRouletteManager.CallBackAfterScrollEnd != null)
                    {
                        CachedRouletteManager.CallBackAfterScrollEnd.Invoke();
                        SingletonMonoBehaviour<AudioManager>.Instance.IsMusicEnabledCustom = true;
                    }
                    break;
            }
        }

        Action<GUIControl> action = delegate (GUIControl control)
        {
            if (onFinished != null)
            {
                onFinished(control);
            }
        };

        base.Hide(action, immediately, delay, callInvokes);
    }

    // ####################### PRIVATE MEMBERS #######################

    private void PlayRouletteFeedback(RouletteRewardType rouletteRewardType)
    {
        // Maps the won reward type to a sound key and a heavy vibration. Gem rewards get only the
        // vibration, and types not listed here get neither.
        switch (rouletteRewardType)
        {  // SOUND
            case RouletteRewardType.Coins1:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("rouletteWinFewCoins");
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
                break;

            case RouletteRewardType.Coins2:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("rouletteWinMediumCoins");
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
                break;

            case RouletteRewardType.Coins3:
            case RouletteRewardType.Coins4:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("rouletteWinManyCoins");
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
                break;

            case RouletteRewardType.Gems1:
            case RouletteRewardType.Gems2:
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
                break;
            case RouletteRewardType.Weapon5:
            case RouletteRewardType.Weapon10:
            case RouletteRewardType.WeaponBigShot5:
            case RouletteRewardType.WeaponBigShot10:
            case RouletteRewardType.TankUpgrade1:
            case RouletteRewardType.TankUpgrade2:
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("rouletteWinWeapon");
                SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
                break;
        }
    }

    private void InitializeSlots()
    {
        // Reads slots[i] for every cached slot, so CurrentRewards needs at least as many entries
        // as there are slots. A null array leaves the slots as they were.
        RouletteReward[] slots = SingletonMonoBehaviour<RouletteManager>.Instance.CurrentRewards;
        if (slots != null)
        {
            for (int i = 0; i < cachedSlots.Count; i++)
            {
                cachedSlots[i].InitSlot(slots[i]);
            }
        }
    }

    private void DeinitializeSlots()
    {
        // Clears every slot's content while keeping the slot objects for the next Show.
        for (int i = 0; i < cachedSlots.Count; i++)
        {
            cachedSlots[i].DeinitSlot();
        }
    }

    private void DeinitializeScroll()
    {
        // Each cell object is destroyed and the list emptied. After this, InitializeScroll
        // instantiates fresh cells; its reuse branch only applies when it runs again without a
        // deinitialize in between.
        for (int i = 0; i < cachedScrollCells.Count; i++)
        {
            Destroy(cachedScrollCells[i].gameObject);
            cachedScrollCells[i] = null;
        }
        cachedScrollCells.Clear();
    }

    private List<GUIRouletteSlot> CreateSlots()
    {
        // Collects SkeletonUtilityBone components in hierarchy order, skips the first two, and
        // attaches one slot instance to each remaining bone. The slot ID is the bone index minus
        // 2, so the bone at index 18 becomes slot 16, the winner slot.
        List<GUIRouletteSlot> result = new List<GUIRouletteSlot>();

        SkeletonUtilityBone[] bones = GetComponentsInChildren<SkeletonUtilityBone>();
        for (int i = 0; i < bones.Length; i++)
        {
            if (i < 2)
            {
                continue;
            }

            int slotID = i - 2;
            // Local position, rotation and scale are set after parenting, because assigning
            // transform.parent keeps the world transform. Each slot sits SLOT_Y_OFFSET up its bone
            // and is turned 180 degrees about Z.
            GUIRouletteSlot slot = Instantiate(slotPrefab);
            slot.transform.parent = bones[i].transform;
            slot.transform.localPosition = Vector3.up * SLOT_Y_OFFSET;
            slot.transform.localEulerAngles = Vector3.forward * 180;
            slot.transform.localScale = new Vector3(1, 1, 1);
            slot.IsWinnerSlot = (16 == slotID);

            result.Add(slot);
        }

        return result;
    }

    private void InitializeCoinsBar()
    {
        // Bar width is max(4, digit count) * 15 + 100, capped at the root cell's width (halved on
        // retina). For example, 42 coins counts as 4 digits and gives 160, while 123456 coins
        // gives 6 * 15 + 100 = 190.
        string currentCoinsText = SingletonMonoBehaviour<ProgressManager>.Instance.Coins.ToString();

        currentCoinsLabel.text = currentCoinsText;
        coinsCell.SizeValue = Mathf.Min(Mathf.Max(4, currentCoinsText.Length) * 15f + 100f, rootCoinsCell.ReceivedRect.width * (tk2dSystem.IsRetina ? (0.5f) : 1f));
        coinsLayouter.UpdateLayout();
    }

    private void InitializeGemsBar()
    {
        // The width term is Max(3, 5) * 15 + 100 = 175 whatever the gem count, capped at the root
        // cell's width (halved on retina).
        string currentGemsText = SingletonMonoBehaviour<ProgressManager>.Instance.Gems.ToString();

        currentGemsLabel.text = currentGemsText;
        gemsCell.SizeValue = Mathf.Min(Mathf.Max(3, 5) * 15f + 100f, rootGemsCell.ReceivedRect.width * (tk2dSystem.IsRetina ? (0.5f) : 1f));
        gemsLayouter.UpdateLayout();
    }

    private void InitializeScroll(List<RouletteReward> rouletteRewards)
    {
        // One cell step is the parent cell's width in GUI units plus a gap of 15 * Multiplier.
        float offsetForCell = parentCell.ReceivedRect.width / GUIManager.GuiScale + 15 * Multiplier;

        // contentLength first drops by one step and then gains one step per cell, ending at (n -
        // 1) steps from where it began. For example, starting from 0 with 3 cells and a step of
        // 200, it ends at 400.
        rewardScrollView.contentLength -= offsetForCell;

        for (int countNumber = 0, countRewards = rouletteRewards.Count; countNumber < countRewards; countNumber++)
        {
            GUIRouletteScrollCell rewardCell;

            // Existing cells are reused by index, and new ones are instantiated only when the list
            // is too short.
            if (countNumber < cachedScrollCells.Count)
            {
                rewardCell = cachedScrollCells[countNumber];
            }
            else
            {
                rewardCell = Instantiate(scrollCellPrefab);
                cachedScrollCells.Add(rewardCell);
            }

            rewardCell.transform.parent = rewardScrollView.contentContainer;
            // Cells are laid out left to right at step * index * GuiScale: with a step of 200 and
            // a scale of 1, three cells sit at 0, 200 and 400.
            rewardCell.transform.localPosition = Vector3.zero + Vector3.right * offsetForCell * countNumber * GUIManager.GuiScale;
            rewardCell.transform.localScale = Vector3.one;

            rewardScrollView.contentLength += offsetForCell;

            rewardCell.gameObject.SetActive(true);
            rewardCell.Init(rouletteRewards[countNumber], parentCell);
        }

        // Moves the container left by half the total width so the row is centred. With 3 cells and
        // a step of 200 it moves to -300. The product is a float, so the division by 2 does not
        // truncate.
        rewardScrollView.contentContainer.localPosition = new Vector3(-offsetForCell * rouletteRewards.Count / 2 * GUIManager.GuiScale, rewardScrollView.contentContainer.localPosition.y, rewardScrollView.contentContainer.localPosition.z);
    }

    /// <summary>
    /// Runs when the spin-end event fires.
    /// </summary>
    private void EndAction()
    {
        // open multiple chests
        if (SingletonMonoBehaviour<RouletteManager>.Instance.CurrentForGetRewards.Count > 1)
        {
            scrollGameObject.SetActive(true);
        }
        else
        {
            // Finds the ChestInfo whose animation has the current chest type. With no match, the
            // freshly constructed ChestInfo is what gets checked.
            ChestInfo currentChestInfo = new ChestInfo();
            List<ChestInfo> chestsArray = SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo;

            foreach (var chest in chestsArray)
            {
                if (chest.ChestAnimation.RouletteChestType == CachedRouletteManager.ChestType)
                {
                    currentChestInfo = chest;
                    break;
                }
            }

            // With more than one chest of this type available, the skip-multiple button is
            // offered, labelled with the clamped count: 4 available shows 3, and 12 shows 9.
            // Otherwise the single reward is claimed at once.
            if (currentChestInfo.CountAvailable > 1)
            {
                skipMultipleLabel.text = string.Format("{0} {1}", Mathf.Clamp(currentChestInfo.CountAvailable - 1, MIN_CHESTS_ONE_TIME_OPENING, MAX_CHESTS_ONE_TIME_OPENING), SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey("ui.popup.roulette.button.claim.multiple"));
                multipleClaimLayouter.gameObject.SetActive(true);
            }
            else
            {
                ClaimSingleButton_OnClick();
            }
        }
    }

    // Claim multiple rewards
    private void ClaimMultipleRewards()
    {
        // Walks CurrentRewardIndex through CurrentForGetRewards one reward per step, and only in
        // multi-chest mode. Coins and gems advance the index in GetReward's callback and recurse.
        // A weapon or tank reward hides this popup, shows the weapon popup and stops the walk; the
        // next Show then resumes it. For example, with coins, weapon and gems: index 0 recurses to
        // 1, the weapon moves it to 2 and hides, the next Show claims the gems, and index 3
        // reaches the closing branch.
        if (CachedRouletteManager.CurrentRewardIndex < CachedRouletteManager.CurrentForGetRewards.Count && CachedRouletteManager.CurrentForGetRewards.Count > 1)
        {
            switch (SingletonMonoBehaviour<RouletteManager>.Instance.CurrentReward.type)
            {
                case RouletteRewardType.Coins1:
                case RouletteRewardType.Coins2:
                case RouletteRewardType.Coins3:
                case RouletteRewardType.Coins4:
                case RouletteRewardType.Gems1:
                case RouletteRewardType.Gems2:
                    CachedRouletteManager.GetReward((RouletteRewardType rewardType) =>
                    {
                        ChestInfo currentChestInfo = new ChestInfo();
                        List<ChestInfo> chestsArray = SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo;
                        RouletteChestType chestType = CachedRouletteManager.ChestType;
                        // CrystalFake rewards are counted against the Crystal chest, so the type
                        // is mapped before the search.
                        if (chestType == RouletteChestType.CrystalFake)
                            chestType = RouletteChestType.Crystal;
                        foreach (var chest in chestsArray)
                        {
                            if (chest.ChestAnimation.RouletteChestType == chestType)
                            {
                                currentChestInfo = chest;
                                break;
                            }
                        }

                        currentChestInfo.AddChests(-1);
                        // The index advances only after the reward is granted, and the recursive
                        // call below then handles the next reward.
                        CachedRouletteManager.CurrentRewardIndex++;
                        ClaimMultipleRewards();
                    });
                    break;

                case RouletteRewardType.Weapon5:
                case RouletteRewardType.Weapon10:
                case RouletteRewardType.WeaponBigShot5:
                case RouletteRewardType.WeaponBigShot10:
                case RouletteRewardType.TankUpgrade1:
                case RouletteRewardType.TankUpgrade2:
                    OpenWeaponPopup popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.OpenWeapon) as OpenWeaponPopup;
                    if (popup != null)
                    {
                        // The weapon card starts from the winner slot's world position, and the
                        // upgrade type follows the reward type.
                        popup.StartCardPosition = cachedSlots[16].transform.position;
                        if (CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade1 || CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade2)
                        {
                            popup.Type = UpgradeLevelType.UpgradeTank;
                        }
                        else
                        {
                            popup.Type = UpgradeLevelType.UpgradeWeapon;
                        }
                    }
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
                    {
                        Hide(delegate
                        {
                            SingletonMonoBehaviour<ProgressManager>.Instance.IsWeaponOpenPopupShowedFromRoulette = true;
                            GUIManager.ShowPopup(PopupType.OpenWeapon);
                            // The index advances inside the hide callback, after the weapon popup
                            // is shown, so the next Show resumes at the reward after this one.
                            CachedRouletteManager.CurrentRewardIndex++;
                        });
                    }, 0.15f);
                    break;
            }
        }
        else
        {
            // Every reward is handled: the popup closes, the scroll-end callback runs, music is
            // restored, and OnMultipleChestsOpened is raised.
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
            {
                Hide(delegate
                {
                    if (CachedRouletteManager.CallBackAfterScrollEnd != null)
                    {
                        CachedRouletteManager.CallBackAfterScrollEnd.Invoke();
                        SingletonMonoBehaviour<AudioManager>.Instance.IsMusicEnabledCustom = true;
                    }

                    if (OnMultipleChestsOpened != null)
                    {
                        OnMultipleChestsOpened();
                    }
                });
            }, 0.15f);
        }
    }

    // ####################### SPINE EVENT CALLBACKS #######################

    private void RouletteAnimation_Event(TrackEntry entry, Spine.Event e)
    {
        // Dispatches spin timeline events by comparing their EventData by reference with the
        // cached lookups; events matching none of them are ignored.
        if (e.Data == CachedEvenetSpinEnd)
        {
            EndAction();
        }
        else if (e.Data == CachedEventFadeStart)
        {
            // Half a second after the fade starts, hideControl is shown and every slot is
            // prepared.
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
            {
                hideControl.Show();
                for (int i = 0; i < cachedSlots.Count; i++)
                {
                    cachedSlots[i].PrepareSlot();
                }
            }, 0.5f);
        }
        else if (e.Data == CachedEventEffectsStart)
        {
            // Starts the win effect and the matching sound and vibration for the winner slot's
            // reward.
            cachedSlots[16].StartEffect();
            PlayRouletteFeedback(cachedSlots[16].CurrentRewardInfo.type);
        }
        else if (e.Data == CachedEventSwitchSound)
        {
            // Each slot switch during the spin plays a tick sound and a light vibration.
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("rouletteSpin");
            SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactLight);
        }
    }

    // ####################### CURRENCY CALLBACKS #######################

    private void OnCoinsUpdate(bool isIncrease)
    {
        // Rebuilds the bar so its width follows the new digit count, then plays the coin effect at
        // the coins anchor.
        InitializeCoinsBar();
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.DailyChooseCoins, coinsTransforms, 2f);
    }

    private void ProgressManager_GemsUpdate(int obj)
    {
        // Plays the counter sound, refreshes the gems bar, and plays the gem effect at the gems
        // anchor.
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("coinCounter");
        InitializeGemsBar();
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.RouletteWinGems, gemsTransforms, 2f);
    }

    // ####################### UI BUTTONS CALLBACKS #######################

    private void SkipMultipleButton_OnClick()
    {
        // Opens CountAvailable - 1 chests of the current type, clamped to 1..9, then blocks input
        // under this popup for 0.5 seconds while the splash plays. After that, the roulette and
        // claim buttons are swapped for the scroll, built from CurrentForGetRewards as it stands
        // after OpenChest.
        ChestInfo currentChestInfo = new ChestInfo();
        List<ChestInfo> chestsArray = SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo;

        foreach (var chest in chestsArray)
        {
            if (chest.ChestAnimation.RouletteChestType == CachedRouletteManager.ChestType)
            {
                currentChestInfo = chest;
                break;
            }
        }

        CachedRouletteManager.OpenChest(CachedRouletteManager.ChestType, Mathf.Clamp(currentChestInfo.CountAvailable - 1, MIN_CHESTS_ONE_TIME_OPENING, MAX_CHESTS_ONE_TIME_OPENING));
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.FullSplash, GUIManager.ChestTransform, 2f);
        GUIManager.InputDisable(this);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
        {
            GUIManager.InputEnable(this);

            rouletteAnimation.gameObject.SetActive(false);

            scrollGameObject.SetActive(true);

            claimLayouter.gameObject.SetActive(false);
            multipleClaimLayouter.gameObject.SetActive(false);
            InitializeScroll(SingletonMonoBehaviour<RouletteManager>.Instance.CurrentForGetRewards);
        }, 0.5f);
    }

    private void ClaimMultipleButton_OnClick()
    {
        // Handles the reward exactly as ClaimSingleButton_OnClick does: coins and gems run
        // CoroutineOpenReward, and weapon or tank rewards prepare and show the weapon popup.
        switch (CachedRouletteManager.CurrentReward.type)
        {
            case RouletteRewardType.Coins1:
            case RouletteRewardType.Coins2:
            case RouletteRewardType.Coins3:
            case RouletteRewardType.Coins4:
            case RouletteRewardType.Gems1:
            case RouletteRewardType.Gems2:
                StartCoroutine(CoroutineOpenReward());
                break;

            case RouletteRewardType.Weapon5:
            case RouletteRewardType.Weapon10:
            case RouletteRewardType.WeaponBigShot5:
            case RouletteRewardType.WeaponBigShot10:
            case RouletteRewardType.TankUpgrade1:
            case RouletteRewardType.TankUpgrade2:
                OpenWeaponPopup popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.OpenWeapon) as OpenWeaponPopup;
                if (popup != null)
                {
                    popup.StartCardPosition = cachedSlots[16].transform.position;
                    if (CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade1 || CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade2)
                    {
                        popup.Type = UpgradeLevelType.UpgradeTank;
                    }
                    else
                    {
                        popup.Type = UpgradeLevelType.UpgradeWeapon;
                    }
                }
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
                {
                    SingletonMonoBehaviour<ProgressManager>.Instance.IsWeaponOpenPopupShowedFromRoulette = true;
                    SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(PopupType.OpenWeapon);
                }, delay: 0f);
                break;
        }
    }

    private void ClaimSingleButton_OnClick()
    {
        // Called by the single-claim button, and directly by EndAction when no more than one chest
        // of this type is available.
        switch (CachedRouletteManager.CurrentReward.type)
        {
            case RouletteRewardType.Coins1:
            case RouletteRewardType.Coins2:
            case RouletteRewardType.Coins3:
            case RouletteRewardType.Coins4:
            case RouletteRewardType.Gems1:
            case RouletteRewardType.Gems2:
                StartCoroutine(CoroutineOpenReward());
                break;

            case RouletteRewardType.Weapon5:
            case RouletteRewardType.Weapon10:
            case RouletteRewardType.WeaponBigShot5:
            case RouletteRewardType.WeaponBigShot10:
            case RouletteRewardType.TankUpgrade1:
            case RouletteRewardType.TankUpgrade2:
                OpenWeaponPopup popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.OpenWeapon) as OpenWeaponPopup;
                if (popup != null)
                {
                    // The weapon card starts at the winner slot, and the upgrade type is tank for
                    // TankUpgrade rewards and weapon for the rest.
                    popup.StartCardPosition = cachedSlots[16].transform.position;
                    if (CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade1 || CachedRouletteManager.CurrentReward.type == RouletteRewardType.TankUpgrade2)
                    {
                        popup.Type = UpgradeLevelType.UpgradeTank;
                    }
                    else
                    {
                        popup.Type = UpgradeLevelType.UpgradeWeapon;
                    }
                }
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
                {
                    SingletonMonoBehaviour<ProgressManager>.Instance.IsWeaponOpenPopupShowedFromRoulette = true;

                    SingletonMonoBehaviour<GUIPopupManager>.Instance.ShowPopup(PopupType.OpenWeapon);
                }, delay: 0f);
                break;
        }
    }


    private void ScrollClaimButton_OnClick()
    {
        // Inside the close transition the scroll is hidden; 0.15 seconds later the open transition
        // starts and the multi-reward claim walk begins.
        GUIManager.CloseAnimation(delegate
        {
            scrollGameObject.SetActive(false);

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
            {
                GUIManager.OpenAnimation(null, callRaiseAction: false);
                ClaimMultipleRewards();
            }, 0.15f);
        }, callRaiseAction: false);
    }

    // ####################### COROUTINES #######################

    private IEnumerator CoroutineOpenReward()
    {
        // Grants the current reward with no callback, then removes one chest from the matching
        // count, counting CrystalFake against Crystal.
        SingletonMonoBehaviour<RouletteManager>.Instance.GetReward(null);

        ChestInfo currentChestInfo = new ChestInfo();
        List<ChestInfo> chestsArray = SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo;
        RouletteChestType chestType = CachedRouletteManager.ChestType;
        if (chestType == RouletteChestType.CrystalFake)
            chestType = RouletteChestType.Crystal;
        foreach (var chest in chestsArray)
        {
            if (chest.ChestAnimation.RouletteChestType == chestType)
            {
                currentChestInfo = chest;
                break;
            }
        }

        currentChestInfo.AddChests(-1);

        // Waits in real time, so the delay is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(timeCloseDelay + getRewardCreateCoinsEffectDelay);

        GUIManager.CloseAnimation(delegate
        {
            // Input registered under this popup is re-enabled and the popup hidden inside the
            // close transition; OnMultipleChestsOpened is raised 0.15 seconds after the open
            // transition begins.
            GUIManager.InputEnable(this);
            Hide();

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
            {
                GUIManager.OpenAnimation(null, callRaiseAction: false);
                if (OnMultipleChestsOpened != null)
                {
                    OnMultipleChestsOpened();
                }
            }, 0.15f);
        }, callRaiseAction: false);
    }
}
