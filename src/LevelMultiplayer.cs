using System.Collections.Generic;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using UnityEngine;

public class LevelMultiplayer : Level
{
    private const int RANDOM_SEEDS_COUNT = 64;

    public bool IsWasPauseOnCurrentTargeting { get; set; }

    private MultiplayerManager MultiplayerManager
    {
        get { return SingletonMonoBehaviour<MultiplayerManager>.Instance; }
    }

    private WebsocketsManager WebsocketsManager
    {
        get { return SingletonMonoBehaviour<WebsocketsManager>.Instance; }
    }

    public override int RoundNumber
    {
        get { return base.RoundNumber; }
        set
        {
            base.RoundNumber = value;
            if (RandomSeeds != null && RandomSeeds.Length > 0)
            {
                LastRandomSeed = RandomSeeds[Mathf.Abs(value) % RandomSeeds.Length];
                Random = new System.Random(LastRandomSeed);
            }
        }
    }

    public static int[] GenerateRandomSeeds()
    {
        System.Random random = new System.Random();
        int[] seeds = new int[RANDOM_SEEDS_COUNT];
        for (int i = 0; i < seeds.Length; i++)
        {
            seeds[i] = random.Next();
        }
        return seeds;
    }

    protected override void Awake()
    {
        base.Awake();

        MultiplayerEventPlayer masterPlayer = GetMasterPlayer();
        if (masterPlayer != null && masterPlayer.info != null)
        {
            RandomSeeds = masterPlayer.info.RandomSeeds;
        }
        if (RandomSeeds == null || RandomSeeds.Length == 0)
        {
            RandomSeeds = GenerateRandomSeeds();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        WebsocketsManager.OnEventCall += WebsocketsManager_OnEventCall;
        GameManager.OnGamePause += GameManager_OnGamePause;
    }

    protected override void OnDisable()
    {
        WebsocketsManager.OnEventCall -= WebsocketsManager_OnEventCall;
        GameManager.OnGamePause -= GameManager_OnGamePause;
        base.OnDisable();
    }

    public override void MultiplayerFire(Tank tank)
    {
        if (tank == null || tank != PlayerTank || !IsMyTargeting)
        {
            return;
        }

        WeaponGeneral weapon = tank.Weapons.FirstObject();
        FireMessage message = new FireMessage();
        message.key = (int)MultiplayerEventCodes.Fire;
        message.DriverID = tank.DriverID;
        message.WeaponAngle = tank.WeaponAngle;
        message.WeaponDragRatio = tank.WeaponDragRatio;
        message.BarrelAngle = tank.BarrelAngle;
        message.Position = tank.CachedTransform.position;
        message.Rotation = tank.CachedTransform.rotation;
        message.CurrentRoutIndex = tank.Engine.CurrentRoutIndex;
        message.RoundNumber = RoundNumber;
        if (weapon != null)
        {
            message.WeaponType = (int)weapon.WeaponType;
            message.WeaponLevel = weapon.WeaponLevel;
        }
        WebsocketsManager.SendAct(message);

        tank.IsReadyForShot = true;
        Fire();
    }

    public void SendSync(string playerId)
    {
        TerrainBase terrain = terrainManager.CurrentTerrain;
        SyncMessage message = new SyncMessage();
        message.key = (int)MultiplayerEventCodes.Sync;
        message.RandomSeeds = RandomSeeds;
        message.StartTerrainPoints = terrain != null ? terrain.StartTerrainPoints : null;
        message.TanksInfo = new List<MultiplayerTankInfo>();
        foreach (Tank tank in Tanks)
        {
            message.TanksInfo.Add(GetTankInfo(tank));
        }
        message.Time = WebsocketsManager.ServerTime;
        message.TimeMessage = CreateTimeMessage();
        message.LevelState = (int)CurrentLevelState;
        message.RoundNumber = RoundNumber;
        message.CounterID = CounterID;
        message.BonusCounterID = SingletonMonoBehaviour<BonusManager>.Instance.CounterID;
        message.WasTimerActive = IsTimerActive;
        message.Players = new List<DornevoNetworkPlayer>();
        if (MultiplayerManager.AllPlayers != null)
        {
            foreach (MultiplayerEventPlayer player in MultiplayerManager.AllPlayers)
            {
                if (player.id == playerId)
                {
                    player.isInGame = true;
                }
                DornevoNetworkPlayer networkPlayer = new DornevoNetworkPlayer();
                networkPlayer.UserID = player.id;
                networkPlayer.InGame = player.isInGame;
                networkPlayer.IsFakeUser = player.fake;
                networkPlayer.TeamID = player.team;
                message.Players.Add(networkPlayer);
            }
        }
        message.WeaponLeftTeamWeaponsType = GetTeamWeapons(FirstTeamTanks);
        message.WeaponRightTeamWeaponsType = GetTeamWeapons(SecondTeamTanks);
        message.MapInfo = new MapInfoMessage();
        message.MapInfo.key = (int)MultiplayerEventCodes.Map;
        message.MapInfo.BackgroundType = (int)terrainManager.CurrentBackgroundType;
        message.MapInfo.KeyFramePropertiesForCurve = terrainManager.KeyFramePropertiesForGeneratingCurve;
        message.EffectOnTerrainInfos = new List<MultiplayerEffectOnTerrainInfo>();
        for (int i = 0; i < WeaponsOnTerrain.Count; i++)
        {
            EffectOnTerrain effect = WeaponsOnTerrain[i];
            if (effect != null)
            {
                MultiplayerEffectOnTerrainInfo effectInfo = new MultiplayerEffectOnTerrainInfo();
                effectInfo.ID = i;
                effectInfo.OwnerDriverID = effect.OwnerTank != null ? effect.OwnerTank.DriverID : null;
                effectInfo.WeaponOnTerrainType = effect.WeaponOnTerrainType;
                effectInfo.StartRound = effect.StartRound;
                effectInfo.Position = effect.CachedTransform.position;
                message.EffectOnTerrainInfos.Add(effectInfo);
            }
        }
        message.BonusBoxes = new List<BoxInfoMessage>();
        foreach (BonusBox box in SingletonMonoBehaviour<BonusManager>.Instance.BonusBoxes)
        {
            if (box != null)
            {
                BoxInfoMessage boxInfo = new BoxInfoMessage();
                boxInfo.key = (int)MultiplayerEventCodes.BonusBox;
                boxInfo.ID = box.ID;
                boxInfo.driverID = box.OwnerID;
                boxInfo.Position = box.CachedTransform.position;
                boxInfo.Type = (int)box.BonusType;
                message.BonusBoxes.Add(boxInfo);
            }
        }

        WebsocketsManager.SendAct(message);
    }

    protected override void FillListTankTypes()
    {
        MultiplayerEventPlayer[] players = MultiplayerManager.AllPlayers;
        if (players == null || players.Length == 0)
        {
            base.FillListTankTypes();
            return;
        }

        string firstTeamId = GetMasterPlayer().team;
        foreach (MultiplayerEventPlayer player in players)
        {
            bool isSecondTeam = player.team != firstTeamId;
            PregameInfoMessage info = player.info ?? new PregameInfoMessage();
            TankType tankType = info.TankType == 0 ? SingletonMonoBehaviour<LevelManager>.Instance.CurrentSessionTankTypeLeftPlayer : (TankType)info.TankType;
            Tank tank = CreateTank(CharacterManager.TankByType(tankType), player.id, isSecondTeam, isSecondTeam ? SecondTeamTanks : FirstTeamTanks, GetTankPosition(!isSecondTeam));
            tank.Nickname = string.IsNullOrEmpty(info.nickname) ? "Player" : info.nickname;

            if (info.WeaponTypes != null)
            {
                WeaponType[] weaponTypes = new WeaponType[info.WeaponTypes.Length];
                for (int i = 0; i < weaponTypes.Length; i++)
                {
                    weaponTypes[i] = (WeaponType)info.WeaponTypes[i];
                }
                List<WeaponBarInfo> weapons = ContentManager.WeaponTypesFromWeaponBarInfos(weaponTypes, false);
                for (int i = 0; i < weapons.Count && info.WeaponLevels != null && i < info.WeaponLevels.Length; i++)
                {
                    weapons[i].level = info.WeaponLevels[i];
                }
                tank.SetAvailableWeapons(weapons, -1);
            }

            if (player.id == WebsocketsManager.GeneratedDeviceID)
            {
                PlayerTank = tank;
            }
        }

        SendMatchStartEvent(LevelType);
    }

    protected override void ChangeLevelStateOldNew(LevelState previousState, LevelState modeState)
    {
        base.ChangeLevelStateOldNew(previousState, modeState);

        if (modeState == LevelState.FirstTeamTargeting || modeState == LevelState.SecondTeamTargeting)
        {
            IsWasPauseOnCurrentTargeting = false;
            foreach (Tank tank in CurrentTeam)
            {
                tank.IsReadyForShot = false;
            }
            IsTimerActive = true;
            CurrentTimerTime = TimerDuration;

            if (MultiplayerManager.AmIMasterPlayer)
            {
                WebsocketsManager.SendAct(CreateTimeMessage());
            }
        }
    }

    // A turn that runs out passes at once to the next targeting, whose timer the base UpdateTimer then stops; it starts it again.
    protected override void UpdateTimer(float deltaTime)
    {
        LevelState state = CurrentLevelState;
        base.UpdateTimer(deltaTime);
        if (CurrentLevelState != state && (CurrentLevelState == LevelState.FirstTeamTargeting || CurrentLevelState == LevelState.SecondTeamTargeting))
        {
            IsTimerActive = true;
            CurrentTimerTime = TimerDuration;
        }
    }

    protected override void ForcedTargeting()
    {
        if (CanForceCurrentRound())
        {
            base.ForcedTargeting();
        }
    }

    protected override void ForcedShoot()
    {
        if (!CanForceCurrentRound() || CurrentTeam.Count == 0)
        {
            return;
        }

        RoundCanceledMessage message = new RoundCanceledMessage();
        message.key = (int)MultiplayerEventCodes.CancelRound;
        message.CanceledRoundNumber = RoundNumber;
        message.CanceledRoundPlayer = CurrentTeam == PlayerTeam ? PlayerTank.DriverID : CurrentTeam[0].DriverID;
        WebsocketsManager.SendAct(message);

        base.ForcedShoot();
    }

    private bool CanForceCurrentRound()
    {
        return CurrentTeam == PlayerTeam || MultiplayerManager.AmIMasterPlayer;
    }

    protected override void MultiplayerDownTap(WeaponGeneral weapon)
    {
        TapActivationMessage message = new TapActivationMessage();
        message.key = (int)MultiplayerEventCodes.TapActivation;
        message.DriverID = weapon.TankOwner.DriverID;
        message.WeaponPosition = weapon.CachedTransform.position;
        message.WeaponAngle = weapon.CachedTransform.eulerAngles.z;
        WebsocketsManager.SendAct(message);
    }

    protected override void FinishActions()
    {
        WebsocketsManager.SendMatchFinishEvent();
        base.FinishActions();
    }

    private MultiplayerEventPlayer GetMasterPlayer()
    {
        MultiplayerEventPlayer[] players = MultiplayerManager.AllPlayers;
        if (players == null || players.Length == 0)
        {
            return null;
        }
        return MultiplayerManager.Player != null ? MultiplayerManager.MasterPlayer : players[0];
    }

    private MultiplayerTankInfo GetTankInfo(Tank tank)
    {
        MultiplayerTankInfo info = new MultiplayerTankInfo();
        info.DriverID = tank.DriverID;
        info.HP = tank.HealthPoints;
        info.Fuel = tank.Engine.GasTankVolume;
        info.TankTransform = new TankTransformMessage();
        info.TankTransform.key = (int)MultiplayerEventCodes.TankTransform;
        info.TankTransform.DriverID = tank.DriverID;
        info.TankTransform.Position = tank.CachedTransform.position;
        info.TankTransform.CurrentRoutIndex = tank.Engine.CurrentRoutIndex;
        info.TankTransform.EulerAngles = tank.CachedTransform.eulerAngles;
        info.BarrelTransform = new BarrelTransformMessage();
        info.BarrelTransform.key = (int)MultiplayerEventCodes.BarrelTransform;
        info.BarrelTransform.DriverID = tank.DriverID;
        info.BarrelTransform.Angle = tank.BarrelAngle;
        info.BarrelTransform.Velocity = tank.WeaponDragRatio;
        info.BarrelTransform.IsReadyForShot = tank.IsReadyForShot;
        return info;
    }

    private List<int> GetTeamWeapons(List<Tank> team)
    {
        List<int> result = new List<int>();
        if (team.Count > 0)
        {
            foreach (WeaponType type in team[0].WeaponTypes)
            {
                result.Add((int)type);
            }
        }
        return result;
    }

    private TimeMessage CreateTimeMessage()
    {
        TimeMessage message = new TimeMessage();
        message.key = (int)MultiplayerEventCodes.StartTimer;
        message.time = WebsocketsManager.ServerTime;
        message.currentTimerTime = CurrentTimerTime;
        message.roundNumber = RoundNumber;
        return message;
    }

    private void HandleFire(FireMessage message)
    {
        Tank tank = GetTankByID(message.DriverID);
        if (tank == null || tank == PlayerTank || !tank.IsAlive)
        {
            return;
        }

        tank.ForceHandleTankTransform(message.Position, message.CurrentRoutIndex, message.Rotation);
        tank.WeaponAngle = message.WeaponAngle;
        tank.WeaponDragRatio = message.WeaponDragRatio;
        tank.TargetBarrelAngle = message.BarrelAngle;
        tank.BarrelAngle = message.BarrelAngle;

        WeaponGeneral weapon = tank.Weapons.FirstObject();
        if (weapon == null || (int)weapon.WeaponType != message.WeaponType)
        {
            tank.ChangeWeapon(CharacterManager.WeaponByType((WeaponType)message.WeaponType), message.WeaponLevel);
        }

        tank.IsReadyForShot = true;
        Fire();
    }

    private void HandleTapActivation(TapActivationMessage message)
    {
        Tank tank = GetTankByID(message.DriverID);
        if (tank == null || tank == PlayerTank)
        {
            return;
        }

        foreach (WeaponGeneral weapon in Weapons)
        {
            if (weapon.TankOwner == tank && weapon.HaveTapActivation())
            {
                weapon.CachedTransform.position = message.WeaponPosition;
                weapon.TapActivity();
            }
        }
    }

    private void WebsocketsManager_OnEventCall(int eventcode, object content, object packet)
    {
        Packet packetEvent = packet as Packet;
        if (packetEvent == null || packetEvent.Payload == null)
        {
            return;
        }
        string json = WebsocketsManager.PayloadToJson(packetEvent.Payload, "act");

        switch (eventcode)
        {
            case (int)MultiplayerEventCodes.Fire:
                HandleFire(JsonConvert.DeserializeObject<FireMessage>(json));
                break;

            case (int)MultiplayerEventCodes.TapActivation:
                HandleTapActivation(JsonConvert.DeserializeObject<TapActivationMessage>(json));
                break;

            case (int)MultiplayerEventCodes.Emoji:
                EmojiMessage emoji = JsonConvert.DeserializeObject<EmojiMessage>(json);
                Tank emojiTank = GetTankByID(emoji.DriverID);
                if (emojiTank != null && emojiTank != PlayerTank && emojiTank.TankEmoji != null)
                {
                    emojiTank.TankEmoji.EmojiButtonPressed((EmojiAnimationType)emoji.EmojiType, emoji.DriverID);
                }
                break;

            case (int)MultiplayerEventCodes.StartTimer:
                if (!MultiplayerManager.AmIMasterPlayer)
                {
                    TimeMessage time = JsonConvert.DeserializeObject<TimeMessage>(json);
                    if (time.roundNumber == RoundNumber)
                    {
                        IsTimerActive = true;
                        CurrentTimerTime = (float)time.currentTimerTime;
                    }
                }
                break;

            case (int)MultiplayerEventCodes.CancelRound:
                RoundCanceledMessage canceled = JsonConvert.DeserializeObject<RoundCanceledMessage>(json);
                Tank canceledTank = GetTankByID(canceled.CanceledRoundPlayer);
                if (canceledTank != null && CurrentTeam.Contains(canceledTank) && canceled.CanceledRoundNumber == RoundNumber)
                {
                    base.ForcedTargeting();
                    base.ForcedShoot();
                }
                break;
        }
    }

    private void GameManager_OnGamePause(bool isPaused)
    {
        if (isPaused && (CurrentLevelState == LevelState.FirstTeamTargeting || CurrentLevelState == LevelState.SecondTeamTargeting))
        {
            IsWasPauseOnCurrentTargeting = true;
        }
    }
}
