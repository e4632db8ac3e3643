/*
 * Tracks area effects laid along the terrain (acid, radiation, smoke, repair zones, and ice or
 * flame), mines and shield barriers, and applies them to tanks. AddWeapon stamps one
 * WeaponOnTerrainInfo into a run of slots in a per-type array, indexed by the terrain's route
 * index, and clears the same slots in the other types' arrays. CustomUpdate then scans a small
 * window of slots around each tank. Matching entries fire their action, other entries only show
 * HUD state, and an empty window turns effects back off. Round changes expire entries by age,
 * while game-state changes and level restarts wipe every array. Mines explode when a live tank
 * comes near during targeting, or when an explosion radius reaches them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectsOnTerrainManager : SingletonMonoBehaviour<EffectsOnTerrainManager>
{
    [Header("Buffer mine on terrain")]
    [SerializeField] private Mine bufferMineOnTerrainPrefab;

    /// <summary>
    /// Types whose arrays AddWeapon clears where a new effect lands. Every entry must be one of the
    /// five keys built in ElementsOnTerrain, or the dictionary lookup in AddWeapon throws
    /// KeyNotFoundException.
    /// </summary>
    [SerializeField] private List<WeaponOnTerrainType> WeaponOnTerrainTypes = null;

    #region Variables

    /// <summary>
    /// Cached on first use. Unity's overloaded == treats a destroyed object as null, so the getter
    /// fetches the singleton again if the cached one was destroyed.
    /// </summary>
    private TerrainManager terrainManager;
    TerrainManager TerrainManager {
        get
        {
            if (terrainManager == null) {
                terrainManager = SingletonMonoBehaviour<TerrainManager>.Instance;
            }
            return terrainManager;
        }
    }

    /// <summary>
    /// Same lazy caching as TerrainManager. The property name hides the LevelManager type inside
    /// this class, which is why the event wiring below writes global::LevelManager.
    /// </summary>
    private LevelManager levelManager;
    LevelManager LevelManager
    {
        get
        {
            if (levelManager == null)
            {
                levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
            }
            return levelManager;
        }
    }


    [Header("Weapons")]
    [SerializeField] private int routDistanceForCheck = 3;
    [SerializeField] private int startSpawnBufferMineIndex = 200;
    [SerializeField] private int spawnRoutIndexOffset = 5;
    [SerializeField] private int spawnBufferMineCount = 10;


    /// <summary>
    /// Route index where buffer-mine spawning begins. The end index below adds spawnRoutIndexOffset
    /// * spawnBufferMineCount to it, so with the defaults the range is 200 to 200 + 5 * 10 = 250.
    /// </summary>
    public int StartSpawnMineIndex { get { return startSpawnBufferMineIndex; } }
    public int EndSpawnMineIndex { get { return startSpawnBufferMineIndex + spawnRoutIndexOffset * spawnBufferMineCount; } }

    private List<Mine> minesOnTerrain = new List<Mine>();
    public List<Mine> MinesOnTerrain { get { return minesOnTerrain; } set { minesOnTerrain = value; } }

    private List<TankShieldBarrier> tankShieldBarriers = new List<TankShieldBarrier>();
    public List<TankShieldBarrier> TankShieldBarriers { get { return tankShieldBarriers; } set { tankShieldBarriers = value; } }

    

    // Elements on terrain
    // 3 = Acid,    4 = Radiation,  5 = Smoke,    6 = RepairZone, 7 = IceAndFlame.
    private Dictionary<int, WeaponOnTerrainInfo[]> elementsOnTerrain;
    /// <summary>
    /// Built on first access only, with one array per effect type. Each array has half as many
    /// slots as the current terrain's StartTerrainPoints, so 400 points give 200 slots per type.
    /// Nothing here resets the field, so the sizes stay those of the terrain current at first
    /// access. Clearing only nulls the slots.
    /// </summary>
    private Dictionary<int, WeaponOnTerrainInfo[]> ElementsOnTerrain
    {
        get
        {
            if (elementsOnTerrain == null)
            {
                elementsOnTerrain = new Dictionary<int, WeaponOnTerrainInfo[]>();
                elementsOnTerrain[(int)WeaponOnTerrainType.Acid] = new WeaponOnTerrainInfo[StartTerrainPoints.Length / 2];
                elementsOnTerrain[(int)WeaponOnTerrainType.Radiation] = new WeaponOnTerrainInfo[StartTerrainPoints.Length / 2];
                elementsOnTerrain[(int)WeaponOnTerrainType.Smoke] = new WeaponOnTerrainInfo[StartTerrainPoints.Length / 2];
                elementsOnTerrain[(int)WeaponOnTerrainType.RepairZone] = new WeaponOnTerrainInfo[StartTerrainPoints.Length / 2];
                elementsOnTerrain[(int)WeaponOnTerrainType.IceAndFlame] = new WeaponOnTerrainInfo[StartTerrainPoints.Length / 2];
            }

            return elementsOnTerrain;
        }
    }
    #endregion

    #region Accessors

    /// <summary>
    /// Goes through TerrainManager.CurrentTerrain, so any use before a terrain exists fails,
    /// including the first access to ElementsOnTerrain.
    /// </summary>
    private Vector2[] StartTerrainPoints { get { return TerrainManager.CurrentTerrain.StartTerrainPoints; } }

    #endregion

    #region Awake

    /// <summary>
    /// The handlers subscribe to static events. OnDisable removes every one, so a disabled or
    /// destroyed manager stops receiving them and is not kept alive by the event lists.
    /// </summary>
    void OnEnable()
    {
        Level.OnRoundChanged += Level_OnRoundChanged;
        Level.OnLevelStateChanged += Level_OnLevelStateChanged;
        Level.OnExplode += Level_OnExplode;
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
        global::LevelManager.OnRestartLevel += LevelManager_OnRestartLevel;
    }

    void OnDisable()
    {
        Level.OnRoundChanged -= Level_OnRoundChanged;
        Level.OnLevelStateChanged -= Level_OnLevelStateChanged;
        Level.OnExplode -= Level_OnExplode;
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
        global::LevelManager.OnRestartLevel -= LevelManager_OnRestartLevel;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Per-frame entry point for terrain effects. Only entries whose roundActivationType equals the
    /// argument fire their actions; every other entry only drives HUD state. Shield-barrier HUD is
    /// refreshed afterwards.
    /// </summary>
    public void CustomUpdate(RoundActivationType roundActivationType)
    {
        UpdateWeaponsOnTerrain(roundActivationType);
        UpdateTankShieldBarriers();
    }


    #region Mine

    /// <summary>
    /// Exploded or destroyed mines are removed first, so the scan only sees live ones. Proximity
    /// detonation is checked only while a team is targeting. Each mine is tested against each live
    /// tank, and distance under the mine's Radius triggers it.
    /// </summary>
    public void UpdateMines()
    {
        RemoveExplodedMine();
        if (MinesOnTerrain.Count > 0)
        {
            List<Tank> tanks = LevelManager.Level.Tanks;
            LevelState levelState = LevelManager.Level.CurrentLevelState;
            if (levelState == LevelState.FirstTeamTargeting || levelState == LevelState.SecondTeamTargeting)
            {
                for (int i = 0; i < MinesOnTerrain.Count; i++)
                {
                    for (int j = 0; j < tanks.Count; j++)
                    {
                        if (MinesOnTerrain[i].IsExploded == false && Vector2.Distance(MinesOnTerrain[i].CachedTransform.position, tanks[j].CachedTransform.position) < MinesOnTerrain[i].Radius && tanks[j].IsAlive)
                        {
                            // The flag is set before ExplodeMine, so later tanks in the inner loop
                            // and later frames skip this mine.
                            MinesOnTerrain[i].IsExploded = true;
                            MinesOnTerrain[i].ExplodeMine();
                        }
                    }
                }
            }
        }
    }

    #endregion

    public void AddWeapon(Vector3 position, WeaponOnTerrainInfo weaponOnTerrainInfo)
    {
        // The +1 shifts the terrain's route index into this class's slot numbering.
        // GetPositionForTerrainIndex undoes it with index - 1.
        int index = TerrainManager.CurrentTerrain.GetRoutIndex(position) + 1;

        // A copy, so removing the current type does not change the serialized list. Only the first
        // matching entry is removed.
        List<WeaponOnTerrainType> listWithoutCurrentWeapon = new List<WeaponOnTerrainType>(WeaponOnTerrainTypes);
        WeaponOnTerrainInfo[] currentElementsOnTerrain = ElementsOnTerrain[(int)weaponOnTerrainInfo.weaponOnTerrainType];
        listWithoutCurrentWeapon.Remove(weaponOnTerrainInfo.weaponOnTerrainType);

        List<WeaponOnTerrainInfo[]> currentElementsOnTerrainList = new List<WeaponOnTerrainInfo[]>();
        foreach (WeaponOnTerrainType type in listWithoutCurrentWeapon)
        {
            currentElementsOnTerrainList.Add(ElementsOnTerrain[(int)type]);
        }

        // Covers indexLength slots on each side, inclusive. For example, index 10 with indexLength
        // 2 writes slots 8 to 12. Slots 0 and 1, and any past the array end, are skipped, so
        // effects near either end are cut short rather than failing.
        for (int i = index - weaponOnTerrainInfo.indexLength; i <= index + weaponOnTerrainInfo.indexLength; i++)
        {
            if (i > 1 && i < currentElementsOnTerrain.Length)
            {
                // Every slot receives the same object reference. Expiry in UpdateRoundNumber
                // therefore clears the whole run in the same round, because all of its slots share
                // one startRound.
                currentElementsOnTerrain[i] = weaponOnTerrainInfo;
                foreach(WeaponOnTerrainInfo[] weaponOnTerrain in currentElementsOnTerrainList)
                {
                    // Only one effect type can occupy a slot. Placing, say, smoke over acid erases
                    // the acid there, but only for the types listed in WeaponOnTerrainTypes.
                    if (weaponOnTerrain[i] != null)
                    {
                        weaponOnTerrain[i] = null;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns false at once when the manager holds no barriers, even if the tank has its own.
    /// Otherwise the tank's own barrier wins. Failing that, each barrier in range is checked
    /// without breaking, so the ref receives the last one in list order. When the result is false,
    /// the ref keeps whatever the caller passed in.
    /// </summary>
    public bool IsTankUnderShieldBarier(Tank tank, ref TankShieldBarrier tankShieldBarrier)
    {
        bool isTankUnderShieldBarier = false;
        if (TankShieldBarriers.Count > 0)
        {
            if (tank.TankShieldBarrier != null)
            {
                isTankUnderShieldBarier = true;
                tankShieldBarrier = tank.TankShieldBarrier;
            }
            else
            {
                for (int i = 0; i < TankShieldBarriers.Count; i++)
                {
                    float distance = Vector2.Distance(TankShieldBarriers[i].CachedTransform.position.ToVector2(), tank.CenterPoint.transform.position.ToVector2());
                    if (distance < TankShieldBarriers[i].ShieldBarrierRadius)
                    {
                        isTankUnderShieldBarier = true;
                        tankShieldBarrier = TankShieldBarriers[i];
                    }
                }
            }
        }
        return isTankUnderShieldBarier;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift an unvisited element into the current index. It
    /// destroys the GameObject and removes the entry for every occurrence of the barrier in the
    /// list.
    /// </summary>
    public void RemoveShieldBarrier(TankShieldBarrier tankShieldBarrier)
    {
        for (int i = TankShieldBarriers.Count - 1; i >= 0; i--)
        {
            if (TankShieldBarriers[i] == tankShieldBarrier)
            {
                Destroy(TankShieldBarriers[i].gameObject);
                TankShieldBarriers.RemoveAt(i);
            }
        }
    }

    private void UpdateWeaponsOnTerrain(RoundActivationType roundActivationType)
    {
        // Runs the per-type scan over all five arrays. The dictionary is not modified inside, so
        // enumerating it is safe.
        foreach(KeyValuePair<int, WeaponOnTerrainInfo[]> currentElementsOnTerrain in ElementsOnTerrain)
        {
            UpdateWeaponsOnTerrain(currentElementsOnTerrain.Value, roundActivationType);
        }
    }

    private void UpdateTankShieldBarriers()
    {
        // With no barriers, the player HUD corner icon is left exactly as last set, even if the
        // player tank has its own barrier.
        if (TankShieldBarriers.Count > 0)
        {
            List<Tank> tanks = LevelManager.Level.Tanks;
            foreach (Tank tank in tanks)
            {
                bool isUnderShieldBarier = false;
                for (int i = 0; i < TankShieldBarriers.Count; i++)
                {
                    float distance = Vector2.Distance(tank.CenterPoint.transform.position.ToVector2(), TankShieldBarriers[i].CachedTransform.position.ToVector2());
                    // A tank's own barrier counts as cover no matter where it stands. The check
                    // sits inside the loop, so it runs only when at least one barrier exists.
                    if (tank.TankShieldBarrier != null)
                    {
                        isUnderShieldBarier = true;
                        break;
                    }
                    else
                    {
                        if (distance < TankShieldBarriers[i].ShieldBarrierRadius)
                        {
                            isUnderShieldBarier = true;
                            break;
                        }
                        else
                        {
                            isUnderShieldBarier = false;
                        }
                    }
                }

                if (tank.IsPlayerTank)
                {
                    // Being covered turns off the acid, flame, ice and radiation HUD effects, and
                    // shows the barrier icon in their place.
                    if (isUnderShieldBarier)
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudUpperCornerEffect(UpperCornerEffectType.ShieldBarrier, isUnderShieldBarier);
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, false);
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Flame, false);
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Ice, false);
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Radiation, false);
                    }
                    else
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudUpperCornerEffect(UpperCornerEffectType.ShieldBarrier, isUnderShieldBarier);
                    }
                }
            }
        }
    }

    private void UpdateWeaponsOnTerrain(WeaponOnTerrainInfo[] weaponsOnTerrain, RoundActivationType roundActivationType)
    {
        List<Tank> tanks = LevelManager.Level.Tanks;
        foreach (Tank tank in tanks)
        {
			// The window is clamped to 1 through array length - 1. For example, with 400 terrain
			// points (200 slots) and a tank at index 198, start is 195 and end clamps from 201 to
			// 199. This upper bound also keeps the inclusive loops in the window-check helpers
			// inside the array.
			int clampedValue = Mathf.Clamp(tank.Engine.CurrentRoutIndex - routDistanceForCheck, 1, StartTerrainPoints.Length / 2 - 1);
			int startUpdatePoint = clampedValue;
			clampedValue = Mathf.Clamp(tank.Engine.CurrentRoutIndex + routDistanceForCheck, 1, StartTerrainPoints.Length / 2 - 1);
			int endUpdatePoint = clampedValue;
            UpdateWeaponsOnTerrainInRange(weaponsOnTerrain, roundActivationType, startUpdatePoint, endUpdatePoint, tank);
        }
    }

    private void UpdateWeaponsOnTerrainInRange(WeaponOnTerrainInfo[] weaponsOnTerrain, RoundActivationType roundActivationType, int startUpdatePoint, int endUpdatePoint, Tank tank)
    {
        // The end bound is exclusive here but inclusive in
        // AllPointsUnderTankFreeFromWeaponOnTerrain and IsWeaponOnTerrainListFreeFromWeapon. A
        // slot at endUpdatePoint therefore keeps effects from switching off, yet never fires an
        // action.
        for (int i = startUpdatePoint; i < endUpdatePoint; i++)
        {
            // check for is point tank over
            if (i > 1 && i < weaponsOnTerrain.Length && tank.IsAlive)
            {
                if (weaponsOnTerrain[i] != null)
                {
                    if (weaponsOnTerrain[i].roundActivationType == roundActivationType)
                    {
                        if (weaponsOnTerrain[i].weaponOnTerrainType != WeaponOnTerrainType.None)
                        {
                            ActivateActions(weaponsOnTerrain[i], tank);

                            // Stops the scan at the first matching repair slot, so a tank is
                            // repaired at most once per array per call however many repair slots
                            // it spans.
                            if (weaponsOnTerrain[i].weaponOnTerrainType == WeaponOnTerrainType.RepairZone)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Entries waiting for another activation type still show their HUD state
                        // and mark the tank, without dealing damage.
                        if (weaponsOnTerrain[i].weaponOnTerrainType != WeaponOnTerrainType.None)
                        {
                            ActivateHudEffects(weaponsOnTerrain[i], tank);
                        }
                    }

                    // Reference comparison picks out the ice-and-flame array. It holds both ice
                    // and flame entries, told apart by weaponType. The tank is unfrozen as soon as
                    // no ice remains anywhere in its window, and the flame HUD is cleared when no
                    // flame remains.
                    if (weaponsOnTerrain == ElementsOnTerrain[(int)WeaponOnTerrainType.IceAndFlame])
                    {
                        if (IsWeaponOnTerrainListFreeFromWeapon(startUpdatePoint, endUpdatePoint, weaponsOnTerrain, WeaponType.IceOnTerrain)) {
                            tank.UnFreeze(FreezeType.DecreaseSpeed);
                            tank.UnFreeze(FreezeType.CantMove);
                        }

                        if (IsWeaponOnTerrainListFreeFromWeapon(startUpdatePoint, endUpdatePoint, weaponsOnTerrain, WeaponType.FlameOnTerrain))
                        {
                            SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Flame, false);
                        }
                    }
                }
                else
                {
                    // The flag is cleared per empty slot even when other slots in the window are
                    // occupied. HUD and smoke state wait until the whole inclusive window is
                    // empty.
                    tank.IsOnDamagedTerrainEffect = false;
                    if (AllPointsUnderTankFreeFromWeaponOnTerrain(startUpdatePoint, endUpdatePoint, weaponsOnTerrain))
                    {
                        DeactivateHudEffect(weaponsOnTerrain, tank, tank.IsPlayerTank);

                        if (weaponsOnTerrain == ElementsOnTerrain[(int)WeaponOnTerrainType.Smoke])
                        {
                          
                            tank.IsInSmoke = false;
                        }
                    }
                }
            }
        }
    }

    private void UpdateRoundNumber(WeaponOnTerrainInfo[] weaponsOnTerrain, int roundNumber)
    {
        // The range checks inside the loop are always true here, since the loop already bounds i.
        // Entries of type None are never expired.
        for (int i = 0; i < weaponsOnTerrain.Length; i++)
        {
            if (i >= 0 && i <= weaponsOnTerrain.Length && weaponsOnTerrain[i] != null && weaponsOnTerrain[i].weaponOnTerrainType != WeaponOnTerrainType.None)
            {
                // An entry lasts roundsCount rounds from startRound. For example, startRound 3
                // with roundsCount 2 survives round 4 and is cleared when round 5 begins.
                if (roundNumber - weaponsOnTerrain[i].startRound >= weaponsOnTerrain[i].roundsCount)
                {
                    weaponsOnTerrain[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Acid, radiation and flame deal damage through ApplyHitBeforeTargeting. Repair heals, smoke
    /// marks the tank, and ice slows it. Types without a case here (None, and the separate Ice and
    /// Flame values) do nothing.
    /// </summary>
    private void ActivateActions(WeaponOnTerrainInfo weaponOnTerrain, Tank tank)
    {
        TankShieldBarrier shieldBarrier = null;

        switch (weaponOnTerrain.weaponOnTerrainType)
        {
            case WeaponOnTerrainType.Acid:
                LevelManager.Level.ApplyHitBeforeTargeting(tank, weaponOnTerrain.damageInfo, null, weaponOnTerrain);
                break;
            case WeaponOnTerrainType.Radiation:
                LevelManager.Level.ApplyHitBeforeTargeting(tank, weaponOnTerrain.damageInfo, null, weaponOnTerrain);
                break;
            case WeaponOnTerrainType.Smoke:
                if (!tank.IsInSmoke)
                {
                    tank.IsInSmoke = true;
                }
                break;
            case WeaponOnTerrainType.RepairZone:
                LevelManager.Level.RepairHealth(tank, weaponOnTerrain.damageInfo, null, weaponOnTerrain);
                break;
            case WeaponOnTerrainType.IceAndFlame:
                switch (weaponOnTerrain.weaponType)
                {
                    case WeaponType.IceOnTerrain:
                        // A shield barrier blocks the slow. A tank already slowed is not frozen
                        // again, so repeated frames do not stack freezes.
                        if (tank.IsFrozenDecreaseSpeed == false && !IsTankUnderShieldBarier(tank, ref shieldBarrier))
                        {
                            FreezeTank(tank, FreezeType.DecreaseSpeed);
                        }
                        break;
                    case WeaponType.FlameOnTerrain:
                        LevelManager.Level.ApplyHitBeforeTargeting(tank, weaponOnTerrain.damageInfo, null, weaponOnTerrain);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Flags the tank as on damaging terrain. The first test covers every non-player tank on a
    /// non-repair entry, and the second covers any tank on an entry that is neither Ice nor
    /// RepairZone. HUD icons are then switched on only for the player tank, and not while it is
    /// under a shield barrier, except for the repair icon.
    /// </summary>
    private void ActivateHudEffects(WeaponOnTerrainInfo weaponOnTerrain, Tank tank)
    {
        TankShieldBarrier shieldBarrier = null;

        if (weaponOnTerrain.weaponOnTerrainType != WeaponOnTerrainType.RepairZone && !tank.IsPlayerTank)
        {
            tank.IsOnDamagedTerrainEffect = true;
        }
        if (weaponOnTerrain.weaponOnTerrainType != WeaponOnTerrainType.Ice && weaponOnTerrain.weaponOnTerrainType != WeaponOnTerrainType.RepairZone)
        {
            tank.IsOnDamagedTerrainEffect = true;
        }

        if (weaponOnTerrain.weaponOnTerrainType == WeaponOnTerrainType.Acid)
        {
            tank.EnableEffectOnTank(weaponOnTerrain);
        }

        if (tank == SingletonMonoBehaviour<LevelManager>.Instance.Level.PlayerTank)
        {
            switch (weaponOnTerrain.weaponOnTerrainType)
            {
                case WeaponOnTerrainType.IceAndFlame:
                    if (weaponOnTerrain.weaponType == WeaponType.FlameOnTerrain && !IsTankUnderShieldBarier(tank, ref shieldBarrier))
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Flame, true);
                    }
                    break;
                case WeaponOnTerrainType.Acid:
                    if (!IsTankUnderShieldBarier(tank, ref shieldBarrier))
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                    }
                    break;
                case WeaponOnTerrainType.Radiation:
                    if (!IsTankUnderShieldBarier(tank, ref shieldBarrier))
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Radiation, true);
                    }
                    break;
                case WeaponOnTerrainType.RepairZone:
                    SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudHillEffectWithType(WeaponOnTerrainType.RepairZone, true);
                    break;
            }
        }
    }


    private void DeactivateHudEffect(WeaponOnTerrainInfo[] weaponsOnTerrain, Tank tank, bool isPlayerTank)
    {
        // Recovers the array's type by reference equality. If no entry matches, FirstOrDefault
        // yields a default pair with key 0, which matches no case below, so nothing happens.
        int weaponType = ElementsOnTerrain.Where(x => x.Value == weaponsOnTerrain).FirstOrDefault().Key;
        if (isPlayerTank)
        {
            switch (weaponType)
            {
                case (int)WeaponOnTerrainType.Acid:
                    // While the tank still has a lingering effect (IsUnderEffect), the acid icon
                    // and sound stay on after the tank leaves the acid.
                    if (!tank.IsUnderEffect)
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, false);
                        SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_ACID_GROUND");
                    }
                    break;
                case (int)WeaponOnTerrainType.Radiation:
                    SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Radiation, false);
                    SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_GEIGER");
                    // The radiation and flame branches re-show the acid icon when a lingering
                    // effect remains, because the same HUD may have been cleared by other code
                    // paths.
                    if (tank.IsUnderEffect)
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                    }
                    break;
                case (int)WeaponOnTerrainType.RepairZone:
                    SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudHillEffectWithType(WeaponOnTerrainType.RepairZone, false);
                    break;
                case (int)WeaponOnTerrainType.IceAndFlame:
                    tank.UnFreeze(FreezeType.DecreaseSpeed);
                    tank.UnFreeze(FreezeType.CantMove);
                    SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Flame, false);
                    SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_FIRE_LOOP");
                    if (tank.IsUnderEffect)
                    {
                        SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen.SetActiveHudEffectWithType(WeaponOnTerrainType.Acid, true);
                    }
                    break;
            }
        }
        else
        {
            // Non-player tanks have no HUD to update, so only the ice slowdown and immobilisation
            // are lifted. Smoke is handled by the caller.
            if (weaponType == (int)WeaponOnTerrainType.IceAndFlame)
            {
                tank.UnFreeze(FreezeType.DecreaseSpeed);
                tank.UnFreeze(FreezeType.CantMove);
            }
        }
    }


    /// <summary>
    /// Freeze tank when tank under ice
    /// </summary>
    /// <param name="tank">Tank under ice</param>
    /// <param name="freezeType">Type iceEffect</param>
    private void FreezeTank(Tank tank, FreezeType freezeType) {
        // Freezes unconditionally. The caller is responsible for skipping tanks that are already
        // slowed or under a shield barrier.
        tank.Freeze(freezeType);
    }


    /// <summary>
    /// Unfreeze tank
    /// </summary>
    /// <param name="tank">Tank unfreeze</param>
    /// <param name="freezeType">Type of Freeze: for what unfreeze</param>
    private void UnFreezeTank(Tank tank, FreezeType freezeType)
    {
        // Each freeze kind is lifted only if it is currently set, so calling this on an unfrozen
        // tank has no effect. Freeze types without a case are ignored.
        switch (freezeType)
        {
            case FreezeType.CantMove:
                if (tank.IsFrozenCantMove)
                {
                    tank.UnFreeze(FreezeType.CantMove);
                }
                break;
            case FreezeType.DecreaseSpeed:
                if (tank.IsFrozenDecreaseSpeed)
                {
                    tank.UnFreeze(FreezeType.DecreaseSpeed);
                }
                break;
        }
    }

    /// <summary>
    /// Deactivat all weapon on terrain in list
    /// </summary>
    /// <param name="weaponList">List for clear</param>
    private void ClearWeaponOnTerrainList(WeaponOnTerrainInfo[] weaponList)
    {
        // Only nulls the slots. The array keeps its length and its place in the dictionary.
        for (int i = 0; i < weaponList.Length; i++) {
            weaponList[i] = null;
        }
    }


    /// <summary>
    /// Method helt to update Weapon on terrain
    /// </summary>
    /// <param name="startUpdatePoint">Start update point</param>
    /// <param name="endUpdatePoint">End update point</param>
    /// <param name="weaponsOnTerrain">Weapon on terrain list </param>
    private bool AllPointsUnderTankFreeFromWeaponOnTerrain(int startUpdatePoint, int endUpdatePoint, WeaponOnTerrainInfo[] weaponsOnTerrain)
    {
        bool isFreeFromWeaponOnTerrain = true;

        // Inclusive of endUpdatePoint. It returns true only when every slot in the window is
        // empty, whatever the effect type.
        for (int i = startUpdatePoint; i <= endUpdatePoint; i++)
        {
            if (weaponsOnTerrain[i] != null)
            {
                isFreeFromWeaponOnTerrain = false;
                break;
            }
        }
        return isFreeFromWeaponOnTerrain;
    }

    private bool IsWeaponOnTerrainListFreeFromWeapon(int startUpdatePoint, int endUpdatePoint, WeaponOnTerrainInfo[] weaponsOnTerrain, WeaponType weaponCheckinkType)
    {
        bool isFreeFromWeaponOnTerrain = true;

        // Like the helper above, but only entries whose weaponType matches count. This lets ice
        // and flame, which share one array, be cleared independently.
        for (int i = startUpdatePoint; i <= endUpdatePoint; i++)
        {
            if (weaponsOnTerrain[i] != null && weaponsOnTerrain[i].weaponType == weaponCheckinkType)
            {
                isFreeFromWeaponOnTerrain = false;
                break;
            }
        }
        return isFreeFromWeaponOnTerrain;
    }


    private Vector3 GetPositionForTerrainIndex(int index)
    {
        // Slot index minus one gives the terrain point, matching the +1 in AddWeapon; for example,
        // slot 5 reads StartTerrainPoints[4]. The terrain's local offset is added, and z is fixed
        // at 200. An index of 0 would read position -1 and throw.
        Vector3 position = new Vector3(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[index - 1].x + SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.x,
                                        SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[index - 1].y + SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y, 200);
        return position;
    }

    private void RemoveExplodedMine()
    {
        // Walks backwards so RemoveAt does not skip an element. The null test catches mines whose
        // GameObject was destroyed, because Unity reports destroyed objects as null.
        for(int i = MinesOnTerrain.Count - 1; i >= 0; i--)
        {
            if(MinesOnTerrain[i] == null || MinesOnTerrain[i].IsExploded == true)
            {
                MinesOnTerrain.RemoveAt(i);
            }
        }
    }

    #endregion

    #region EventHandlers

    private void Level_OnRoundChanged(int roundNumber)
    {
        // Expiry is skipped for the first round, so nothing placed earlier can age out before
        // round 2.
        if (roundNumber > 1)
        {
            foreach (KeyValuePair<int, WeaponOnTerrainInfo[]> currentElementsOnTerrain in ElementsOnTerrain)
            {
                UpdateRoundNumber(currentElementsOnTerrain.Value, roundNumber);
            }
        }
    }

    private void Level_OnLevelStateChanged(LevelState currentState, LevelState prevState)
    {
        switch (currentState)
        {
            case LevelState.FirstTeamTargeting:
            case LevelState.SecondTeamTargeting:
                // Entering either team's targeting state fires all entries marked InEndRound once,
                // for every tank in its window. Stale mines are dropped first.
                RemoveExplodedMine();
                UpdateWeaponsOnTerrain(RoundActivationType.InEndRound);
                break;
            case LevelState.Prepare:
                break;
        }
    }

    private void GameManager_OnGameStateChanged(GameState prevState, GameState currentState)
    {
        // Entering or leaving the Game state wipes every effect array and forgets all barriers.
        // Clearing the list does not destroy the barrier GameObjects the way RemoveShieldBarrier
        // does.
        if (prevState == GameState.Game || currentState == GameState.Game)
        {
            foreach (KeyValuePair<int, WeaponOnTerrainInfo[]> currentElementsOnTerrain in ElementsOnTerrain)
            {
                ClearWeaponOnTerrainList(currentElementsOnTerrain.Value);               
            }
            TankShieldBarriers.Clear();
        }

        // These looping sounds are started elsewhere. They are stopped here because
        // DeactivateHudEffect only runs while a tank is updated in play.
        if (currentState == GameState.Menu || currentState == GameState.Result)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_FIRE_LOOP");
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_ACID_GROUND");
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("TankMove_GEIGER");
        }
    }

    private void LevelManager_OnRestartLevel()
    {
        // The null checks guard the ElementsOnTerrain getter. If the dictionary has not been built
        // yet, first access reads StartTerrainPoints.Length and would fail without a terrain.
        if (TerrainManager.CurrentTerrain != null)
        {
            if (TerrainManager.CurrentTerrain.StartTerrainPoints != null)
            {
                foreach (KeyValuePair<int, WeaponOnTerrainInfo[]> currentElementsOnTerrain in ElementsOnTerrain)
                {
                    ClearWeaponOnTerrainList(currentElementsOnTerrain.Value);
                }
                TankShieldBarriers.Clear();
            }
        }
    }

    /// <summary>
    /// Chain detonation: any live mine whose distance to the blast centre is under the blast radius
    /// explodes. It is marked exploded first and removed from the list later by RemoveExplodedMine.
    /// </summary>
    private void Level_OnExplode(DamageInfo damageInfo)
    {
        for (int i = 0; i < MinesOnTerrain.Count; i++)
        {
            if (MinesOnTerrain[i] != null)
            {
                if (MinesOnTerrain[i].IsExploded == false && Vector2.Distance(MinesOnTerrain[i].CachedTransform.position, damageInfo.position) < damageInfo.radius)
                {
                    MinesOnTerrain[i].IsExploded = true;
                    MinesOnTerrain[i].ExplodeMine();
                }
            }
        }
    }

    #endregion
}
