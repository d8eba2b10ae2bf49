// Stand-in for Prime31's AdMob plugin (AdMob): the device is offline, so an interstitial request
// gets no answer and no interstitial is ever ready to display.
using System;
using UnityEngine;

public static class AdMob
{
	public static event Action interstitialReceivedAdEvent;
	public static event Action<string> interstitialFailedToReceiveAdEvent;

	public static void init(string androidPublisherId, string iosPublisherId)
	{
		Debug.Log("AdMob: init " + androidPublisherId);
	}

	public static void requestInterstital(string androidUnitId, string iosUnitId)
	{
		Debug.Log("AdMob: interstitial requested for " + androidUnitId + ", no network");
	}

	public static bool isInterstitalReady()
	{
		return false;
	}

	public static void displayInterstital()
	{
		Debug.Log("AdMob: no interstitial to display");
	}
}
