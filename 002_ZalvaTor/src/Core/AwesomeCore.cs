using UnityEngine;

namespace ZalvaTor.Core
{
	/// <summary>
	/// The application core: pausing, level loading and the roots objects are kept under.
	/// </summary>
	public class AwesomeCore : Manager<AwesomeCore>
	{
		// Set once the application starts quitting, when other objects may already be gone.
		public static bool IsShuttingDown { get; private set; }

		private bool isPaused;

		/// <summary>
		/// Pausing stops game time; resuming runs it at normal speed again.
		/// </summary>
		public bool IsPaused
		{
			get { return isPaused; }
			set
			{
				isPaused = value;
				Time.timeScale = value ? 0f : 1f;
			}
		}

		/// <summary>
		/// Gets the child of the core object named after the root, creating it when missing.
		/// </summary>
		public static Transform GetTransform(CoreTransforms root)
		{
			Transform core = Instance.transform;
			string rootName = root.ToString();
			Transform child = core.Find(rootName);
			if (child == null)
			{
				child = new GameObject(rootName).transform;
				child.parent = core;
			}
			return child;
		}

		// A level always starts running, even when it is left from a paused game.
		public void LoadLevel(string levelName)
		{
			IsPaused = false;
			Application.LoadLevel(levelName);
		}

		public void RestartLevel()
		{
			LoadLevel(Application.loadedLevelName);
		}

		public void LoadMainMenu()
		{
			LoadLevel("MainMenu");
		}

		private void OnApplicationQuit()
		{
			IsShuttingDown = true;
		}
	}
}
