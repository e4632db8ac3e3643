// Stands in for spine-unity's SkeletonDataAsset: builds the SkeletonData from serialized animations and their events (in place of the exported skeleton file).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		[Serializable]
		public class EventInfo
		{
			public string name;
			public float time;
		}

		[Serializable]
		public class AnimationInfo
		{
			public string name;
			public float duration;
			public List<EventInfo> events = new List<EventInfo>();
		}

		[SerializeField] private List<AnimationInfo> animations = new List<AnimationInfo>();

		private SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = new SkeletonData { Name = name };
				foreach (AnimationInfo info in animations)
				{
					Animation animation = skeletonData.AddAnimation(info.name, info.duration);
					foreach (EventInfo e in info.events)
					{
						animation.AddEvent(e.time, skeletonData.FindEvent(e.name) ?? skeletonData.AddEvent(e.name));
					}
				}
			}
			return skeletonData;
		}

		public void Clear()
		{
			skeletonData = null;
		}
	}
}
