using UnityEngine;
using Xunit;

public class TerrainEffectTests
{
	[Fact]
	public void AcidOnTheGroundBurnsATankInItAtEachTurnStartUntilItDriesUp()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Tank bot = Battle.Tank(level, false, 11000f, terrain);
		level.Random = new System.Random(3);

		EffectOnTerrain acid = Battle.Prefab<EffectOnTerrain>("Acid", "weaponOnTerrainType", WeaponOnTerrainType.Acid, "weaponType", WeaponType.AcidStrike,
			"roundCount", 2, "indexLength", 3);
		Engine.Set(acid.gameObject.AddComponent<WeaponDamage>(), "damageInfo", new DamageInfo { hitDamage = 0.5f });
		GameObject go = new GameObject("CorosiveShot");
		go.SetActive(false);
		BigShot shell = go.AddComponent<BigShot>();
		Engine.Set(go.AddComponent<WeaponEffect>(), "weaponEffects", new WeaponEffectInfo[0], "weaponOnTerrainPrefab", acid.gameObject);
		go.SetActive(true);
		shell.TankOwner = bot;
		shell.WeaponEffect.CreateWeaponOnTerrain(terrain.transform, new Vector3(5000f, Battle.SURFACE_Y), shell);
		EffectOnTerrain puddle = level.WeaponsOnTerrain[0];

		level.CurrentLevelState = LevelState.FirstTeamTargeting;
		Battle.Frames(level, 2.5f);
		int burn = 100 - player.HealthPoints;
		Assert.InRange(burn, 5, 35);
		Assert.Equal(100, bot.HealthPoints);
		TestGameScreen hud = (TestGameScreen)SingletonMonoBehaviour<GUIScreenManager>.Instance.GameScreen;
		Assert.Contains(WeaponOnTerrainType.Acid, hud.HudEffects);

		level.CurrentLevelState = LevelState.SecondTeamTargeting;
		level.RoundNumber = 1;
		level.CurrentLevelState = LevelState.FirstTeamTargeting;
		Battle.Frames(level, 2.5f);
		Assert.Equal(100 - 2 * burn, player.HealthPoints);

		level.RoundNumber = 2;
		level.CurrentLevelState = LevelState.SecondTeamTargeting;
		level.CurrentLevelState = LevelState.FirstTeamTargeting;
		Battle.Frames(level, 2.5f);
		Assert.Equal(100 - 2 * burn, player.HealthPoints);
		Assert.Empty(level.WeaponsOnTerrain);
		Assert.False(puddle.gameObject.activeSelf);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
