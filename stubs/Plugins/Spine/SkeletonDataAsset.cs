// Stands in for spine-unity's SkeletonDataAsset: holds the SkeletonData (filled through SkeletonData's Add* methods here).
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		private SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = new SkeletonData { Name = name };
			}
			return skeletonData;
		}

		public void Clear()
		{
			skeletonData = null;
		}
	}
}
