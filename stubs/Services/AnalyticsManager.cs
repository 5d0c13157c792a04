// Stand-in for the analytics service (Cross.Android.Analytics): it keeps the events it is given, for
// the host to read, and logs them.
using System.Collections.Generic;
using UnityEngine;

namespace Cross.Android.Analytics {
    public static class AnalyticsManager {
        public static readonly List<string> Events = new List<string>();

        public static void TrackEvent(string category, string action, string label, long value) {
            string tracked = category + "," + action + "," + label + "," + value;
            Events.Add(tracked);
            Debug.Log("TrackEvent " + tracked);
        }
    }
}
