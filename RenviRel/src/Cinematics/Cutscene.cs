using System;
using UnityEngine;

namespace RenviRel.Cinematics
{
	/// <summary>
	/// A scripted scene of the level, found by its GameObject's name. Play runs it for Duration
	/// seconds of game time; when it ends, or is skipped, OnCompleted is raised once.
	/// </summary>
	public class Cutscene : MonoBehaviour
	{
		public event Action<Cutscene> OnCompleted;

		public float Duration = 3f;

		private bool isPlaying;
		private float elapsedTime;

		public void Play()
		{
			isPlaying = true;
			elapsedTime = 0f;
			Debug.Log("Cutscene " + name + " playing.");
		}

		/// <summary>
		/// Jumps to the end: the cutscene completes at once. Does nothing when it is not playing.
		/// </summary>
		public void Skip()
		{
			if (!isPlaying)
				return;

			Debug.Log("Cutscene " + name + " skipped.");
			Complete();
		}

		void Update()
		{
			if (!isPlaying)
				return;

			elapsedTime += Time.deltaTime;
			if (elapsedTime >= Duration)
				Complete();
		}

		void Complete()
		{
			isPlaying = false;
			Debug.Log("Cutscene " + name + " completed.");

			if (OnCompleted != null)
				OnCompleted(this);
		}
	}
}
