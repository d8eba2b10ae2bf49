// Stand-in for the Sparrow SDK's SfLibAdPlacementManager: keeps the ad placements and the ad
// integrations by name, shows a placement through the first of its providers whose integration
// has an ad ready, and reports when the show is done.
using System;
using System.Collections.Generic;

public static partial class SfLibAdPlacementManager
{
	private static readonly Dictionary<string, SfLibAdPlacement> placements = new Dictionary<string, SfLibAdPlacement>();
	private static readonly Dictionary<string, SfLibAdIntegration> integrations = new Dictionary<string, SfLibAdIntegration>();

	/// <summary>
	/// Raised with the placement id when a shown ad is done.
	/// </summary>
	public static event Action<string> onShowDone;

	/// <summary>
	/// Raised with the placement id when the ad shown for it grants its reward.
	/// </summary>
	public static event Action<string> onReward;

	public static void addAdIntegration(string name, SfLibAdIntegration integration)
	{
		integrations[name] = integration;
	}

	/// <summary>
	/// Returns null for a placement that is not configured.
	/// </summary>
	public static SfLibAdPlacement getAdPlacement(string placementId)
	{
		SfLibAdPlacement placement;
		return placements.TryGetValue(placementId, out placement) ? placement : null;
	}

	public static bool canShowAd(string placementId)
	{
		return GetReadyIntegration(placementId) != null;
	}

	/// <summary>
	/// Does nothing when no provider of the placement has an ad ready.
	/// </summary>
	public static void showAd(string placementId)
	{
		SfLibAdIntegration integration = GetReadyIntegration(placementId);
		if (integration == null)
			return;

		SfLibAdPlacement p = placements[placementId];
		showing = placementId;
		integration.showAd(placementId, p.adType, p.rewards, p.customRewards, p.vgUid, p.vgAmount);
	}

	internal static void ReportShowDone(string placementId)
	{
		if (onShowDone != null)
			onShowDone(placementId);
	}

	private static SfLibAdIntegration GetReadyIntegration(string placementId)
	{
		SfLibAdPlacement p = getAdPlacement(placementId);
		if (p == null)
			return null;

		foreach (SfLibAdPlacementProviderData provider in p.providers)
		{
			SfLibAdIntegration integration;
			if (!integrations.TryGetValue(provider._provider, out integration))
				continue;

			if (integration.checkSupport(p.adType, p.rewards, p.customRewards, p.vgUid, p.vgAmount)
				&& integration.canShowAd(placementId, p.adType, p.rewards, p.customRewards, p.vgUid, p.vgAmount))
				return integration;
		}

		return null;
	}
}
