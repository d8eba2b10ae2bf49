// Stands in for the Fuse Powered SDK (FuseSDK): here its ad zones. The device is offline, so no
// zone ever has an ad: a preload is answered "not available" and nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class FuseSDK
{
	public static event Action<bool, FuseMisc.FuseError> AdAvailabilityResponse;
	public static event Action<FuseMisc.RewardedInfo> RewardedAdCompletedWithObject;
	public static event Action AdWillClose;

	public static void PreloadAdForZoneID(string zoneId)
	{
		Debug.Log("Fuse: no ad for zone \"" + zoneId + "\", no network");
		if (AdAvailabilityResponse != null)
			AdAvailabilityResponse(false, FuseMisc.FuseError.NOT_CONNECTED);
	}

	public static bool IsAdAvailableForZoneID(string zoneId)
	{
		return false;
	}

	public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options = null)
	{
		Debug.Log("Fuse: no ad to show for zone \"" + zoneId + "\"");
	}
}
