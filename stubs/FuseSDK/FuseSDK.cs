// Stands in for the Fuse Powered SDK (FuseSDK): here its remote game configuration, the key/value
// pairs the Fuse server sends to the game.
using System.Collections.Generic;
using UnityEngine;

public partial class FuseSDK : MonoBehaviour
{
	/// <summary>
	/// What the server sent; empty until the host or a test fills it.
	/// </summary>
	public static readonly Dictionary<string, string> GameConfiguration = new Dictionary<string, string>();

	/// <summary>
	/// Null for a key the server did not send.
	/// </summary>
	public static string GetGameConfigurationValue(string key)
	{
		string value;
		GameConfiguration.TryGetValue(key, out value);
		return value;
	}
}
