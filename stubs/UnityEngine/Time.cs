// Stand-in for UnityEngine.Time: frame and fixed-step clocks, advanced by PlayerLoop.Step.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static float scale = 1f;
		internal static double timeValue;
		internal static double unscaledTimeValue;
		internal static double fixedTimeValue;
		internal static bool inFixedStep;
		private static float delta;
		private static float unscaledDelta;
		private static int frames;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : delta; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledDelta; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedTimeValue : timeValue); }
		}

		public static float fixedTime
		{
			get { return (float)fixedTimeValue; }
		}

		public static float unscaledTime
		{
			get { return (float)unscaledTimeValue; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		internal static void Advance(float deltaTime)
		{
			unscaledDelta = deltaTime;
			unscaledTimeValue += deltaTime;
			delta = deltaTime * scale;
			timeValue += delta;
		}

		internal static void EndFrame()
		{
			frames++;
		}

		internal static void Reset()
		{
			timeValue = unscaledTimeValue = fixedTimeValue = 0;
			delta = unscaledDelta = 0f;
			frames = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
