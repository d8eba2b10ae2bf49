/*
 * Base game over screen for derby modes. Awake builds a hidden player profile bar and, outside the
 * tutorial, places a rewarded ad button under RewardedAdButtonRoot. Each time the menu is stacked
 * it reads the rewards of the current DerbyGameMode and shows the profile bar. It also shows a
 * level up reward when one was earned outside the tutorial, and asks AdManager for the game over
 * ad. The restart, home and menu helpers are protected and not subscribed in this class.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Ads;
using RenviRel.Gui.Components;
using RenviRel.Gameplay.GameModes;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorials;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    public class GameOverMenu : Menu
    {
        private PlayerProfileBar playerProfileBarInst;
        public Sprite PlayerProfileBarSprite;

        public Transform RewardedAdButtonRoot;
        private Button rewardedAdButton;
        public CurrencyRewardedAdButton RewardedAdButtonPrefab;
        

        protected DerbyGameMode gameMode;

        protected override void Awake()
        {
            base.Awake();

            playerProfileBarInst = PlayerProfileBar.CreateInstance();
            playerProfileBarInst.SetTitleSprite(PlayerProfileBarSprite);
            playerProfileBarInst.gameObject.SetActive(false);

            ConfigureRewardedAdButton();
        }

        private void ConfigureRewardedAdButton()
        {
            if (RewardedAdButtonPrefab == null)
            {
                return;
            }

            // This check runs only once, in Awake, so the button stays out for the menu's lifetime
            // if the tutorial was running when the menu was created.
            if (TutorialManager.IsTutorialInProgress)
            {
                return;
            }

            rewardedAdButton = (Button)Instantiate(RewardedAdButtonPrefab);
            var rewardedAdTransform = rewardedAdButton.transform;
            rewardedAdTransform.parent = RewardedAdButtonRoot;
            rewardedAdTransform.localPosition = Vector3.zero;
            rewardedAdTransform.localRotation = Quaternion.identity;
            rewardedAdTransform.localScale = Vector3.one * 1.1f;
        }

        public override void OnStacked()
        {
            gameMode = Manager<ZalvaTor.Gameplay.GameMode.GameModeManager>.Instance.GameMode as DerbyGameMode;

            var rewards = gameMode.Rewards;
            playerProfileBarInst.gameObject.SetActive(true);

            // Show level up reward
            if (rewards.ReceivedLevelUpReward && !TutorialManager.IsTutorialInProgress)
            {
                int level = rewards.RewardLevel;
                int nextLevel = Manager<PlayerProfileManager>.Instance.GetNextLevelForReward();
                int vcGained = rewards.VCGained;

                OcMenuManager.ShowLevelUpReward(level, nextLevel, vcGained);
            }


            AdManager ads = AdManager.Instance;
            ads.ShowGameOverAd();
        }

        protected void OnButtonRestartClicked(GuiComponent sender)
        {
            // Makes the mission just completed the current one again before reloading, so the
            // restart replays it.
            MissionManager.Mission = MissionManager.CompletedMission;
            AwesomeCore.Instance.RestartLevel();
        }

        protected void OnButtonHomeClicked(GuiComponent sender)
        {
            AwesomeCore.Instance.LoadMainMenu();
        }

        protected T SafeActivateMenu<T>() where T : Menu
        {
            // If a message box is on top it is closed first. Then T is activated and the instance
            // returned by the menu manager is handed back.
            var messageBox = Manager<MenuManager>.Instance.ActiveMenu as RenviRel.Gui.MessageBox.MessageBox;
            if (messageBox != null)
            {
                messageBox.Close();
            }

            return Manager<MenuManager>.Instance.ActivateMenu<T>();
        }
    }
}
