using ZalvaTor.Core;

namespace ZalvaTor.Gameplay.GameMode
{
	/// <summary>
	/// Holds the scene's current game mode. In a level scene it creates the current mission's game
	/// mode at start; the main menu sets its preview mode itself.
	/// </summary>
	public class GameModeManager : Manager<GameModeManager>
	{
		public GameModes.GameMode GameMode { get; private set; }

		protected override void StartManager()
		{
			base.StartManager();

			// Every Awake has run by now, so the mode finds the scene's other managers.
			Mission.Mission mission = Mission.MissionManager.Mission;
			if (GameMode == null && mission != null)
			{
				SetGameMode(mission.GameMode, true);
			}
		}

		/// <summary>
		/// Not persistent: each scene runs its own game mode.
		/// </summary>
		public override bool IsPersistentManager()
		{
			return false;
		}

		public T GetGameMode<T>() where T : GameModes.GameMode
		{
			return GameMode as T;
		}

		/// <summary>
		/// Makes the mode the current one, first cloning it when it is a prefab, and runs its
		/// AwakeGameMode.
		/// </summary>
		public void SetGameMode(GameModes.GameMode gameMode, bool instantiate)
		{
			GameMode = instantiate ? (GameModes.GameMode)Instantiate(gameMode) : gameMode;
			GameMode.AwakeGameModeInternal();
		}
	}
}
