using System;

namespace RenviRel.Management.Tutorials
{
	/// <summary>
	/// Tells whether a tutorial is running, so that screens can lock what the tutorial does not
	/// allow. No tutorial of the game starts through it, so none is ever in progress.
	/// </summary>
	public static class TutorialManager
	{
		public static event Action<Tutorial> OnTutorialStarted;
		public static event Action<Tutorial> OnTutorialStopped;

		public static bool IsTutorialInProgress { get; private set; }
	}
}
