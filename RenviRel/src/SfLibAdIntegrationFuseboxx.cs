using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a placement's Fuse zone, read from the config key "sf_fuse_zone_" plus the placement (the
/// default zone when absent). When the video of a rewarded placement completes, it pays through
/// Sparrow: SfFuseboxxConfig._vcReward of the virtual currency, or the placement's virtual good
/// when it asks for one. The show is done when the ad closes.
/// </summary>
public class SfLibAdIntegrationFuseboxx : SfLibAdIntegration
{
	// A Fuse availability response names no zone, so each one answers every placement waiting.
	List<string> caching = new List<string>();

	string showing;
	SfAd.Rewards showingRw;
	SfAd.CustomRewards showingCustomRw;
	string showingVgUid;
	int showingVgAmount;

	public SfLibAdIntegrationFuseboxx()
	{
		FuseSDK.AdAvailabilityResponse += onAdAvailability;
		FuseSDK.RewardedAdCompletedWithObject += onRewarded;
		FuseSDK.AdWillClose += onAdClosed;
	}

	public override string getName()
	{
		return "fuse";
	}

	public override bool checkSupport( SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		// Fuse zones play interstitials and videos, not MoreApps.
		return tp != SfAd.AdType.MoreApps;
	}

	public override void cacheAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		if (FuseSDK.IsAdAvailableForZoneID(getZone(placement)))
		{
			fireCache(placement);
			return;
		}

		caching.Add(placement);
		FuseSDK.PreloadAdForZoneID(getZone(placement));
	}

	public override void showAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		showing = placement;
		showingRw = rw;
		showingCustomRw = customRw;
		showingVgUid = vgUid;
		showingVgAmount = vgAmount;
		FuseSDK.ShowAdForZoneID(getZone(placement), null);
	}

	public override bool canShowAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		return FuseSDK.IsAdAvailableForZoneID(getZone(placement));
	}

	private static string getZone( string placement )
	{
		return SfLibUserData.GetString("sf_fuse_zone_" + placement, SfFuseboxxConfig.DefaultZone);
	}

	private void onAdAvailability( bool isAvailable, FuseMisc.FuseError error )
	{
		string[] answered = caching.ToArray();
		caching.Clear();
		foreach (string placement in answered)
		{
			if (FuseSDK.IsAdAvailableForZoneID(getZone(placement)))
				fireCache(placement);
			else
				fireCacheFailed(placement);
		}
	}

	private void onRewarded( FuseMisc.RewardedInfo info )
	{
		if (showing == null || showingRw == SfAd.Rewards.Disabled)
			return;

		if (showingCustomRw == SfAd.CustomRewards.Disabled)
			Sparrow.GetInstance().VcReward(SfFuseboxxConfig._vcReward, "ad/fuse");
		else
			Sparrow.GetInstance().VgReward(showingVgUid, showingVgAmount, "ad/fuse");
	}

	private void onAdClosed()
	{
		if (showing == null)
			return;

		string placement = showing;
		showing = null;
		fireShowDone(placement);
	}
}
