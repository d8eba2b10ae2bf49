using RenviRel.Social.Services;
using ZalvaTor.Core;

namespace RenviRel.Social
{
	/// <summary>
	/// Holds the game service (sign-in, leaderboards) of the platform; null when there is none.
	/// </summary>
	public class GameServiceManager : Manager<GameServiceManager>
	{
		/// <summary>
		/// The candidates, in order; the first that applies to the platform is made. The GameCircle
		/// service goes before the Google Play one, which claims every platform.
		/// </summary>
		public GameService[] GameServicePrefabs;

		public GameService GameService { get; private set; }

		protected override void AwakeManager()
		{
			for (int i = 0; i < GameServicePrefabs.Length; i++)
			{
				GameService prefab = GameServicePrefabs[i];
				if (prefab.AppliesToCurrentPlatform())
				{
					GameService = (GameService)Instantiate(prefab);
					GameService.transform.parent = transform;
					return;
				}
			}
		}
	}
}
