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
		/// Gets the scene's root object named after the root, creating it when missing; like all
		/// that a level holds, it goes with the level.
		/// </summary>
		public static Transform GetTransform(CoreTransforms root)
		{
			string rootName = root.ToString();
			GameObject rootObject = GameObject.Find(rootName);
			if (rootObject == null)
			{
				rootObject = new GameObject(rootName);
			}
			return rootObject.transform;
		}

		// A level always starts running and with sound, even when it is left from the pause menu.
		public void LoadLevel(string levelName)
		{
			IsPaused = false;
			AudioListener.volume = 1f;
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
