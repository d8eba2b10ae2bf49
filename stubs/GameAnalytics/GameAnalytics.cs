// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): keeps and logs the
// design events it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GameAnalytics : MonoBehaviour
	{
		/// <summary>
		/// The design events sent, in order, each with its value (null when sent without one).
		/// </summary>
		public static readonly List<KeyValuePair<string, float?>> DesignEvents = new List<KeyValuePair<string, float?>>();

		public static void NewDesignEvent(string eventName)
		{
			DesignEvents.Add(new KeyValuePair<string, float?>(eventName, null));
			Debug.Log("GameAnalytics: design event " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			DesignEvents.Add(new KeyValuePair<string, float?>(eventName, eventValue));
			Debug.Log("GameAnalytics: design event " + eventName + " = " + eventValue);
		}
	}
}
