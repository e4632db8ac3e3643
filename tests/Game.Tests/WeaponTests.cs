using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	private static BigShot Shell(Vector3 position, float blastRadius = 0f)
	{
		GameObject go = new GameObject("BigShot");
		go.SetActive(false);
		BigShot shell = go.AddComponent<BigShot>();
		shell.WeaponFlyType = WeaponFlyType.PhysicalArc;
		shell.transform.position = position;
		if (blastRadius > 0f)
		{
			go.AddComponent<WeaponEffect>().weaponEffects = new WeaponEffectInfo[0];
			Engine.Set(go.AddComponent<WeaponDamage>(), "isExplosion", true, "isHit", true, "damageInfo",
				new DamageInfo { radius = blastRadius, explosionDamage = 5f, hitDamage = 2f, maxForce = 1f, disableFlyingForTank = true, cameraShakeType = CameraShakeType.None });
		}
		go.SetActive(true);
		return shell;
	}

	private static MineBuffer Mine(TerrainBase terrain, float x, Tank owner)
	{
		GameObject go = new GameObject("Mine");
		go.SetActive(false);
		go.transform.position = new Vector3(x, Battle.SurfaceAt(terrain, x));
		MineBuffer mine = go.AddComponent<MineBuffer>();
		Engine.Set(mine, "terrainDestroyRadius", 1f, "bezierPlatformType", BezierPlatformType.SmallExplodeCrater);
		Engine.Set(go.AddComponent<WeaponSound>(), "weaponSounds", new WeaponSoundInfo[0]);
		Engine.Set(go.AddComponent<WeaponDamage>(), "isExplosion", true, "damageInfo",
			new DamageInfo { radius = 600f, explosionDamage = 4f, maxForce = 1f, disableFlyingForTank = true, cameraShakeType = CameraShakeType.None });
		mine.TankOwner = owner;
		go.SetActive(true);
		return mine;
	}

	private static float Fly(WeaponGeneral weapon, ref float apex)
	{
		for (int i = 0; i < 600 && !weapon.IsNeedDestroy; i++)
		{
			weapon.UpdateWeapon(1f / 60f);
			apex = Mathf.Max(apex, weapon.transform.position.y);
		}
		Assert.True(weapon.IsNeedDestroy);
		return weapon.CollidePosition.x;
	}

	[Fact]
	public void ShellArcsUnderGravityDriftsWithWindAndBlastsACraterWhereItLands()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, 7000f), 1);
		List<Vector3> changes = new List<Vector3>();
		Action<Vector3, float> onChanged = (position, radius) => changes.Add(position);
		TerrainManager.OnTerrainChanged += onChanged;
		try
		{
			BigShot calm = Shell(new Vector3(3000f, 2000f));
			calm.SetStartMoveParametrs(60f, 0f, 0f, 0.5f);
			float apex = 0f;
			float calmX = Fly(calm, ref apex);
			float speed = 0.5f * 20f * WeaponGeneral.SCALE;
			float g = 9.81f * WeaponGeneral.SCALE;
			float vy = speed * Mathf.Sin(60f * Mathf.Deg2Rad);
			float t = (vy + Mathf.Sqrt(vy * vy + 2f * g * 400f)) / g;
			Assert.Equal(3000f + speed * 0.5f * t, calmX, 0);
			Assert.InRange(apex, 2000f + vy * vy / (2f * g) - 50f, 2000f + vy * vy / (2f * g) + 1f);
			Assert.Single(changes);
			Assert.InRange(changes[0].x, calmX - 1f, calmX + 1f);
			Assert.True(Battle.SurfaceAt(terrain, calmX) < Battle.SURFACE_Y - 300f);
			Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, calmX - 800f), 1);
			Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, calmX + 800f), 1);

			BigShot windy = Shell(new Vector3(3000f, 2000f));
			windy.SetStartMoveParametrs(60f, 2f, 0f, 0.5f);
			float windyX = Fly(windy, ref apex);
			Assert.InRange(windyX - calmX, 1000f, 2500f);
			Assert.Equal(2, changes.Count);
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
		finally
		{
			TerrainManager.OnTerrainChanged -= onChanged;
		}
	}

	[Fact]
	public void BlastHurtsTanksByDistanceAndSparesTanksOutOfReach()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		BigShot prefab = Battle.Prefab<BigShot>("BigShotPrefab");
		Level level = Battle.Level(prefab);
		Tank near = Battle.Tank(level, true, 7300f, terrain);
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		Tank far = Battle.Tank(level, false, 9000f, terrain);

		BigShot shell = Shell(new Vector3(3000f, 2000f), 1000f);
		shell.TankOwner = shooter;
		shell.SetStartMoveParametrs(60f, 0f, 0f, 0.5f);
		List<CollisionInfo> hits = new List<CollisionInfo>();
		Action<CollisionInfo, GameObject> onHit = (info, weapon) => hits.Add(info);
		MovementsPhysics.OnCollisionStart += onHit;
		float apex = 0f;
		try
		{
			Fly(shell, ref apex);
		}
		finally
		{
			MovementsPhysics.OnCollisionStart -= onHit;
		}
		PlayerLoop.Run(0.1f);
		Assert.Equal(CollideObjectType.Tank, hits[0].Type);
		Assert.Same(near, hits[0].Tank);

		float distance = Vector3.Distance(near.transform.position, shell.CollidePosition);
		Assert.Equal(100 - 20 - Mathf.RoundToInt(50f * (1000f - distance) / 1000f), near.HealthPoints);
		List<string> numbers = new List<string>(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<GUIDamageInfo>(), item => ((tk2dTextMesh)Engine.Get(item, "damageLabel")).text));
		numbers.Sort();
		Assert.Equal(new[] { "-20", "-" + (80 - near.HealthPoints) }, numbers);
		Assert.Equal(100, far.HealthPoints);
		Assert.Equal(100, shooter.HealthPoints);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void BlastSetsOffMinesInReachWhichHurtNearbyTanksAndCraterTheGround()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank target = Battle.Tank(level, true, 8200f, terrain);
		Tank shooter = Battle.Tank(level, false, 2000f, terrain);
		MineBuffer inReach = Mine(terrain, 7700f, shooter);
		MineBuffer chained = Mine(terrain, 8250f, shooter);
		MineBuffer away = Mine(terrain, 12000f, shooter);
		Assert.Equal(3, SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.MinesOnTerrain.Count);

		BigShot shell = Shell(new Vector3(3000f, 2000f), 400f);
		shell.TankOwner = shooter;
		shell.SetStartMoveParametrs(60f, 0f, 0f, 0.5f);
		float apex = 0f;
		float x = Fly(shell, ref apex);
		PlayerLoop.Run(0.1f);

		Assert.InRange(7700f - x, 0f, 400f);
		Assert.True(inReach.IsExploded && chained.IsExploded);
		Assert.False(away.IsExploded);
		Assert.True(inReach == null && chained == null);
		float fromFirst = Vector3.Distance(target.transform.position, new Vector3(7700f, Battle.SURFACE_Y));
		float fromSecond = Vector3.Distance(target.transform.position, new Vector3(8250f, Battle.SURFACE_Y));
		Assert.Equal(100 - Mathf.RoundToInt(40f * (600f - fromFirst) / 600f) - Mathf.RoundToInt(40f * (600f - fromSecond) / 600f), target.HealthPoints);
		Assert.True(Battle.SurfaceAt(terrain, 8250f) < Battle.SURFACE_Y - 100f);
		Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, 12000f), 1);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
