// Stand-in for UnityEngine.Social, the platform game service (Game Center, Google Play Games):
// sign-in succeeds unless the host set it to fail (Host.SetSocialSignIn), a score reported while
// signed in is kept as the player's best on its board, and showing the leaderboard UI logs the
// boards with those scores.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static partial class Social
	{
		private static readonly LocalUser user = new LocalUser();
		private static readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>();
		internal static bool signInSucceeds = true;

		public static ILocalUser localUser
		{
			get { return user; }
		}

		// Reporting needs a signed-in player; the callback tells whether the score was taken.
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool reported = user.authenticated;
			if (reported)
			{
				long best;
				if (!bestScores.TryGetValue(board, out best) || score > best)
				{
					bestScores[board] = score;
				}
				Debug.Log("Social: score " + score + " reported to leaderboard " + board + ".");
			}
			else
			{
				Debug.Log("Social: score " + score + " not reported to leaderboard " + board + ": not signed in.");
			}
			if (callback != null)
			{
				callback(reported);
			}
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards shown (" + bestScores.Count + ").");
			foreach (KeyValuePair<string, long> entry in bestScores)
			{
				Debug.Log("Social: leaderboard " + entry.Key + ": " + entry.Value);
			}
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements shown (0).");
		}

		// For Host.Reset: signed out, no scores, sign-in succeeding.
		internal static void Reset()
		{
			user.authenticated = false;
			bestScores.Clear();
			signInSucceeds = true;
		}

		private sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				if (!authenticated && signInSucceeds)
				{
					authenticated = true;
				}
				Debug.Log(authenticated ? "Social: signed in." : "Social: sign-in failed.");
				if (callback != null)
				{
					callback(authenticated);
				}
			}
		}
	}

	public static partial class Host
	{
		// Whether later sign-ins succeed; true again after Reset (Social.Reset).
		public static void SetSocialSignIn(bool succeeds)
		{
			Social.signInSucceeds = succeeds;
		}
	}
}
