/*
 * Runs the main menu scene. On start it plays the music, makes the configured derby mission the
 * current mission and switches to that mission's game mode, so the menu has a preview behind it.
 * Then it opens the main menu.
 */
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui.Menus;
using RenviRel.Gui.Menus;
using RenviRel.Shop;
using RenviRel.Management.Statistics;
using RenviRel.Gui.MessageBox;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gameplay.GameMode;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Components;
using RenviRel.Gameplay.Missions;

namespace RenviRel.Management
{
    public class MainMenuManager : ZalvaTor.Core.Manager<MainMenuManager>
    {
        /*
         * Editor
         */
        // Components
        [Header("Components")]
        public DerbyMission Mission;
        public AudioSource MusicSource;


        /*
         * Unity Methods 
         */
        protected override void StartManager()
        {
            // Base
            base.StartManager();

            // Play some music
            MusicSource.Play();

            // Start a mission for previewing purposes
            MissionManager.Mission = Mission;
            GameModeManager gmm = Manager<GameModeManager>.Instance;
            // The Mission must be assigned in the editor, because a null Mission throws here when
            // its GameMode is read.
            gmm.SetGameMode(Mission.GameMode, true);

            // Activate the main menu
            Manager<MenuManager>.Instance.ActivateMenu<OcMainMenu>();
        }

        /// <summary>
        /// Reports this manager as not persistent, whereas GarageManager reports true.
        /// </summary>
        public override bool IsPersistentManager()
        {
            return false;
        }
    }
}
