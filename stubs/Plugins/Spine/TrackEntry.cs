// Stands in for the Spine runtime's TrackEntry: one animation playing or queued on a track of an AnimationState.
namespace Spine
{
	public class TrackEntry
	{
		internal float animationLast = -1f;

		public event AnimationState.TrackEntryDelegate Start;
		public event AnimationState.TrackEntryDelegate Interrupt;
		public event AnimationState.TrackEntryDelegate End;
		public event AnimationState.TrackEntryDelegate Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		public Animation Animation { get; internal set; }
		public int TrackIndex { get; internal set; }
		public TrackEntry Next { get; internal set; }
		public bool Loop { get; set; }
		public float Delay { get; set; }
		public float TrackTime { get; set; }
		public float TrackEnd { get; set; } = float.MaxValue;
		public float TimeScale { get; set; } = 1f;
		public float AnimationStart { get; set; }
		public float AnimationEnd { get; set; }

		public float AnimationTime
		{
			get
			{
				float duration = AnimationEnd - AnimationStart;
				if (Loop && duration > 0f)
				{
					return AnimationStart + TrackTime % duration;
				}
				return System.Math.Min(TrackTime + AnimationStart, AnimationEnd);
			}
		}

		public bool IsComplete
		{
			get { return TrackTime >= AnimationEnd - AnimationStart; }
		}

		internal void OnStart() { Start?.Invoke(this); }
		internal void OnInterrupt() { Interrupt?.Invoke(this); }
		internal void OnEnd() { End?.Invoke(this); }
		internal void OnComplete() { Complete?.Invoke(this); }
		internal void OnEvent(Event e) { Event?.Invoke(this, e); }
	}
}
