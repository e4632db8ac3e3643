using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests
{
	[Fact]
	public void AIOnItsTurnAimsAShotThatFliesIntoTheEnemyAndThenFires()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		BigShot prefab = Battle.Prefab<BigShot>("BigShotPrefab");
		prefab.WeaponFlyType = WeaponFlyType.PhysicalArc;
		Level level = Battle.Level(prefab);
		Tank enemy = Battle.Tank(level, true, 5000f, terrain);
		Tank bot = Battle.Tank(level, false, 11000f, terrain);
		enemy.LastHealthPoints = 100;
		Battle.Bot(bot);

		PlayerLoop.Run(1.9f);
		WeaponGeneral shell = bot.Weapons[0];
		Assert.Equal(0f, shell.Velocity);
		PlayerLoop.Run(1f);
		Assert.Equal(LevelState.SecondTeamShoot, level.CurrentLevelState);
		Assert.Equal(new[] { shell }, level.Weapons);
		Assert.Empty(bot.Weapons);
		Assert.InRange(shell.StartVelocityAngle, 90f, 180f);

		List<CollisionInfo> hits = new List<CollisionInfo>();
		Action<CollisionInfo, GameObject> onHit = (info, weapon) => hits.Add(info);
		MovementsPhysics.OnCollisionStart += onHit;
		try
		{
			Battle.Run(level, 4f);
		}
		finally
		{
			MovementsPhysics.OnCollisionStart -= onHit;
		}
		Assert.Same(enemy, hits[0].Tank);
		Assert.Empty(level.Weapons);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
