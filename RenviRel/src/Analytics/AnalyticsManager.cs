/*
 * Persistent manager that creates its analytics integration from a prefab, parented under itself,
 * when the prefab exists and supports the platform. The static TrackEvent overloads forward to
 * that integration. Until AreAnalyticsEnabled has been set, they return without effect.
 */
using ZalvaTor.Core;
using RenviRel.Analytics.Integrations;
using UnityEngine;

namespace RenviRel.Analytics
{
    public class AnalyticsManager : Manager<AnalyticsManager>
    {
        public AnalyticsIntegration AnalyticsIntegrationPrefab;
        public AnalyticsIntegration AnalyticsIntegration { get; private set; }

        /// <summary>
        /// Set true only after the integration has been created; it stays false otherwise.
        /// </summary>
        public static bool AreAnalyticsEnabled { get; private set; }

        protected override void AwakeManager()
        {
            base.AwakeManager();

            if (AnalyticsIntegrationPrefab == null || !AnalyticsIntegrationPrefab.IsPlatformSupported())
            {
                return;
            }

            AnalyticsIntegration = Instantiate(AnalyticsIntegrationPrefab);
            AnalyticsIntegration.transform.SetParent(this.transform);

            AreAnalyticsEnabled = true;
        }

        public static void TrackEvent(string eventName)
        {
            if (!AreAnalyticsEnabled)
            {
                return;
            }

            // Reached only once analytics are enabled, and by then AnalyticsIntegration has been
            // assigned.
            AnalyticsManager.Instance.AnalyticsIntegration.TrackEvent(eventName);
        }

        public static void TrackEvent(string eventName, float data)
        {
            if (!AreAnalyticsEnabled)
            {
                return;
            }

            AnalyticsManager.Instance.AnalyticsIntegration.TrackEvent(eventName, data);
        }

        public static void TrackEvent(string eventName, System.Collections.Generic.Dictionary<string, object> data)
        {
            if (!AreAnalyticsEnabled)
            {
                return;
            }

            AnalyticsManager.Instance.AnalyticsIntegration.TrackEvent(eventName, data);
        }

        public override bool IsPersistentManager()
        {
            return true;
        }
    }
}
