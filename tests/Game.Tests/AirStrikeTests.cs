using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AirStrikeTests
{
	[Fact]
	public void MarkCallsDownAFanOfShellsAfterItsDelayAndLeavesAfterwards()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		BigShot bomb = Battle.Prefab<BigShot>("Bomb");
		Level level = Battle.Level(bomb);
		Tank shooter = Battle.Tank(level, true, 2000f, terrain);
		GameObject go = new GameObject("CloudsWrath");
		go.SetActive(false);
		CloudsWrath mark = go.AddComponent<CloudsWrath>();
		go.AddComponent<WeaponEffect>().weaponEffects = new WeaponEffectInfo[0];
		Engine.Set(mark, "fallWeaponPrefab", bomb, "fallItemCount", 3, "spawnOffsetX", 1500f, "markActionDelay", 1f, "markDestroyDelay", 3f);
		mark.WeaponType = WeaponType.AirStrike;
		mark.WeaponFlyType = WeaponFlyType.PhysicalArc;
		go.transform.SetParent(level.transform, false);
		go.transform.position = new Vector3(3000f, 2000f);
		go.SetActive(true);
		mark.TankOwner = shooter;
		mark.SetStartMoveParametrs(60f, 0f, 0f, 0.5f);
		level.Weapons.Add(mark);

		Battle.Run(level, 2.2f);
		float x = mark.CollidePosition.x;
		Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, x), 1);
		Assert.Single(level.Weapons);
		Battle.Run(level, 0.7f);
		List<WeaponGeneral> shells = level.Weapons.FindAll(item => item != mark);
		Assert.Equal(3, shells.Count);
		Assert.All(shells, item => Assert.Same(shooter, item.TankOwner));
		Assert.All(shells, item => Assert.Equal(WeaponType.AirStrike, item.WeaponType));

		Battle.Run(level, 1f);
		foreach (float dx in new[] { -1500f, 0f, 1500f })
		{
			Assert.True(Battle.SurfaceAt(terrain, x + dx) < Battle.SURFACE_Y - 300f);
		}
		Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, x + 750f), 1);
		Assert.Equal(Battle.SURFACE_Y, Battle.SurfaceAt(terrain, x - 750f), 1);
		Assert.Single(level.Weapons);
		Battle.Run(level, 1.2f);
		Assert.Empty(level.Weapons);
		Assert.True(mark == null);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
