using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Menus;
using RenviRel.Management.Statistics;
using UnityEngine;

namespace RenviRel.Management
{
    /// <summary>
    /// Charges the mission entry fee in dollars and loads the mission's level.
    /// </summary>
    public class OcMissionManager : MissionManager
    {
        // Editor
        protected override void AwakeManager()
        {
            // Clears any mission left over from gameplay so the main menu sets its own preview
            // mission.
            if (Application.loadedLevelName == "MainMenu")
            {
                MissionManager.Mission = null;
            }
            base.AwakeManager();
        }

        /// <summary>
        /// Loads the level this mission is bound to.
        /// </summary>
        public static void StartMission(bool ignoreFee = false)
        {
            // We need a mission to continue
            if (MissionManager.Mission == null)
            {
                Debug.LogWarning("Selected mission is null. Was the boost shop menu activated from a menu other than MissionSelectMenu?);");
                return;
            }
            // A mission that isn't a DerbyMission makes this null and the fee check throws.
            DerbyMission mission = MissionManager.Mission as DerbyMission;

            // Need to pay entry fee first
            PlayerProfile pp = PlayerProfile.Instance;
            // The fee is checked and paid only when not ignored, e.g. a free restart; an exact
            // balance is enough.
            if (!ignoreFee && pp.Dollars < mission.EntryFee)
            {
                // Helpless. Can't afford the entry fee.
                OcMenuManager.ShowInsufficientCurrencyForFee();
                return;
            }

            // Different action depending on who's asking
            if (!ignoreFee)
            {
                // Pay the mothafuckin fee
                pp.Dollars -= mission.EntryFee;
                // The deduction is saved before loading so quitting during the load can't skip the
                // fee.
                pp.Save();
            }

            // Start the mission already
            AwesomeCore.Instance.LoadLevel(mission.LevelName);
        }

        public static void RestartMission(bool ignoreFee = false)
        {
            StartMission(ignoreFee);
        }
    }
}
