/*
 * Wraps one Fuse ad zone in SimpleAd's cooldown and caching flow, with an optional reward. The
 * base constructor runs first. Setting the placement there calls the overriding SetPlacementID,
 * which resolves ZoneID, and then caching starts, so the Fuse interval is applied only afterwards.
 * The SDK_ hooks subscribe to a Fuse event for one preload or one rewarded show, and each handler
 * unsubscribes itself. A completed rewarded show credits dollars or VC, raises OnRewarded, can
 * open the reward dialog and calls AdManager.StartAdCooldowns.
 */
using System;
using RenviRel.Gui.MessageBox;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Ads
{
    public class FuseAd : SimpleAd
    {
        private const string emptyZoneID = "";
        private const float defaultInterval = 60;
        /// <summary>
        /// Set by Show(bool) and read when the reward arrives; it is cleared only when the dialog
        /// is actually shown.
        /// </summary>
        private bool showRewardReceivedDialog;

        public string ZoneID { get; private set; }
        public bool HasReward { get; private set; }

        public FuseAd(string placementID, bool hasReward)
            : base(placementID)
        {
            HasReward = hasReward;
            
            float interval;
            if(TryGetInterval(out interval))
            {
                Debug.Log(string.Format("FuseAd \"{0}\" interval found in Sparrow: {1}", PlacementID, interval));
                // SetInterval also moves LastShowTime back by the interval, so the first show is
                // not delayed: with 60, LastShowTime goes from 0 to -60, and at 5 seconds of
                // runtime 65 seconds count as elapsed.
                SetInterval(interval);
            }
            else
            {
                Debug.LogWarning(string.Format("Couldn't find interval in Sparrow for ad \"{0}\". Reverting to default interval of {1}.", PlacementID, defaultInterval));
                SetInterval(defaultInterval);
            }
        }

        /// <summary>
        /// Uses the minimum interval of the first listed provider. A missing placement, no
        /// providers or a logged exception give false and 0.
        /// </summary>
        private bool TryGetInterval(out float interval)
        {
            try
            {
                SfLibAdPlacement adPlacement = SfLibAdPlacementManager.getAdPlacement(PlacementID);

                if (adPlacement != null)
                {
                    SfLibAdPlacementProviderData[] providerData = adPlacement.GetAdProviders();
                    if(providerData.Length > 0)
                    {
                        interval = providerData[0]._min_time_interval;
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
            }

            interval = 0;
            return false;
        }

        /// <summary>
        /// Shows the ad immidiately if it's ready.
        /// </summary>
        public void Show(bool showRewardReceivedDialog)
        {
            this.showRewardReceivedDialog = showRewardReceivedDialog;
            Show();
        }

        public void AddReward(FuseMisc.RewardedInfo info)
        {
            // Removed first so that each subscription made in SDK_ShowAd credits exactly one
            // reward.
            FuseSDK.RewardedAdCompletedWithObject -= AddReward;

            Sparrow api = Sparrow.GetInstance();
            PlayerProfile profile = PlayerProfile.Instance;

            CurrencyType currencyType = GetCurrencyType(info.RewardItem);
            int rewardAmout = info.RewardAmount;
            Debug.Log(string.Format("Adding video reward. CurrencyType: {0}, amount: {1}", currencyType, rewardAmout));

            // GetCurrencyType yields only Dollars or VC, so exactly one branch always runs.
            switch (currencyType)
            {
                case CurrencyType.Dollars:
                    profile.Dollars += rewardAmout;
                    break;
                case CurrencyType.VC:
                    api.VcAddAmount(rewardAmout);
                    break;
            }

            FireVCRewarded(currencyType, rewardAmout);

            if (showRewardReceivedDialog)
            {
                ShowRewardedDialog(currencyType, rewardAmout);
            }

            AdManager.Instance.StartAdCooldowns();
        }

        /// <summary>
        /// Matches exactly and case-sensitively; any name other than these two falls back to
        /// Dollars.
        /// </summary>
        private CurrencyType GetCurrencyType(string fuseCurrencyString)
        {
            if (fuseCurrencyString.Equals("Coin"))
            {
                return CurrencyType.Dollars;
            }
            else if (fuseCurrencyString.Equals("Diamond"))
            {
                return CurrencyType.VC;
            }
            return CurrencyType.Dollars;
        }

        private void ShowRewardedDialog(CurrencyType currencyType, int rewardedAmount)
        {
            showRewardReceivedDialog = false;
            Management.OcMenuManager.ShowRewardReceived(currencyType, rewardedAmount);
        }

        private void AdAvailabilityResponse(bool isAvailable, FuseMisc.FuseError error)
        {
            // Unsubscribed inside the handler so that each SDK_CacheAd subscription hears one
            // response. Only the availability flag reaches OnCachedFinished, which clears
            // IsCaching.
            FuseSDK.AdAvailabilityResponse -= AdAvailabilityResponse;
            OnCachedFinished(isAvailable);
        }

        protected override void SetPlacementID(string placementID)
        {
            base.SetPlacementID(placementID);

            // The key is the prefix plus the placement, e.g. "shop" reads "sf_fuse_zone_shop";
            // without a stored value the empty zone is used.
            ZoneID = SfLibUserData.GetString("sf_fuse_zone_" + placementID, emptyZoneID);
            Debug.Log(string.Format("Zone for FuseAd \"{0}\": {1}", PlacementID, ZoneID));
        }

        /// <summary>
        /// Without Sparrow, on the Amazon store or before the Fuse session starts, SimpleAd's Show
        /// and Cache do nothing and IsCached reports false.
        /// </summary>
        public override bool IsProviderReady()
        {
            Sparrow sparrow = Sparrow.GetInstance();
            if (sparrow == null)
                return false;
            if (sparrow.androidStore == Sparrow.AndroidStore.Amazon)
                return false;
            return sparrow.HasFuseSessionStarted;
        }

        protected override void SDK_ShowAd()
        {
            if(HasReward)
            {
                // Subscribed on each rewarded show and removed again inside AddReward; a show
                // closed unfinished leaves it subscribed, so it is removed first.
                FuseSDK.RewardedAdCompletedWithObject -= AddReward;
                FuseSDK.RewardedAdCompletedWithObject += AddReward;
            }
            FuseSDK.ShowAdForZoneID(ZoneID, null);
        }


        protected override void SDK_CacheAd()
        {
            // Subscribed before the preload so that a response arriving during that call is still
            // caught.
            FuseSDK.AdAvailabilityResponse += AdAvailabilityResponse;
            FuseSDK.PreloadAdForZoneID(ZoneID);
        }

        protected override bool SDK_IsAdCached()
        {
            return FuseSDK.IsAdAvailableForZoneID(ZoneID);
        }
    }
}
