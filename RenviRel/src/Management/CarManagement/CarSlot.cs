using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Management.CarManagement.Upgrading;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    /// <summary>
    /// One numbered garage slot, kept in PlayerPrefs under its key as one string of IDs:
    /// "carID;unlocked;upgradeID,upgradeID;bodySkinID;wheelsSkinID", unlocked being 1 or 0 and an
    /// empty ID meaning none.
    /// </summary>
    public class CarSlot
    {
        private readonly string playerPrefsKey;
        private readonly List<CarUpgrade> installedUpgrades = new List<CarUpgrade>();

        public int SlotNumber { get; private set; }

        public AdvancedCar Car { get; set; }

        public bool IsUnlocked { get; set; }

        public CarUpgrade SelectedBodySkin { get; set; }

        public CarUpgrade SelectedWheelsSkin { get; set; }

        public CarSlot(int slotNumber, string playerPrefsKey)
        {
            SlotNumber = slotNumber;
            this.playerPrefsKey = playerPrefsKey;
        }

        /// <summary>
        /// The IDs are looked up in the GarageManager; an ID it does not know gives nothing.
        /// </summary>
        public void LoadFromPlayerPrefs()
        {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            string[] fields = PlayerPrefs.GetString(playerPrefsKey).Split(';');

            Car = fields[0].Length > 0 ? garageManager.GetCarPrefabByID(fields[0]) : null;
            IsUnlocked = fields[1] == "1";

            installedUpgrades.Clear();
            foreach (string upgradeID in fields[2].Split(','))
            {
                CarUpgrade upgrade = garageManager.GetCarUpgradeByID(upgradeID);
                if (upgrade != null)
                    installedUpgrades.Add(upgrade);
            }

            SelectedBodySkin = garageManager.GetCarUpgradeByID(fields[3]);
            SelectedWheelsSkin = garageManager.GetCarUpgradeByID(fields[4]);
        }

        public void SaveToPlayerPrefs()
        {
            var upgradeIDs = new List<string>();
            foreach (CarUpgrade upgrade in installedUpgrades)
                upgradeIDs.Add(upgrade.ID);

            PlayerPrefs.SetString(playerPrefsKey, string.Join(";", new[]
            {
                Car != null ? Car.ID : "",
                IsUnlocked ? "1" : "0",
                string.Join(",", upgradeIDs.ToArray()),
                SelectedBodySkin != null ? SelectedBodySkin.ID : "",
                SelectedWheelsSkin != null ? SelectedWheelsSkin.ID : ""
            }));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Bought upgrades and skins are installed; a skin is then owned and can be selected.
        /// </summary>
        public bool HasUpgrade(CarUpgrade upgrade)
        {
            return installedUpgrades.Contains(upgrade);
        }

        public void InstallUpgrade(CarUpgrade upgrade)
        {
            installedUpgrades.Add(upgrade);
        }

        /// <summary>
        /// The levels of all installed upgrades added up.
        /// </summary>
        public UpgradeLevels CalculateCombinedUpgradeLevels()
        {
            UpgradeLevels levels = new UpgradeLevels();
            foreach (CarUpgrade upgrade in installedUpgrades)
                levels += upgrade.Levels;
            return levels;
        }

        public override string ToString()
        {
            return SlotNumber.ToString();
        }
    }
}
