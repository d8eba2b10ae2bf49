/*
 * Base for analytics back ends. It provides a platform check plus event tracking by name alone,
 * with a float value, or with key-value data. AnalyticsManager creates one and forwards its calls
 * to it.
 */
using System.Collections.Generic;

using UnityEngine;

namespace RenviRel.Analytics.Integrations
{
    public abstract class AnalyticsIntegration : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        public abstract bool IsPlatformSupported();

        public abstract void TrackEvent(string eventName);
        public abstract void TrackEvent(string eventName, float data);
        public abstract void TrackEvent(string eventName, Dictionary<string, object> data);
    }
}
