// Stand-in for Unity's UnityEngine.Debug (errors go to stderr, the rest is quiet), Assertions and Analytics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { }
        public static void Log(object message, Object context) { }
        public static void LogWarning(object message) { }
        public static void LogWarning(object message, Object context) { }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }
}

namespace UnityEngine.Assertions
{
    // The game only imports this namespace.
    internal static class AssertionsNamespace { }
}

namespace UnityEngine.SocialPlatforms
{
    // The game only imports this namespace.
    internal static class SocialPlatformsNamespace { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>
    /// Every event is dropped and answered with Ok here, where Unity's AnalyticsEvent sends it and
    /// can return other AnalyticsResult values.
    /// </summary>
    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) => AnalyticsResult.Ok;
        public static AnalyticsResult LevelQuit(string levelName, IDictionary<string, object> eventData = null) => AnalyticsResult.Ok;
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) => AnalyticsResult.Ok;
    }
}
