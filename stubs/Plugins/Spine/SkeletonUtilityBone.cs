// Stands in for spine-unity's SkeletonUtilityBone: a transform that follows one bone of the parent SkeletonAnimation.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonUtilityBone : MonoBehaviour
	{
		public string boneName;
		public Bone bone;

		private void LateUpdate()
		{
			if (bone == null)
			{
				SkeletonAnimation skeletonAnimation = GetComponentInParent<SkeletonAnimation>();
				bone = skeletonAnimation != null ? skeletonAnimation.Skeleton.FindBone(boneName) : null;
				if (bone == null)
				{
					return;
				}
			}
			transform.localPosition = new Vector3(bone.X, bone.Y, transform.localPosition.z);
			transform.localRotation = Quaternion.Euler(0f, 0f, bone.Rotation);
			transform.localScale = new Vector3(bone.ScaleX, bone.ScaleY, 1f);
		}
	}
}
