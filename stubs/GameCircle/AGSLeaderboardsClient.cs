// Stand-in for Amazon GameCircle's AGSLeaderboardsClient: a score submitted while signed in is kept
// as the player's best on its leaderboard (else the response is an error); the overlay logs the
// leaderboards with those scores.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AGSLeaderboardsClient
{
	public static event Action<AGSSubmitScoreResponse> SubmitScoreCompleted;

	private static readonly SortedDictionary<string, long> bestScores = new SortedDictionary<string, long>();

	public static void SubmitScore(string leaderboardId, long score, int userData = 0)
	{
		AGSSubmitScoreResponse response = new AGSSubmitScoreResponse();
		if (AGSPlayerClient.IsSignedIn())
		{
			long best;
			if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
				bestScores[leaderboardId] = score;
		}
		else
		{
			response.error = "Player is not signed in.";
		}

		if (SubmitScoreCompleted != null)
			SubmitScoreCompleted(response);
	}

	public static void ShowLeaderboardsOverlay()
	{
		Debug.Log("GameCircle: leaderboards shown (" + bestScores.Count + ").");
		foreach (KeyValuePair<string, long> entry in bestScores)
			Debug.Log("GameCircle: leaderboard " + entry.Key + ": " + entry.Value);
	}
}
