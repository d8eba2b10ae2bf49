// Stand-in for Prime31's Flurry Android plugin (FlurryAndroid): keeps and logs the session and the
// events it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	/// <summary>
	/// The API key of the running session; null when none runs.
	/// </summary>
	public static string SessionApiKey { get; private set; }

	/// <summary>
	/// The events logged, in order, each with its parameters.
	/// </summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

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
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
		Debug.Log("Flurry: event " + eventName);
	}
}
