// Stand-in for the Sparrow SDK's SfLibUserData: the game's configuration and user data, kept in
// PlayerPrefs as strings under the keys the game reads (e.g. "sf-fuse-enabled").
using System.Globalization;
using UnityEngine;

public static class SfLibUserData
{
	/// <summary>
	/// The default when the key is not set.
	/// </summary>
	public static string GetConfig(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	/// <summary>
	/// The default when the key is not set or does not hold a whole number.
	/// </summary>
	public static int GetConfigInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetConfig(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// The default when the key is not set.
	/// </summary>
	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}
}
