/*
 * Game service for Amazon GameCircle, meant for builds where Sparrow reports the Amazon store.
 * Awake instantiates the manager prefab under this object, subscribes to the client events and
 * initializes GameCircle with the leaderboard, achievement and Whispersync flags. Authenticate
 * holds one pending callback and opens the sign-in page; the next sign-in state change fires and
 * clears it. Score submission results and service readiness are only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AmazonNativePlugin;

namespace RenviRel.Social.Services
{
    public class GameCircleGameService : GameService 
    {
        public GameCircleManager GameCircleManagerPrefab;
        public bool UseLeaderboards = true;
        public bool UseAchievements;
        public bool UseWhispersync;

        private GameCircleManager gameCircleManager;
        private List<Action<bool>> linkedAuthHandlers = new List<Action<bool>>();

        protected override void Awake()
        {
            base.Awake();

            // Parented so that the manager is destroyed together with this object.
            gameCircleManager = Instantiate(GameCircleManagerPrefab) as GameCircleManager;
            gameCircleManager.transform.parent = transform;

            AGSClient.ServiceReadyEvent += OnServiceReadyEvent;
            AGSClient.ServiceNotReadyEvent += OnServiceNotReadyEvent;
            AGSPlayerClient.OnSignedInStateChangedEvent += OnSignInStateChanged;
            AGSLeaderboardsClient.SubmitScoreCompleted += OnSubmitScoreCompleted;

            Initialize();
        }

        public override bool AppliesToCurrentPlatform()
        {
            Sparrow sparrow = Sparrow.GetInstance();
            // Requires a Sparrow instance; without one this throws.
            return sparrow.androidStore == Sparrow.AndroidStore.Amazon;
        }

        private void Initialize()
        {
            // A second Init is skipped once the service is ready.
            if (AGSClient.IsServiceReady())
            {
                Debug.LogWarning("Ignoring Amazone GameCircle init call: GameCircle has already been initialized.");
                return;
            }

            Debug.Log("Initializing Amazon GameCircle...");

            AGSClient.Init(UseLeaderboards, UseAchievements, UseWhispersync);
        }

        public override void Authenticate(Action<bool> callback)
        {
            // When already signed in, the callback is not invoked.
            if (GetIsSignedIn())
            {
                Debug.LogWarning("Ignoring Amazon GameCircle login call: already logged in.");
                return;
            }

            // Only the latest callback is kept; an earlier pending one is dropped without being
            // called.
            if (linkedAuthHandlers.Count > 0)
                linkedAuthHandlers.Clear();

            linkedAuthHandlers.Add(callback);
            AGSClient.ShowSignInPage();
        }

        protected override bool GetIsSignedIn()
        {
            return AGSPlayerClient.IsSignedIn();
        }

        public override void SubmitScore(int score, Leaderboard leaderboard)
        {
            AGSLeaderboardsClient.SubmitScore(leaderboard.GetRemoteID(), score, 0);
        }

        public override void ShowLeaderboard(Leaderboard leaderboard)
        {
            // The leaderboard argument is not used; the overlay for all leaderboards opens.
            AGSLeaderboardsClient.ShowLeaderboardsOverlay();
        }

        public override void ShowLeaderboards()
        {
            AGSLeaderboardsClient.ShowLeaderboardsOverlay();
        }

        public override void ShowAchievements()
        {
            AGSAchievementsClient.ShowAchievementsOverlay();
        }

        public override void UnlockAchievement(string id)
        {
            // Reporting progress of 100 marks the achievement complete.
            AGSAchievementsClient.UpdateAchievementProgress(id, 100, 0);
        }

        public override bool IsAchievementUnlocked(string id)
        {
            return false;
        }

        private void FireAuthCallbacks(bool wasSuccessful)
        {
            for (int i = 0; i < linkedAuthHandlers.Count; i++)
            {
                Action<bool> handler = linkedAuthHandlers[i];

                if (handler != null)
                    handler(wasSuccessful);
            }

            // Cleared after firing so that each callback runs once; null entries are skipped.
            linkedAuthHandlers.Clear();
        }
        
        void OnSignInStateChanged(bool isSignedIn)
        {
            // Any state change, including signing out, completes the pending callback with the new
            // state.
            FireAuthCallbacks(isSignedIn);
        }

        void OnSubmitScoreCompleted(AGSSubmitScoreResponse response)
        {
            if (response.IsError())
            {
                Debug.LogWarning("Failed to submit highscore to Amazon. Error: " + response.error);
            }
            else
            {
                Debug.Log("Successfully submitted highscore to Amazon.");
            }
        }

        void OnServiceReadyEvent()
        {
            Debug.Log("Amazon GameCircle initialized successfully.");
        }

        void OnServiceNotReadyEvent(string error)
        {
            Debug.LogWarning("Failed to initialize Amazon GameCircle. Error: " + error);
        }
    }
}
