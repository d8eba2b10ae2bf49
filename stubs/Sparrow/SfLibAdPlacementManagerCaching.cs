// Stand-in for the Sparrow SDK's SfLibAdPlacementManager (continued): takes the placements of the
// Sparrow object's configuration, asks each placement's providers in order to cache it (the next
// one when a cache fails, again from the first after each show), and reports a reward granted
// while a placement shows as that placement's reward.
using System.Collections.Generic;
using UnityEngine;

public static partial class SfLibAdPlacementManager
{
	/// <summary>
	/// For each placement being cached, the index of the provider asked.
	/// </summary>
	private static readonly Dictionary<string, int> caching = new Dictionary<string, int>();

	/// <summary>
	/// The placement on screen, from showAd until its show is done.
	/// </summary>
	private static string showing;

	/// <summary>
	/// Forgets the integrations of an earlier configuration: the config components register theirs
	/// again on SfStart.
	/// </summary>
	internal static void Load(SfLibAdPlacement[] adPlacements)
	{
		placements.Clear();
		integrations.Clear();
		caching.Clear();
		showing = null;
		foreach (SfLibAdPlacement placement in adPlacements)
			placements[placement.id] = placement;

		onShowDone -= OnShowDone;
		onShowDone += OnShowDone;
	}

	internal static void CacheAll()
	{
		foreach (string placementId in new List<string>(placements.Keys))
			CacheFrom(placementId, 0);
	}

	internal static void ReportCache(string placementId, bool cached)
	{
		int provider;
		if (!caching.TryGetValue(placementId, out provider))
			return;

		if (cached)
		{
			caching.Remove(placementId);
			Debug.Log("Sparrow: placement \"" + placementId + "\" cached");
		}
		else
		{
			CacheFrom(placementId, provider + 1);
		}
	}

	internal static void ReportReward()
	{
		if (showing != null && onReward != null)
			onReward(showing);
	}

	/// <summary>
	/// Asks the first provider from the given index whose integration is registered and supports
	/// the placement.
	/// </summary>
	private static void CacheFrom(string placementId, int provider)
	{
		SfLibAdPlacement p = getAdPlacement(placementId);
		for (; p != null && provider < p.providers.Length; provider++)
		{
			SfLibAdIntegration integration;
			if (integrations.TryGetValue(p.providers[provider]._provider, out integration)
				&& integration.checkSupport(p.adType, p.rewards, p.customRewards, p.vgUid, p.vgAmount))
			{
				caching[placementId] = provider;
				integration.cacheAd(placementId, p.adType, p.rewards, p.customRewards, p.vgUid, p.vgAmount);
				return;
			}
		}

		caching.Remove(placementId);
		Debug.Log("Sparrow: no provider cached placement \"" + placementId + "\"");
	}

	private static void OnShowDone(string placementId)
	{
		showing = null;
		CacheFrom(placementId, 0);
	}
}
