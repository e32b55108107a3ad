// Stand-in for Prime31's Flurry analytics plug-in (stubs/Prime31): every call writes one log line.
using System;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        /// <summary>
        /// Only logs here, whereas the real plug-in sends sessions and events to Flurry.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("Flurry: session started (key " + apiKey + ", crash reporting " + enableCrashReporting + ")");
        }

        public static void logEvent(string name)
        {
            Debug.Log("Flurry: event " + name);
        }

        public static void logEvent(string name, bool isTimed)
        {
            Debug.Log("Flurry: event " + name + (isTimed ? " (timed)" : string.Empty));
        }

        public static void endTimedEvent(string name)
        {
            Debug.Log("Flurry: timed event ended " + name);
        }
    }
}
