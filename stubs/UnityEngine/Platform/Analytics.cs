// Stand-in for UnityEngine.Analytics.Analytics: takes events and checks them as Unity does (disabled, too many parameters); sends nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        private const int MaxParameters = 10;

        public static bool enabled { get; set; } = true;

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, (IDictionary<string, object>)null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position)
        {
            return CustomEvent(customEventName, new Dictionary<string, object> { { "x", position.x }, { "y", position.y }, { "z", position.z } });
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > MaxParameters) return AnalyticsResult.TooManyItems;
            return AnalyticsResult.Ok;
        }

    }
}
