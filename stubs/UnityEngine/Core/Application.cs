// Stand-in for UnityEngine.Application: level loading through the scene builders the host
// registered (Host.RegisterScene), and OpenURL, which only records and logs the address.

namespace UnityEngine
{
	public static partial class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		// At the end of the frame every root object not kept by DontDestroyOnLoad is destroyed and
		// the level's builder runs.
		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}

		public static void OpenURL(string url)
		{
			Host.OpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}
}
