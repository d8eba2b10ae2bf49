using System;
using System.Collections.Generic;
using UnityEngine;

namespace Patches.Ads
{
	/// <summary>
	/// Shows the placements of the Sparrow ad back end: a placement shows when the back end has an
	/// ad ready for it and its cooldown has passed. Opening, closing and rewards are reported
	/// through the static events.
	/// </summary>
	public class AdManager : ZalvaTor.Core.Manager<AdManager>
	{
		public static event Action<AdPlacement> OnAdOpened;
		public static event Action<AdPlacement> OnAdClosed;
		public static event Action<AdPlacement, AdReward> OnAdRewarded;

		/// <summary>
		/// One AdPlacement per id asked for, so its cooldown is kept between calls.
		/// </summary>
		private readonly Dictionary<string, AdPlacement> adPlacements = new Dictionary<string, AdPlacement>();

		/// <summary>
		/// Real time at which StartAdCooldowns last started every placement's cooldown.
		/// </summary>
		private float cooldownsStartTime = float.NegativeInfinity;

		protected override void AwakeManager()
		{
			base.AwakeManager();

			SfLibAdPlacementManager.onShowDone += OnSparrowShowDone;
			SfLibAdPlacementManager.onReward += OnSparrowReward;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			SfLibAdPlacementManager.onShowDone -= OnSparrowShowDone;
			SfLibAdPlacementManager.onReward -= OnSparrowReward;
		}

		/// <summary>
		/// Shows the placement with the given id; see ShowAd(AdPlacement, bool).
		/// </summary>
		public static void ShowAd(string placementId, bool isRequestedByPlayer = false)
		{
			ShowAd(GetAdPlacement(placementId), isRequestedByPlayer);
		}

		/// <summary>
		/// Shows the placement if it can be shown. An ad the player did not ask for is shown only
		/// while ads are enabled, so removing ads leaves rewarded and cross-promotion ads on.
		/// </summary>
		public static void ShowAd(AdPlacement adPlacement, bool isRequestedByPlayer)
		{
			AdManager adManager = Instance;
			if (!isRequestedByPlayer && !adManager.GetAreAdsEnabled())
				return;

			if (!adManager.CanShowAd(adPlacement))
				return;

			adPlacement.LastShowTime = Time.realtimeSinceStartup;

			// Opened is raised before the back end shows, which may report the show done at once.
			if (OnAdOpened != null)
				OnAdOpened(adPlacement);

			SfLibAdPlacementManager.showAd(adPlacement.Id);
		}

		/// <summary>
		/// Returns null for an id the ad back end has no placement for.
		/// </summary>
		public static AdPlacement GetAdPlacement(string id)
		{
			Dictionary<string, AdPlacement> adPlacements = Instance.adPlacements;

			AdPlacement adPlacement;
			if (adPlacements.TryGetValue(id, out adPlacement))
				return adPlacement;

			SfLibAdPlacement sfPlacement = SfLibAdPlacementManager.getAdPlacement(id);
			if (sfPlacement == null)
				return null;

			// The cooldown is the minimum interval of the placement's first provider.
			SfLibAdPlacementProviderData[] providers = sfPlacement.GetAdProviders();
			adPlacement = new AdPlacement(id, providers.Length > 0 ? providers[0]._min_time_interval : 0f);
			adPlacements.Add(id, adPlacement);
			return adPlacement;
		}

		/// <summary>
		/// False for a null placement, while its cooldown runs, or when the back end has no ad
		/// ready for it.
		/// </summary>
		public bool CanShowAd(AdPlacement adPlacement)
		{
			if (adPlacement == null)
				return false;

			float cooldownStart = Mathf.Max(adPlacement.LastShowTime, cooldownsStartTime);
			if (Time.realtimeSinceStartup - cooldownStart < adPlacement.Cooldown)
				return false;

			return SfLibAdPlacementManager.canShowAd(adPlacement.Id);
		}

		/// <summary>
		/// Starts every placement's cooldown now, e.g. after a rewarded ad, so no other ad follows
		/// at once.
		/// </summary>
		public void StartAdCooldowns()
		{
			cooldownsStartTime = Time.realtimeSinceStartup;
		}

		protected virtual bool GetAreAdsEnabled()
		{
			return true;
		}

		protected virtual void OnAdRewardedInternal(AdPlacement adPlacement, AdReward reward)
		{
			if (OnAdRewarded != null)
				OnAdRewarded(adPlacement, reward);
		}

		private void OnSparrowShowDone(string placementId)
		{
			if (OnAdClosed != null)
				OnAdClosed(GetAdPlacement(placementId));
		}

		private void OnSparrowReward(string placementId)
		{
			OnAdRewardedInternal(GetAdPlacement(placementId), new AdReward());
		}
	}
}
