// Stands in for the Spine runtime's AnimationState: plays, queues and completes animations on tracks and raises their callbacks.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		private const int MAX_LOOPS_PER_UPDATE = 1000;

		private readonly List<TrackEntry> tracks = new List<TrackEntry>();
		private readonly List<Action> queue = new List<Action>();
		private bool draining;

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate Interrupt;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		public AnimationState(SkeletonData data)
		{
			Data = data;
		}

		public SkeletonData Data { get; private set; }
		public float TimeScale { get; set; } = 1f;

		public IList<TrackEntry> Tracks
		{
			get { return tracks; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, FindAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null)
			{
				throw new ArgumentNullException("animation");
			}
			TrackEntry entry = NewEntry(trackIndex, animation, loop);
			SetCurrent(trackIndex, entry);
			Drain();
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			return AddAnimation(trackIndex, FindAnimation(animationName), loop, delay);
		}

		public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
		{
			if (animation == null)
			{
				throw new ArgumentNullException("animation");
			}
			TrackEntry last = GetCurrent(trackIndex);
			while (last != null && last.Next != null)
			{
				last = last.Next;
			}
			TrackEntry entry = NewEntry(trackIndex, animation, loop);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
			}
			else
			{
				last.Next = entry;
				if (delay <= 0f)
				{
					float duration = last.AnimationEnd - last.AnimationStart;
					if (duration != 0f)
					{
						delay += last.Loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
					}
					else
					{
						delay = last.TrackTime;
					}
				}
			}
			entry.Delay = delay;
			Drain();
			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				ClearTrack(i);
			}
			tracks.Clear();
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = GetCurrent(trackIndex);
			if (current == null)
			{
				return;
			}
			tracks[trackIndex] = null;
			current.Next = null;
			Enqueue(current.OnEnd, End, current);
			Drain();
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks[i];
				if (current == null)
				{
					continue;
				}
				float currentDelta = delta * current.TimeScale;
				if (current.Delay > 0f)
				{
					current.Delay -= currentDelta;
					if (current.Delay > 0f)
					{
						continue;
					}
					currentDelta = -current.Delay;
					current.Delay = 0f;
				}
				current.TrackTime += currentDelta;
				ApplyTimeline(current);
				TrackEntry next = current.Next;
				if (next != null && current.TrackTime - next.Delay >= 0f)
				{
					next.TrackTime = current.TrackTime - next.Delay;
					next.Delay = 0f;
					SetCurrent(i, next);
					ApplyTimeline(next);
				}
				else if (next == null && current.TrackTime >= current.TrackEnd)
				{
					tracks[i] = null;
					Enqueue(current.OnEnd, End, current);
				}
			}
			Drain();
		}

		private Animation FindAnimation(string animationName)
		{
			return Data.FindAnimation(animationName);
		}

		private TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
		{
			return new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop, AnimationEnd = animation.Duration };
		}

		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(null);
			}
			TrackEntry previous = tracks[trackIndex];
			tracks[trackIndex] = entry;
			if (previous != null)
			{
				previous.Next = null;
				Enqueue(previous.OnInterrupt, Interrupt, previous);
			}
			Enqueue(entry.OnStart, Start, entry);
			if (previous != null)
			{
				Enqueue(previous.OnEnd, End, previous);
			}
		}

		private void ApplyTimeline(TrackEntry entry)
		{
			float duration = entry.AnimationEnd - entry.AnimationStart;
			float last = entry.animationLast;
			float time = entry.TrackTime;
			entry.animationLast = time;
			if (entry.Loop && duration > 0f)
			{
				int firstLoop = last < 0f ? 0 : (int)(last / duration);
				int lastLoop = Math.Min((int)(time / duration), firstLoop + MAX_LOOPS_PER_UPDATE);
				for (int loop = firstLoop; loop <= lastLoop; loop++)
				{
					float from = loop == firstLoop ? last - loop * duration : -1f;
					float to = loop == lastLoop ? time - loop * duration : duration;
					FireEvents(entry, from, to);
				}
				if (lastLoop > firstLoop)
				{
					Enqueue(entry.OnComplete, Complete, entry);
				}
			}
			else
			{
				FireEvents(entry, last, time);
				if (time >= duration && last < duration)
				{
					Enqueue(entry.OnComplete, Complete, entry);
				}
			}
		}

		private void FireEvents(TrackEntry entry, float from, float to)
		{
			foreach (KeyValuePair<float, EventData> key in entry.Animation.Events)
			{
				float time = key.Key - entry.AnimationStart;
				if (time > from && time <= to)
				{
					Event e = new Event(key.Key, key.Value);
					queue.Add(() =>
					{
						entry.OnEvent(e);
						Event?.Invoke(entry, e);
					});
				}
			}
		}

		private void Enqueue(Action entryCallback, TrackEntryDelegate stateCallback, TrackEntry entry)
		{
			queue.Add(() =>
			{
				entryCallback();
				stateCallback?.Invoke(entry);
			});
		}

		private void Drain()
		{
			if (draining)
			{
				return;
			}
			draining = true;
			try
			{
				for (int i = 0; i < queue.Count; i++)
				{
					queue[i]();
				}
			}
			finally
			{
				queue.Clear();
				draining = false;
			}
		}
	}
}
