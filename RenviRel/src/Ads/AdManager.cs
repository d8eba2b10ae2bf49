/*
 * Extends the base ad manager with a stored ad-removal flag, reward payouts and a brief UI
 * blackout while an ad opens. Showing the main-menu or game-over ad first disables the GUI and
 * menu managers through a coroutine that turns them back on after uiHideTime. If that has not
 * happened a second after the expected stop, Update turns them back on itself. Rewarded placements
 * with the two currency ids credit the player profile, show a reward popup and raise
 * OnCurrencyRewarded. The ad-removed flag and an optional hide-time override are kept in
 * PlayerPrefs.
 */
using System;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menus;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Management;
using UnityEngine;
using Debug = Patches.Tools.Debug;

namespace RenviRel.Ads
{
    public class AdManager : Patches.Ads.AdManager
    {
        /// <summary>
        /// Raised after a currency reward has been credited and the reward popup shown.
        /// </summary>
        public static event Action<CurrencyType, int> OnCurrencyRewarded;

        /// <summary>
        /// Seconds the UI stays hidden for an ad; 0 or less turns hiding off.
        /// </summary>
        private float uiHideTime = 0.5f;

        private const string ppKeyAdsRemoved = "ADS_REMOVED";
        private const string ppKeyUIHideTime = "sf_uihidetime";

        private float uiHideStopTime = 0;
        private Coroutine hideUICoroutine;
        private bool isHidingUI;

        private static AdManager instance;
        /// <summary>
        /// On first use, looks the instance up through the base manager and caches it cast to this
        /// type.
        /// </summary>
        public static new AdManager Instance { get { if (instance != null) return instance; else { instance = (AdManager)ZalvaTor.Core.Manager<Patches.Ads.AdManager>.Instance; return instance; } } }

        private static bool hasSkippedFirstMainMenuAd;

        /// <summary>
        /// Read from PlayerPrefs on every access. An absent key reads as 0, so ads count as not
        /// removed.
        /// </summary>
        public bool AdsRemoved { get { return PlayerPrefs.GetInt(ppKeyAdsRemoved) == 1; } set { SetAdsRemoved(value); } }

        public bool CrossPromotionsEnabled { get; private set; }
        public bool AdsEnabledForPlatform { get; set; }

        /// <summary>
        /// Ads show only when the platform allows them and the player has not removed them.
        /// </summary>
        public bool AdsEnabled { get { return this.AdsEnabledForPlatform && !AdsRemoved; } }

        protected override void AwakeManager()
        {
            InitializeSettings();

            base.AwakeManager();
        }

        protected override void Update()
        {
            base.Update();

            // Safeguard against never-ending UI hide, we allow 1s after the expected...
            if (Time.time > (uiHideStopTime + 1f) && isHidingUI)
            {
                // Reached, for example, when the UI was hidden at 10.0 s for 0.5 s and is still
                // hidden after 11.5 s.
                Patches.Tools.Debug.LogWarning("The UI-hiding coroutine didn't respond. Activating UI...");
                SetUiEnabled(true);

                if (hideUICoroutine != null)
                {
                    StopCoroutine(hideUICoroutine);

                    hideUICoroutine = null;
                }
            }
        }

        public void ShowMainMenuAd()
        {
            // Don't show ad at first run...
            if (!hasSkippedFirstMainMenuAd)
            {
                // The flag is static, so the skip happens once for the whole run of the app, not
                // once per manager instance.
                hasSkippedFirstMainMenuAd = true;
                return;
            }

            // Hiding does nothing when ads are disabled, so in that case only the ad request
            // follows.
            HideUiForAd();

            ShowAd("main_menu");
        }

        public void ShowMoreGames()
        {
            // Does nothing when cross promotions are disabled; InitializeSettings turns them on.
            if (!this.CrossPromotionsEnabled) return;

            Patches.Ads.AdManager.ShowAd("more_games", true);
        }

        public void ShowGameOverAd()
        {
            this.HideUiForAd();

            Patches.Ads.AdManager.ShowAd("game_over");
        }

        [ContextMenu("Test hide UI")]
        private void HideUiForAd()
        {
            // With ads removed no ad comes, so the UI stays.
            if (uiHideTime <= 0 || !AdsEnabled)
            {
                return;
            }

            // A running hide is restarted, so the timer counts from this call.
            if (hideUICoroutine != null)
            {
                StopCoroutine(hideUICoroutine);
            }

            hideUICoroutine = StartCoroutine(UpdateHideUi(uiHideTime));
        }

        private System.Collections.IEnumerator UpdateHideUi(float duration)
        {
            // This stop time is what the safeguard in Update compares against.
            this.uiHideStopTime = Time.time + duration;
            this.SetUiEnabled(false);

            yield return new WaitForSeconds(duration);

            SetUiEnabled(true);
            // Cleared so that Update's safeguard and the next hide see no running coroutine.
            hideUICoroutine = null;
        }

        private void SetUiEnabled(bool enabled)
        {
            GuiManager guiManager = Manager<GuiManager>.Instance;
            // Switches both the GUI component and its GUI flag, then the menu manager component.
            guiManager.enabled = enabled;
            guiManager.IsGuiEnabled = enabled;

            MenuManager menuManager = Manager<MenuManager>.Instance;
            menuManager.enabled = enabled;

            // Records the hidden state for Update's safeguard.
            this.isHidingUI = !enabled;
        }

        public void SetAdsRemoved(bool removed)
        {
            // Saved at once, so the flag outlasts a restart.
            PlayerPrefs.SetInt(ppKeyAdsRemoved, removed ? 1 : 0);
            PlayerPrefs.Save();
        }

        protected override bool GetAreAdsEnabled()
        {
            return this.AdsEnabled;
        }
        
        public Patches.Ads.AdPlacement GetFreeVcAdPlacement()
        {
            return Patches.Ads.AdManager.GetAdPlacement("earn_diamonds");
        }

        public Patches.Ads.AdPlacement GetFreeCoinsAdplacement()
        {
            return Patches.Ads.AdManager.GetAdPlacement("earn_money");
        }

        protected override void OnAdRewardedInternal(Patches.Ads.AdPlacement adPlacement, Patches.Ads.AdReward reward)
        {
            base.OnAdRewardedInternal(adPlacement, reward);

            PlayerProfile playerProfile = PlayerProfile.Instance;

            CurrencyType type;
            int amount;

            // earn_diamonds credits 4 VC and earn_money credits 250 dollars. Any other placement
            // returns before the popup and the event.
            switch (adPlacement.Id)
            {
                case "earn_diamonds":
                    type = CurrencyType.VC;
                    amount = 4;
                    playerProfile.VCAmount += amount;
                    break;

                case "earn_money":
                    type = CurrencyType.Dollars;
                    amount = 250;
                    playerProfile.Dollars += amount;
                    break;

                default:
                    return;
            }

            OcMenuManager.ShowRewardReceived(type, amount);

            if (OnCurrencyRewarded != null)
            {
                OnCurrencyRewarded(type, amount);
            }
        }

        private void InitializeSettings()
        {
            this.AdsEnabledForPlatform = true;
            this.CrossPromotionsEnabled = true;

            if (PlayerPrefs.HasKey(ppKeyUIHideTime))
            {
                var hideTimeString = PlayerPrefs.GetString(ppKeyUIHideTime);
                // If the stored string does not parse, TryParse writes 0, which turns UI hiding
                // off.
                float.TryParse(hideTimeString, out uiHideTime);
            }
        }
    }
}
