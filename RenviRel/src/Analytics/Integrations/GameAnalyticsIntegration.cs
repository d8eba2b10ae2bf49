/*
 * Sends analytics events to the GameAnalytics SDK as design events and creates the SDK component
 * on a child object in Awake. Dots in event names become colons. Dictionary data is not sent; it
 * only logs a warning.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;

namespace RenviRel.Analytics.Integrations
{
    public class GameAnalyticsIntegration : AnalyticsIntegration
    {
        protected override void Awake()
        {
            base.Awake();

            // The SDK component lives on its own child object, so it is destroyed together with
            // this integration.
            var gameAnalyticsGameObject = new GameObject("GameAnalytics");
            gameAnalyticsGameObject.AddComponent<global::GameAnalyticsSDK.GameAnalytics>();
            gameAnalyticsGameObject.transform.parent = this.transform;
        }

        public override bool IsPlatformSupported()
        {
            return true; // Platform always supported! :D
        }

        public override void TrackEvent(string eventName)
        {
            global::GameAnalyticsSDK.GameAnalytics.NewDesignEvent(AdjustEventName(eventName));
        }

        public override void TrackEvent(string eventName, float data)
        {
            global::GameAnalyticsSDK.GameAnalytics.NewDesignEvent(AdjustEventName(eventName), data);
        }

        public override void TrackEvent(string eventName, Dictionary<string, object> data)
        {
            Patches.Tools.Debug.LogWarningFormat("Can't send event \"{0}\" because GameAnalytics does not support dictionary data.", eventName);
        }

        private static string AdjustEventName(string eventName)
        {
            // Example: race.finished becomes race:finished.
            return eventName.Replace('.', ':');
        }
    }
}
