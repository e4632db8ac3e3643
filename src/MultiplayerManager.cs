/*
 * Drives the client side of a multiplayer match. It listens for websocket events, tracks the
 * match's players and which one is master, and brings a non-master client's level in line with the
 * master's sync snapshots. Map info (code 9) switches the game into versus mode, and a
 * player-online notice (1000) makes the master resend a sync. A sync message (12) is applied at
 * once, deferred until a shooting phase ends, or kept for a return into a running match. The event
 * handler stores LastSyncMessage before Sync reads it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using Newtonsoft.Json;

public class MultiplayerManager : SingletonMonoBehaviour<MultiplayerManager> {

    public const string JSON_MODE_KEY = "mode";

    [SerializeField]
    private List<EffectOnTerrain> effectOnTerrainPrefabs;
    [SerializeField]
    private List<BonusBox> bonusBoxPrefabs;
    /// <summary>
    /// Per-platform tables mapping an application version to a multiplayer content version;
    /// OnEnable loads only the list for the running platform.
    /// </summary>
    [SerializeField]
    private List<MultiplayerContentInfo> androidMultiplayerContentInfos;
    [SerializeField]
    private List<MultiplayerContentInfo> iosMultiplayerContentInfos;

    [Serializable]
    private struct MultiplayerContentInfo
    {
        public string applicationVersion;
        public string contentVersion;
    }

    private LevelMultiplayer levelMultiplayer;
    /// <summary>
    /// Set when a sync arrives during a shooting phase, and consumed when the level leaves that
    /// phase.
    /// </summary>
    private bool isNeedSync;
    private bool isInternetNotReachable;
    private Dictionary<string, string> multiplayerContentDictionary = new Dictionary<string, string>();

    public bool WasReturnInMultiplayerGame { get; set; }
    public SyncMessage LastSyncMessage { get; set; }
    /// <summary>
    /// Cached on first access from the current level; the explicit cast throws if that level is not
    /// a multiplayer level.
    /// </summary>
    public LevelMultiplayer LevelMultiplayer {
        get {
            if(levelMultiplayer == null) {
                levelMultiplayer = (LevelMultiplayer)SingletonMonoBehaviour<LevelManager>.Instance.Level;
            }
            return levelMultiplayer;
        }
    }
    public bool IsPlayerAfterDisconnect { get; set; }
    public MultiplayerEventMatch CurrentMatch { get; set; }
    public MultiplayerEventPlayer[] AllPlayers { get; set; }
    public MultiplayerEventPlayer Player { get; set; }
    /// <summary>
    /// Takes the lowest masterId among Player and AllPlayers and returns the first player holding
    /// it; for example, masterIds 3, 1, 2 give the player with 1. Needs both Player and AllPlayers
    /// set, and returns null if Player's id is lower than every id in AllPlayers.
    /// </summary>
    public MultiplayerEventPlayer MasterPlayer {
        get {
            int masterPlayerNumber = Player.masterId;
            for (int i = 0; i < AllPlayers.Length; i++) {
                masterPlayerNumber = Mathf.Min(AllPlayers[i].masterId, masterPlayerNumber);
            }
           return Array.Find(AllPlayers, item => item.masterId == masterPlayerNumber);
        }
    }
    public bool AmIMasterPlayer {
        get {
            // True while Player is null, which includes a device ID not found among the match
            // players; the short-circuit also keeps MasterPlayer from reading a null Player.
            return Player == null || Player.masterId == MasterPlayer.masterId;
        }
    }
    /// <summary>
    /// Falls back to the running application version itself when the table has no entry for it.
    /// </summary>
    public string MultiplayerContentVersion
    {
        get
        {
            string result = string.Empty;
            string appVer = Application.version;
            if (!multiplayerContentDictionary.TryGetValue(appVer, out result))
            {
                result = appVer;
            }
            return result;
        }
    }

    private void OnEnable() {
        WebsocketsManager.OnEventCall += WebsocketsManager_OnEventCall;
        Level.OnLevelStateChanged += LevelMultiplayer_OnLevelStateChanged;

        // Dictionary.Add throws on a repeated application version, so each list needs unique
        // versions.
        var lists = Application.platform == RuntimePlatform.IPhonePlayer ? iosMultiplayerContentInfos : androidMultiplayerContentInfos;
        for (int i = 0; i < lists.Count; i++)
        {
            multiplayerContentDictionary.Add(lists[i].applicationVersion, lists[i].contentVersion);
        }
    }

    private void OnDisable() {
        WebsocketsManager.OnEventCall -= WebsocketsManager_OnEventCall;
        Level.OnLevelStateChanged -= LevelMultiplayer_OnLevelStateChanged;
    }

    /// <summary>
    /// Only gaining focus is reported; losing focus sends nothing.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
        if(hasFocus) {
            SendPlayerOnlineInfo(hasFocus);
        }
    }
    
    /// <summary>
    /// Applies LastSyncMessage on non-master clients only, so it must already have been stored by
    /// the code 12 handler.
    /// </summary>
    public void Sync() {
        if(!AmIMasterPlayer) {
            LevelMultiplayer.RandomSeeds = LastSyncMessage.RandomSeeds;

            TerrainManager terrainManager = SingletonMonoBehaviour<TerrainManager>.Instance;
            Transform terrainContainerTrans = terrainManager.CurrentTerrain.transform;
            terrainManager.UpdateTerrain(LastSyncMessage.StartTerrainPoints);
            LevelMultiplayer.CounterID = LastSyncMessage.CounterID;
            SingletonMonoBehaviour<BonusManager>.Instance.CounterID = LastSyncMessage.BonusCounterID;

            // Each tank listed in the snapshot has its sync flags cleared, then takes its
            // position, route index, rotation, HP and fuel from the message.
            foreach (var tankInfo in LastSyncMessage.TanksInfo) {
                Tank tank = LevelMultiplayer.GetTankByID(tankInfo.DriverID);
                tank.IsNeedSyncTransform = false;
                tank.IsNeedSyncBarrelAngle = false;

                // A tank with no HP is marked dead at start only when rejoining or after a pause
                // during targeting.
                if(WasReturnInMultiplayerGame || LevelMultiplayer.IsWasPauseOnCurrentTargeting) {
                    if(tankInfo.HP <= 0) {
                        tank.SetDeathOnStart();
                    }
                }
                tank.ForceHandleTankTransform(tankInfo.TankTransform.Position, tankInfo.TankTransform.CurrentRoutIndex, tankInfo.TankTransform.EulerAngles);
                tank.HealthPoints = tankInfo.HP;
                tank.Engine.GasTankVolume = tankInfo.Fuel;
            }

            // Because && binds tighter than ||, the round and state are adopted in two cases. One
            // is a pause during targeting with the snapshot round ahead (for example, 5 against
            // 4). The other is any time the level waits for sync. The pending box-drop task is
            // then cancelled.
            if(LevelMultiplayer.IsWasPauseOnCurrentTargeting && LastSyncMessage.RoundNumber - LevelMultiplayer.RoundNumber > 0 || LevelMultiplayer.CurrentLevelState == LevelState.WaitSync) {
                LevelMultiplayer.RoundNumber = LastSyncMessage.RoundNumber;
                LevelMultiplayer.CurrentLevelState = (LevelState)LastSyncMessage.LevelState;
                TimeMessage timeMessage = LastSyncMessage.TimeMessage;
                LevelMultiplayer.IsTimerActive = true;
                LevelMultiplayer.CurrentTimerTime = (float)timeMessage.currentTimerTime;
                SingletonMonoBehaviour<Scheduler>.Instance.UnscheduleTask(SingletonMonoBehaviour<BonusManager>.Instance.EventBoxDroppedTask);
            }

            if (!LevelMultiplayer.IsTimerActive)
            {
                LevelMultiplayer.IsTimerActive = true;
            }

            // Terrain effects from the snapshot are recreated only on a return into the game.
            if (WasReturnInMultiplayerGame) {
                foreach (var effectOnTerrainInfo in LastSyncMessage.EffectOnTerrainInfos) {
                    CreateEffectOnTerrain(effectOnTerrainInfo, terrainContainerTrans);
                }
            }

            // Cleared so later syncs skip the return-only effect recreation.
            WasReturnInMultiplayerGame = false;
        }
    }

    /// <summary>
    /// Records the match and its players, marks every player as in game, and finds this device's
    /// player by the websocket device ID. Only the master picks a background (the int Random.Range
    /// yields 1 or 2), enters versus mode and hides the match search popup.
    /// </summary>
    public void HandleStartMatchMessage(MultiplayerEventMessageStartingMatch message) {
        CurrentMatch = message.match;
        AllPlayers = message.match.players;
        foreach (var tank in AllPlayers)
        {
            tank.isInGame = true;
        }
        Player = Array.Find(AllPlayers, item => item.id == SingletonMonoBehaviour<WebsocketsManager>.Instance.GeneratedDeviceID);
        CustomDebug.Log("I AM MASTER PLAYER: " + this.AmIMasterPlayer);
        if (AmIMasterPlayer) {
            SingletonMonoBehaviour<TerrainManager>.Instance.CurrentBackgroundType = (BackgroundType)UnityEngine.Random.Range(1, 3);
            SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
            (SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup as MatchSearchPopup).Hide();
        }
    }

    public void HandleLeaveMatchMessage(MultiplayerEventMessageLeavingMatch message)
    {
        // Ignored outside multiplayer levels. A deserter who still has a tank is killed; a missing
        // tank or a missing level is handled like a disconnect.
        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer)
        {
            if (LevelMultiplayer != null)
            {
                Tank tank = LevelMultiplayer.GetTankByID(message.deserterId);
                if (tank != null)
                {
                    LevelMultiplayer.ForceTankDeath(tank);
                }
                else
                {
                    HandleDiconnectMatchMessage();
                }
            }
            else
            {
                HandleDiconnectMatchMessage();
            }
        }
    }

    public void HandleDiconnectMatchMessage()
    {
        // Shows the no-network popup only during an active multiplayer match, not in the menu or
        // result states; its callback returns to the menu if the game manager still exists.
        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer && SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Menu && SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Result)
        {
            var popup = SingletonMonoBehaviour<GUIPopupManager>.Instance.ReturnPopupWithId(PopupType.NoNetwork) as NoNetworkPopup;
            if (popup != null)
            {
                popup.Callback = () =>
                {
                    var manager = SingletonMonoBehaviour<GameManager>.InstanceIfExist;
                    if (manager != null)
                    {
                        manager.CurrentGameState = GameState.Menu;
                    }
                };
                GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
            }
        }
    }

    /// <summary>
    /// The payload is turned into JSON through WebsocketsManager.PayloadToJson and deserialized by
    /// event code; unlisted codes are ignored.
    /// </summary>
    private void WebsocketsManager_OnEventCall(int eventcode, object content, object packet) {
        Packet packetEvent = (Packet)packet;
        string payloadJson = WebsocketsManager.PayloadToJson(packetEvent.Payload, "act");

        switch (eventcode) {
            // Map info sets the terrain curve and background first; the switch to versus mode
            // follows 0.1 seconds later, hiding the active popup if one is open.
            case 9: {
                var mapInfoMessage = JsonConvert.DeserializeObject<MapInfoMessage>(payloadJson);
                SingletonMonoBehaviour<TerrainManager>.Instance.KeyFramePropertiesForGeneratingCurve = mapInfoMessage.KeyFramePropertiesForCurve;
                SingletonMonoBehaviour<TerrainManager>.Instance.CurrentBackgroundType = (BackgroundType)mapInfoMessage.BackgroundType;
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                    SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.Multiplayer;
                    SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;

                    if (SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup != null) {
                        (SingletonMonoBehaviour<GUIPopupManager>.Instance.ActivePopup as MatchSearchPopup).Hide();
                    }
                }, 0.1f);
                break;
            }

            // A player came online, so the master resends a sync to that player, but only during a
            // targeting phase.
            case 1000: {
                var playerOnlineMessage = JsonConvert.DeserializeObject<PlayerOnlineMessage>(payloadJson);
                if (playerOnlineMessage.IsOnline && AmIMasterPlayer) {
                    if (LevelMultiplayer.CurrentLevelState == LevelState.FirstTeamTargeting || LevelMultiplayer.CurrentLevelState == LevelState.SecondTeamTargeting) {
                        LevelMultiplayer.SendSync(playerOnlineMessage.playerId);
                    }
                }
                break;
            }

            // Outside Game and Versus, the snapshot marks a return and loads its map to enter the
            // game. During a shooting phase it is deferred, and otherwise it is applied now.
            case 12: {
                LastSyncMessage = JsonConvert.DeserializeObject<SyncMessage>(payloadJson);
                if (SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Game && SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Versus) {
                    WasReturnInMultiplayerGame = true;
                    SingletonMonoBehaviour<TerrainManager>.Instance.CurrentBackgroundType = (BackgroundType)LastSyncMessage.MapInfo.BackgroundType;
                    SingletonMonoBehaviour<TerrainManager>.Instance.KeyFramePropertiesForGeneratingCurve = LastSyncMessage.MapInfo.KeyFramePropertiesForCurve;
                    SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.Multiplayer;
                    SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Game;
                }else if(LevelMultiplayer.CurrentLevelState == LevelState.FirstTeamShoot || LevelMultiplayer.CurrentLevelState == LevelState.SecondTeamShoot) {
                    isNeedSync = true;
                } else {
                    Sync();
                }
                break;
            }

            default:
                break;
        }
    }

    /// <summary>
    /// Runs a deferred sync once the level leaves either shooting state, for example when it moves
    /// from FirstTeamShoot to any other state.
    /// </summary>
    private void LevelMultiplayer_OnLevelStateChanged(LevelState state, LevelState oldState) {
        if(isNeedSync) {
            if (oldState == LevelState.FirstTeamShoot || oldState == LevelState.SecondTeamShoot) {
                isNeedSync = false;
                Sync();
            }
        }
    }

    /// <summary>
    /// Needs a prefab for the effect's type. The effect is placed at the stored position under the
    /// terrain container and bound to its owner's tank.
    /// </summary>
    private void CreateEffectOnTerrain(MultiplayerEffectOnTerrainInfo weaponRoundActivationInfo, Transform parentTrans) {
        EffectOnTerrain weaponPrefab = effectOnTerrainPrefabs.Find(item => item.WeaponOnTerrainType == weaponRoundActivationInfo.WeaponOnTerrainType);
        EffectOnTerrain weaponOnTerrain = Instantiate(weaponPrefab, weaponRoundActivationInfo.Position, Quaternion.identity, parentTrans);
        weaponOnTerrain.StartRound = weaponRoundActivationInfo.StartRound;
        weaponOnTerrain.AddWeaponsOnTerrain(LevelMultiplayer.GetTankByID(weaponRoundActivationInfo.OwnerDriverID));
    }

    private void CreateBonusBox(BoxInfoMessage bonusBoxInfo, Transform parentTrans) {
        var bonusPrefab = bonusBoxPrefabs.Find(item => (int)item.BonusType == bonusBoxInfo.Type);
        Instantiate(bonusPrefab, bonusBoxInfo.Position, Quaternion.identity, parentTrans);
    }

    /// <summary>
    /// Does nothing until a match assigns Player; key 1000 is the same code the event handler
    /// treats as player online.
    /// </summary>
    private void SendPlayerOnlineInfo(bool isOnline) {
        if (Player != null) {
            var playerOnlineMessage = new PlayerOnlineMessage();
            playerOnlineMessage.key = 1000;
            playerOnlineMessage.UserID = Player.id;
            playerOnlineMessage.IsOnline = isOnline;
            SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(playerOnlineMessage);
        }
    }
}
