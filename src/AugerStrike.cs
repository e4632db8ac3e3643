/*
 * An air-strike mark that stops in place, plays its idle effect turned 90 degrees and removes
 * itself after markDestroyDelay. Meanwhile a coroutine drops fallItemCount child weapons along the
 * terrain route, centred on the mark's own route index. Children whose index falls outside the
 * allowed range are skipped, but the wait between spawns still happens for them. Each child copies
 * level, type, owner and weapon id, and is added through the level's WeaponsAddQueue.
 */
using System.Collections;
using UnityEngine;

public class AugerStrike : GeyserStrike
{
	[SerializeField]
	private float spawnChildWeaponDelay = 0.1f;

	protected override void AirStrikeActivity()
	{
		PlayMarkWeaponSound();
		StartCoroutine(SpawnChildWeapon());
		IsDisablePhysic = true;
		GameObject gameObject = WeaponEffect.PlayWeaponEffect(WeaponEffectType.IdleEffect, CachedTransform, CachedTransform.position);
		gameObject.transform.localEulerAngles = Vector3.forward * 90f;
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
		{
			IsNeedDestroy = true;
		}, markDestroyDelay);
	}

	private IEnumerator SpawnChildWeapon()
	{
		// Spawning starts after 40% of markActionDelay.
		yield return new WaitForSeconds(markActionDelay * 0.4f);
		if (fallWeaponPrefab != null)
		{
			int startRoutIndex = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(CachedTransform.position);
			int i = 0;
			while (i < fallItemCount)
			{
				// Example: start index 50, fallItemCount 5, indexMultiplier 3. Integer division
				// gives 5 / 2 = 2, so the indices are 44, 47, 50, 53 and 56.
				int currentIndex = startRoutIndex + (i - fallItemCount / 2) * indexMultiplier;
				// Indices below 2 or above TerrainPoints.Length / 2 - 1 are skipped.
				if (currentIndex >= 2 && currentIndex <= TerrainPoints.Length / 2 - 1)
				{
					WeaponGeneral weaponGeneral = Object.Instantiate(fallWeaponPrefab, base.transform.parent);
					weaponGeneral.DivideNumber = i + 1;
					weaponGeneral.WeaponLevel = WeaponLevel;
					// The x comes from the terrain point at that index and the y is the terrain
					// object's height. The child then moves from there with the configured angle
					// and velocity ratio.
					weaponGeneral.transform.position = new Vector3(GetPositionForTerrainIndex(currentIndex).x, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.position.y, CachedTransform.position.z);
					weaponGeneral.ChangeMoveParametrs(velocityAngleForEmitedObject, 0f, velocityRatioForEmitedObject);
					weaponGeneral.WeaponFlyType = WeaponFlyType.Direct;
					weaponGeneral.WeaponType = WeaponType;
					weaponGeneral.TankOwner = TankOwner;
					weaponGeneral.CreateWeaponId(WeaponId);
					SingletonMonoBehaviour<LevelManager>.Instance.Level.WeaponsAddQueue.Add(weaponGeneral);
				}
				// Wait between spawns, 40% of spawnChildWeaponDelay. It runs for skipped indices
				// too.
				yield return new WaitForSeconds(spawnChildWeaponDelay * 0.4f);
				i++;
			}
		}
	}
}
