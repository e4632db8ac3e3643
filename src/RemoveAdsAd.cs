/*
 * Switches a Spine ad character on track 0 between a looping idle animation and a one-shot fly
 * animation. Enabling the object always restarts the idle loop.
 */
using UnityEngine;

public class RemoveAdsAd : MonoBehaviour
{
	[SerializeField]
	private Spine.Unity.SkeletonAnimation adAnimation;

	[Spine.Unity.SpineAnimation(dataField = "animationDataAsset")]
	[SerializeField]
	private string flyAnimationName;

	[Spine.Unity.SpineAnimation(dataField = "animationDataAsset")]
	[SerializeField]
	private string idleAnimationName;

	private void OnEnable()
	{
		adAnimation.State.SetAnimation(0, idleAnimationName, true);
	}

	private void Start()
	{
		// The local position is multiplied by RetinaMultiplier once, at Start.
		adAnimation.transform.localPosition *= GameManager.RetinaMultiplier;
	}

	public void Fly()
	{
		adAnimation.State.SetAnimation(0, flyAnimationName, false);
	}

	public void Continue()
	{
		adAnimation.State.SetAnimation(0, idleAnimationName, true);
	}
}
