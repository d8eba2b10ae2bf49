// Stand-in for Prime31's Flurry Android plugin (FlurryAndroid): keeps and logs the session, and
// logs the events it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	/// <summary>
	/// The API key of the running session; null when none runs.
	/// </summary>
	public static string SessionApiKey { get; private set; }

	public static void onStartSession(string apiKey, bool enableTestAds, bool enableAds)
	{
		SessionApiKey = apiKey;
		Debug.Log("Flurry: session started with " + apiKey);
	}

	public static void onEndSession()
	{
		SessionApiKey = null;
		Debug.Log("Flurry: session ended");
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry: event " + eventName);
	}
}
