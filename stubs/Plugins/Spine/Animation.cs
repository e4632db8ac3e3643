// Stands in for the Spine runtime's Animation: a name, a duration and the events keyed on its timeline.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		internal string name;
		private readonly List<KeyValuePair<float, EventData>> events = new List<KeyValuePair<float, EventData>>();

		public Animation(string name, float duration)
		{
			this.name = name;
			Duration = duration;
		}

		public string Name
		{
			get { return name; }
		}

		public float Duration { get; set; }

		public IList<KeyValuePair<float, EventData>> Events
		{
			get { return events; }
		}

		public void AddEvent(float time, EventData data)
		{
			int index = events.FindLastIndex(e => e.Key <= time) + 1;
			events.Insert(index, new KeyValuePair<float, EventData>(time, data));
		}
	}
}
