using UnityEngine;

public static class DeviceInfo
{
	public enum PerformanceClass
	{
		TooLow,
		iPhone4,
		iPhone4S,
		iPhone5,
		iPad3,
		iPad4,
		High
	}

	private const int LOW_MEMORY_MB = 512;

	public static PerformanceClass CurrentClass
	{
		get
		{
			string model = SystemInfo.deviceModel ?? string.Empty;
			if (model.StartsWith("iPhone3,"))
			{
				return PerformanceClass.iPhone4;
			}
			if (model.StartsWith("iPhone4,"))
			{
				return PerformanceClass.iPhone4S;
			}
			if (model.StartsWith("iPhone5,"))
			{
				return PerformanceClass.iPhone5;
			}
			if (model == "iPad3,1" || model == "iPad3,2" || model == "iPad3,3")
			{
				return PerformanceClass.iPad3;
			}
			if (model == "iPad3,4" || model == "iPad3,5" || model == "iPad3,6")
			{
				return PerformanceClass.iPad4;
			}
			if (SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize < LOW_MEMORY_MB || SystemInfo.processorCount < 2)
			{
				return PerformanceClass.TooLow;
			}
			return PerformanceClass.High;
		}
	}
}
