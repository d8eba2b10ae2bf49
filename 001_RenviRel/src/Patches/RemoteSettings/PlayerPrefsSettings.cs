using UnityEngine;

namespace Patches.RemoteSettings
{
	/// <summary>
	/// The remote configuration is kept in PlayerPrefs under the setting names, so a setting is the
	/// stored string, or the default when none is stored.
	/// </summary>
	public class PlayerPrefsSettings
	{
		public string GetSetting(string settingName, string defaultValue)
		{
			return PlayerPrefs.GetString(settingName, defaultValue);
		}
	}
}
