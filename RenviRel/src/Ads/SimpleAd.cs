using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Ads
{
    /// <summary>
    /// Used to keep a trail of a ads cooldown and internally link it to an Sparrow ad placeholder to show.
    /// </summary>
    public abstract class SimpleAd
    {
        public delegate void RewardEventHandler(CurrencyType currencyType, int rewardedAmount);

        public string PlacementID
        {
            get { return placementID; }
            set { SetPlacementID(value); }
        }

        public float LastShowTime { get; private set; }
        public float Interval
        {
            get { return interval; }
            set { SetInterval(value); }
        }
        public bool IsCaching { get; protected set; }

        private string placementID;
        private float interval;
        public event RewardEventHandler OnRewarded;

        /// <summary>
        /// Please override this in order to add a check if the ad provider is ready.
        /// </summary>
        public abstract bool IsProviderReady();
        protected abstract void SDK_ShowAd();
        protected abstract bool SDK_IsAdCached();
        protected abstract void SDK_CacheAd();

        /// <summary>
        /// SetInterval(0) leaves LastShowTime at 0. Cache then runs the derived overrides before
        /// the derived constructor body has executed.
        /// </summary>
        public SimpleAd(string placementID)
        {
            SetInterval(0);
            PlacementID = placementID;
            Cache();
        }

        /// <summary>
        /// Shows the ad immidiately if it's ready.
        /// </summary>
        public virtual void Show()
        {
            if (!IsProviderReady())
                return;

            // Cache it first if it hadn't been cached yet
            if (!IsCached())
            {
                // When nothing is cached, Show only starts caching, and the caller has to call
                // Show again later.
                Cache();
            }
            else if (IsReady())
            {
                // Recorded before the SDK call, so the cooldown starts even if the SDK ends up
                // showing nothing.
                LastShowTime = Time.realtimeSinceStartup;
                SDK_ShowAd();
            }
            else
            {
                Debug.Log("Show called for ad placement \"" + PlacementID + "\" but the ad is not available yet. Time till available: " + GetTimeTillAvailable());
            }
        }

        public void Cache()
        {
            // Don't cache stuff when we supply no config
            if (!IsProviderReady() || IsCaching || IsCached())
                return;

            // IsCaching blocks further requests until OnCachedFinished clears it, whether the load
            // succeeded or failed.
            IsCaching = true;
            SDK_CacheAd();
        }

        public bool IsCached()
        {
            if (!IsProviderReady())
                return false;
            return SDK_IsAdCached();
        }

        protected void OnCachedFinished(bool isAvailable)
        {
            IsCaching = false;

            if (!isAvailable)
            {
                Debug.LogWarning(string.Format("Ad cache failed for ad \"{0}\".", PlacementID));
            }
            else
            {
                Debug.Log(string.Format("Finished caching ad \"{0}\".", PlacementID));
            }
        }

        protected virtual void SetPlacementID(string placementID)
        {
            this.placementID = placementID;
        }

        protected void FireVCRewarded(CurrencyType currencyType, int rewardedAmount)
        {
            if (OnRewarded != null)
                OnRewarded(currencyType, rewardedAmount);
        }

        /// <summary>
        /// Makes sensible decision if the ad is ready to be shown at this point.
        /// </summary>
        public bool IsReady()
        {
            // Both the cooldown must have elapsed and an ad must be cached.
            return GetTimeSinceLastShow() >= Interval && IsCached();
        }

        public float GetTimeSinceLastShow()
        {
            return Time.realtimeSinceStartup - LastShowTime;
        }

        public float GetTimeTillAvailable()
        {
            // Kept within 0 to interval. For example, an interval of 60 with 15 seconds since the
            // last show gives 45.
            return Mathf.Clamp(interval - GetTimeSinceLastShow(), 0, interval);
        }

        public void SetInterval(float interval)
        {
            this.interval = interval;
            // Moving LastShowTime back by the interval makes the ad available straight away. With
            // LastShowTime 0 and an interval of 60 it becomes -60, so at startup the time since
            // the last show already reads 60.
            LastShowTime -= this.interval;
        }
    }
}
