// Stand-in for the analytics SDK (GameAnalyticsSDK.GameAnalytics): prints each design event and keeps the events sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Every design event sent, in order (Value null when none was given).
        public static readonly List<(string Name, float? Value)> Events = new List<(string, float?)>();

        public static void NewDesignEvent(string eventName) { Send(eventName, null); }
        public static void NewDesignEvent(string eventName, float eventValue) { Send(eventName, eventValue); }

        static void Send(string name, float? value)
        {
            Events.Add((name, value));
            Debug.Log("[Analytics] " + name + (value.HasValue ? " = " + value.Value : ""));
        }
    }
}
