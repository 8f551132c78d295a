// Stand-ins for the ad and analytics services and the device's notifications, which cannot be had
// here: Unity Ads (UnityEngine.Advertisements), Unity Analytics (UnityEngine.Analytics),
// PlayHaven, Chartboost (ChartboostSDK) and the local notification plug-in (LocalNotification).
// Each prints what it is asked; ads are ready once initialised and report a finished view.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        [Flags]
        public enum DebugLevel { NONE = 0, ERROR = 1, WARNING = 2, INFO = 4, DEBUG = 8 }

        public static DebugLevel debugLevel;
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        public static readonly List<string> shown = new List<string>();

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("[Ads] initialised " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        /// <summary>
        /// Unlike Unity Ads, which is ready only once an ad for the zone has loaded, this stub
        /// reports ready as soon as it is initialised, whatever the zone.
        /// </summary>
        public static bool isReady(string zoneId = null) { return isInitialized; }

        public static void Show(string zoneId, ShowOptions options = null)
        {
            Debug.Log("[Ads] showing " + zoneId);
            shown.Add(zoneId);
            // Unity Ads reports the result when the player closes the ad; this stub calls back at
            // once with Finished.
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static string userId;

        public static void SetUserId(string id) { userId = id; Debug.Log("[Analytics] user " + id); }

        public static void CustomEvent(string name, IDictionary<string, object> data)
        {
            Debug.Log("[Analytics] " + name + " " + string.Join(", ", data.Select(d => d.Key + "=" + d.Value)));
        }
    }
}

public static class Playhaven
{
    public static void init(string token, string secret, object callback) { Debug.Log("[PlayHaven] init"); }
    public static void requestAppOpen() { Debug.Log("[PlayHaven] app open"); }

    public static void sendContentRequest(string placement, bool showsOverlayImmediately, bool autoShow, object callback)
    {
        Debug.Log("[PlayHaven] content request " + placement);
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Startup = new CBLocation("Startup");

        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static void showInterstitial(CBLocation location) { Debug.Log("[Chartboost] interstitial at " + location); }
    }
}

public static class LocalNotification
{
    public static readonly Dictionary<int, string> pending = new Dictionary<int, string>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, string bigIcon,
        bool sound, bool vibrate, bool lights, string soundName)
    {
        Debug.Log("[Notification] " + id + " in " + delay + " s: " + title + " - " + message);
        pending[id] = message;
    }

    public static void CancelNotification(int id)
    {
        pending.Remove(id);
    }
}
