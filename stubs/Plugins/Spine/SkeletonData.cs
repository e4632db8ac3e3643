// Stands in for the Spine runtime's SkeletonData: the bones, events and animations of one skeleton.
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		public string Name { get; set; }
		public List<BoneData> Bones { get; } = new List<BoneData>();
		public List<EventData> Events { get; } = new List<EventData>();
		public List<Animation> Animations { get; } = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			// No skeleton assets exist here: a name the data lacks becomes an empty animation, which completes at once.
			return Animations.Find(a => a.Name == animationName) ?? AddAnimation(animationName, 0f);
		}

		public EventData FindEvent(string eventDataName)
		{
			return Events.Find(e => e.Name == eventDataName);
		}

		public BoneData FindBone(string boneName)
		{
			return Bones.Find(b => b.Name == boneName);
		}

		public Animation AddAnimation(string animationName, float duration)
		{
			Animation animation = new Animation(animationName, duration);
			Animations.Add(animation);
			return animation;
		}

		public EventData AddEvent(string eventDataName)
		{
			EventData eventData = new EventData(eventDataName);
			Events.Add(eventData);
			return eventData;
		}

	}
}
