/*
 * Lets the player browse the garage's car slots, buy locked ones, and go on to upgrades or the
 * boost shop. carSlotIndex holds the browsing state. The arrow buttons and the Carousel both feed
 * SetCarSlotIndex, which range-checks the index and calls RefreshCarSlot to redraw the car, stats,
 * name, price box and buttons and to sync the carousel page. Whenever the menu is enabled, Reset
 * jumps to the slot the GarageManager has selected. SetHeaderType and SetNextButtonVisible adapt
 * the screen for career or endless play.
 */
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.GameModes;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gui.Components;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorials;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage
{
    public class CarSelectionMenu : Menu
    {
        public enum HeaderType
        {
            None,
            Career,
            Endless
        }

        public Button ButtonBack;
        public Button ButtonUpgrade;
        public Button ButtonNext;

        public SpriteRenderer HeaderCareer;
        public SpriteRenderer HeaderEndless;

        public Sprite PlayerProfileBarSprite;

        public CarDisplay CarDisplay;
        public CarStatsDisplay CarStatsDisplay;

        public Button ButtonPreviousCar;
        public Button ButtonNextCar;
        public TextMesh TextCarName;

        public PriceBox PriceBox;
        public bool UseDualCurrency = true;

        public Carousel Carousel;

        /// <summary>
        /// Zero-based index into GarageManager.CarSlots. Reset maps slot number n to index n - 1.
        /// </summary>
        private int carSlotIndex;
        /// <summary>
        /// Remembered so RefreshCarSlot can keep Next hidden for locked cars even when Next is
        /// enabled.
        /// </summary>
        private bool showNextButton;

        public CarSlot CarSlot
        {
            get { return Manager<GarageManager>.Instance.CarSlots[carSlotIndex]; }
        }

        protected override void Awake()
        {
            base.Awake();

            ButtonBack.OnClicked += OnButtonBackClicked;
            ButtonUpgrade.OnClicked += OnUpgradeClicked;
            ButtonNext.OnClicked += OnButtonNextClicked;
            ButtonPreviousCar.OnClicked += OnButtonPreviousCarClicked;
            ButtonNextCar.OnClicked += OnButtonNextCarClicked;
            // Each price box button buys the current slot in its own currency.
            PriceBox.BoxCoins.Button.OnClicked += delegate { OnBuyClicked(CurrencyType.Dollars); };
            PriceBox.BoxVC.Button.OnClicked += delegate { OnBuyClicked(CurrencyType.VC); };

            var slots = Manager<GarageManager>.Instance.CarSlots;

            // One carousel page per slot, so page numbers and slot indices match.
            Carousel.SetTotalPages(slots.Count);
            Carousel.OnPageSelected += SetCarSlotIndex;
        }

        public override void OnStacked()
        {
            SetNextButtonVisible(false);
            SetHeaderType(HeaderType.None);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            PlayerProfileBar.Instance.SetTitleSprite(PlayerProfileBarSprite);

            Reset();
        }

        public void SetHeaderType(HeaderType headerType)
        {
            HeaderCareer.gameObject.SetActive(headerType == HeaderType.Career);
            HeaderEndless.gameObject.SetActive(headerType == HeaderType.Endless);
        }

        private void OnButtonBackClicked(GuiComponent sender)
        {
            Manager<MenuManager>.Instance.DeactivateMenu();
        }

        private void OnBuyClicked(CurrencyType currencyType)
        {
            var garageManager = Manager<GarageManager>.Instance;
            var carSlot = CarSlot;
            // The purchase result arrives through the callback. Only on success is the slot
            // redrawn, which also selects it now that it is unlocked.
            garageManager.BuyCarSlot(carSlot, currencyType, delegate(bool wasSuccessful)
            {
                if (wasSuccessful)
                {
                    RefreshCarSlot();
                }
            });
        }

        private void OnButtonPreviousCarClicked(GuiComponent sender)
        {
            SetCarSlotIndex(carSlotIndex - 1);
        }

        private void OnButtonNextCarClicked(GuiComponent sender)
        {
            SetCarSlotIndex(carSlotIndex + 1);
        }

        private void SetCarSlotIndex(int index)
        {
            int maxIndex = Manager<GarageManager>.Instance.CarSlots.Count;
            
            // Out-of-range and unchanged indices are ignored, so arrow clicks or carousel events
            // that name the slot already shown do nothing.
            if (index < 0 || index >= maxIndex || index == carSlotIndex)
            {
                return;
            }

            carSlotIndex = index;

            RefreshCarSlot();
        }

        private void OnUpgradeClicked(GuiComponent sender)
        {
            // The upgrade menu is told which slot to work on right after it is activated.
            CarUpgradeMenu menu = Manager<MenuManager>.Instance.ActivateMenu<CarUpgradeMenu>();
            menu.SetCarSlot(CarSlot);
        }

        private void OnSlotSelectClicked(int carSlotNumber)
        {
            var garageManager = Manager<GarageManager>.Instance;
            garageManager.SetSelectedCarSlot(carSlotNumber);
            Manager<MenuManager>.Instance.ActivateMenu<BoostShopMenu>();
        }

        private void RefreshCarSlot()
        {
            var garageManager = Manager<GarageManager>.Instance;

            // Only unlocked cars become the garage's selection, so browsing a locked car keeps the
            // last unlocked one selected.
            if (CarSlot.IsUnlocked)
            {
                garageManager.SetSelectedCarSlot(CarSlot);
            }

            CarDisplay.SpawnCar(CarSlot);
            CarStatsDisplay.SetCarSlot(CarSlot);
            TextCarName.text = CarSlot.Car.name;
            PriceBox.gameObject.SetActive(!CarSlot.IsUnlocked);

            ButtonUpgrade.gameObject.SetActive(CarSlot.IsUnlocked);
            // Next needs both the caller's permission and an unlocked car.
            ButtonNext.gameObject.SetActive(showNextButton && CarSlot.IsUnlocked);
            PriceBox.gameObject.SetActive(!CarSlot.IsUnlocked);

            if (!CarSlot.IsUnlocked)
            {
                // The price is set only when the garage has a shop product for this car.
                ShopProduct product = garageManager.GetCarShopProduct(CarSlot);
                if (product != null)
                {
                    PriceBox.SetProduct(product);
                }
            }
            
            // With 5 slots, index 0 hides the previous arrow and index 4 hides the next one.
            ButtonPreviousCar.gameObject.SetActive(carSlotIndex > 0);
            ButtonNextCar.gameObject.SetActive(carSlotIndex < Manager<GarageManager>.Instance.CarSlots.Count - 1);

            Carousel.SetPage(carSlotIndex);
        }

        private void SetPriceBox(PriceBox priceBox, ShopProduct shopProduct)
        {
            priceBox.gameObject.SetActive(true);
            priceBox.SetProduct(shopProduct);
        }

        private void OnButtonNextClicked(GuiComponent sender)
        {
            Manager<MenuManager>.Instance.ActivateMenu<BoostShopMenu>();
        }

        public void SetNextButtonVisible(bool enabled)
        {
            showNextButton = enabled;
            // Applied at once as well, without the unlocked check that RefreshCarSlot adds later.
            ButtonNext.gameObject.SetActive(enabled);
        }

        public void Reset()
        {
            CarSlot toSelectedSlot = Manager<GarageManager>.Instance.SelectedCarSlot;
            // SlotNumber 3 maps to index 2. If that index is already the current one,
            // SetCarSlotIndex returns early, so RefreshCarSlot is called directly to draw it
            // anyway.
            this.SetCarSlotIndex(toSelectedSlot.SlotNumber - 1);
            RefreshCarSlot();
        }
    }
}
