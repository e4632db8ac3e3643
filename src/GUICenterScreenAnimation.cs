/*
 * Plays one-shot Spine animations for three not-enough notices, each on its own SkeletonAnimation
 * with an animation name picked in the inspector from that skeleton's animations. Each method
 * activates the object before setting the animation, and nothing here deactivates it again.
 */
using Spine.Unity;
using UnityEngine;

public class GUICenterScreenAnimation : MonoBehaviour {
	[Header("NotEnoughAnimation")]
	[SerializeField]             SkeletonAnimation notEnoughAnimation;
	[SerializeField]             SkeletonAnimation notEnoughtTanksAnumationX4;
	[SerializeField]             SkeletonAnimation notEnoughtTanksAnumationX6;
	[SerializeField, SpineAnimation]    string            notEnoughAnimationName;
	[SerializeField, SpineAnimation]    string            notEnoughTankAnimationNameX4;
	[SerializeField, SpineAnimation]    string            notEnoughTankAnimationNameX6;

	public void PlayNotEnoughAnimation() {
		notEnoughAnimation.gameObject.SetActive(true);
		// Track 0 with loop false plays the animation once; the X4 and X6 methods below follow the
		// same pattern with their own skeleton and name.
		notEnoughAnimation.State.SetAnimation(0, notEnoughAnimationName,false);
	}

	public void PlayNotTanksAnimationX4() {
		notEnoughtTanksAnumationX4.gameObject.SetActive(true);
		notEnoughtTanksAnumationX4.State.SetAnimation(0, notEnoughTankAnimationNameX4,false);
	}

	public void PlayNotTanksAnimationX6() {
		notEnoughtTanksAnumationX6.gameObject.SetActive(true);
		notEnoughtTanksAnumationX6.State.SetAnimation(0, notEnoughTankAnimationNameX6,false);
	}
}
