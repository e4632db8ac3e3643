using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void CameraFliesAfterThePlayersShellButStopsAtTheLevelBorder()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 3000f, terrain);
		Tank bot = Battle.Tank(level, false, 15000f, terrain);
		CameraController camera = level.CameraController;
		LevelCameraSettings settings = new LevelCameraSettings { startScale = 1f, minScale = 1f, maxScale = 0.5f, minUserZoomScale = 1.2f, maxUserZoomScale = 0.5f,
			minX = 1000f, maxX = 5500f, minY = 0f, maxY = 6000f };
		camera.SetStartCameraSettings(settings, settings, bot);
		camera.ChangeCameraStateIgnorePriority(CameraState.FollowWeaponsFromMe);
		player.IsReadyForShot = true;
		Engine.Set(level, "currentTeam", level.FirstTeamTanks, "currentState", LevelState.FirstTeamShoot);
		level.CameraFollow = true;

		GameObject go = new GameObject("BigShot");
		BigShot shell = go.AddComponent<BigShot>();
		shell.WeaponFlyType = WeaponFlyType.PhysicalArc;
		shell.TankOwner = player;
		shell.transform.position = player.WeaponSpawnPoint;
		shell.SetStartMoveParametrs(75f, 0f, 0f, 0.6f);
		level.Weapons.Add(shell);

		Battle.Frames(level, 1f);
		Assert.InRange(camera.Position.x, 1500f, shell.transform.position.x);
		Assert.InRange(camera.Position.y, 1500f, shell.transform.position.y);
		Battle.Frames(level, 1.4f);
		Assert.True(shell.IsNeedDestroy && shell.CollidePosition.x > 6000f);
		Assert.Empty(level.Weapons);
		Assert.Equal(5500f, camera.Position.x, 0);
		Assert.InRange(camera.Position.y, 1500f, 1800f);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
