namespace Patches.RemoteSettings
{
	/// <summary>
	/// Access to the remotely configured settings.
	/// </summary>
	public static class RemoteSettingsManager
	{
		public static readonly PlayerPrefsSettings Settings = new PlayerPrefsSettings();
	}
}
