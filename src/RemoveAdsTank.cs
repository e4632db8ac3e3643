/*
 * Loops a short scene of a tank shooting the ad. On enable, the intro animation is queued at 1.5×
 * speed, and each completed track animation switches the phase. When the intro ends, speed returns
 * to normal, the ad flies off, and the attack plays with a shot effect. When the attack ends, the
 * intro replays at 1.5× and the ad returns to idle.
 */
using Spine;
using UnityEngine;

public class RemoveAdsTank : MonoBehaviour
{
	[SerializeField]
	protected Spine.Unity.SkeletonAnimation tankAnimation;

	[SerializeField]
	private RemoveAdsAd adAnimation;

	[SerializeField]
	private Transform shotEffectRoot;

	[Spine.Unity.SpineAnimation(dataField = "animationDataAsset")]
	[SerializeField]
	private string inAnimationName;

	[Spine.Unity.SpineAnimation(dataField = "animationDataAsset")]
	[SerializeField]
	private string attackAnimationName;
	
	private void OnEnable()
	{
		tankAnimation.timeScale = 1.5f;
		// AddAnimation queues the intro after whatever is already playing on track 0, with no
		// extra delay.
		tankAnimation.State.AddAnimation(0, inAnimationName, false, 0f);
		// The handler is added in OnEnable and removed in OnDisable, so re-enabling does not stack
		// duplicate handlers.
		tankAnimation.State.Complete += TankAnimation_State_End;
	}

	private void OnDisable()
	{
		tankAnimation.State.Complete -= TankAnimation_State_End;
	}

	private void Start()
	{
		// Both the skeleton's scale and this object's position are retina-scaled once.
		tankAnimation.transform.localScale *= GameManager.RetinaMultiplier;
		transform.localPosition *= GameManager.RetinaMultiplier;
	}

	private void TankAnimation_State_End(TrackEntry trackEntry)
	{
		// Any completed animation other than the attack is treated as the intro finishing.
		if (trackEntry.Animation.Name != attackAnimationName)
		{
			tankAnimation.timeScale = 1f;
			adAnimation.Fly();
			tankAnimation.State.SetAnimation(0, attackAnimationName, false);
			
			GameObject ef = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.RemoveAdTankShot, shotEffectRoot, 3.0f);
			ef.transform.localRotation = Quaternion.identity;
			
			// Both the shot sound and the vibration are skipped when sounds are disabled.
			if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("WeaponShoot_GUN_TANK_CANNOT_TURRET_SHOT_03");
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
			}
		}
		else
		{
			tankAnimation.State.SetAnimation(0, inAnimationName, false);
			tankAnimation.timeScale = 1.5f;
			adAnimation.Continue();
		}
	}
}
