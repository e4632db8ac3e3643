// Stand-in for UnityEngine.WaitForSecondsRealtime: a coroutine wait in unscaled time (the loop's unscaled clock).
namespace UnityEngine
{
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private double waitUntil = -1;

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public float waitTime { get; set; }

		public override bool keepWaiting
		{
			get
			{
				if (waitUntil < 0)
				{
					waitUntil = Time.unscaledTimeValue + waitTime;
				}
				bool waiting = Time.unscaledTimeValue < waitUntil - 1e-6;
				if (!waiting)
				{
					Reset();
				}
				return waiting;
			}
		}

		public override void Reset()
		{
			waitUntil = -1;
		}
	}
}
