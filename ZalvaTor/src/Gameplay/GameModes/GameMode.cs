using UnityEngine;

namespace ZalvaTor.Gameplay.GameModes
{
	/// <summary>
	/// Base of every game mode. GameModeManager makes a mode the current one and then runs its
	/// AwakeGameMode; StartGameMode follows from Start, once every Awake has run, and
	/// UpdateGameMode runs each frame while the mode is enabled, also after it has finished.
	/// </summary>
	public abstract class GameMode : MonoBehaviour
	{
		/// <summary>
		/// Set by Finish; stays true for the rest of the mode's life.
		/// </summary>
		public bool HasFinished { get; private set; }

		/// <summary>
		/// Called by GameModeManager right after the mode has become the current one, so
		/// everything spawned in AwakeGameMode can already find it there.
		/// </summary>
		public void AwakeGameModeInternal()
		{
			AwakeGameMode();
		}

		protected virtual void AwakeGameMode()
		{
		}

		private void Start()
		{
			StartGameMode();
		}

		public virtual void StartGameMode()
		{
		}

		private void Update()
		{
			UpdateGameMode();
		}

		protected virtual void UpdateGameMode()
		{
		}

		protected virtual void Finish()
		{
			HasFinished = true;
		}
	}
}
