using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules of the weapon classes that the dealt weapons other than plain shells rest on: a railgun's pass through tanks, a cactus's split above the ground, a wildfire's turn on a tap, a kamikaze's signal that calls its plane.
public class WeaponKindTests
{
	private static T Weapon<T>(string name, float explosion, float hit, float radius) where T : WeaponGeneral
	{
		GameObject go = PlayerLoop.CreatePrefab(name);
		T weapon = go.AddComponent<T>();
		go.AddComponent<WeaponEffect>().weaponEffects = new WeaponEffectInfo[0];
		Engine.Set(go.AddComponent<WeaponDamage>(), "isExplosion", explosion > 0f, "isHit", hit > 0f, "damageInfo",
			new DamageInfo { radius = radius, explosionDamage = explosion, hitDamage = hit, maxForce = 1f, disableFlyingForTank = true, cameraShakeType = CameraShakeType.None });
		weapon.TerrainDestroyRadius = 1f;
		return weapon;
	}

	private static T Fire<T>(T prefab, Level level, Tank owner, Vector3 position, float angle, float velocityRatio) where T : WeaponGeneral
	{
		T weapon = UnityEngine.Object.Instantiate(prefab, level.transform);
		weapon.transform.position = position;
		weapon.TankOwner = owner;
		weapon.SetStartMoveParametrs(angle, 0f, 0f, velocityRatio);
		level.Weapons.Add(weapon);
		return weapon;
	}

	private static List<float> Craters(Action fly)
	{
		List<float> craters = new List<float>();
		Action<Vector3, float> onChanged = (position, radius) => craters.Add(position.x);
		TerrainManager.OnTerrainChanged += onChanged;
		try
		{
			fly();
		}
		finally
		{
			TerrainManager.OnTerrainChanged -= onChanged;
		}
		return craters;
	}

	[Fact]
	public void RailgunHitsEachTankInItsLineOnceFliesOnAndStopsAtTheGround()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		Tank first = Battle.Tank(level, true, 5000f, terrain);
		Tank second = Battle.Tank(level, true, 6000f, terrain);
		RailGun prefab = Weapon<RailGun>("Railgun", 1f, 3f, 100f);
		prefab.WeaponFlyType = WeaponFlyType.Direct;
		List<Tank> pierced = null;
		Action<List<Vector3>, List<Tank>> onPierced = (positions, tanks) => pierced = new List<Tank>(tanks);
		RailGun.OnRailgunCollision += onPierced;
		List<float> craters;
		try
		{
			craters = Craters(() =>
			{
				Fire(prefab, level, shooter, new Vector3(3000f, Battle.SURFACE_Y + 150f), -2f, 1f);
				Battle.Run(level, 1.5f);
			});
		}
		finally
		{
			RailGun.OnRailgunCollision -= onPierced;
		}

		Assert.Equal(70, first.HealthPoints);
		Assert.Equal(70, second.HealthPoints);
		Assert.Equal(new[] { first, second }, pierced);
		Assert.Single(craters);
		Assert.InRange(craters[0], 7100f, 7500f);
		Assert.Empty(level.Weapons);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void CactusSplitsAboveTheGroundIntoAFanOfNeedlesThatCraterApartAndEndsWithThem()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		WeaponGeneralCollision needle = Weapon<WeaponGeneralCollision>("Needle", 1f, 1f, 100f);
		Cactus prefab = Weapon<Cactus>("Cactus", 1f, 1f, 100f);
		prefab.ActionType = WeaponActionType.Divided;
		Engine.Set(prefab.gameObject.AddComponent<Emission>(), "emissionType", EmissionType.Divide, "spreadAngle", 40f, "emittedObjectsPrefabs", new WeaponGeneral[] { needle, needle, needle });

		Cactus cactus = null;
		float splitHeight = 0f;
		List<float> craters = Craters(() =>
		{
			cactus = Fire(prefab, level, shooter, new Vector3(3000f, 2000f), 60f, 0.5f);
			for (int i = 0; i < 150 && level.Weapons.Count > 0; i++)
			{
				Battle.Run(level, 0.02f);
				if (splitHeight == 0f && level.Weapons.Count > 1)
				{
					splitHeight = cactus.transform.position.y;
				}
			}
		});

		Assert.InRange(splitHeight, Battle.SURFACE_Y + 700f, Battle.SURFACE_Y + 1000f);
		Assert.Equal(3, craters.Count);
		craters.Sort();
		Assert.True(craters[1] - craters[0] > 150f && craters[2] - craters[1] > 150f, string.Join(", ", craters));
		Assert.Empty(level.Weapons);
		Assert.True(cactus == null);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void WildfireTurnsOnATapToAnEnemyInReachAndOtherwiseFallsAsAShell()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		Tank enemy = Battle.Tank(level, true, 7000f, terrain);
		Wildfire prefab = Weapon<Wildfire>("Wildfire", 2f, 1f, 300f);
		prefab.ActionType = WeaponActionType.Physic;
		Engine.Set(prefab, "isTapActivation", true, "radius", 6000f);

