// Stand-ins for the services the scripts call: ads (Advertisement, Banner) and analytics print what
// they were asked and do nothing more; Android's JNI bridge runs what it is handed and prints the
// calls; UnityWebRequest.EscapeURL uses .NET's escaping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum BannerPosition { TOP_CENTER }

    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode) { Engine.Print("Ads: initialize " + gameId + (testMode ? " (test mode)" : "")); }

        /// <summary>Prints a request to show a banner only when it changes what is shown.</summary>
        public static class Banner
        {
            internal static string shown;

            public static void SetPosition(BannerPosition position) { Engine.Print("Ads: banner at " + position); }
            public static void Load(string placementId) { Engine.Print("Ads: load banner " + placementId); }

            public static void Show(string placementId)
            {
                if (shown != placementId) Engine.Print("Ads: show banner " + placementId);
                shown = placementId;
            }

            public static void Hide()
            {
                if (shown != null) Engine.Print("Ads: hide banner");
                shown = null;
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) { Engine.Print("Analytics: " + customEventName); }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>A Java object reached by name; calls are printed, a runnable handed in is run.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string path;

        public AndroidJavaObject(string path) { this.path = path; }

        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(path + "." + fieldName); }

        public void Call(string methodName, params object[] args)
        {
            Engine.Print("Android: " + path + "." + methodName + "(" + string.Join(", ", args.Select(a => a is Delegate ? "runnable" : a)) + ")");
            foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>()) runnable();
        }

        public T Call<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject(path + "." + methodName + "()"); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
