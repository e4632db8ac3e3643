using UnityEngine;
using Xunit;

public class TankTests
{
	[Fact]
	public void TankDrivesAlongTheGroundBurningFuelAndStopsWhenReleased()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Battle.Tank(level, false, 11000f, terrain);
		player.Engine.enabled = true;
		PlayerLoop.Step(0.02f);
		float fuel = player.Engine.GasTankVolume;

		player.MovingState = MovingState.MoveRight;
		PlayerLoop.Run(1f);
		float x = player.transform.position.x;
		Assert.InRange(x, 5100f, 6500f);
		Assert.Equal(Battle.SurfaceAt(terrain, x) - 15f, player.transform.position.y, 0);
		Assert.True(player.Engine.GasTankVolume < fuel);

		player.MovingState = MovingState.None;
		PlayerLoop.Run(0.5f);
		Assert.Equal(x, player.transform.position.x, 0);
		player.MovingState = MovingState.MoveLeft;
		PlayerLoop.Run(1f);
		Assert.True(player.transform.position.x < x - 100f);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void TankFallsIntoACraterBlastedUnderIt()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Battle.Tank(level, false, 11000f, terrain);
		player.GetComponent<Rigidbody2D>().gravityScale = 200f;
		player.enabled = true;
		player.Engine.enabled = true;
		PlayerLoop.Run(0.5f);
		Assert.False(player.IsFlyAfterExplode);

		SingletonMonoBehaviour<TerrainManager>.Instance.DecreaseTerrain(new Vector3(5000f, Battle.SURFACE_Y), 2f, DecalType.None, 1f, BezierPlatformType.MediumExplodeCrater);
		Assert.True(player.IsFlyAfterExplode);
		PlayerLoop.Run(3f);
		Vector3 position = player.transform.position;
		Assert.False(player.IsFlyAfterExplode);
		Assert.InRange(position.x, 4600f, 5400f);
		Assert.True(position.y < Battle.SURFACE_Y - 200f);
		Assert.Equal(Battle.SurfaceAt(terrain, position.x) - 15f, position.y, 0);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ABarOverTheTankSetAtOnceStopsTheFillStillRunningToItsOldValue()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Battle.Tank(level, false, 11000f, terrain);
		GameObject go = Battle.Child(player, "bar").gameObject;
		go.SetActive(false);
		tk2dProgressBar fill = go.AddComponent<tk2dProgressBar>();
		ProgressBar bar = go.AddComponent<ProgressBar>();
		Engine.Set(bar, "progressBar", fill, "fillTime", 1f);
		go.SetActive(true);
		bar.SetFillAmount(0f, true);
		Assert.Equal(0.1f, fill.fillAmount, 3);

		int finished = 0;
		bar.SetFillAmount(1f, false, () => finished++);
		PlayerLoop.Run(0.3f);
		Assert.InRange(fill.fillAmount, 0.2f, 0.5f);
		bar.SetFillAmount(0f, true);
		PlayerLoop.Run(1f);
		Assert.Equal(0.1f, fill.fillAmount, 3);
		Assert.Equal(0, finished);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void ABarrelTurnedOnATankStandingOnASlopeEndsAtTheAngleItTurnedToOnTheTank()
	{
		Engine.Begin();
		TerrainBase terrain = Battle.Terrain();
		Level level = Battle.Level(Battle.Prefab<BigShot>("BigShotPrefab"));
		Tank player = Battle.Tank(level, true, 5000f, terrain);
		Battle.Tank(level, false, 11000f, terrain);
		GameObject go = Battle.Child(player, "gun").gameObject;
		go.SetActive(false);
		go.AddComponent<TweenRotation>().enabled = false;
		Barrel barrel = go.AddComponent<Barrel>();
		go.SetActive(true);
		player.transform.rotation = Quaternion.Euler(0f, 0f, 20f);

		barrel.Rotate(60f);
		PlayerLoop.Run(0.3f);
		Assert.InRange(go.transform.localEulerAngles.z, 5f, 55f);
		PlayerLoop.Run(0.5f);
		Assert.Equal(60f, go.transform.localEulerAngles.z, 1);
		Assert.Equal(80f, go.transform.eulerAngles.z, 1);
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
