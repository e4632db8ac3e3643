/*
 * Drives one tank's Spine skeleton in the garage and menu screens. Public calls such as InitTank,
 * ShowTank, Choose, Attack and Battle pick a clip on track 0 and record the SoundAnimationSettings
 * that should sound with it. Spine callbacks do the rest: Start plays that sound through
 * PlayAudio, Complete queues a random idle clip and freezes the skeleton when isNeedIdle is false,
 * and Event spawns effects into tankEffects. EnableIdleAnimation keeps isNeedIdle,
 * ignoreMonoUpdate and tankEffects in step, and UI and game-state events stop the recorded sounds
 * or set flags that block PlayAudio.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

using Event = Spine.Event;

/// <summary>
/// Subclasses override TankAnimation_State_Event and EnableIdleAnimation for tank-specific effects,
/// which is why tankAnimation, the fire and lantern fields, tankEffects and isNeedIdle are
/// protected.
/// </summary>
public class GarageTank : MonoBehaviour
{
    [SerializeField]
    protected SkeletonAnimation tankAnimation;

    [SerializeField]
    private SkeletonDataAsset animationDataAsset;

    [SerializeField]
    private TweenPosition tankHideTween;

    [SerializeField]
    private float tankHideTweenEndPosition;

    [SerializeField]
    private Transform fxDustTransform;

	[SerializeField]
	protected Transform[] fxFireTransforms;

    [SerializeField]
    private EffectType fxFireType;

    [Header("Animations")]
    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private List<string> idleAnimationNames;

    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private string inAnimationName;

    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private string outAnimationName;

    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private string attackAnimationName;

    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private string chooseAnimationName;

    [SerializeField]
    [SpineAnimation("", dataField: "animationDataAsset")]
    private string idleAnimationName;

    /// <summary>
    /// Tint applied by GrayTank(false) while the skeleton's time scale is 0.
    /// </summary>
    [SerializeField]
    private Color lockColor;

    /// <summary>
    /// Pool for RandomObject whenever an idle clip is started or queued; each entry pairs an
    /// animation name with an audio key.
    /// </summary>
    [SerializeField]
    private List<SoundAnimationSettings> idleAnimationSettings;

    [SerializeField]
    private SoundAnimationSettings inAnimationSetting;

    [SerializeField]
    private SoundAnimationSettings outAnimationSetting;

    [SerializeField]
    private SoundAnimationSettings attackAnimationSetting;

    [SerializeField]
    private SoundAnimationSettings chooseAnimationSetting;

    [SerializeField]
    private SoundAnimationSettings idleAnimationSetting;

    [SerializeField]
    protected Transform[] fxLanternTransform;

    [SerializeField]
    protected EffectType fxLanternType;

    [SerializeField]
    private Transform[] fxSteamTransforms;

    [SerializeField]
    private EffectType fxSteamType;

    [SerializeField]
    private Transform[] fxAdditionalSteamTransforms;

    [SerializeField]
    private EffectType fxAdditionalSteamType;

    private EventData cachedEventDataSteam;

    private EventData cachedEventDataFire;

    private EventData cachedEventDataDust;

    private EventData cachedEventDataAdditionalSteam;

    /// <summary>
    /// Holds both the looping lantern effects from EnableIdleAnimation and every effect spawned by
    /// animation events, so all of them go back to the pool together when EnableIdleAnimation finds
    /// idle is not wanted.
    /// </summary>
    protected List<GameObject> tankEffects = new List<GameObject>();

    private List<GameObject> currentEffects;

    private TankType cachedTankType;

    private GameManager cachedGameManager;

    /// <summary>
    /// While false, the Complete handler sets ignoreMonoUpdate after the current clip, so the
    /// skeleton stops advancing.
    /// </summary>
    protected bool isNeedIdle = false;

    /// <summary>
    /// Set by the chest events and the chest shop; while either flag is true PlayAudio plays
    /// nothing.
    /// </summary>
    private bool isOpenedResultChest = false;

    private bool isChestShopShowing;

    /// <summary>
    /// currentSoundSettings is what the next Start callback tries to play; previousSoundSettings is
    /// the last one PlayAudio actually played, and is what interrupts and state changes stop.
    /// </summary>
    private SoundAnimationSettings currentSoundSettings;

    private SoundAnimationSettings previousSoundSettings;

    /// <summary>
    /// Event data is looked up by name once and reused, so TankAnimation_State_Event can compare it
    /// by reference; if the lookup yields null, it is repeated on every access.
    /// </summary>
    private EventData CachedEventDataFire
    {
        get
        {
            if (cachedEventDataFire == null)
            {
                cachedEventDataFire = tankAnimation.Skeleton.Data.FindEvent("Fire");
            }
            return cachedEventDataFire;
        }
    }

    private EventData CachedEventDataDust
    {
        get
        {
            if (cachedEventDataDust == null)
            {
                cachedEventDataDust = tankAnimation.Skeleton.Data.FindEvent("Dust");
            }
            return cachedEventDataDust;
        }
    }

    private EventData CachedEventDataSteam
    {
        get
        {
            if (cachedEventDataSteam == null)
            {
                cachedEventDataSteam = tankAnimation.Skeleton.Data.FindEvent("Steam");
            }
            return cachedEventDataSteam;
        }
    }

    private EventData CachedEventDataAdditionalSteam
    {
        get
        {
            if (cachedEventDataAdditionalSteam == null)
            {
                cachedEventDataAdditionalSteam = tankAnimation.Skeleton.Data.FindEvent("Steam_additional");
            }
            return cachedEventDataAdditionalSteam;
        }
    }
    /// <summary>
    /// The setter writes exactly 0 or 1, so setting false discards any other time scale; GrayTank
    /// writes the same field.
    /// </summary>
    public bool IsTankAnimationStopped
    {
        get
        {
            return tankAnimation.timeScale == 0;
        }
        set
        {
            tankAnimation.timeScale = value ? 0 : 1;
        }
    }

    public TankType CachedTankType
    {
        get
        {
            return cachedTankType;
        }
    }

    private GameManager CachedGameManager
    {
        get
        {
            if (cachedGameManager == null)
            {
                cachedGameManager = SingletonMonoBehaviour<GameManager>.Instance;
            }
            return cachedGameManager;
        }
    }

    public SkeletonAnimation TankAnimation { get => tankAnimation; }

	public string IdleAnimationName { get => idleAnimationName; }

	/// <summary>
	/// Complete gets two handlers: one queues the next idle clip, the other freezes the skeleton
	/// when idle is not wanted. OnDisable removes each subscription made here.
	/// </summary>
	protected virtual void OnEnable()
    {
        tankAnimation.State.Complete += TankAnimation_State_End;
        tankAnimation.State.Complete += TankAnimation_State_Complete;
        tankAnimation.State.Event += TankAnimation_State_Event;
        tankAnimation.State.Start += TankAnimation_State_Start;
        tankAnimation.State.Interrupt += TankAnimation_State_Interrupt;
        GUIPopup.OnShow += GUIPopup_OnShow;
        ProposalBase.OnProposalOpen += ProposalBase_OnProposalOpen;
        GarageTankSlot.OnGarageSlotClick += GarageTankSlot_OnGarageSlotClick;
        GarageBackground.OnSelectedTankChanged += GarageBackground_OnSelectedTankChanged;
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
        MainMenuScreen.TankColliderClick += MainMenuScreen_TankColliderClick;
        ResultScreen.TankColliderClick += MainMenuScreen_TankColliderClick;
        ResultScreen.OnOpenChest += ResultScreen_OnOpenChest;
        ChestAnimation.OnOpenChest += ChestAnimation_OnOpenChest;
        ChestShopScreen.OnChestShopShowing += ChestShopScreen_OnChestShopShowing;
    }

    /// <summary>
    /// Leaving Result restarts from empty tracks with the idle clip queued. Because of the else, a
    /// change from Result straight to ChestShop takes only the first branch and stops no sound.
    /// </summary>
    private void GameManager_OnGameStateChanged(GameState prevState, GameState newState)
    {
        if (prevState == GameState.Result)
        {
            tankAnimation.State.ClearTracks();
            currentSoundSettings = idleAnimationSetting;
            tankAnimation.State.AddAnimation(0, idleAnimationSetting.animationName, false, 0);
        }
        else if (newState == GameState.ChestShop)
        {
            if (previousSoundSettings.audioKey != null)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
            }
        }
	}

	private void OnDisable()
    {
        tankAnimation.State.Complete -= TankAnimation_State_End;
        tankAnimation.State.Complete -= TankAnimation_State_Complete;
        tankAnimation.State.Event -= TankAnimation_State_Event;
        tankAnimation.State.Start -= TankAnimation_State_Start;
        tankAnimation.State.Interrupt -= TankAnimation_State_Interrupt;
        GUIPopup.OnShow -= GUIPopup_OnShow;
        ProposalBase.OnProposalOpen -= ProposalBase_OnProposalOpen;
        GarageTankSlot.OnGarageSlotClick -= GarageTankSlot_OnGarageSlotClick;
		GarageBackground.OnSelectedTankChanged -= GarageBackground_OnSelectedTankChanged;
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
        MainMenuScreen.TankColliderClick -= MainMenuScreen_TankColliderClick;
        ResultScreen.TankColliderClick -= MainMenuScreen_TankColliderClick;
        ResultScreen.OnOpenChest -= ResultScreen_OnOpenChest;
        ChestAnimation.OnOpenChest -= ChestAnimation_OnOpenChest;
        ChestShopScreen.OnChestShopShowing -= ChestShopScreen_OnChestShopShowing;
    }

    /// <summary>
    /// For the selected tank the entry clip plays and idle stays wanted; otherwise a random idle
    /// clip starts with ignoreMonoUpdate set, so its own Update does not advance it. When the type
    /// is the level's current tank, EnableIdleAnimation then turns updates back on and spawns
    /// lanterns if the tank is available.
    /// </summary>
    public void InitTank(TankType tankType, bool isSelectedTank = false)
    {
        cachedTankType = tankType;

        if (isSelectedTank)
        {
            currentSoundSettings = idleAnimationSetting;
            tankAnimation.State.SetAnimation(0, inAnimationSetting.animationName, false);
            isNeedIdle = true;
        }
        else
        {
            var settings = idleAnimationSettings.RandomObject();
            currentSoundSettings = settings;
            tankAnimation.State.SetAnimation(0, settings.animationName, false);
            tankAnimation.ignoreMonoUpdate = true;
        }

        var tank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(CachedTankType);

        if (tankType == SingletonMonoBehaviour<LevelManager>.Instance.CurrentTankType)
        {
            EnableIdleAnimation(tankType);
        }
	}

	/// <summary>
	/// The end offset is the configured distance to the chosen side, e.g. 5 with isLeft gives (-5,
	/// 0, 0).
	/// </summary>
	public void HideTank(bool isLeft, bool isImmediately = false)
    {
        tankHideTween.endPosition = isLeft ? tankHideTweenEndPosition * Vector3.left : tankHideTweenEndPosition * Vector3.right;
        // Flipping IsReversed on finish makes the next run of the tween go the other way; the
        // immediate path jumps to the end and flips it by hand.
        tankHideTween.SetOnFinishedDelegate(delegate (ITweener a) {
            tankHideTween.IsReversed = !tankHideTween.IsReversed;
        });
        if (isImmediately)
        {
            tankHideTween.SetEndStateImmediately();
            tankHideTween.IsReversed = !tankHideTween.IsReversed;
        }
        else
        {
            tankHideTween.enabled = true;
        }
        tankAnimation.ignoreMonoUpdate = true;
        isNeedIdle = false;

        // EnableIdleAnimation recomputes isNeedIdle from availability, so for an available tank it
        // sets it back to true and clears ignoreMonoUpdate again; otherwise the effects in
        // tankEffects are pooled.
        EnableIdleAnimation(cachedTankType);
    }

    /// <summary>
    /// Jumps the tween to its start, lets the skeleton update again and starts a random idle clip.
    /// </summary>
    public void ShowTank()
    {
        tankHideTween.SetBeginStateImmediately();
        tankAnimation.ignoreMonoUpdate = false;
        isNeedIdle = true;

		var settings = idleAnimationSettings.RandomObject();
        currentSoundSettings = settings;
        tankAnimation.State.SetAnimation(0, settings.animationName, false);
    }

    /// <summary>
    /// Plays the exit clip and a dust effect at fxDustTransform.
    /// </summary>
    public void Battle()
    {
		tankAnimation.State.SetAnimation(0, outAnimationSetting.animationName, false);
        currentSoundSettings = outAnimationSetting;
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.TankDust, fxDustTransform, 1f, true);
    }

    public void Attack()
    {
        // Skips the restart when the attack clip is already current, so repeated calls do not
        // reset it.
        if (tankAnimation.AnimationName != attackAnimationSetting.animationName)
        {
            currentSoundSettings = attackAnimationSetting;
            tankAnimation.State.ClearTracks();
            tankAnimation.State.SetAnimation(0, attackAnimationSetting.animationName, false);
        }
    }

    /// <summary>
    /// EnableIdleAnimation may clear updates for an unavailable tank, so they are turned back on
    /// afterwards; GrayTank(true) restores white and speed 1, and isNeedIdle ends true whatever the
    /// availability.
    /// </summary>
    public void Choose(bool isChoose)
    {
        EnableIdleAnimation(cachedTankType);
        tankAnimation.ignoreMonoUpdate = false;
        currentSoundSettings = chooseAnimationSetting;
        tankAnimation.State.SetAnimation(0, chooseAnimationSetting.animationName, false);
        GrayTank(true);
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(isChoose ? EffectType.TankSelect : EffectType.TankDeselect, tankAnimation.transform, true);
        isNeedIdle = true;
    }

    public void PlayBuyEffect()
    {
        var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.TankBuy, tankAnimation.transform, false);
        // Moves the effect and all its children to the "UI" layer.
        effect.layer = LayerMask.NameToLayer("UI");
        effect.SetLayerRecursively(LayerMask.NameToLayer("UI"));
    }

    public virtual void EnableIdleAnimation(TankType type)
    {
        var tankItem = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(type);
        // Idle is wanted only for this tank's own type when its item is available; a slot click
        // for another type therefore lands in the else branch.
        isNeedIdle = type == cachedTankType && tankItem.IsAvailable;
        if (isNeedIdle)
        {
            tankAnimation.ignoreMonoUpdate = false;
            // Lanterns spawn only while the list is empty; since event effects share the list, any
            // effect still listed also skips them.
            if (tankEffects.Count == 0)
            {
                for (int i = 0; i < fxLanternTransform.Length; i++)
                {
                    tankEffects.Add(SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxLanternType, fxLanternTransform[i], false));
                }
            }
        }
        else
        {
            for (int i = 0; i < tankEffects.Count; i++)
            {
                // Entries can be null, since results added above are not checked.
                if (tankEffects[i] != null)
                {
                    ObjectPoolHelper.ReturnToPool(tankEffects[i]);
                }
            }
            tankEffects.Clear();
        }
    }
    public void StopAnimation()
    {
        tankAnimation.State.ClearTracks();
        // Clearing the tracks and setting time scale 0 leaves the skeleton on its last pose until
        // the time scale is set again.
        IsTankAnimationStopped = true;
    }

    /// <summary>
    /// Like InitTank, but records the entry clip's sound and never calls EnableIdleAnimation, so no
    /// lantern effects are spawned.
    /// </summary>
    public void InitTankOnGetWeaponPopup(TankType tankType, bool isSelectedTank = false)
    {
        cachedTankType = tankType;

        if (isSelectedTank)
        {
            currentSoundSettings = inAnimationSetting;
            tankAnimation.State.SetAnimation(0, inAnimationSetting.animationName, false);
            isNeedIdle = true;
        }
        else
        {
            var settings = idleAnimationSettings.RandomObject();
            currentSoundSettings = settings;
            tankAnimation.State.SetAnimation(0, settings.animationName, false);
            tankAnimation.ignoreMonoUpdate = true;
        }
    }

    public void SetAnimationLayer(int layer)
    {
        tankAnimation.gameObject.layer = layer;
        // Resets the sorting order to 0; call SetAnimationOrder afterwards for any other order.
        tankAnimation.MeshRenderer.sortingOrder = 0;
    }

    public void SetAnimationOrder(int order)
    {
        tankAnimation.MeshRenderer.sortingOrder = order;
    }

    public void StartAnimationGetWeapon()
    {
        currentSoundSettings = inAnimationSetting;
        tankAnimation.State.SetAnimation(0, inAnimationSetting.animationName, false);
        isNeedIdle = true;
        tankAnimation.ignoreMonoUpdate = false;
    }

    public void GrayTank(bool isEnable)
    {
        // false tints with lockColor and sets speed 0; true restores white and speed 1.
        tankAnimation.Skeleton.SetColor(isEnable == false ? lockColor : Color.white);
        tankAnimation.timeScale = isEnable == false ? 0 : 1;
    }

    /// <summary>
    /// Plays only when every check passes: audio key set, time scale not 0, no active popup, the
    /// settings' clip is the one playing, this tank is the garage selection, the game is in Menu or
    /// Result, and no chest or chest shop is open.
    /// </summary>
    private void PlayAudio(SoundAnimationSettings soundAnimationSettings)
    {
        if (soundAnimationSettings.audioKey != null && !IsTankAnimationStopped && SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup == null)
        {
            // Stale settings whose clip is no longer current stay silent.
            if (tankAnimation.AnimationName.Equals(soundAnimationSettings.animationName))
            {
                if (CachedTankType == SingletonMonoBehaviour<LevelManager>.Instance.GarageSelectedTankType)
                {
                    if (SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState == GameState.Menu || SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState == GameState.Result)
                    {
                        if (!isOpenedResultChest && !isChestShopShowing)
                        {
                            // Recorded before playing so interrupts and state changes can stop
                            // this exact key later.
                            previousSoundSettings = soundAnimationSettings;
                            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(soundAnimationSettings.audioKey, null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The flag is read by PlayAudio; both recorded sounds are stopped whether the chest opens or
    /// closes.
    /// </summary>
    private void OpenChest(bool isOpen)
    {
        isOpenedResultChest = isOpen;

		if (!previousSoundSettings.audioKey.IsNull())
		{
			SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
		}

		if (!currentSoundSettings.audioKey.IsNull())
		{
			SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(currentSoundSettings.audioKey);
		}
	}

    #region Event handlers

    /// <summary>
    /// Each matching event spawns its effects at the configured transforms with local rotation
    /// reset and keeps them in tankEffects; the Fire event also triggers one heavy vibration per
    /// event regardless of how many fire transforms there are.
    /// </summary>
    protected virtual void TankAnimation_State_Event(TrackEntry trackEntry, Event e)
    {
        if (trackEntry != null)
        {
			if (e.Data == CachedEventDataDust)
			{
				var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.TankDustFinish, fxDustTransform, 1f, true);
				if (effect != null)
				{
					effect.transform.localRotation = Quaternion.identity;
					tankEffects.Add(effect);
				}
			}
			if (e.Data == CachedEventDataFire)
			{
				for (int i = 0; i < fxFireTransforms.Length; i++)
				{
					var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxFireType, fxFireTransforms[i], 3f, true);
					if (effect != null)
					{
						effect.transform.localRotation = Quaternion.identity;
						tankEffects.Add(effect);
					}
				}
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
			}
			if (e.Data == CachedEventDataSteam)
			{
				for (int i = 0; i < fxSteamTransforms.Length; i++)
				{
					var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxSteamType, fxSteamTransforms[i], 5f, true);
					if (effect != null)
					{
						effect.transform.localRotation = Quaternion.identity;
						tankEffects.Add(effect);
					}
				}
			}
			if (e.Data == CachedEventDataAdditionalSteam)
			{
				for (int i = 0; i < fxAdditionalSteamTransforms.Length; i++)
				{
					var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxAdditionalSteamType, fxAdditionalSteamTransforms[i], 5f, true);
					if (effect != null)
					{
						effect.transform.localRotation = Quaternion.identity;
						tankEffects.Add(effect);
					}
				}
			}
        }
    }

    /// <summary>
    /// Runs on Complete: each completed clip appends a random idle clip with no delay, so the tank
    /// keeps cycling idles. currentSoundSettings switches now so the queued clip's Start plays its
    /// sound.
    /// </summary>
    protected virtual void TankAnimation_State_End(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            var settings = idleAnimationSettings.RandomObject();
            currentSoundSettings = settings;
            tankAnimation.State.AddAnimation(0, settings.animationName, false, 0);
        }
    }

    /// <summary>
    /// Shared by the main-menu and result-screen tank clicks; only a tank that wants idle reacts
    /// with the attack clip.
    /// </summary>
    private void MainMenuScreen_TankColliderClick()
    {
        if (isNeedIdle)
        {
            currentSoundSettings = attackAnimationSetting;
            tankAnimation.State.SetAnimation(0, attackAnimationSetting.animationName, false);
        }
    }

    /// <summary>
    /// Only non-idle tanks freeze here, and only once a clip completes, so their current clip
    /// finishes first.
    /// </summary>
    private void TankAnimation_State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            if (isNeedIdle == false)
            {
                tankAnimation.ignoreMonoUpdate = true;
            }
        }
    }

	/// <summary>
	/// Depends on currentSoundSettings being set before the new clip starts; PlayAudio decides
	/// whether anything sounds.
	/// </summary>
	private void TankAnimation_State_Start(TrackEntry trackEntry)
	{
        PlayAudio(currentSoundSettings);
	}


	/// <summary>
	/// Stops the last played sound when a clip is cut off by SetAnimation or ClearTracks.
	/// </summary>
	private void TankAnimation_State_Interrupt(TrackEntry trackEntry)
	{
		if (previousSoundSettings.audioKey != null)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
		}
	}

	/// <summary>
	/// Passes the clicked slot's type, so this tank keeps idle effects only when its own slot is
	/// clicked.
	/// </summary>
	private void GarageTankSlot_OnGarageSlotClick(GarageTankSlot target)
    {
        EnableIdleAnimation(target.CachedTankInfo.TankType);
    }

	#endregion

	/// <summary>
	/// Silences this tank when the garage selection moves to another type.
	/// </summary>
	private void GarageBackground_OnSelectedTankChanged(TankType tankType)
	{
		if (tankType != CachedTankType)
        {
            if (!previousSoundSettings.audioKey.IsNull())
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
            }

            if (!currentSoundSettings.audioKey.IsNull())
            {
                SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(currentSoundSettings.audioKey);
            }
		}
	}

	/// <summary>
	/// Any popup showing stops both recorded sounds; PlayAudio also stays silent while a popup is
	/// active.
	/// </summary>
	private void GUIPopup_OnShow(GUIPopup guiPopup)
	{
        if (!previousSoundSettings.audioKey.IsNull())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
        }

        if (!currentSoundSettings.audioKey.IsNull())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(currentSoundSettings.audioKey);
        }
	}

    private void ProposalBase_OnProposalOpen()
    {
        if (!previousSoundSettings.audioKey.IsNull())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
        }

        if (!currentSoundSettings.audioKey.IsNull())
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(currentSoundSettings.audioKey);
        }
    }

    private void ResultScreen_OnOpenChest(bool isOpen)
    {
        OpenChest(isOpen);
    }

    private void ChestAnimation_OnOpenChest(bool isOpen)
    {
        OpenChest(isOpen);
    }

    /// <summary>
    /// The flag blocks PlayAudio while the shop is open; sounds are stopped only when it opens.
    /// </summary>
    private void ChestShopScreen_OnChestShopShowing(bool isShowing)
    {
        isChestShopShowing = isShowing;

        if (isShowing)
        {
			if (!previousSoundSettings.audioKey.IsNull())
			{
				SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(previousSoundSettings.audioKey);
			}

			if (!currentSoundSettings.audioKey.IsNull())
			{
				SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(currentSoundSettings.audioKey);
			}
		}
    }
}
