/*
 * Activates Google Play Games on Awake, so the UnityEngine.Social calls for sign-in, score
 * reporting and the leaderboard and achievement screens go to Google Play.
 * AppliesToCurrentPlatform always returns true. Score results pass from ReportScore's callback
 * into OnScoreSubmitted, which logs them.
 */
using UnityEngine;

namespace RenviRel.Social.Services
{
public class GooglePlayGameService : GameService
{
    public GooglePlayGameService()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Activate makes Play Games the active Social platform. It must run before any Social call
        // in this class, or those calls reach Unity's default platform instead. It runs after
        // base.Awake, so the base setup comes first.
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public override bool AppliesToCurrentPlatform()
    {
        return true;
    }

    public override void Authenticate(System.Action<bool> callback)
    {
        UnityEngine.Social.localUser.Authenticate(callback);
    }

    protected override bool GetIsSignedIn()
    {
        return UnityEngine.Social.localUser.authenticated;
    }

    public override void SubmitScore(int score, Leaderboard leaderboard)
    {
        UnityEngine.Social.ReportScore(score, leaderboard.GetRemoteID(), (bool wasSuccessful) =>
            {
                OnScoreSubmitted(leaderboard, score, wasSuccessful);
            });
    }

    public override void ShowLeaderboard(Leaderboard leaderboard)
    {
        UnityEngine.Social.ShowLeaderboardUI();
    }

    public override void ShowLeaderboards()
    {
        UnityEngine.Social.ShowLeaderboardUI();
    }

    public override void ShowAchievements()
    {
        UnityEngine.Social.ShowAchievementsUI();
    }

    public override void UnlockAchievement(string id)
    {
        //No need for this.
    }

    public override bool IsAchievementUnlocked(string id)
    {
        //No need for this.
        return false;
    }

    /// <summary>
    /// This is virtual, so a subclass can act on the result. This version only writes a success or
    /// failure line to the log.
    /// </summary>
    protected virtual void OnScoreSubmitted(Leaderboard leaderboard, int score, bool wasSuccessful)
    {
        if (wasSuccessful == true)
        {
            Debug.Log("Successfully submitted score \"" + score + "\" to leaderboard with local ID \""
                + leaderboard.LocalID + " and remote ID \"" + leaderboard.GetRemoteID() + "\".");
        }
        else
        {
            Debug.Log("Failed to submit score \"" + score + "\" to leaderboard with local ID \""
                + leaderboard.LocalID + " and remote ID \"" + leaderboard.GetRemoteID() + "\".");
        }
    }
}

}
