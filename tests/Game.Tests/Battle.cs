using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Builds a battle the way its prefabs would: a flat terrain 0..19200 wide at y 1600, a level, tanks; managers the battle only reads are made asleep (Awake only).
public static class Battle
{
	public const int TOP_POINTS = 61;
	public const float SURFACE_Y = 1600f;

	public static T Prefab<T>(string name, params object[] fields) where T : Component
	{
		T component = PlayerLoop.CreatePrefab(name).AddComponent<T>();
		Engine.Set(component, fields);
		return component;
	}

	public static T Asleep<T>(params object[] fields) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		Engine.Set(component, fields);
		component.enabled = false;
		go.SetActive(true);
		return component;
	}

	public static void Raise(System.Type owner, string name, params object[] args)
	{
		System.Delegate handler = (System.Delegate)owner.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (handler != null)
		{
			handler.DynamicInvoke(args);
		}
	}

	public static Transform Child(Component owner, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(owner.transform, false);
		return go.transform;
	}

	public static TerrainBase Terrain()
	{
		Asleep<ProgressManager>();
		BezierPlatform outline = PlayerLoop.CreatePrefab("Outline").AddComponent<BezierPlatform>();
		MeshRenderer outlineRenderer = outline.gameObject.AddComponent<MeshRenderer>();
		outlineRenderer.sharedMaterial = new Material((Shader)null);
		Engine.Set(outline, "meshRender", outlineRenderer, "meshFilter", outline.gameObject.AddComponent<MeshFilter>(),
			"bezierSpline", outline.gameObject.AddComponent<BezierSpline>(), "platformType", BezierPlatformType.Basic, "description", new BezierPlatform.BezierPlatformInfo { stepPerPoint = 4, textureName = "ground" },
			"textures", new List<Texture2D> { new Texture2D(4, 100) { name = "ground" } });

		TerrainBase prefab = PlayerLoop.CreatePrefab("Terrain").AddComponent<TerrainBase>();
		GameObject go = prefab.gameObject;
		go.AddComponent<LevelObject>();
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		go.layer = LayerMask.NameToLayer("Terrain");
		Vector2[] path = new Vector2[TOP_POINTS * 2];
		for (int i = 1; i <= TOP_POINTS; i++)
		{
			path[i] = new Vector2(2f * (i - 1), 10f);
			if (i > 1)
			{
				path[2 * TOP_POINTS + 1 - i] = new Vector2(2f * (i - 1), 0f);
			}
		}
		go.AddComponent<PolygonCollider2D>().SetPath(0, path);
		Engine.Set(prefab, "distanceBetweenPoints", 2f, "quads", new Transform[0], "outlinePrefab", outline, "stones", new Stone[0],
			"stoneDecalTypeInfo", new StoneSpawnInfo[0], "animals", new AnimalInfo[0], "aboveDestoyEffect", Prefab<DestroyTerrainEffect>("DestroyEffect"),
			"typesBigObjectsOnTerrain", new ObjectOnTerrainType[0], "typesSmallObjectsOnTerrain", new ObjectOnTerrainType[0],
			"maxDistanceFromBigObjects", 1e9f, "maxDistanceFromSmallObjects", 1e9f,
			"leftWeaponBorder", -1000f, "rightWeaponBorder", 20000f, "leftBorder", 300f, "rightBorder", 18900f, "upBorder", 30000f, "downBorder", 0f);
		foreach (string root in new[] { "stonesRoot", "craterBezierRoot", "decalsRoot", "backTerrainDecalsRoot", "effectsRoot", "objectsRoot", "bonusesRoot" })
		{
			Engine.Set(prefab, root, Child(prefab, root));
		}

		TerrainManager manager = Engine.Make<TerrainManager>("terrainPrefabs", new List<TerrainBase> { prefab });
		TerrainBase terrain = manager.CreateTerrain(BackgroundType.Canyon, 0).GetComponent<TerrainBase>();
		PlayerLoop.Step(0.02f);
		return terrain;
	}

	public static float SurfaceAt(TerrainBase terrain, float x)
	{
		Vector2[] points = terrain.StartTerrainPoints;
		for (int i = 1; i < TOP_POINTS; i++)
		{
			if (points[i + 1].x >= x)
			{
				return Mathf.Lerp(points[i].y, points[i + 1].y, (x - points[i].x) / (points[i + 1].x - points[i].x));
			}
		}
		return points[TOP_POINTS].y;
	}

	public static GameObject Sleeping(string name, Vector3 position, params System.Type[] types)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		foreach (System.Type type in types)
		{
			Component component = go.AddComponent(type);
			if (component is MonoBehaviour)
			{
				((MonoBehaviour)component).enabled = false;
			}
		}
		return go;
	}

	private static GUIDamageInfo DamageNumber()
	{
		GUIDamageInfo prefab = Prefab<GUIDamageInfo>("DamageNumber");
		Engine.Set(prefab, "damageLabel", Child(prefab, "label").gameObject.AddComponent<tk2dTextMesh>());
		return prefab;
	}

	private static GameObject Spawn(Tank tank)
	{
		Transform spawn = Child(tank, "spawn");
		spawn.localPosition = new Vector3(0f, 150f);
		return spawn.gameObject;
	}

	public static Level Level(BigShot shell, System.Type levelType = null)
	{
		GUIManager gui = Engine.Make<GUIManager>();
		Engine.Set(gui, "curves", new List<GUIManager.CurveInfo> { new GUIManager.CurveInfo { key = "OnTankExplosionFall", curve = AnimationCurve.Linear(0f, 0f, 1f, 1f) } });
		shell.WeaponType = WeaponType.BigShot;
		Asleep<CharacterManager>("weaponsPrefabs", new List<WeaponGeneral> { shell });
		AnimationCurve line = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		GameObject cameraObject = Sleeping("Camera", Vector3.zero, typeof(Camera), typeof(tk2dCamera), typeof(CameraController), typeof(CameraTweenPosition), typeof(CameraTweenScale));
		CameraController camera = cameraObject.GetComponent<CameraController>();
		Engine.Set(camera, "curvesForCameraShake", new[] { new CurvesForCameraShake { CameraShakeType = CameraShakeType.EasyShake, xAnimationCurve = line, yAnimationCurve = line } });
		cameraObject.SetActive(true);
		Asleep<GameManager>("gameCameraController", camera);
		Asleep<DebugManager>("isEnableVisualDamage", false);
		Resources.Register("Effects/Puff", PlayerLoop.CreatePrefab("Puff"));
		Engine.Make<EffectManager>("effectTypeInfos", System.Array.ConvertAll((EffectType[])System.Enum.GetValues(typeof(EffectType)),
			type => new EffectTypeInfo { effectType = type, effectPrefabLink = new AssetLink("Effects/Puff") }));
		Engine.Make<EffectsOnTerrainManager>("WeaponOnTerrainTypes", new List<WeaponOnTerrainType> { WeaponOnTerrainType.Acid, WeaponOnTerrainType.Radiation,
			WeaponOnTerrainType.Smoke, WeaponOnTerrainType.RepairZone, WeaponOnTerrainType.IceAndFlame });
		LevelManager levels = Asleep<LevelManager>();
		Asleep<MultiplayerManager>();
		Engine.Set(Asleep<GUIScreenManager>(), "gameScreen", new TestGameScreen { SharingDamageInfo = Asleep<SharingDamageInfo>() });
		GameObject go = Sleeping("Level", Vector3.zero, levelType ?? typeof(Level));
		Level level = go.GetComponent<Level>();
		Engine.Set(level, "levelType", LevelType.VsAILevel, "damageInfoOverTankControllerPrefab", Prefab<GUIDamageInfoOverTankController>("DamageInfos"));
		go.SetActive(true);
		Engine.Set(level, "currentPositiveFeedback", Asleep<PositiveFeedback>());
		levels.Level = level;
		return level;
	}

	public static Tank Tank(Level level, bool firstTeam, float x, TerrainBase terrain)
	{
		GameObject go = Sleeping(firstTeam ? "Player" : "Enemy", new Vector3(x, SurfaceAt(terrain, x) + 50f), typeof(Tank), typeof(TankEngine), typeof(TweenPosition), typeof(TweenRotation), typeof(Rigidbody2D));
		Tank tank = go.GetComponent<Tank>();
		BoxCollider2D body = Child(tank, "body").gameObject.AddComponent<BoxCollider2D>();
		body.size = new Vector2(200f, 100f);
		TankInfo info = Sleeping("TankInfo", Vector3.zero, typeof(TankInfo)).GetComponent<TankInfo>();
		Engine.Set(info, "frontHealthBar", Child(info, "front").gameObject.AddComponent<tk2dProgressBar>(), "backHealthBar", Child(info, "back").gameObject.AddComponent<tk2dProgressBar>(),
			"redBarObject", Child(info, "red").gameObject, "whiteBarObject", Child(info, "white").gameObject);
		Engine.Set(tank, "healthPointsByLevel", new[] { 100 }, "currentTankLevel", 0, "healthPoints", 100, "barrel", Child(tank, "barrel").gameObject, "weaponSpawnPoint", Spawn(tank), "tankInfo", info, "tankBaseCollider", body.gameObject,
			"availableWeapons", new List<WeaponBarInfo> { new WeaponBarInfo(WeaponType.BigShot) }, "damageInfoPrefab", DamageNumber());
		WaitAnimation wait = Prefab<WaitAnimation>("Wait");
		GUIWeaponShootInfo shootInfo = Prefab<GUIWeaponShootInfo>("ShootInfo");
		Engine.Set(shootInfo, "weaponLabel", Child(shootInfo, "label").gameObject.AddComponent<tk2dTextMesh>());
		AimCircle aim = Prefab<AimCircle>("Aim");
		Engine.Set(aim, "targetInfoPoint", Child(aim, "point"), "targetInfoFlipPoint", Child(aim, "flipPoint"));
		TargetInfo target = Prefab<TargetInfo>("TargetInfo", "scalePositionOnRetina", new GameObject[0]);
		Engine.Set(target, "angleLabel", Child(target, "angle").gameObject.AddComponent<tk2dTextMesh>(), "powerLabel", Child(target, "power").gameObject.AddComponent<tk2dTextMesh>());
		Engine.Set(tank, "waitAnimationPrefab", wait, "aimCirclePrefab", aim, "weaponShootInfo", shootInfo, "targetInfoPrefab", target,
			"trajectoryDrawerPrefab", Prefab<TrajectoryDrawer>("Trajectory"));
		Transform skeleton = Child(tank, "skeleton");
		skeleton.gameObject.SetActive(false);
		skeleton.gameObject.AddComponent<TankSkeletonAnimation>();
		TweenScale bounce = Child(tank, "bounce").gameObject.AddComponent<TweenScale>();
		bounce.enabled = false;
		Engine.Set(tank, "tankBorderPositions", new GameObject[4], "rootForTankBordersPoint", Child(tank, "borders"), "bounceAnimationTweenScale", bounce);
		Engine.Set(tank, "tankDustEffectprefab", PlayerLoop.CreatePrefab("Dust"));
		foreach (string point in new[] { "centerPoint", "defaultBarrelPoint", "flippBarrelPoint", "backPoint", "frontPoint", "tankBody", "tankTower" })
		{
			Engine.Set(tank, point, Child(tank, point).gameObject);
		}
		go.SetActive(true);
		List<Tank> team = (List<Tank>)Engine.Get(level, firstTeam ? "firstTeamTanks" : "secondTeamTanks");
		team.Add(tank);
		level.Tanks.Add(tank);
		return tank;
	}

	// Level's own frame work, stepped as the player loop would while the level object itself stays asleep.
	public static void Run(Level level, float seconds)
	{
		MethodInfo update = typeof(Level).GetMethod("UpdateWeapon", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < Mathf.RoundToInt(seconds * 50f); i++)
		{
			update.Invoke(level, new object[] { 0.02f });
			PlayerLoop.Step(0.02f);
		}
	}

	public static void Frames(Level level, float seconds)
	{
		MethodInfo fixedUpdate = typeof(Level).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; i < Mathf.RoundToInt(seconds * 50f); i++)
		{
			fixedUpdate.Invoke(level, null);
			PlayerLoop.Step(0.02f);
		}
	}

	public static AI Bot(Tank tank)
	{
		AISettings settings = AISettings.SetDefaultSettings(AIType.Default);
		settings.SetMovingSettingIfWasDamaged(0f);
		settings.SetMovingSettingIfNotDamaged(0f);
		settings.SetMovingSettingIfNoDirectWeapon(0f);
		settings.SetMovingSettingIfHasDirectWeapon(0f);
		settings.SetMovingSettingIfBadEnv(0f);
		settings.SetMovingBonusBoxSettings(0f);
		AI ai = tank.gameObject.AddComponent<AI>();
		ai.SetAISettings(settings);
		Level level = SingletonMonoBehaviour<LevelManager>.Instance.Level;
		level.Random = new System.Random(7);
		Engine.Set(level, "aiParameters", new[] { new AIRoundParameters { round = 1, minMultiplyer = 0f, maxMultiplyer = 0f } },
			"currentTeam", level.SecondTeamTanks, "currentTank", tank, "currentState", LevelState.SecondTeamTargeting);
		Raise(typeof(Level), "OnLevelStateChanged", LevelState.SecondTeamTargeting, LevelState.FirstTeamTargeting);
		return ai;
	}
}
