using System;
using Patches.RemoteSettings;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine;

namespace RenviRel.Gui.Menus.StartupMessage
{
    /// <summary>
    /// Manages the startup message menu and its associated tasks.
    /// </summary>
    public class StartupMessageManager : Manager<StartupMessageManager>
    {
        /// <summary>
        /// All managed remote setting names.
        /// </summary>
        private const string settingNameUrl = "cx_msg_moreurl";
        /// <summary>
        /// The message text key also acts as the flag: Start shows the message only when a value is
        /// stored under this key in PlayerPrefs.
        /// </summary>
        private const string settingNameText = "cx_msg_text";
        private const string settingNameMoreLabel = "cx_msg_morelabel";
        private const string settingNameOKLabel = "cx_msg_oklabel";
        private const string settingNameStyle = "cx_msg_style";

        /// <summary>
        /// The next scene to load after the startup message menu.
        /// </summary>
        public string NextSceneName = "MainMenu";

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Start()
        {
            // Check for startup message
            if (PlayerPrefs.HasKey(settingNameText))
            {
                // The message shows when the key exists in PlayerPrefs, even if its stored text is
                // empty.
                Debug.Log("Found startup message. Showing...");
                ShowStartupMessage();
            }
            else
            {
                Debug.Log("No startup message found. Proceeding to the next scene...");

                // Proceed to next scene
                LoadNextScene();
            }
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
            // Closing the message in any other way leaves no active menu, and the next frame moves
            // on to the next scene.
            MenuManager menuManager = MenuManager.Instance;
            
            // Handle scene switch when user closes the message
            if (menuManager.ActiveMenu == null)
                LoadNextScene();
        }

        /// <summary>
        /// Gets the value of the specified setting.
        /// </summary>
        /// <param name="settingName">Name of setting.</param>
        /// <param name="defaultText">Default value to fallback to.</param>
        /// <returns>The setting value or a default value.</returns>
        public string GetSetting(string settingName, string defaultText)
        {
            return RemoteSettingsManager.Settings.GetString(settingName, defaultText);
        }

        /// <summary>
        /// Shows the startup message menu.
        /// </summary>
        [ContextMenu("Show startup message")]
        void ShowStartupMessage()
        {
            // Activate menu
            MenuManager menuManager = MenuManager.Instance;
            StartupMessageMenu startupMessageMenu = menuManager.ActivateMenu<StartupMessageMenu>();

            // Subscribe to events
            startupMessageMenu.ButtonMoreInfo.OnClicked += OnButtonMoreInfoClicked;
            startupMessageMenu.ButtonOK.OnClicked += OnButtonOKClicked;

            // Display text and button
            startupMessageMenu.TextMessage.Text = GetSetting(settingNameText, string.Empty);
            startupMessageMenu.TextButtonMoreInfo.text = GetSetting(settingNameMoreLabel, "More info");
            startupMessageMenu.TextButtonOK.text = GetSetting(settingNameOKLabel, "OK");

            // Hide more info button if no url is defined
            string url = GetSetting(settingNameUrl, string.Empty);
            // An empty url hides the button, so the fallback in OnButtonMoreInfoClicked is used
            // only if the setting changes after this check.
            bool showMoreInfoButton = url.Length > 0;
            startupMessageMenu.ButtonMoreInfo.gameObject.SetActive(showMoreInfoButton);

            // Apply style
            string styleSetting = GetSetting(settingNameStyle, "terms");
            MessageStyle style = MessageStyle.Terms;
            try
            {
                // Case-insensitive, so "Update" and "update" both match; an unknown name falls
                // back to Terms.
                style = (MessageStyle) Enum.Parse(typeof (MessageStyle), styleSetting, true);
            }
            catch
            {
                Debug.LogWarning(string.Format("Unknown startup message style \"{0}\".", styleSetting));
            }

            startupMessageMenu.SetStyle(style);
        }

        /// <summary>
        /// Switches to the next scene.
        /// </summary>
        void LoadNextScene()
        {
            // Remove menu which is only active in that scene
            MenuManager menuManager = MenuManager.Instance;
            // Deactivated before the scene load, so the startup menu does not carry into the next
            // scene.
            Menu activeMenu = menuManager.ActiveMenu;
            if (activeMenu != null)
                menuManager.DeactivateMenu();

            // Disable this instance
            enabled = false;
            
            Application.LoadLevel(NextSceneName);
        }

        /// <summary>
        /// Called when the MoreInfo button is clicked.
        /// </summary>
        private void OnButtonMoreInfoClicked(GuiComponent sender)
        {
            string url = GetSetting(settingNameUrl, "http://www.studio.example");

            if (!string.IsNullOrEmpty(url))
                Application.OpenURL(url);
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        private void OnButtonOKClicked(GuiComponent sender)
        {
            // Call scene switch
            LoadNextScene();
        }

        /// <summary>
        /// Not persistent, so this manager is removed with the startup scene.
        /// </summary>
        public override bool IsPersistentManager()
        {
            return false;
        }
    }
}
