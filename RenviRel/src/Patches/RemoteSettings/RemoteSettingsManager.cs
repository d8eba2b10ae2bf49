using RenviRel.Management.Settings;

namespace Patches.RemoteSettings
{
	/// <summary>
	/// Access to the remotely configured settings: the SettingsManager's lookup (Fuse's remote
	/// values, then PlayerPrefs, then the default).
	/// </summary>
	public static class RemoteSettingsManager
	{
		public static SettingsManager Settings
		{
			get { return SettingsManager.Instance; }
		}
	}
}
