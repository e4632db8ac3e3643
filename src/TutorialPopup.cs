/*
 * Shows one of two looping tutorial animations and raises OnTutorialClose each time the popup
 * finishes hiding.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class TutorialPopup : GUIPopup 
{
	public static event Action OnTutorialClose;

	const string MOVE_ANIMATION_NAME = "tutorial_power";
	const string SHOOT_ANIMATION_NAME = "tutorial_power";

	[SerializeField]
	private SkeletonAnimation moveAnimation;
	[SerializeField]
	private SkeletonAnimation shootAnimation;

	/// <summary>
	/// Only one animation object is active at a time. Tracks are cleared before the found animation
	/// loops on track 0.
	/// </summary>
	public void EnableShootTutorial()
	{
		moveAnimation.gameObject.SetActive(false);
		shootAnimation.gameObject.SetActive(true);
		Spine.Animation ani = shootAnimation.Skeleton.Data.FindAnimation(SHOOT_ANIMATION_NAME);
		shootAnimation.State.ClearTracks();
		shootAnimation.State.SetAnimation(0, ani, true);
	}

	public void EnableMoveTutorial()
	{
		moveAnimation.gameObject.SetActive(true);
		shootAnimation.gameObject.SetActive(false);
		Spine.Animation ani = moveAnimation.Skeleton.Data.FindAnimation(MOVE_ANIMATION_NAME);
		moveAnimation.State.ClearTracks();
		moveAnimation.State.SetAnimation(0, ani, true);
	}

	/// <summary>
	/// Wraps the caller's callback so that, once base.Hide finishes, that callback runs first and
	/// the static OnTutorialClose event fires after it.
	/// </summary>
	public override void Hide (Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes)
	{
		Action<GUIControl> onTutorialClose = delegate(GUIControl obj) {
			if (onFinished != null)
			{
				onFinished(obj);
			}
			if (OnTutorialClose != null)
			{
				OnTutorialClose();
			}
		};
		base.Hide (onTutorialClose, immediately, delay, callInvokes);
	}
}
