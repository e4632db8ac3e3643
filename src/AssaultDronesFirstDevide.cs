/*
 * First drone stage. It spawns shifted right and plays an idle effect, then climbs until it is
 * activateHeight above its start, when it removes itself. When it divides, the barrel sweeps
 * across spreadAngle and back, and the parent weapon is flagged for removal. Each emitted child
 * gets a link back to this drone through ChildEmitAction. The child calls
 * WeaponInBarrelOnDivideFinish, which stops the idle sound started at launch and sends this drone
 * off on a new heading chosen by level. A collision plays an explosion effect and removes the
 * drone.
 */
using UnityEngine;

public class AssaultDronesFirstDevide : WeaponGeneralCollision
{
	[SerializeField]
	private float spawnOffsetX = 0.1f;

	[SerializeField]
	private float distanceForActivation = 1500f;

	[SerializeField]
	private float activateHeight = 2000f;

	[SerializeField]
	private float startAngle;

	[SerializeField]
	private float spreadAngle;

	[SerializeField]
	private float actionDuration;

	[SerializeField]
	private GameObject barrel;

	[SerializeField]
	private GameObject idleEffectRoot;

	[SerializeField]
	private GameObject barrelWeaponRoot;

	[SerializeField]
	private GameObject rotatingGameObject;

	private GameObject hitEffect;

	private string idleSoundKey;

	public GameObject BarrelWeaponRoot
	{
		get
		{
			return barrelWeaponRoot;
		}
	}

	private void Start()
	{
		// The unshifted spawn position is stored first because the climb check in UpdateWeapon
		// measures height from it, not from the offset position.
		startPosition = CachedTransform.position;
		CachedTransform.position += Vector3.right * spawnOffsetX;
		WeaponEffect.PlayWeaponEffect(WeaponEffectType.IdleEffect, idleEffectRoot.transform, idleEffectRoot.transform.position);
	}

	public override void UpdateWeapon(float deltaTime)
	{
		base.UpdateWeapon(deltaTime);
		// With the default activateHeight of 2000, a drone starting at y 100 is removed once it
		// reaches y 2100. Its idle effect is handed back to the pool first.
		if (startPosition.y + activateHeight <= CachedTransform.position.y)
		{
			WeaponEffect.IdleEffect.GetComponent<AutoReturnToPoolEffect>().StartMoveToPool();
			IsNeedDestroy = true;
		}
	}

	/// <summary>
	/// The emitted barrel weapon calls this after it has divided. Levels 1 to 3 head to 90 with a
	/// fourth parameter of 20 and turn the rotating part to -90. Levels 4 to 6 head to -90 with 10.
	/// Both groups re-enable physics. Any other level changes nothing here.
	/// </summary>
	public void WeaponInBarrelOnDivideFinish()
	{
		if (idleSoundKey != null)
		{
			// The stored key makes sure the same sound that StartMovingAction played is the one
			// stopped.
			SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey(idleSoundKey, CachedTransform);
		}
		switch (WeaponLevel)
		{
		case 1:
		case 2:
		case 3:
			ChangeMoveParametrs(90f, 0f, 0f, 20f);
			IsDisablePhysic = false;
			rotatingGameObject.transform.eulerAngles = Vector3.forward * -90f;
			break;
		case 4:
		case 5:
		case 6:
			ChangeMoveParametrs(-90f, 0f, 0f, 10f);
			IsDisablePhysic = false;
			break;
		}
	}

	protected override void DivideExplosionActivity()
	{
		base.DivideExplosionActivity();
		// Example sweep: with startAngle 30 and spreadAngle 60, the barrel snaps to 180 and tweens
		// to 240 over half of actionDuration. The scheduled call then tweens it back to 180 over
		// the other half.
		barrel.transform.localEulerAngles = Vector3.forward * (startAngle - spreadAngle / 2f + 180f);
		TweenRotation.SetRatation(barrel, Vector3.forward * (startAngle + spreadAngle / 2f + 180f), actionDuration / 2f);
		SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, delegate
		{
			TweenRotation.SetRatation(barrel, Vector3.forward * (startAngle - spreadAngle / 2f + 180f), actionDuration / 2f);
		}, actionDuration / 2f);
		if (ParentWeapon != null)
		{
			ParentWeapon.IsNeedDestroy = true;
		}
	}

	public override void ChildEmitAction(WeaponGeneral emittedWeapon)
	{
		// The emitted weapon must carry AssaultDronesInBarrel. It uses this link to attach to
		// BarrelWeaponRoot and to report when its divide has finished.
		emittedWeapon.GetComponent<AssaultDronesInBarrel>().ParentAssaultDrone = this;
	}

	protected override void StartMovingAction()
	{
		base.StartMovingAction();
		if (WeaponSound != null)
		{
			// The key is kept in a field so WeaponInBarrelOnDivideFinish can stop this sound
			// later. A null key means no sound is played or stopped.
			idleSoundKey = WeaponSound.SoundKeyForWeaponSoundType(WeaponSoundType.IdleSound);
			if (idleSoundKey != null)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(idleSoundKey, CachedTransform);
			}
		}
	}

	protected override void CollisionActivity(CollisionInfo collisionInfo)
	{
		base.CollisionActivity(collisionInfo);
		WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnExplosion, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
		IsNeedDestroy = true;
	}
}