		WeaponGeneral untapped = Fire(prefab, level, shooter, new Vector3(2000f, 2000f), 80f, 0.5f);
		Battle.Run(level, 3f);
		Assert.Empty(level.Weapons);
		Assert.Equal(100, enemy.HealthPoints);

		WeaponGeneral tapped = Fire(prefab, level, shooter, new Vector3(2000f, 2000f), 80f, 0.5f);
		Battle.Run(level, 0.4f);
		Assert.True(tapped.HaveTapActivation());
		tapped.TapActivity();
		Assert.False(tapped.HaveTapActivation());
		Battle.Run(level, 2f);
		Assert.Empty(level.Weapons);
		Assert.InRange(enemy.HealthPoints, 70, 89);

		Engine.Set(prefab, "radius", 1000f);
		WeaponGeneral outOfReach = Fire(prefab, level, shooter, new Vector3(2000f, 2000f), 80f, 0.5f);
		Battle.Run(level, 0.4f);
		outOfReach.TapActivity();
		int health = enemy.HealthPoints;
		Battle.Run(level, 3f);
		Assert.Equal(health, enemy.HealthPoints);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Theory]
	[InlineData(5800f)]
	[InlineData(5700f)]
	public void KamikazeShellOnASlopeLeavesASignalThatCallsItsPlaneWhichBlastsATankNearby(float startX)
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		SingletonMonoBehaviour<TerrainManager>.Instance.DecreaseTerrain(new Vector3(7000f, Battle.SURFACE_Y), 3f, DecalType.None, 1f, BezierPlatformType.SmallExplodeCrater);
		Tank enemy = Battle.Tank(level, true, 6900f, terrain);
		KamikazeEmpty plane = Weapon<KamikazeEmpty>("Plane", 3f, 0f, 500f);
		plane.WeaponFlyType = WeaponFlyType.Direct;
		Mark signal = Battle.Prefab<Mark>("Signal");
		signal.gameObject.AddComponent<WeaponEffect>().weaponEffects = new WeaponEffectInfo[0];
		Engine.Set(signal, "fallWeaponPrefab", plane, "spawnOffsetX", 0f, "spawnOffsetY", 1500f, "markDestroyDelay", 1.5f);
		WeaponGeneralCollision prefab = Battle.Prefab<WeaponGeneralCollision>("Kamikaze");
		prefab.gameObject.AddComponent<WeaponEffect>().weaponEffects = new WeaponEffectInfo[0];
		prefab.ActionType = WeaponActionType.Divided;
		prefab.TerrainDestroyRadius = 1f;
		Engine.Set(prefab.gameObject.AddComponent<WeaponActivation>(), "activationType", WeaponActivationType.Collision, "actionType", WeaponActionType.Divided, "collideType", CollideObjectType.All, "isAutoRemoved", true);
		Engine.Set(prefab.gameObject.AddComponent<Emission>(), "emissionType", EmissionType.Divide, "emittedObjectsPrefabs", new WeaponGeneral[] { signal });

		// From 5800 the shell meets the crater's wall at about (6590, 1370), a point that its own small crater leaves inside the ground;
		// from 5700 it meets the rim at 6390, and the signal ends a frame at (6487, 1378), less than the contact tolerance above the wall.
		WeaponGeneral shell = Fire(prefab, level, shooter, new Vector3(startX, 3000f), -60f, 0.5f);
		Battle.Run(level, 0.6f);
		WeaponGeneral mark = level.Weapons.Find(item => item is Mark);
		Assert.True(shell == null);
		Assert.InRange(mark.CollidePosition.x, 6450f, 6650f);
		Battle.Run(level, 1.2f);
		Assert.Contains(level.Weapons, item => item is KamikazeEmpty);
		Battle.Run(level, 2f);
		Assert.InRange(enemy.HealthPoints, 65, 95);
		Assert.Equal(100, shooter.HealthPoints);
		Assert.Empty(level.Weapons);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ShellThatSplitOnATapFliesAgainWhenResetForANewShot()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		WeaponGeneralCollision shard = Weapon<WeaponGeneralCollision>("Shard", 1f, 1f, 100f);
		WeaponGeneralCollision prefab = Weapon<WeaponGeneralCollision>("Cluster", 1f, 1f, 100f);
		prefab.ActionType = WeaponActionType.Divided;
		Engine.Set(prefab, "isTapActivation", true);
		Engine.Set(prefab.gameObject.AddComponent<Emission>(), "emissionType", EmissionType.Divide, "spreadAngle", 40f, "emittedObjectsPrefabs", new WeaponGeneral[] { shard, shard });

		WeaponGeneral cluster = Fire(prefab, level, shooter, new Vector3(3000f, 2000f), 60f, 0.5f);
		Battle.Run(level, 0.2f);
		cluster.TapActivity();
		Battle.Run(level, 0.02f);
		Vector3 split = cluster.transform.position;
		Assert.Equal(3, level.Weapons.Count);
		Battle.Run(level, 0.2f);
		Assert.Equal(split, cluster.transform.position);

		cluster.Reset();
		cluster.SetStartMoveParametrs(60f, 0f, 0f, 0.5f);
		Battle.Run(level, 0.2f);
		Assert.True(cluster.transform.position.x > split.x + 100f, cluster.transform.position.ToString());
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
