// Stands in for the Spine runtime's Event: one firing of an EventData at a time in an animation.
namespace Spine
{
	public class Event
	{
		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
			Int = data.Int;
			Float = data.Float;
			String = data.String;
		}

		public EventData Data { get; private set; }
		public float Time { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }
	}
}
