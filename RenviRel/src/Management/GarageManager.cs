using ZalvaTor.Core;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Management
{
    /// <summary>
    /// Keeps car, upgrade and boost lookups by ID plus the player's numbered car slots, all
    /// persisted in PlayerPrefs under keys that start with "GARAGE_".
    /// </summary>
    public class GarageManager : ZalvaTor.Core.Manager<GarageManager>
    {
        /*
         * Static
         */
        private const string ppKeySegGarage = "GARAGE";

        /// <summary>
        /// Each key is joined to the "GARAGE" segment with underscores, e.g. slot 2 is stored under
        /// "GARAGE_CARSLOT_ID_2"; renaming any segment orphans existing saves.
        /// </summary>
        private const string ppKeySegCarBoostStorage = "CARBOOSTSTORAGE";
        private const string ppKeySegCarSlotsUnlocked = "CARSLOT_TOTALUNLOCKED";
        private const string ppKeySegCarSlotID = "CARSLOT_ID";
        private const string ppKeySegCarSlotIDSelected = "CARSLOT_ID_SELECTED";

        /*
         * Behaviour
         */
        // Databases
        public CarDatabase CarDatabase;
        public CarUpgradeDatabase CarUpgradeDatabase;
        public CarBoostDatabase CarBoostDatabase;

        /// <summary>
        /// Built once in AwakeManager, so lookups before that point hit null dictionaries.
        /// </summary>
        private Dictionary<string, AdvancedCar> carPrefabsByID;
        private Dictionary<string, CarUpgrade> carUpgradesByID;
        private Dictionary<string, CarBoost> carBoostsByID;

        // Default content
        public AdvancedCar DefaultUnlockedCar;

        public bool ForceUseTestCar;
        public AdvancedCar TestCarPrefab;

        // User data
        public int CarSlotPriceVC = 250;
        public int CarSlotPriceCoins = 10000;

        public int MaxBoostSlots = 3;

        public bool UseDualCurrency = true;

        /*
         * Interface
         */
        public List<CarSlot> CarSlots { get; protected set; }

        public int MaxCarSlots { get; private set; }

        public int DefaultUnlockedCarSlots { get; private set; }

        public CarSlot SelectedCarSlot
        {
            get
            {
                // Slot numbers are 1-based while the list is 0-based. A stored selection of 0
                // (never set) would give index -1 and throw.
                return CarSlots[GetSelectedCarSlotID() - 1];
            }
        }

        public CarBoostStorage BoostStorage { get; private set; }

        public int VehicleLayer { get; private set; }

        /*
         * Unity methods
         */
        protected override void AwakeManager()
        {
            
            // Optimization
            VehicleLayer = LayerMask.NameToLayer("Vehicles");

            // Initialize fields
            ShopManager sm = Manager<ShopManager>.Instance;
            // One slot is allowed per shop product, and every one of them is unlocked by default,
            // so both values follow the product count.
            MaxCarSlots = sm.ProductDatabase.Products.Count;
            DefaultUnlockedCarSlots = MaxCarSlots;

            // Load
            LoadCars();
            // Armor, brakes, engine, skins and wheels share one dictionary, so an ID repeated
            // anywhere across them throws on Add.
            LoadCarUpgrades();
            LoadCarBoosts();
            LoadCarSlots();
        }

        public override bool IsPersistentManager()
        {
            return true;
        }

        private void LoadCars()
        {
            carPrefabsByID = new Dictionary<string, AdvancedCar>();
            foreach (AdvancedCar advancedCar in CarDatabase.Cars)
            {
                // Duplicate car IDs throw here and stop the rest of the loading.
                carPrefabsByID.Add(advancedCar.ID, advancedCar);
            }
        }

        private void LoadCarUpgrades()
        {
            carUpgradesByID = new Dictionary<string, CarUpgrade>();
            foreach (CarUpgrade carUpgrade in CarUpgradeDatabase.Armor)
            {
                carUpgradesByID.Add(carUpgrade.ID, carUpgrade);
            }

            foreach (CarUpgrade carUpgrade in CarUpgradeDatabase.Brakes)
            {
                carUpgradesByID.Add(carUpgrade.ID, carUpgrade);
            }

            foreach (CarUpgrade carUpgrade in CarUpgradeDatabase.Engine)
            {
                carUpgradesByID.Add(carUpgrade.ID, carUpgrade);
            }

            foreach (CarUpgrade carUpgrade in CarUpgradeDatabase.Skins)
            {
                carUpgradesByID.Add(carUpgrade.ID, carUpgrade);
            }

            foreach (CarUpgrade carUpgrade in CarUpgradeDatabase.Wheels)
            {
                carUpgradesByID.Add(carUpgrade.ID, carUpgrade);
            }
        }

        private void LoadCarBoosts()
        {
            carBoostsByID = new Dictionary<string, CarBoost>();
            foreach (CarBoost carBoost in CarBoostDatabase.Boosts)
            {
                // Boosts use the indexer, so a later duplicate ID silently replaces an earlier one
                // instead of throwing.
                carBoostsByID[carBoost.ID] = carBoost;
            }

            // The storage reads its own PlayerPrefs key, so boosts survive independently of car
            // slots.
            BoostStorage = new CarBoostStorage(GetCarBoostStorageKey());
            BoostStorage.LoadFromPlayerPrefs();
        }

        /// <summary>
        /// Tops up the saved slot count to the default, then rebuilds CarSlots from PlayerPrefs in
        /// slot order 1..N.
        /// </summary>
        private void LoadCarSlots()
        {
            CarSlots = new List<CarSlot>();

            // Load total unlocked car slots and create new car slots if required
            int carSlotsUnlocked = GetCarSlotsUnlocked();
            
            // If for any reason the player has fewer unlocked car slots than the game has car(s), assign new ones.
            if (carSlotsUnlocked < DefaultUnlockedCarSlots)
            {
                // This is needed because we want the player to be able to have multiple slots of the same 
                // type at once. The regular way of assigning new content to the player does not allow this.
                int newUnlockedCarsCount = DefaultUnlockedCarSlots - carSlotsUnlocked;
                Debug.Log("Found new car(s). Assigning " + newUnlockedCarsCount + " more CarSlot(s).");
                // CreateCarSlot bumps the saved counter each call, so existing slots keep their
                // numbers and new ones append. E.g. 3 saved, 5 default creates slots 4 and 5.
                for (int i = 0; i < newUnlockedCarsCount; i++)
                {
                    CreateCarSlot();
                }

                // Setting the selected car slot to the first car slot is required in other to keep things tidy
                SetSelectedCarSlot(1);

                // Fetch the new total car slots after new slots were created
                carSlotsUnlocked = GetCarSlotsUnlocked();
            }


            // Load the player's car slots
            CarSlots.Clear();
            // Any slots CreateCarSlot appended above are discarded by the Clear and reloaded here
            // from their saved keys.
            for (int i = 1; i <= carSlotsUnlocked; i++)
            {
                CarSlot carSlot = null;
                string carSlotKey = GetCarSlotKey(i);
                bool carSlotIsDefined = PlayerPrefs.HasKey(carSlotKey);

                // In case this player doesn't have something in a slot yet, create it.
                if (!carSlotIsDefined)
                {
                    // CreateCarSlot uses the saved counter, not i, so it creates a new slot past
                    // the end rather than refilling slot i; at the cap it returns null and a null
                    // is added.
                    carSlot = CreateCarSlot();
                    Debug.LogWarning("Creating missing car slot. This should never happen.");
                }
                else
                {
                    // Player has car slot defined. Get it from PlayerPrefs.
                    carSlot = new CarSlot(i, carSlotKey);
                    carSlot.LoadFromPlayerPrefs();
                }

                CarSlots.Add(carSlot);
            }
            Debug.Log("Loaded " + CarSlots.Count + " car slot(s).");
        }

        /// <summary>
        /// Adds a car to the specified carSlot by buying it with the specified currency type.
        /// </summary>
        /// <param name="carSlot">CarSlot that is going to be bought.</param>
        /// <param name="currencyType">CurrencyType of the purchase</param>
        public void BuyCarSlot(
            CarSlot carSlot,
            CurrencyType currencyType)
        {
            BuyCarSlot(carSlot, currencyType, null);
        }

        /// <summary>
        /// Adds a car to the specified carSlot by buying it with the specified currency type.
        /// wasSuccessful is invoked with a boolean value indicating whether the purchase was
        /// succesful or not. true if successful, false otherwise.
        /// </summary>
        /// <param name="carSlot">CarSlot that is going to be bought</param>
        /// <param name="currencyType">CurrencyType of the purchase</param>
        /// <param name="wasSuccessful">Callback action with bool value</param>
        public void BuyCarSlot(
            CarSlot carSlot, 
            CurrencyType currencyType,
            Action<bool> wasSuccessful)
        {
            // Check that the prod has been located
            ShopProduct carShopProd = GetCarShopProduct(carSlot);
            if (carShopProd == null)
            {
                Debug.LogWarning("Can't purchase CarSlot \"" + carSlot + "\" because the ShopProduct for its car with ID \"" + (carSlot != null && carSlot.Car != null ? carSlot.Car.ID : null) + "\" could not be found.");
                return;
            }
            // The price is read before the confirmation and captured by the callback, so the
            // amount shown is the amount charged.
            int price = carShopProd.GetPrice(currencyType);

            // Check if we've got enough moolah for it
            PlayerProfile pp = PlayerProfile.Instance;
            bool canAfford = pp.CanAfford(price, currencyType);
            if (!canAfford)
            {
                // Unable to buy? Let it be known.
                if (wasSuccessful != null)
                {
                    // The callback reports failure only for an unaffordable price; a missing
                    // product or a declined prompt never invokes it.
                    wasSuccessful(false);
                }
                OcMenuManager.ShowInsufficientCurrency(currencyType);
                return;
            }

            // Confirm the purchase with the player before charging him
            BuyConfirmationMessageBoxContent buyPrompt = OcMenuManager.ShowPurchaseConfirmation(currencyType, price);
            // Nothing is charged until Yes; closing the prompt leaves currency and the slot
            // untouched.
            buyPrompt.OnYesClicked += () =>
            {
                // We're good to go. Charge the money and assign a new car.
                pp.DeductCurrency(price, currencyType);
                // Currency is saved before the slot is unlocked, so an interruption between the
                // two loses the money rather than granting a free car.
                pp.Save();
                carSlot.IsUnlocked = true;
                carSlot.SaveToPlayerPrefs();
                if (wasSuccessful != null)
                {
                    wasSuccessful(true);
                }
            };
        }

        /// <summary>
        /// Returns the ShopProduct with the specified carSlot's car ID.
        /// </summary>
        /// <param name="carSlot">CarSlot with car that refers to the ShopProduct to be returned</param>
        /// <returns></returns>
        public ShopProduct GetCarShopProduct(CarSlot carSlot)
        {
            if (carSlot == null || carSlot.Car == null)
            {
                return null;
            }
            return GetCarShopProduct(carSlot.Car.ID);
        }

        /// <summary>
        /// Returns the ShopProduct with the specified ID.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ShopProduct GetCarShopProduct(string ID)
        {
            ShopManager sm = ShopManager.Instance;
            return sm.GetProductByID(ID);
        }

        /// <summary>
        /// Gets the AdvancedCar prefab from the car database by its car ID.
        /// </summary>
        /// <param name="carID"></param>
        /// <returns></returns>
        public AdvancedCar GetCarPrefabByID(string carID)
        {
            // Missing IDs log and return null instead of throwing; callers must check.
            if (!carPrefabsByID.ContainsKey(carID))
            {
                Debug.LogWarning("Unable to find car with ID \"" + carID + "\".");
                return null;
            }
            return carPrefabsByID[carID];
        }

        public CarUpgrade GetCarUpgradeByID(string upgradeID)
        {
            if (!carUpgradesByID.ContainsKey(upgradeID))
            {
                return null;
            }
            return carUpgradesByID[upgradeID];
        }

        public CarBoost GetCarBoostByID(string boostID)
        {
            if (!carBoostsByID.ContainsKey(boostID))
            {
                return null;
            }
            return carBoostsByID[boostID];
        }

        private string GetCarBoostStorageKey()
        {
            return ppKeySegGarage + "_" + ppKeySegCarBoostStorage;
        }

        public CarSlot GetCarSlot(int slotNumber)
        {
            // Note that (slotNumber - 1) = carSlots.IndexOf(carSlot)
            int carSlotIndex = slotNumber - 1;
            // Accepts 1..Count; anything else, including 0, gives null.
            if (carSlotIndex < 0 || carSlotIndex > CarSlots.Count - 1)
            {
                return null;
            }
            return CarSlots[carSlotIndex];
        }
        private string GetCarSlotKey(int slotNumber)
        {
            return ppKeySegGarage + "_" + ppKeySegCarSlotID + "_" + slotNumber;
        }

        private int GetCarSlotsUnlocked()
        {
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegCarSlotsUnlocked);
        }

        private void SetCarSlotsUnlocked(int slots)
        {
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegCarSlotsUnlocked, slots);
        }

        private int GetSelectedCarSlotID()
        {
            return PlayerPrefs.GetInt(ppKeySegGarage + "_" + ppKeySegCarSlotIDSelected);
        }

        public void SetSelectedCarSlot(CarSlot carSlot)
        {
            SetSelectedCarSlot(carSlot.SlotNumber);
        }

        public void SetSelectedCarSlot(int slotNumber)
        {
            PlayerPrefs.SetInt(ppKeySegGarage + "_" + ppKeySegCarSlotIDSelected, slotNumber);
        }

        /// <summary>
        /// Appends slot (saved count + 1), assigning the database car at the same position; only
        /// slot 1's car starts unlocked.
        /// </summary>
        public CarSlot CreateCarSlot()
        {
            // Determine database key
            int totalUnlockedCars = GetCarSlotsUnlocked();
            int newSlotNumber = totalUnlockedCars + 1;

            // Check if a new car could be created
            if (newSlotNumber > MaxCarSlots)
            {
                Debug.LogWarning("Tried to create a CarSlot but the cap (" + MaxCarSlots + ") has already been reached.");
                return null;
            }
            Debug.Log("Increasing unlocked car slots from " + totalUnlockedCars + " to " + newSlotNumber + ".");

            // Update total unlocked cars in player prefs
            SetCarSlotsUnlocked(newSlotNumber);

            // Now create it!
            string dbKey = GetCarSlotKey(newSlotNumber);
            CarSlot newCar = new CarSlot(newSlotNumber, dbKey);
            int carDatabaseIndex = newCar.SlotNumber - 1;
            // Slots beyond the car list are kept with no car and stay locked.
            if (carDatabaseIndex <= CarDatabase.Cars.Count - 1)
            {
                newCar.Car = CarDatabase.Cars[carDatabaseIndex];

                // Unlock only the first car
                newCar.IsUnlocked = carDatabaseIndex == 0;
            }
            newCar.SaveToPlayerPrefs();

            // Finish it up
            CarSlots.Add(newCar);
            return newCar;
        }

        public AdvancedCar SpawnCar(AdvancedCar car, Transform spawnPoint)
        {
            // Instantiate the requested car on the Unity scene
            AdvancedCar carInstance = Instantiate(car, spawnPoint.position, spawnPoint.rotation) as AdvancedCar;
            return carInstance;
            
        }

        public AdvancedCar SpawnCar(AdvancedCar car, Transform spawnPoint, UpgradeLevels upgradeLevels)
        {
            // Call default implementation of the same method
            AdvancedCar carInstance = SpawnCar(car, spawnPoint);

            // Reparent
            Transform parent = AwesomeCore.GetTransform(CoreTransforms.Units);
            // Only the upgraded overload reparents under the core Units transform; the plain
            // overload leaves the instance at scene root.
            carInstance.transform.parent = parent;

            // Apply upgrades
            CarConfigurator carConfigurator = carInstance.Configurator;
            // Upgrades are added to the prefab's own levels rather than replacing them.
            carConfigurator.UpgradeLevels += upgradeLevels;
            carConfigurator.ApplyUpgrades();

            return carInstance;
        }

        /// <summary>
        /// Spawns the selected slot's car (or the test car when forced or missing) with combined
        /// upgrades, stored boosts and chosen skins; returns null if no prefab exists.
        /// </summary>
        public AdvancedCar SpawnPlayerCar(Transform spawnPoint)
        {
            // Select prefab to spawn based on current car slot
            AdvancedCar carPrefab = null;
            if (ForceUseTestCar)
            {
                // Force the use of the test car
                carPrefab = TestCarPrefab;
            }
            else
            {
                // Use the car set in the current car slot
                carPrefab = SelectedCarSlot.Car;

                // Fall back to the test car, just in case current car slot had no cars
                if (carPrefab == null)
                {
                    carPrefab = TestCarPrefab;
                }
            }

            // Need a prefab to work with
            if (carPrefab == null)
            {
                Debug.LogWarning("Unable to spawn player car. No suitable prefab found.");
                return null;
            }


            // Combine upgrade levels
            UpgradeLevels selectedUpgradeLevels = SelectedCarSlot.CalculateCombinedUpgradeLevels();

            // Spawn and parent the car in a placeholder transform as an owner for the gameobject
            AdvancedCar spawnedCar = SpawnCar(carPrefab, spawnPoint, selectedUpgradeLevels);

            // Apply boosts
            for (int i = 0; i < BoostStorage.MaxSlots; i++)
            {
                CarBoost boost = BoostStorage.GetBoost(i);
                // Skip empty slots
                if (boost == null)
                {
                    continue;
                }

                // Apply the boost
                boost.ApplyToCar(spawnedCar as DerbyCar);
                Debug.Log("Applied boost to player: " + boost.Name);
            }

            // Apply skins, if any
            CarUpgrade bodySkin = SelectedCarSlot.SelectedBodySkin;
            if (bodySkin != null)
            {
                spawnedCar.VehicleVisuals.SetBodySkin(bodySkin.Skin);
            }
            else
            {
                Debug.LogWarning("Unable to find body skin for the player car.");
            }

            CarUpgrade wheelSkin = SelectedCarSlot.SelectedWheelsSkin;
            if (wheelSkin != null)
            {
                spawnedCar.VehicleVisuals.SetWheelSkin(wheelSkin.Skin);
            }
            else
            {
                Debug.LogWarning("Unable to find wheels skin for the player car.");
            }

            return spawnedCar;
        }
    }
}
