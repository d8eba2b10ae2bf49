// Stand-in for the Google Play Games plugin's PlayGamesPlatform: Activate makes UnityEngine.Social
// the Play Games service; the UnityEngine.Social stand-in already plays that part, so Activate
// only hands out the one platform.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform instance;

		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
			{
				instance = new PlayGamesPlatform();
				Debug.Log("Google Play Games activated.");
			}
			return instance;
		}
	}
}
