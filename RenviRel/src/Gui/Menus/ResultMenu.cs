/*
 * A generic result screen that, once stacked, checks the current game mode's PlayerWon flag and,
 * on a win, compares the run's value against records kept in PlayerPrefs. Subclasses supply how a
 * value of type T is read, stored, compared and formatted, and the base class fixes the order of
 * those calls. ProcessScore reads the current value once, updates and shows the best record, then
 * shows the previous run before overwriting it. Both key names are read from the active
 * OcGameMode.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Ads;
using RenviRel.Gameplay.GameModes;
using RenviRel.Management;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    /// <summary>
    /// Records are compared only through IsBetterThan, not CompareTo, so each subclass decides
    /// whether a higher or a lower value counts as better.
    /// </summary>
    public abstract class ResultMenu<T> : Menu where T : System.IComparable<T>
    {
        public TextMesh textCurrent;
        public TextMesh textLast;
        public TextMesh textBest;
        public TextMesh textTitle;
        public Transform scoresRoot;

        public Button buttonRestart;
        public Button buttonMoreGames;
        public Button buttonMainMenu;
        public Button buttonNextMission;

        /// <summary>
        /// GetValue is also called for keys that may not exist yet, so implementations need a
        /// fallback value for a missing key.
        /// </summary>
        protected abstract T GetCurrent();
        protected abstract T GetValue(string key);
        protected abstract void SetValue(string key, T value);
        protected abstract bool IsBetterThan(T input, T compareTo);

        protected abstract string FormatString(T value);

        /// <summary>
        /// Read from GameModeManager on every access, so keyBest, keyLast and OnStacked all see the
        /// mode that is active at call time.
        /// </summary>
        protected OcGameMode GameMode
        {
            get
            {
                GameModeManager gameModeManager = GameModeManager.Instance;
                return gameModeManager.GameMode as OcGameMode;
            }
        }

        protected string keyBest
        {
            get { return GameMode.PlayerPrefsKeyBest; }
        }

        protected string keyLast
        {
            get { return GameMode.PlayerPrefsKeyLast; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Register events
            buttonRestart.OnClicked += OnReplayClicked;
            buttonMoreGames.OnClicked += OnMoreGamesClicked;
            buttonMainMenu.OnClicked += OnMainMenuClicked;
            buttonNextMission.OnClicked += OnNextMissionClicked;

            // Disable back button input
            SupportsBackButton = false;
            UseBackToClose = false;

            // Deactivate cross promotions if disabled
            buttonMoreGames.gameObject.SetActive(AdManager.Instance.CrossPromotionsEnabled);
        }

        /// <summary>
        /// Awake turns off the menu system's back-button handling, so Escape is polled here each
        /// frame and loads the main menu instead of closing this menu.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Return to the main menu when the back key is pressed
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                AwesomeCore awesomeCore = AwesomeCore.Instance;
                awesomeCore.LoadMainMenu();
            }
        }

        /// <summary>
        /// Draws the result screen.
        /// </summary>
        public override void OnStacked()
        {
            // Only a win touches the stored records; a loss leaves both keys unchanged.
            if (GameMode.PlayerWon)
                OnPlayerWon();
            else
                OnPlayerLost();
        }

        /// <summary>
        /// Called when the player won the mission.
        /// </summary>
        protected virtual void OnPlayerWon()
        {
            ProcessScore();
        }

        /// <summary>
        /// Called when the player lost the mission.
        /// </summary>
        protected virtual void OnPlayerLost()
        {
            // Move restart button to the empty next mission spot when cross promotions are disabled
            if (!AdManager.Instance.CrossPromotionsEnabled)
                buttonRestart.transform.position = buttonNextMission.transform.position;
        }

        protected void ProcessScore()
        {
            T current = GetCurrent();

            UpdateBest(current);
            UpdateLast(current);

            textCurrent.text = FormatString(current);
        }

        private void UpdateBest(T current)
        {
            // HasKey is checked so that the first recorded run always becomes the best instead of
            // being compared with GetValue's fallback. Example with higher as better: no key and
            // current 120 stores 120; later, best 120 and current 90 keeps 120 on screen.
            bool hasKey = PlayerPrefs.HasKey(keyBest);
            T best = GetValue(keyBest);

            // Update, if better
            if (!hasKey || IsBetterThan(current, best))
            {
                // Save new best
                SetValue(keyBest, current);
                best = current;
            }

            // Display, whether it is actually the old one
            textBest.text = FormatString(best);
        }

        /// <summary>
        /// The old value is read before the new one is written: after runs of 50 and then 70, the
        /// second screen shows 50 as last and stores 70.
        /// </summary>
        private void UpdateLast(T current)
        {
            // Get last user run
            T last = GetValue(keyLast);

            // Display
            textLast.text = FormatString(last);

            // Set current user run
            SetValue(keyLast, current);
        }

        /// <summary>
        /// The Unity editor shows this in the component's context menu; after it runs, the next win
        /// becomes the best unconditionally.
        /// </summary>
        [ContextMenu("Clear records")]
        private void ClearRecords()
        {
            PlayerPrefs.DeleteKey(keyBest);
            PlayerPrefs.DeleteKey(keyLast);
        }

        private void OnReplayClicked(GuiComponent sender)
        {
            OcMissionManager.RestartMission(false);
        }

        private void OnMoreGamesClicked(GuiComponent sender)
        {
            AdManager.Instance.ShowMoreGames();
        }

        private void OnMainMenuClicked(GuiComponent sender)
        {
            AwesomeCore.Instance.LoadLevel("MainMenu");
        }

        private void OnNextMissionClicked(GuiComponent sender)
        {
            // Next mission opens the mission select menu instead of starting a mission itself.
            MenuManager menuManager = MenuManager.Instance;
            menuManager.ActivateMenu<MissionSelectMenu>();
        }
    }
}
