/*
 * Spawns weapon bonus boxes under the current terrain's bonus root during a level's bonus time and
 * keeps them in a list capped by maxBoxCount. When the level enters BonusTime,
 * Level_OnLevelStateChanged may drop one random box plus a refill box above each tank that is low
 * on weapons, then raises OnAllBoxDropped either at once or after a short delay. Every box goes
 * through CreateBonusBox. In multiplayer that method broadcasts the box from the master client,
 * and other clients rebuild it from the event received in WebsocketsManager_OnEventCall. Returning
 * to the menu clears the tracked boxes and the counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class BonusManager : SingletonMonoBehaviour<BonusManager>
{
	#region Const
	/// <summary>
	/// Seconds the scheduler waits before raising OnAllBoxDropped when a random box was dropped.
	/// </summary>
	private const float BONUS_BOX_DELAY = 0.2f;
    /// <summary>
    /// Minimum horizontal gap a random drop must keep from every tank; a candidate within this many
    /// units on either side of any tank is rerolled.
    /// </summary>
    private const float BONUS_OFFSET_BY_TANK = 700f;
    /// <summary>
    /// Height used for random drops outside VsAI levels; the float CreateBonusBox overload
    /// multiplies it by GUIManager.GuiScale.
    /// </summary>
    private const float BONUS_SPAWN_Y = 7000f;
    private const int SPAWN_OFFSET_BY_TERRAIN_LENGTH_IN_PERCENT = 5;
    #endregion

    #region Inspector variables
    [SerializeField]
    private BonusBox bonusBoxPrefab;
    [SerializeField]
    private int maxBoxCount;
    [SerializeField]
    private int propability;
    [SerializeField]
    private int[] boxDropRoundsNumbers;
	#endregion

	#region Non-inspector variables
	/// <summary>
	/// Round of the last random drop, used to skip the round right after it.
	/// </summary>
	private int lastDropBoxRoundNumber;
    private Level level;
    private TerrainBase cachedTerrain;
    private bool isLevelChanged = true;
    private List<BonusBox> bonusBoxes = new List<BonusBox>();
	#endregion

	#region Events
	public static event Action OnAllBoxDropped;
	public static event Action<GameObject> OnBoxWasDropped;
	#endregion

	#region Properties
	/// <summary>
	/// Fetched on first use and reused afterwards; Unity's null check also refetches it once the
	/// cached terrain has been destroyed.
	/// </summary>
	private TerrainBase CachedTerrain
    {
        get
        {
            if (this.cachedTerrain == null)
            {
                this.cachedTerrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
            }
            return this.cachedTerrain;
        }
    }

    private Level Level
    {
        get
        {
            if (this.level == null)
            {
                this.level = SingletonMonoBehaviour<LevelManager>.Instance.Level;
            }
            return this.level;
        }
    }

    public List<BonusBox> BonusBoxes
    {
        get { return this.bonusBoxes; }
    }

    public int CounterID { get; set; }

	/// <summary>
	/// Holds the scheduled, delayed OnAllBoxDropped call from the last bonus time that dropped a
	/// random box.
	/// </summary>
	public SchedulerTask EventBoxDroppedTask { get; set; }
	#endregion

	#region Methods
	protected override void Awake()
    {
        base.Awake();
        this.CounterID = 0;
    }

    void OnEnable()
    {
        WebsocketsManager.OnEventCall += this.WebsocketsManager_OnEventCall;
        GameManager.OnGameStateChanged += this.GameManager_OnGameStateChanged;
        global::Level.OnLevelStateChanged += this.Level_OnLevelStateChanged;
        CustomGUI.OnDebugGUI += this.CustomGUI_OnDebugGUI;
    }

    void OnDisable()
    {
        WebsocketsManager.OnEventCall -= this.WebsocketsManager_OnEventCall;
        GameManager.OnGameStateChanged -= this.GameManager_OnGameStateChanged;
        global::Level.OnLevelStateChanged -= this.Level_OnLevelStateChanged;
        CustomGUI.OnDebugGUI -= this.CustomGUI_OnDebugGUI;
    }

    /// <summary>
    /// Places one non-regular box at the given point and raises OnAllBoxDropped at once, with no
    /// round or chance checks.
    /// </summary>
    public void CreateTutorialBonusBox(Vector3 boxPosition)
    {
        this.CreateBonusBox(this.bonusBoxPrefab, boxPosition.x, boxPosition.y, false);
		if (OnAllBoxDropped != null)
		{
			OnAllBoxDropped.Invoke();
		}
    }

    /// <summary>
    /// Scales Y by GUIManager.GuiScale and uses a fixed z of 240 before delegating to the Vector3
    /// overload.
    /// </summary>
    private void CreateBonusBox(BonusBox boxPrefab, float posX, float posY, bool isRegular = true, string ownerID = "")
    {
        this.CreateBonusBox(boxPrefab, new Vector3(posX, posY * GUIManager.GuiScale, 240f), isRegular, ownerID);
    }

    /// <summary>
    /// Instantiates the box under the terrain's BonusesRoot, then sets its type, owner and ID. It
    /// broadcasts the box if this client is the multiplayer master, adds it to BonusBoxes and
    /// raises OnBoxWasDropped. A boxID of -1 keeps the ID the new instance already has, while a
    /// received box passes the sender's ID.
    /// </summary>
    private void CreateBonusBox(BonusBox boxPrefab, Vector3 boxPosition, bool isRegular = true, string ownerID = "", int boxID = -1)
    {
        BonusBox box = Instantiate(boxPrefab, this.CachedTerrain.BonusesRoot);
        box.CachedTransform.position = boxPosition;
        box.BonusType = isRegular ? BonusType.WeaponRegular : BonusType.Weapon;
        box.OwnerID = ownerID;
        box.ID = boxID != -1 ? boxID : box.ID;

        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer && SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer)
        {
            BoxInfoMessage bonusBoxMessage = new BoxInfoMessage();
            // The same 11 is the event code that WebsocketsManager_OnEventCall handles to rebuild
            // a received box.
            bonusBoxMessage.key = 11;
            bonusBoxMessage.ID = box.ID;
            bonusBoxMessage.Position = boxPosition;
            bonusBoxMessage.isRegular = isRegular;
            bonusBoxMessage.driverID = ownerID;
            SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(bonusBoxMessage);
        }

        this.BonusBoxes.Add(box);

		if (OnBoxWasDropped != null)
		{
			OnBoxWasDropped.Invoke(box.gameObject);
		}
    }

    /// <summary>
    /// Takes the first non-AI tank and drops a box 1000 units above it, at a random X within the
    /// distance its engine can still travel left and right. For example, a tank at x 500 with 300
    /// left and 400 right gets a box between 200 and 900.
    /// </summary>
    private void CreateBonusBoForPlayerTank()
    {
        LevelType levelType = this.Level.LevelType;
        Tank playerTank = null;
        List<Tank> tanks = this.Level.Tanks;

        foreach (var item in tanks)
        {
            if (!item.IsAI)
            {
                playerTank = item;
                break;
            }
        }

        float minPosition = playerTank.CachedTransform.position.x - playerTank.Engine.PossibleRouteLeftDestination;
        float maxPosition = playerTank.CachedTransform.position.x + playerTank.Engine.PossibleRouteRightDestination;
        float newXPosition = UnityEngine.Random.Range(minPosition, maxPosition);
        this.CreateBonusBox(this.bonusBoxPrefab, newXPosition, playerTank.CachedTransform.position.y + 1000f, false);
    }

    /// <summary>
    /// The packet's "act" payload is turned into JSON and parsed with Newtonsoft.Json. A client
    /// that is not the master only adds the box locally, because CreateBonusBox broadcasts solely
    /// from the master.
    /// </summary>
    private void WebsocketsManager_OnEventCall(int eventcode, object content, object packet)
    {
        BestHTTP.SocketIO.Packet socketPacket = (BestHTTP.SocketIO.Packet)packet;
        string json = WebsocketsManager.PayloadToJson(socketPacket.Payload, "act");

        switch (eventcode)
        {
            case 11:
                BoxInfoMessage boxInfoMessage = JsonConvert.DeserializeObject<BoxInfoMessage>(json);
                CreateBonusBox(this.bonusBoxPrefab, boxInfoMessage.Position, boxInfoMessage.isRegular, boxInfoMessage.driverID, boxInfoMessage.ID);
                break;
        }
    }

    private void Level_OnLevelStateChanged(LevelState newState, LevelState oldState)
    {
        if (newState == LevelState.BonusTime)
        {
            bool isAnyCreated = false;

            // Drops are decided by the multiplayer master, or locally in any non-multiplayer level
            // except the tutorial; other multiplayer clients get their boxes through the network.
            if ((this.Level.LevelType == LevelType.Multiplayer && SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer) ||
                (this.Level.LevelType != LevelType.Multiplayer && this.Level.LevelType != LevelType.LevelTutorial))
            {
                if (this.bonusBoxes.Count < this.maxBoxCount)
                {
                    foreach (var item in this.boxDropRoundsNumbers)
                    {
                        // With entry 3 the period is 6, so rounds 5, 6, 11, 12 and so on qualify.
                        if (this.Level.RoundNumber % (item * 2) == 0 || (this.Level.RoundNumber + 1) % (item * 2) == 0)
                        {
                            // Keeps drops off consecutive rounds: after a drop on round 5, round 6
                            // is skipped even though it qualifies. This test does not depend on
                            // the entry, so at most one chance roll happens per bonus time.
                            if (this.lastDropBoxRoundNumber != this.Level.RoundNumber - 1)
                            {
                                if (UnityEngine.Random.Range(0, 100) < this.propability)
                                {
                                    bool isSameTankPosition = false;
                                    float randomTerrainPositionX;

                                    // Rerolls X between both terrain borders scaled by 0.95 until
                                    // no tank lies within BONUS_OFFSET_BY_TANK of it.
                                    do
                                    {
                                        randomTerrainPositionX = UnityEngine.Random.Range(this.CachedTerrain.LeftBorder * 0.95f, this.CachedTerrain.RightBorder * 0.95f);

                                        foreach (var item2 in this.Level.Tanks)
                                        {
                                            isSameTankPosition = randomTerrainPositionX < item2.CachedTransform.position.x + BONUS_OFFSET_BY_TANK && randomTerrainPositionX > item2.CachedTransform.position.x - BONUS_OFFSET_BY_TANK;

                                            if (isSameTankPosition)
                                            {
                                                break;
                                            }
                                        }
                                    } while (isSameTankPosition);

                                    this.lastDropBoxRoundNumber = this.Level.RoundNumber;

                                    // VsAI levels place the box within the player's reach instead
                                    // of at the random X.
                                    if (this.Level.LevelType == LevelType.VsAILevel)
                                    {
                                        this.CreateBonusBoForPlayerTank();
                                    }
                                    else
                                    {
                                        this.CreateBonusBox(this.bonusBoxPrefab, randomTerrainPositionX, BonusManager.BONUS_SPAWN_Y, false);
                                    }

                                    isAnyCreated = true;
                                }

                                // Stops after the first qualifying entry whether or not the roll
                                // succeeded, so one bonus time drops at most one random box.
                                break;
                            }
                        }
                    }
                }

                // Refill drops run even when maxBoxCount is reached, and in tournaments only the
                // first team is checked. Each living tank with at most WeaponCountWhenBoxFall
                // weapons gets a regular box 1000 units above it, owned by its DriverID.
                List<Tank> tanks = this.Level.LevelType == LevelType.LevelTournament ? this.Level.FirstTeamTanks : this.Level.Tanks;
                for (int i = 0; i < tanks.Count; i++)
                {
                    if (tanks[i].AvailableWeapons.Count <= SingletonMonoBehaviour<ContentManager>.Instance.WeaponCountWhenBoxFall && tanks[i].IsAlive)
                    {
                        this.CreateBonusBox(this.bonusBoxPrefab, tanks[i].CachedTransform.position.x, tanks[i].CachedTransform.position.y + 1000, true, tanks[i].DriverID);
                    }
                }
            }

			// Only the random drop sets isAnyCreated. Without that drop OnAllBoxDropped fires at
			// once; with it, the event fires after BONUS_BOX_DELAY through the scheduler.
			if (!isAnyCreated && OnAllBoxDropped != null)
			{
				OnAllBoxDropped.Invoke();
			}
			else
			{
				this.EventBoxDroppedTask = SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(
					this, 
					() => 
					{
						if (OnAllBoxDropped != null)
						{
							OnAllBoxDropped.Invoke();
						}
					}, 
					BONUS_BOX_DELAY);
			}
        }
    }

    /// <summary>
    /// Emptying BonusBoxes lets the maxBoxCount check start from zero in the next level.
    /// </summary>
    private void GameManager_OnGameStateChanged(GameState prevGameState, GameState currentGameState)
    {
        if (currentGameState == GameState.Menu)
        {
            this.isLevelChanged = true;
            this.CounterID = 0;
            this.BonusBoxes.Clear();
        }
    }

    public virtual void CustomGUI_OnDebugGUI()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance)
        {
            GUIStyle labelStyle = new GUIStyle();
            labelStyle.fontSize = 30;
            labelStyle.fontStyle = FontStyle.Bold;
            labelStyle.normal.textColor = Color.red;
            labelStyle.alignment = TextAnchor.UpperLeft;
        }
    }
	#endregion
}
