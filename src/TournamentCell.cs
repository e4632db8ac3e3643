/*
 * Renders one tournament slot in the main menu and handles its start and claim buttons. SetCell
 * reads progress data for TournamentNumber and picks one of three layouts: resettable, meaning at
 * least a day has passed since the tournament's last date; not resettable and unclaimed, showing
 * the claim button and the two tanks used; or not resettable and claimed, showing the completed
 * panel. Parts are shown and hidden by scaling them to one or zero rather than deactivating them.
 * Update replays the chest's jump animation and refreshes the timer every frame. The button
 * handlers raise the static Choose event or run the claim sequence, which adds a chest and may fly
 * it to the current proposal.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Spine.Unity;

public class TournamentCell : MonoBehaviour
{
    [SerializeField]
    private GUILayouter rootLayouter;

    [SerializeField]
    private tk2dUIItem claimButton;

    [SerializeField]
    private GameObject tournamentButtonsObject;

    [SerializeField]
    private GameObject tournamentCompletedObject;

    [SerializeField]
    private GameObject iconObject;

    [Header("Tournament")]
    [SerializeField]
    private GameObject disableTournamentObject;
    [SerializeField]
    private GameObject enableTournamentObject;
    [SerializeField]
    private tk2dUIItem tournamentButton;
    [SerializeField]
    private tk2dTextMesh[] tournamentCells;
    [SerializeField]
    private tk2dSprite[] iconSprites;
    [SerializeField]
    private tk2dTextMesh timerLabel;
    [SerializeField]
    private GameObject completedIconGameObject;
    [Header("Tournament")]
    [SerializeField]
    private TweenScale iconTweenScale;
    [SerializeField]
    private TweenPosition iconTweenPosition;
    [SerializeField]
    private TweenScale completedIconTweenScale;
    [SerializeField]
    private tk2dSprite iconSprite;

    [Header("Chest")]
    [SerializeField]
    private tk2dSprite chestSprite;
    [SerializeField]
    private SkeletonAnimation greenSkeletonAnimation;
    [SerializeField]
    private SkeletonAnimation goldSkeletonAnimation;
    [SerializeField]
    private SkeletonAnimation crystalSkeletonAnimation;
    [SerializeField]
    private GameObject chestObject;

    [Header("Tank")]
    [SerializeField]
    private tk2dSprite tank1Sprite;
    [SerializeField]
    private tk2dSprite tank2Sprite;

    [Header("Effect")]
    [SerializeField]
    private GameObject claimEffectRoot;

    [Header("GUI Controls")]
    [SerializeField]
    private GUIControl completedControl;
    [SerializeField]
    private GUIControl claimButtonControl;

    /// <summary>
    /// Cached by the GUIControl property on first access.
    /// </summary>
    private GUIControl guiControl;

    private const string LOCKED_CHEST_NAME = "chest_gold_lock";
    private const string UNLOCKED_CHEST_NAME = "chest_gold";

    private const string LOCKED_SIMPLE_CHEST_SPRITE_NAME = "locked_simple_chest";
    private const string LOCKED_GOLD_CHEST_SPRITE_NAME = "locked_gold_chest";
    private const string LOCKED_CRYSTAL_CHEST = "locked_crystal_chest";

    private float currentTimer = 0f;

    /// <summary>
    /// Choose is raised with TournamentNumber when the start button is clicked and allowed.
    /// OnChestArrive is raised when the chest finishes flying to the proposal.
    /// </summary>
    public static event Action<int> Choose = null;
    public static event Action OnChestArrive = null;

    #region Properties
    public GUILayouter RootLayouter
    {
        get
        {
            return rootLayouter;
        }
    }

    public GUIControl GUIControl
    { 
        get
        {
            if (guiControl == null)
            { 
                guiControl = GetComponent<GUIControl>();
            }

            return guiControl;
        }
    }

    /// <summary>
    /// Tournament 1 maps to the green skeleton and 2 to the gold one. Any other number, including 0
    /// or 4, maps to the crystal skeleton.
    /// </summary>
    private SkeletonAnimation ChestSkeletonAnimation
    {
        get
        {
            if (TournamentNumber == 1)
            {
                return greenSkeletonAnimation;
            }
            if (TournamentNumber == 2)
            {
                return goldSkeletonAnimation;
            }
            return crystalSkeletonAnimation;
        }
    }

    public int TournamentNumber
    {
        get;
        set;
    }

    public bool CanStart
    {
        get;
        set;
    }

    public MainMenuScreen MainMenuScreen
    {
        get;
        set;
    }
    #endregion

    #region Unity Methods
    void OnEnable()
    {
        tournamentButton.OnClick += TournamentButton_OnClick;
        claimButton.OnClick += ClaimButton_OnClick;
    }

    void OnDisable()
    {
        tournamentButton.OnClick -= TournamentButton_OnClick;
        claimButton.OnClick -= ClaimButton_OnClick;
    }

    void Update()
    {
        currentTimer += Time.deltaTime;
        // Frame time accumulates in currentTimer. Once it floors to one whole second while the
        // current chest skeleton is active and enabled, the count restarts and idle_jump plays
        // again.
        if (Mathf.FloorToInt(currentTimer) == 1 && ChestSkeletonAnimation.isActiveAndEnabled)
        {
            currentTimer = 0f;
            PlayChestAnimation();
        }
        // Rebuilds the timer text every frame from the progress manager's ResetTournamentTimeNeed
        // value.
        timerLabel.text = SingletonMonoBehaviour<ProposalManager>.Instance.GetProposalTimeString(SingletonMonoBehaviour<ProgressManager>.Instance.ResetTournamentTimeNeed);
    }
    #endregion

    public void SetCell()
    {
        string textByKey = GetTournamentName(TournamentNumber);

        foreach (tk2dSprite iconSprite in iconSprites)
        {
            iconSprite.SetSprite(TournamentPanel.GetSpriteNameByNumber(TournamentNumber));
        }
        foreach (tk2dTextMesh tournamentCell in tournamentCells)
        {
            tournamentCell.text = textByKey;
        }

        // 86400 seconds is one day, so the tournament counts as resettable once at least a day has
        // passed since its last recorded date.
        bool isTournamentCanBeReset = (SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet - SingletonMonoBehaviour<ProgressManager>.Instance.GetLastDateTournament(TournamentNumber)).TotalSeconds >= 86400;
        // CanStart begins as "not won", and every lower-numbered tournament must also have a last
        // date less than a day old. For tournament 3, tournaments 1 and 2 both need dates within
        // 86400 seconds. Tournament 1 depends only on its own win flag.
        CanStart = !SingletonMonoBehaviour<ProgressManager>.Instance.GetWinTournament(TournamentNumber);
        bool isClaimed = SingletonMonoBehaviour<ProgressManager>.Instance.GetClaimTournament(TournamentNumber);
        for (int i = 1; i < TournamentNumber; i++)
        {
            CanStart = CanStart && (SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet - SingletonMonoBehaviour<ProgressManager>.Instance.GetLastDateTournament(i)).TotalSeconds < 86400;
        }

        // A resettable, unclaimed tournament shows the static locked chest sprite; in every other
        // case the matching animated skeleton is shown.
        ChangeChestSprite(isTournamentCanBeReset && !isClaimed);

        // Puts the icon back at its parent's origin on every refresh.
        iconSprite.CachedTransform.localPosition = Vector3.zero;

        if (isTournamentCanBeReset)
        {
            SetActiveGameObject(tournamentButtonsObject, true);
            SetActiveGameObject(tournamentButton.gameObject, true);
            SetActiveGameObject(tournamentCompletedObject, false);

            SetActiveGameObject(enableTournamentObject, CanStart);
            SetActiveGameObject(disableTournamentObject, !CanStart);
            SetActiveGameObject(claimButton.gameObject, false);

            SetActiveGameObject(iconObject, true);

            iconTweenPosition.ResetTween();
            iconTweenScale.ResetTween();
        }
        else
        {
            // Indexes 0 and 1 require at least two entries in the used-tank list; a shorter list
            // throws ArgumentOutOfRangeException.
            List<TankType> usedTank = SingletonMonoBehaviour<ProgressManager>.Instance.GetUsedTank(TournamentNumber);
            tank1Sprite.SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(usedTank[0]).TankSpriteName);
            tank2Sprite.SetSprite(SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(usedTank[1]).TankSpriteName);

            if (isClaimed)
            {
                SetActiveGameObject(tournamentButtonsObject, false);
                SetActiveGameObject(tournamentCompletedObject, true);

                SetActiveGameObject(iconObject, true);
            }
            else
            {
                SetActiveGameObject(tournamentButtonsObject, true);
                SetActiveGameObject(tournamentCompletedObject, false);
                SetActiveGameObject(claimButton.gameObject, true);

                SetActiveGameObject(tournamentButton.gameObject, false);

                SetActiveGameObject(iconObject, true);
            }
        }
    }

    /// <summary>
    /// Builds the localisation key by appending the number to a fixed prefix. For example, 2 gives
    /// "ui.screen.mainmenu.tournamentcell.tournament2".
    /// </summary>
    public static string GetTournamentName(int tournamentNumber)
    {
        var outputStringBuilder = new StringBuilder("ui.screen.mainmenu.tournamentcell.tournament");
        outputStringBuilder.Append(tournamentNumber.ToString());

        return SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(outputStringBuilder.ToString());
    }

    /// <summary>
    /// 1 maps to the simple chest and 2 to the gold chest; any other number falls through to
    /// crystal. GetChestTypeByTournamentNumber uses the same mapping.
    /// </summary>
    public static string GetChestSpriteByTournamentNumber(int tournamentNumber)
    {
        string spriteName = LOCKED_CRYSTAL_CHEST;
        switch (tournamentNumber)
        {
            case 1:
                spriteName = LOCKED_SIMPLE_CHEST_SPRITE_NAME;
                break;

            case 2:
                spriteName = LOCKED_GOLD_CHEST_SPRITE_NAME;
                break;
        }

        return spriteName;
    }

    public static ChestsType GetChestTypeByTournamentNumber(int tournamentNumber)
    {
        ChestsType chestsType = ChestsType.Crystal;
        switch (tournamentNumber)
        {
            case 1:
                chestsType = ChestsType.Simple;
                break;

            case 2:
                chestsType = ChestsType.Gold;
                break;
        }

        return chestsType;
    }

    /// <summary>
    /// Only the skeleton matching the current number is activated, and only when unlocked; a number
    /// outside 1 to 3 leaves all three off. The locked sprite name is set even while that sprite is
    /// hidden.
    /// </summary>
    private void ChangeChestSprite(bool isLocked)
    {
        greenSkeletonAnimation.gameObject.SetActive(TournamentNumber == 1 && !isLocked);
        goldSkeletonAnimation.gameObject.SetActive(TournamentNumber == 2 && !isLocked);
        crystalSkeletonAnimation.gameObject.SetActive(TournamentNumber == 3 && !isLocked);
        if (!isLocked)
            PlayChestAnimation();
        chestSprite.gameObject.SetActive(isLocked);
        chestSprite.SetSprite(GetChestSpriteByTournamentNumber(TournamentNumber));
    }

    /// <summary>
    /// Hides by shrinking to zero scale, so the object stays active and its components keep
    /// running.
    /// </summary>
    private void SetActiveGameObject(GameObject inGameObject, bool isEnable)
    {
        inGameObject.transform.localScale = isEnable ? Vector3.one : Vector3.zero;
    }

    private void PlayChestAnimation()
    {
        // Clearing the tracks first makes idle_jump restart from its beginning instead of
        // continuing an earlier entry.
        ChestSkeletonAnimation.State.ClearTracks();
        ChestSkeletonAnimation.State.SetAnimation(0, ChestSkeletonAnimation.Skeleton.Data.FindAnimation("idle_jump"), false);
    }

    #region Tournament buttons handlers
    private void TournamentButton_OnClick()
    {
        if (Choose != null && CanStart)
        {
            // Requires TanksNeedToUnlockTournamentMode times the tournament number of available
            // tanks; with a base of 2, tournament 3 needs 6. Only tournaments 2 and 3 play a
            // not-enough-tanks animation, so tournament 1 gives no feedback here.
            if (SingletonMonoBehaviour<ProgressManager>.Instance.AvailableTanksForPlay.Count < SingletonMonoBehaviour<ProgressManager>.Instance.TanksNeedToUnlockTournamentMode * TournamentNumber)
            {
                if (TournamentNumber == 2)
                {
                    GUIManager.PlayNotEnoughTanksAnimationX4();
                }
                else if (TournamentNumber == 3)
                {
                    GUIManager.PlayNotEnoughTanksAnimationX6();
                }
            }
            else
            {
                Choose(TournamentNumber);
            }
        }
    }

    private void ClaimButton_OnClick()
    {
        // Disabling the button prevents repeated claims while the hide animation runs; everything
        // else happens in the hide callback.
        claimButton.enabled = false;
        claimButtonControl.Hide(control =>
        {
            // The claim flag is stored first, so a later SetCell shows the claimed layout.
            SingletonMonoBehaviour<ProgressManager>.Instance.SetClaimTournament(true, TournamentNumber);
            SetActiveGameObject(tournamentCompletedObject, true);

            completedControl.HideImmediately();

            completedIconTweenScale.gameObject.SetActive(false);

            GameObject chestEffect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ClaimTournamentChest, ChestSkeletonAnimation.transform, true);
            chestEffect.transform.localScale = Vector3.one;

            // With a current proposal, the chest grows to 1.2 scale. After that 0.2-second tween
            // it shrinks to 0.3 and moves toward the proposal. Without a proposal, the chest is
            // counted straight away in the else branch.
            if (MainMenuScreen != null && MainMenuScreen.CurrentProposal != null)
            {
                TweenScale tweenScale = TweenScale.SetScale(chestObject.gameObject, 1.2f * Vector3.one, 0.2f);

                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    tweenScale = TweenScale.SetScale(chestObject.gameObject, 0.3f * Vector3.one, 0.4f);

                    TweenPosition tweenPosition = TweenPosition.SetPosition(chestObject.gameObject, Vector3.back, 0.4f);

                    // The proposal's world position is passed through the chest transform's
                    // InverseTransformPoint to set the tween's end position.
                    tweenPosition.endPosition = tweenPosition.transform.InverseTransformPoint(MainMenuScreen.CurrentProposal.transform.position);

                    // In this path the chest count rises only when completedControl.Show invokes
                    // this callback, which also resets the completed icon's scale tween to 0.3
                    // seconds.
                    completedControl.Show(delegate (GUIControl control1)
                    {
                        SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(GetChestTypeByTournamentNumber(TournamentNumber), 1);
                        completedIconTweenScale.SetBeginStateImmediately();
                        completedIconTweenScale.duration = 0.3f;
                    });

                    // When the move finishes, OnChestArrive listeners are notified and the chest
                    // skeleton is hidden.
                    tweenPosition.SetOnFinishedDelegate((tween) =>
                    {
                        if (OnChestArrive != null)
                        {
                            OnChestArrive();
                        }
                        ChestSkeletonAnimation.gameObject.SetActive(false);
                    });
                }, tweenScale.duration);
            }
            else
            {
                SingletonMonoBehaviour<ProgressManager>.Instance.AddChestsCountByType(GetChestTypeByTournamentNumber(TournamentNumber), 1);
            }
        });
    }
    #endregion
}
