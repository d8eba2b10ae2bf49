/*
 * End screen of an endless derby run. Fill writes the rewards, the wave reached and the highscore
 * to text meshes and hooks the four buttons, while OnEnable keeps the game-service button pulsing.
 * The leaderboard button logs a warning when there is no service. Otherwise it signs in first if
 * needed, and the callback submits the highscore and then shows the leaderboard; an already
 * signed-in player goes straight to the leaderboard. The current mission must be a DerbyMission to
 * supply the leaderboard.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Tools;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Management;
using RenviRel.Social;
using RenviRel.Social.Services;
using UnityEngine;

namespace RenviRel.Gui.Menus.GameModes.Endless
{
    public class EndlessGameOverMenu : GameOverMenu
    {
        public Button ButtonRestart;
        
        public Button ButtonGarage;
        
        public Button ButtonMainMenu;

        public Button ButtonGameService;

        public TextMesh TextRewardCrashMoney;

        public TextMesh TextRewardWaveMoney;

        public TextMesh TextRewardXP;

        public TextMesh TextWaveReached;

        public TextMesh TextHighscore;

        /// <summary>
        /// Kept from Fill so the score can be submitted after a later sign-in.
        /// </summary>
        private int highscore;

        public void Fill(DerbyGameMode.PlayerRewards rewards, int waveReached, int highscore)
        {
            this.highscore = highscore;
            
            TextRewardCrashMoney.text = rewards.CrashMoney.ToString();
            TextRewardWaveMoney.text = rewards.CompletionMoney.ToString();
            TextRewardXP.text = rewards.XPGained.ToString();
            TextWaveReached.text = waveReached.ToString();
            TextHighscore.text = highscore.ToString();

            // Handlers are attached here rather than in Awake, so the buttons respond only after
            // Fill has run.
            ButtonRestart.OnClicked += OnButtonRestartClicked;
            ButtonGarage.OnClicked += OnButtonGarageClicked;
            ButtonMainMenu.OnClicked += OnButtonHomeClicked;
            ButtonGameService.OnClicked += OnButtonGameServiceClicked;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            Vector3 targetScale = Vector3.one * 1.2f;

            // The infinite duration keeps the pulse going until the menu's coroutines stop,
            // scaling the button between 1 and 1.2 as t changes.
            StartCoroutine(MotionTools.Pulsate(1, float.PositiveInfinity, delegate(float t)
            {
                ButtonGameService.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
            }));
        }

        private void OnButtonGarageClicked(GuiComponent sender)
        {
            CarSelectionMenu garageMenu = this.SafeActivateMenu<CarSelectionMenu>();
            // Opens the car selection menu with its Endless header.
            garageMenu.SetHeaderType(CarSelectionMenu.HeaderType.Endless);
        }
        
        private void OnButtonGameServiceClicked(GuiComponent sender)
        {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            GameService service = gameServiceManager.GameService;

            if (service == null)
            {
                Debug.LogWarning("Can't show leaderboard because no GameService is available.");
                return;
            }

            if (!service.IsSignedIn)
            {
                // The sign-in result arrives in LeaderboardSignInCallback.
                service.Authenticate(LeaderboardSignInCallback);
            }
            else
            {
                ShowLeaderboard();
            }
        }

        private void LeaderboardSignInCallback(bool wasSuccessful)
        {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            GameService service = gameServiceManager.GameService;
            
            if (wasSuccessful)
            {
                DerbyMission derbyMission = MissionManager.Mission as DerbyMission;
                // The score is only submitted on this sign-in path; a player already signed in
                // sees the leaderboard without a submit.
                service.SubmitScore(highscore, derbyMission.Leaderboard);
                
                ShowLeaderboard();
            }
            else
            {
                // A failed sign-in shows the login-failed message instead of the leaderboard.
                OcMenuManager.ShowGameServiceLoginFailed(false);
            }
        }

        private void ShowLeaderboard()
        {
            GameServiceManager gameServiceManager = Manager<GameServiceManager>.Instance;
            GameService service = gameServiceManager.GameService;

            // Checked again because the sign-in callback also reaches this method.
            if (service == null || !service.IsSignedIn)
            {
                return;
            }
            
            DerbyMission derbyMission = MissionManager.Mission as DerbyMission;
            service.ShowLeaderboard(derbyMission.Leaderboard);
        }
    }
}
