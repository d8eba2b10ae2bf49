using UnityEngine;

namespace RenviRel.Social
{
	/// <summary>
	/// Asset naming a leaderboard of the game services, such as a mission's.
	/// </summary>
	public class Leaderboard : ScriptableObject
	{
		/// <summary>
		/// The game's own name of the board.
		/// </summary>
		public string LocalID;

		/// <summary>
		/// The board's id at Google Play Games (also Game Center's) and at Amazon GameCircle.
		/// </summary>
		public string GooglePlayID;
		public string AmazonID;

		/// <summary>
		/// The id of the board at the game service of the store the build is for.
		/// </summary>
		public string GetRemoteID()
		{
			Sparrow sparrow = Sparrow.GetInstance();
			if (sparrow != null && sparrow.androidStore == Sparrow.AndroidStore.Amazon)
				return AmazonID;

			return GooglePlayID;
		}
	}
}
