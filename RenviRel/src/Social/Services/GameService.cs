using UnityEngine;

namespace RenviRel.Social.Services
{
	/// <summary>
	/// A platform's game service (sign-in, leaderboards, achievements).
	/// </summary>
	public abstract class GameService : MonoBehaviour
	{
		/// <summary>
		/// The service's name as the player knows it.
		/// </summary>
		public string ScreenName;

		/// <summary>
		/// The service's logo, shown by GameServiceIconDisplay.
		/// </summary>
		public Sprite Icon;

		public bool IsSignedIn
		{
			get { return GetIsSignedIn(); }
		}

		protected virtual void Awake()
		{
		}

		/// <summary>
		/// Asked of the candidate prefabs, so it must not depend on Awake having run.
		/// </summary>
		public abstract bool AppliesToCurrentPlatform();

		public abstract void Authenticate(System.Action<bool> callback);

		protected abstract bool GetIsSignedIn();

		public abstract void SubmitScore(int score, Leaderboard leaderboard);

		public abstract void ShowLeaderboard(Leaderboard leaderboard);

		public abstract void ShowLeaderboards();

		public abstract void ShowAchievements();

		public abstract void UnlockAchievement(string id);

		public abstract bool IsAchievementUnlocked(string id);
	}
}
