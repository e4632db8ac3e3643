/*
 * Runs a tournament match in which the player's tanks, one at a time, fight a series of AI enemy
 * waves read from the chosen tournament's wave list. Entering Prepare stores the session's left
 * and right tank types, and FillListTankTypes spawns the first player tank and the first wave.
 * When a team is wiped out, CheckOnLevelEnd schedules the next player tank or next wave after a
 * delay, or finishes the level when none remain. currentWave and currentPlayerTank count the waves
 * and tanks created so far and also serve as the index of the next entry. Player deaths may open a
 * revive popup, the current wave's combined health is broadcast on every health change, and
 * analytics events mark start, wave clears, revives and the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class LevelTournamentWave : Level {
    #region Constants

    [Header("LevelTournamentWave")]
    [SerializeField]
    private float distanceBetweenTank;

    #endregion

    #region Global variables

    /// <summary>
    /// Filled on entering Prepare with the left then the right session tank type; CreatePlayerTank
    /// indexes it, so its count limits how many player tanks CheckOnLevelEnd will spawn.
    /// </summary>
    private List<TankType> playerTankTypes = new List<TankType>();

    /// <summary>
    /// Waves created so far: 0 before the first, raised at the start of CreateWave. Once a wave
    /// exists it is that wave's one-based number and also the index of the next wave in
    /// tournamentWaveInfo.
    /// </summary>
    private int currentWave;

    /// <summary>
    /// Player tanks created so far, raised inside CreatePlayerTank; it is passed in as the
    /// zero-based index of the next tank type before that increment.
    /// </summary>
    private int currentPlayerTank;

    /// <summary>
    /// Deaths since the current wave was created, reset by CreateWave; OnTankDeath delays each
    /// death's handling by this count times 0.1 s, so the third death waits 0.3 s.
    /// </summary>
    private int currentDeathTank;

    private WeaponType[] currentWeaponTypes;

    /// <summary>
    /// Revive popups shown for the current player tank, reset when a new player tank spawns;
    /// OnTankDeath only offers the popup while it is below 2, and a value of 1 changes which popup
    /// buttons are enabled.
    /// </summary>
    private int currentTankDeathPopupCount;
    #endregion

    #region TournamentEvents

    /// <summary>
    /// Raised after every tank of a wave is spawned, with the wave's one-based number.
    /// </summary>
    public static event Action<int> OnWaveCreate;
    public static event Action OnPlayerTankCreate;
    /// <summary>
    /// Carries the current wave's combined health as a fraction; CreateWave sends 1 and
    /// Tank_OnHealthChanged sends the recomputed value.
    /// </summary>
    public static event Action<float> OnGeneralTankHealthChange;

    #endregion

    #region Properties

    public int CurrentWave { get { return currentWave; } }

    /// <summary>
    /// Last of FirstTeamShoot or SecondTeamShoot entered; CreateWave reads it to decide whether new
    /// AI tanks are activated.
    /// </summary>
    public LevelState PreviousShootingState { get; set; }

    /// <summary>
    /// Assigned in FillListTankTypes; the wave lookups, the health handler and every analytics call
    /// here read it, so they depend on that assignment having happened.
    /// </summary>
    private TournamentInfo TournamentInfo { get; set; }

    #endregion

    #region Base

    protected override void OnEnable() {
        base.OnEnable();
        // The health event is static, so the matching unsubscribe in OnDisable keeps a disabled
        // level from still receiving every tank's health changes.
        Tank.OnHealthChanged += Tank_OnHealthChanged;
    }

    protected override void OnDisable() {
        base.OnDisable();
        Tank.OnHealthChanged -= Tank_OnHealthChanged;
    }

    /// <summary>
    /// True only for a first-team tank once at least two player tanks have been created and no
    /// first-team tank is alive; while the first player tank is active currentPlayerTank is 1, so
    /// the answer is false.
    /// </summary>
    public bool IsLastPlayerTank(Tank tank) {
        if (FirstTeamTanks.Contains(tank) && this.currentPlayerTank >= 2) {
            return !IsFirstTeamAlive;
        }
        else {
            return false;
        }
    }
    /// <summary>
    /// True only for a second-team tank once the final wave has been created (currentWave has
    /// reached the wave count) and the whole second team is dead.
    /// </summary>
    public bool IsLastEnemyTank(Tank tank) {
        if (SecondTeamTanks.Contains(tank) && this.currentWave >= this.TournamentInfo.tournamentWaveInfo.Count) {
            return !IsSecondTeamAlive;
        }
        else {
            return false;
        }
    }

    protected override void TakeWeapon(List<Tank> tanks) {
        // Counts only the living tanks handled so far; the AI fallback uses it as the index into
        // the active wave's tankInfos.
        int index = 0;
        for (int i = 0; i < tanks.Count; i++) {
            if (tanks[i].IsAlive) {
                WeaponGeneral weapon = null;
                // AI tanks take their list from their AI, player tanks from the tank itself.
                List<WeaponBarInfo> weapons = tanks[i].IsAI ? tanks[i].AI.AvailableWeapons() : tanks[i].AvailableWeapons;

                // With no weapons, an AI tank is re-seeded from the active wave's config and then
                // picks at random, while a player tank falls back to BigShot.
                if (weapons.IsNull() || weapons.Count == 0) {
                    if (tanks[i].IsAI) {
                        // currentWave is one-based, so minus one is the active wave's index.
                        WeaponType[] weaponBarInfos = this.TournamentInfo.tournamentWaveInfo[currentWave - 1].tankInfos[index].weaponTypes;
                        tanks[i].SetAvailableWeapons(ContentManager.WeaponTypesFromWeaponBarInfos(weaponBarInfos, false), -1);
                        weapons = tanks[i].AI.AvailableWeapons();
                        CustomDebug.LogWarning("Weapon list is NULL or empty");
                        weapon = CharacterManager.WeaponByType(weapons.RandomObject().type);
                    }
                    else {
                        weapon = CharacterManager.WeaponByType(WeaponType.BigShot);
                    }
                }
                else if (tanks[i].IsAI && tanks[i].AI.IsMustMiss) {
                    foreach (var weaponInfo in weapons) {
                        if (!weaponInfo.isRare) {
                            weapon = CharacterManager.WeaponByType(weaponInfo.type);
                            break;
                        }
                    }
                    if (weapon == null) {
                        weapon = CharacterManager.WeaponByType(weapons.RandomObject().type);
                    }
                }
                else {
                    weapon = CharacterManager.WeaponByType(weapons.RandomObject().type);
                }

                if (weapon == null) {
                    CustomDebug.LogWarning("WEAPON IS NULL");
                }
                tanks[i].ChangeWeapon(weapon, -1);
                index++;
            }
        }
    }

    /// <summary>
    /// Caches the tournament before CreateWave reads its waves. Both counters are 0 here, so this
    /// spawns player tank type 0 and wave 0; it relies on playerTankTypes already holding the types
    /// added on entering Prepare.
    /// </summary>
    protected override void FillListTankTypes() {
        TournamentInfo = SingletonMonoBehaviour<LevelManager>.Instance.CurrentChoosedTournament;

        CreatePlayerTank(this.currentPlayerTank);
        CreateWave(this.TournamentInfo.tournamentWaveInfo[this.currentWave]);
    }

    /// <summary>
    /// Makes every tank's engine update its position immediately; used when spawning mid-match
    /// instead of waiting for the frame coroutine.
    /// </summary>
    private void ForceTankUpdatePosition() {
        foreach (var tank in Tanks) {
            tank.Engine.ForceUpdatePosition();
        }
    }

    private void CreateWave(TournamentWaveInfo waveInfo) {
        // Increment comes first, so everything below and OnWaveCreate see the new one-based wave
        // number.
        this.currentWave++;
        this.currentDeathTank = 0;
        OnGeneralTankHealthChange.SafeInvoke(1f);

        // Nicknames are drawn without repeats from a per-wave copy of the placeholder list; when
        // it runs out the tank is named "player".
        List<string> copyNames = new List<string>(this.placeholderTankNicknames);
        for (int i = 0; i < waveInfo.tankInfos.Count; i++) {
            var tankInfo = waveInfo.tankInfos[i];

            Tank tankPrefab = this.CharacterManager.TankByType(tankInfo.tankType);

            string name = null;
            if (copyNames.Count > 0) {
                int index = Random.Next(copyNames.Count - 1);
                name = copyNames[index];
                copyNames.RemoveAt(index);
            }

            // Prefix, tank index and wave number are concatenated as strings, e.g. tank 0 of wave
            // 1 gives "driverId201".
            string playerId = "driverId2" + i + this.currentWave;
            float startPos = GetTankPosition(false);
            Tank tank = CreateTank(tankPrefab, playerId, true, SecondTeamTanks, startPos, false);
            tank.Nickname = name == null ? "player" : name;

            AI ai = AddAi(tank);
            ai.SetAISettings(tankInfo.aiSettings);
            // New AI is activated after 1 s only when the last shooting state was the first
            // team's; otherwise this method leaves it inactive.
            if (this.PreviousShootingState == LevelState.FirstTeamShoot) {
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                    ai.Activate();
                } , 1f);
            }

            // Enemy weapons come from the wave config with flag true and slot 0, where player
            // tanks use -1.
            List<WeaponBarInfo> weaponTypes = ContentManager.WeaponTypesFromWeaponBarInfos(tankInfo.weaponTypes, true);
            tank.SetAvailableWeapons(weaponTypes, 0);
            tank.NewWeaponTypes = cachedProgressManager.NewOpenNotPlayedWeapons;

            tank.DamageMultiplier = tankInfo.damageMultiplier;
            // HPMultiplier is multiplied while DamageMultiplier is replaced, e.g. an existing 1.2
            // with config 1.5 gives 1.8; health is then reset to the new maximum so the tank
            // starts full.
            tank.HPMultiplier *= tankInfo.hpMultiplier;
            tank.HealthPoints = tank.MaxHealthPoints;

            tank.TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStop);

            SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.TournamentTankAppear, tank.CachedTransform, true);
        }

        // Mid-match spawns update positions and GUI at once; in round 0 positions are updated one
        // frame later by the coroutine.
        if (RoundNumber > 0) {
            ForceTankUpdatePosition();
            SetActiveGUIObjects(this.CurrentLevelState);
        }
        else {
            StartCoroutine(UpdateTanksPositionAfterFrame());
        }

        OnWaveCreate.SafeInvoke(CurrentWave);
    }

    /// <summary>
    /// currentTankIndex is the zero-based entry of playerTankTypes; callers pass currentPlayerTank
    /// before this method raises it, so the first call uses 0 and the second 1.
    /// </summary>
    private void CreatePlayerTank(int currentTankIndex) {
        this.currentPlayerTank++;
        this.currentTankDeathPopupCount = 0;
        List<string> copyNames = new List<string>(this.placeholderTankNicknames);

        TankType tankType = this.playerTankTypes[currentTankIndex];
        Tank tankPrefab = this.CharacterManager.TankByType(tankType);
        string name = null;
        if (copyNames.Count > 0) {
            int index = Random.Next(copyNames.Count - 1);
            name = copyNames[index];
            copyNames.RemoveAt(index);
        }

        // E.g. the first player tank gets "driverId1" + 0 + 1, i.e. "driverId101".
        string playerId = "driverId1" + currentTankIndex + this.currentPlayerTank;
        float startPos = GetTankPosition(true);
        Tank tank = CreateTank(tankPrefab, playerId, false, FirstTeamTanks, startPos, false);
        tank.Nickname = name == null ? "player" : name;

        List<WeaponBarInfo> currentWeaponTypes = SingletonMonoBehaviour<ContentManager>.Instance.GetStartWeaponForTank(tankType, false);

        tank.SetAvailableWeapons(currentWeaponTypes, -1);
        tank.NewWeaponTypes = this.cachedProgressManager.NewOpenNotPlayedWeapons;

        tank.TankSkeletonAnimation.EnableAnimation(false, AnimationType.TankStop);
        SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.TournamentPlayerTankAppear, tank.CachedTransform, true);
        // The new tank replaces the PlayerTank reference that revive and debug code use.
        this.PlayerTank = tank;
        this.PlayerTank.TankInfo.SetHealthBarColor(true);
        // A replacement tank spawned mid-match also needs the HUD nicknames refreshed and a weapon
        // taken now; in round 0 that is left to the normal start flow.
        if (RoundNumber > 0) {
            InitHUDWithNicknames();
            ForceTankUpdatePosition();
            SetActiveGUIObjects(this.CurrentLevelState);
            tank.GetWeapon(tank);
        }
        else {
            StartCoroutine(UpdateTanksPositionAfterFrame());
        }
        OnPlayerTankCreate.SafeInvoke();
    }

    /// <summary>
    /// The first-team and second-team checks are independent ifs, so both can schedule actions in
    /// the same call; delay only affects the PreFinish to Finish step.
    /// </summary>
    protected override void CheckOnLevelEnd(float delay) {
        // Stores the result globally, enters PreFinish, and after the delay moves to Finish only
        // if nothing else changed the state in the meantime.
        Action finishAction = () => {
            resultType = GetResultType();
            SingletonMonoBehaviour<LevelManager>.Instance.LastLevelResultType = resultType;
            CurrentLevelState = LevelState.PreFinish;
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                if (CurrentLevelState == LevelState.PreFinish) {
                    CurrentLevelState = LevelState.Finish;
                }
            },
            delay);
        };

        // Moves the camera 5 s later, one second before the 6 s spawn scheduled below, toward
        // where the next tank or wave appears.
        Action<Vector3> cameraAction = newPosition => {
            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                this.CameraController.SetPositionScale(CameraInfo.SetCamera(
                    1f,
                    newPosition,
                    this.CameraController.StartCameraScale == this.CameraController.PlayerScale
                        ? this.CameraController.StartCameraScale : this.CameraController.PlayerScale));
            },
            5f);
        };

        if (AliveInTeamCount(FirstTeamTanks) == 0) {
            // Another tank type remains: with two types, the first death gives 1 < 2 and spawns
            // the second tank, while the second death gives 2 < 2 and finishes the level.
            if (this.currentPlayerTank < playerTankTypes.Count) {
                // Camera target is the player start position shifted by one interval more than the
                // current first-team tank count.
                Vector3 newPosition = new Vector3(GetTankPosition(true) + this.tankXInterval * (FirstTeamTanks.Count + 1), tankYPositon, tankZPositon);
                cameraAction(newPosition);

                // Re-checks after 6 s so no extra tank is spawned if a first-team tank is alive
                // again by then; 2 s later an EffectDelay state is turned into BonusTime.
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                    if (AliveInTeamCount(FirstTeamTanks) == 0) {
                        CreatePlayerTank(this.currentPlayerTank);
                    }
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                        if (this.CurrentLevelState == LevelState.EffectDelay)
                            this.CurrentLevelState = LevelState.BonusTime;
                    },
                    2f);
                },
                6f);
            }
            else {
                finishAction();
            }
        }

        // Reports the cleared wave with its one-based number and both session tanks with levels
        // shown one higher than stored.
        if (AliveInTeamCount(SecondTeamTanks) == 0) {
            GUITank leftTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer);
            GUITank rightTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer);
            
            SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(
                $"{AnalyticsKeys.ParametersKeys.TOURNAMENT}_{GetTournamentNumberStr(this.TournamentInfo.number)}", new Dictionary<string, object>() {
                    { AnalyticsKeys.ParametersKeys.WAVE_LEVEL, currentWave.ToString() },
                    { AnalyticsKeys.ParametersKeys.TANK_1, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(leftTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_1_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer) + 1).ToString() },
                    { AnalyticsKeys.ParametersKeys.TANK_2, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(rightTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_2_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer) + 1).ToString() }
                });

            // DoubleKill plays after the second wave is cleared and TripleKill after the third;
            // other waves get no feedback.
            if (this.currentWave == 2) {
                this.CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.DoubleKill);
            }
            else {
                if (this.currentWave == 3) {
                    this.CurrentPositiveFeedback.StartAnimationFeedback(PositiveFeedbackType.TripleKill);
                }
            }
            // currentWave also indexes the next wave: with three waves, clearing wave 1 gives 1 <
            // 3 and spawns entry 1, while clearing wave 3 gives 3 < 3 and finishes.
            if (this.currentWave < this.TournamentInfo.tournamentWaveInfo.Count) {
                // The camera only moves when entry currentWave + 1 exists, since that entry's tank
                // count sets the offset.
                if (this.TournamentInfo.tournamentWaveInfo.Count > this.currentWave + 1) {
                    Vector3 newPosition = new Vector3(
                    GetTankPosition(false) - this.tankXInterval * this.TournamentInfo.tournamentWaveInfo[this.currentWave + 1].tankInfos.Count, tankYPositon, tankZPositon);
                    cameraAction(newPosition);
                }

                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                    if (AliveInTeamCount(SecondTeamTanks) == 0) {
                        CreateWave(this.TournamentInfo.tournamentWaveInfo[this.currentWave]);
                    }
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                        if (this.CurrentLevelState == LevelState.EffectDelay)
                            this.CurrentLevelState = LevelState.BonusTime;
                    },
                    2f);
                },
                6f);
            }
            else {
                finishAction();
            }
        }
    }

    /// <summary>
    /// OnTankDeath raises the popup counter only after this returns, so the first popup sees 0 and
    /// the second 1, which disables the first button and enables the last one.
    /// </summary>
    protected override void ShowPostDeathPopup() {
        GUIManager.ShowPopup(PopupType.YouDied);
        GUIManager.InputEnable(this);

        YouDiedPopup popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.YouDied) as YouDiedPopup;
        popup.SetCoinsCount(this.tankReanimateGemsCount);
        popup.Timer.InitializeTimer(10, true);
        // Captured once when the popup opens; the coin and network-retry callbacks reuse this
        // value.
        Boolean isActiveCoinsButton = this.cachedProgressManager.Gems >= this.tankReanimateGemsCount;
        popup.SetButtonsEnabled(this.currentTankDeathPopupCount != 1,
            isActiveCoinsButton, true,
            SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive || this.currentTankDeathPopupCount == 1);

        // Gem revive: revive, clear the AI-death flag and popups, charge the gems, then re-run the
        // end check at half the finish delay so a pending spawn or finish is re-evaluated.
        popup.SetCoinsCallback(() => {
            ReanimateTank(PlayerTank);
            this.isPlayerDieByAI = false;
            GUIManager.ClearPopups();
            this.cachedProgressManager.AddGems(-this.tankReanimateGemsCount, null, AnalyticsKeys.ParametersKeys.PurchaseType.REVIVE);
            if (!isActiveCoinsButton) {
                SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("noMoneyClick");
            }
            CheckOnLevelEnd(this.showFinishDelay / 2f);

            SendUseReviveEvent(true);
        });

        // Stops the popup timer while the video plays; on success the tank is revived, and on
        // failure the no-network popup's callback reopens YouDied with its timer running again and
        // the first button disabled.
        popup.SetAdCallback(() => {
            popup.Timer.IsTimerActive = false;
            SingletonMonoBehaviour<AdvertisingManager>.Instance.HideBanner();
            SingletonMonoBehaviour<AdvertisingManager>.Instance.VideoType = AnalyticsKeys.ParametersKeys.VideoType.REVIVE_TOURNAMENT; 
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo(noProblems => {
                if (noProblems) {
                    GUIManager.ClearPopups();
                    ReanimateTank(PlayerTank);
                    CheckOnLevelEnd(this.showFinishDelay / 2f);
                }
                else {
                    NoNetworkPopup networkPopup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.NoNetwork) as NoNetworkPopup;
                    networkPopup.Callback = () => {
                        GUIManager.ShowPopup(PopupType.YouDied);
                        popup.Timer.IsTimerActive = true;
                        popup.SetButtonsEnabled(false,
                        isActiveCoinsButton,
                        true,
                        SingletonMonoBehaviour<SubscriptionManager>.Instance.IsSubscriptionActive);
                    };
                }
                this.ShowBanner();
            });

            SendUseReviveEvent(false);
        });

        // Declining the revive finishes the player tank's death and reports the decline.
        popup.SetCloseCallback(() => {
            TankDeathFinish(this.PlayerTank);
            SendCloseReviveEvent();
        });
    }

    /// <summary>
    /// Player deaths get the popup only for the first two deaths of each player tank; any later
    /// death, and every other tank's death, goes straight to TankDeathFinish after the staggered
    /// delay.
    /// </summary>
    protected override void OnTankDeath(Tank tank) {
        this.currentDeathTank++;
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
            if (tank.IsPlayerTank && this.currentTankDeathPopupCount < 2) {
                // Input stays disabled for saveMeViewDelay before the popup opens; the popup then
                // re-enables input.
                this.isPlayerDieByAI = true;
                GUIManager.InputDisable(this);
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                    this.isPlayerDieByAI = false;
                    this.ShowPostDeathPopup();
                    this.currentTankDeathPopupCount++;
                },
                this.saveMeViewDelay);
            }
            else {
                TankDeathFinish(tank);
            }
        },
        this.currentDeathTank * 0.1f);
    }

    /// <summary>
    /// Session tank types and the winning tournament's date and used tanks are recorded before the
    /// base handler runs; analytics for start and result are sent after it.
    /// </summary>
    protected override void ChangeLevelStateOldNew(LevelState previousState, LevelState nextState) {
        if (nextState == LevelState.Prepare) {
            this.playerTankTypes.Add(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer);
            this.playerTankTypes.Add(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer);
        }
        else if (nextState == LevelState.Finish) {
            if (GetResultType() == ResultScreenType.Win) {
                cachedProgressManager.SetLastDateTournament(SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet, this.TournamentInfo.number);
                cachedProgressManager.SetUsedTank(new TankType[] { SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer, SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer }, this.TournamentInfo.number);
            }
        }

        // Remembered before the base call so a wave created during the state change sees the
        // newest shooting side.
        if (nextState == LevelState.FirstTeamShoot || nextState == LevelState.SecondTeamShoot) {
            this.PreviousShootingState = nextState;
        }
        
        base.ChangeLevelStateOldNew(previousState, nextState);

        if (nextState == LevelState.Prepare) {
            GUITank leftTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer);
            GUITank rightTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer);
            SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.TOURNAMENT_START, new Dictionary<string, object>() {
                    { AnalyticsKeys.ParametersKeys.TOURNAMENT_LEVEL, GetTournamentNumberStr(this.TournamentInfo.number) },
                    { AnalyticsKeys.ParametersKeys.TANK_1, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(leftTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_1_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer) + 1).ToString() },
                    { AnalyticsKeys.ParametersKeys.TANK_2, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(rightTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_2_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer) + 1).ToString() }
                });
        }
        else if (nextState == LevelState.Finish) {
            GUITank leftTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer);
            GUITank rightTank = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer);

            string typeWin = GetResultType() == ResultScreenType.Win
                ? AnalyticsKeys.TOURNAMENT_WIN
                : AnalyticsKeys.TOURNAMENT_LOSE;
            SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(typeWin, new Dictionary<string, object>() {
                    { AnalyticsKeys.ParametersKeys.TOURNAMENT_LEVEL, GetTournamentNumberStr(this.TournamentInfo.number) },
                    { AnalyticsKeys.ParametersKeys.TANK_1, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(leftTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_1_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer) + 1).ToString() },
                    { AnalyticsKeys.ParametersKeys.TANK_2, SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(rightTank.TankName) },
                    { AnalyticsKeys.ParametersKeys.TANK_2_LEVEL, (SingletonMonoBehaviour<ProgressManager>.Instance.GetTankLevel(SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeRightPlayer) + 1).ToString() }
                });
        }
    }

    /// <summary>
    /// Maps tournament number to its analytics label: 2 is "normal", 3 is "legendary", any other
    /// value, including 1 or 0, is "easy".
    /// </summary>
    private string GetTournamentNumberStr(int number) {
        string waveNumber = "easy";
        if (number == 2) {
            waveNumber = "normal";
        }
        else if (number == 3) {
            waveNumber = "legendary";
        }
        return waveNumber;
    }

    /// <summary>
    /// Same mapping scheme for wave-clear keys: 2 and 3 get their own key, any other number the
    /// first wave's key.
    /// </summary>
    private string GetWaveNumberStr(int number) {
        string waveNumber = AnalyticsKeys.WAVE_1_CLEAR;
        if (number == 2) {
            waveNumber = AnalyticsKeys.WAVE_2_CLEAR;
        }
        else if (number == 3) {
            waveNumber = AnalyticsKeys.WAVE_3_CLEAR;
        }
        return waveNumber;
    }

    /// <summary>
    /// withGems selects the gems currency key, otherwise the video key.
    /// </summary>
    protected override void SendUseReviveEvent(bool withGems) {
        string reviveType = withGems 
            ? AnalyticsKeys.ParametersKeys.CurrencyType.GEMS
            : AnalyticsKeys.ParametersKeys.VIDEO;

        SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.TOURNAMENT_REVIVE_ACCEPT, new Dictionary<string, object>() {
            { AnalyticsKeys.ParametersKeys.REVIVE_TYPE, reviveType },
            { AnalyticsKeys.ParametersKeys.TOURNAMENT_LEVEL,  GetTournamentNumberStr(this.TournamentInfo.number)}
        });
    }
    protected override void SendCloseReviveEvent() {
        SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.TOURNAMENT_REVIVE_DECLINE, new Dictionary<string, object>() { { AnalyticsKeys.ParametersKeys.TOURNAMENT_LEVEL, GetTournamentNumberStr(this.TournamentInfo.number) } });
    }

    /// <summary>
    /// Both arguments are ignored; any tank's health change recomputes the whole enemy wave. Each
    /// living enemy adds its health fraction, dead ones add nothing, and the sum is divided by the
    /// wave's tank count: two tanks, one dead and one at 50 of 100, give 0.5 / 2 = 0.25.
    /// </summary>
    private void Tank_OnHealthChanged(bool isLeft, float healthRatio) {
        float currentSummaryRatio = 0f;
        int fullHP = this.TournamentInfo.tournamentWaveInfo[this.currentWave - 1].tankInfos.Count;
        for (int i = 0; i < SecondTeamTanks.Count; i++) {
            if (SecondTeamTanks[i].IsAlive) {
                currentSummaryRatio += (1f / SecondTeamTanks[i].MaxHealthPoints) * SecondTeamTanks[i].HealthPoints;
            }
        }
        OnGeneralTankHealthChange.SafeInvoke(currentSummaryRatio / fullHP);
    }

    #endregion

    #region Debug

    /// <summary>
    /// Debug buttons, drawn only while the game manager's GUI is visible: kill one random living
    /// enemy, kill one enemy plus the player tank, kill every living enemy, or kill every living
    /// first-team tank.
    /// </summary>
    public override void CustomGUI_OnDebugGUI() {
        base.CustomGUI_OnDebugGUI();

        if (gameManager.IsVisibleOnGUI) {
            GUIStyle labelStyle = new GUIStyle();
            labelStyle.fontSize = 30;
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.normal.textColor = Color.red;
            labelStyle.alignment = TextAnchor.UpperLeft;

            if (GUI.Button(new Rect(200f, 500f, 100f, 100f), "Kill One")) {
                List<Tank> aliveTank = SecondTeamTanks.FindAll(item => item.IsAlive);
                if (aliveTank != null && aliveTank.Count > 0) {
                    aliveTank.RandomObject().ChangeForciblyHealthPoints(0);
                }
            }
            
            if (GUI.Button(new Rect(200f, 600f, 100f, 100f), "Kill Two")) {
                List<Tank> aliveTank = SecondTeamTanks.FindAll(item => item.IsAlive);
                if (aliveTank != null && aliveTank.Count > 0) {
                    aliveTank.RandomObject().ChangeForciblyHealthPoints(0);
                }
                PlayerTank.ChangeForciblyHealthPoints(0);
            }

            if (GUI.Button(new Rect(100f, 500f, 100f, 100f), "Win")) {
                foreach (var tank in SecondTeamTanks) {
                    if (tank.IsAlive) {
                        tank.ChangeForciblyHealthPoints(0);
                    }
                }
            }

            if (GUI.Button(new Rect(000f, 500f, 100f, 100f), "Lose")) {
                foreach (var tank in FirstTeamTanks) {
                    if (tank.IsAlive) {
                        tank.ChangeForciblyHealthPoints(0);
                    }
                }
            }
        }
    }

    #endregion
}
