// Stand-in for Amazon GameCircle's AGSAchievementsClient: progress reports are kept per
// achievement; the overlay logs them.
using System.Collections.Generic;
using UnityEngine;

public static class AGSAchievementsClient
{
	private static readonly SortedDictionary<string, float> progress = new SortedDictionary<string, float>();

	public static void UpdateAchievementProgress(string achievementId, float progress, int userData = 0)
	{
		AGSAchievementsClient.progress[achievementId] = progress;
	}

	public static void ShowAchievementsOverlay()
	{
		Debug.Log("GameCircle: achievements shown (" + progress.Count + ").");
		foreach (KeyValuePair<string, float> entry in progress)
			Debug.Log("GameCircle: achievement " + entry.Key + ": " + entry.Value + "%");
	}
}
