using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.Boosts;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.Statistics;
using Patches.Ads;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.BoostShop
{
    using MessageBox = RenviRel.Gui.MessageBox.MessageBox;
    /// <summary>
    /// Lets the player buy boosts with VC, refund them by tapping a filled slot, or win one through
    /// a rewarded ad before starting a run.
    /// </summary>
    public class BoostShopMenu : Menu
    {
        /// <summary>
        /// Flat purchase cost checked and charged on buy, and given back on refund.
        /// </summary>
        public const int BoostPrice = 10;

        /// <summary>
        /// PlayerPrefs key, followed by the boost's ID, set while a boost held was won by an ad
        /// and so is given back for nothing.
        /// </summary>
        private const string ppKeyBoostWon = "BOOSTSHOP_WON_";

        public float SlotSpacing = 0.1f;

        /// <summary>
        /// Transform of the parent for all boost displays.
        /// </summary>
        public Transform BoostsRoot;
        
        /// <summary>
        /// Transform of the parent for all boost slot displays.
        /// </summary>
        public Transform BoostSlotsRoot;

        /// <summary>
        /// Prefab used to instantiate boost slot displays.
        /// </summary>
        public BoostSlotDisplay BoostSlotDisplayPrefab;
        
        /// <summary>
        /// Prefab used to instantiate boost displays.
        /// </summary>
        public BoostDisplay BoostDisplayPrefab;
        
        public Button ButtonBack;

        public Button ButtonStart;
        
        public Sprite[] BoostDisplaySlotTitles;

        public Sprite PlayerBarSprite;

        public Button ButtonFreeBoost;
        
        public BoostRewardedMessageBoxContent RewardedMessageBoxContent;

        public BoostDisplay[] BoostDisplays
        {
            get;
            private set;
        }
        
        public BoostSlotDisplay[] BoostSlotDisplays
        {
            get;
            private set;
        }

        protected override void Awake()
        {
            base.Awake();
            
            // Displays are built once in Awake, so boosts added to the database later are not
            // shown until the menu is recreated.
            CreateBoostDisplays();
            CreateBoostSlotDisplays();
            
            ButtonBack.OnClicked += delegate(GuiComponent component) { Manager<MenuManager>.Instance.DeactivateMenu(); };
            ButtonStart.OnClicked += delegate { StartMission(); };
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Subscribed only while enabled, so ads rewarded while the menu is hidden grant no
            // boost here.
            AdManager.OnAdRewarded += OnAdRewarded;

            PlayerProfileBar playerProfileBar = PlayerProfileBar.Instance;
            
            if (playerProfileBar != null)
            {
                playerProfileBar.SetTitleSprite(PlayerBarSprite);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            AdManager.OnAdRewarded -= OnAdRewarded;
        }

        /// <summary>
        /// Initializes the boost displays that show all available boosts to purchase
        /// and distributes them in the world.
        /// </summary>
        private void CreateBoostDisplays()
        {
            CarBoostDatabase carBoostDatabase = Manager<GarageManager>.Instance.CarBoostDatabase;
            List<CarBoost> boosts = carBoostDatabase.Boosts;
            BoostDisplays = new BoostDisplay[boosts.Count];

            // Create the boost displays and distribute them in the world.
            for (int i = 0; i < boosts.Count; i++)
            {
                CarBoost boost = boosts[i];
                BoostDisplay boostDisplay = (BoostDisplay) Instantiate(BoostDisplayPrefab);
                boostDisplay.transform.parent = BoostsRoot;
                // Each display is reset to the root's origin; CenterHorizontally then shifts it
                // along x.
                boostDisplay.transform.localPosition = Vector3.zero;
                boostDisplay.transform.localRotation = Quaternion.identity;
                boostDisplay.transform.localScale = Vector3.one;
                boostDisplay.SetCarBoost(boost);
                boostDisplay.OnClicked += OnButtonBuyClicked;
                
                BoostDisplays[i] = boostDisplay;
            }
            
            CenterHorizontally(BoostDisplays, SlotSpacing);
        }
        
        /// <summary>
        /// Initializes the boost slot displays that show the slots where boosts can be put in.
        /// </summary>
        private void CreateBoostSlotDisplays()
        {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            int maxBoostSlots = garageManager.MaxBoostSlots;
            BoostSlotDisplays = new BoostSlotDisplay[maxBoostSlots];

            for (int i = 0; i < maxBoostSlots; i++)
            {
                BoostSlotDisplay slotDisplay = (BoostSlotDisplay) Instantiate(BoostSlotDisplayPrefab);
                slotDisplay.transform.parent = BoostSlotsRoot;
                slotDisplay.transform.localPosition = Vector3.zero;
                slotDisplay.transform.localRotation = Quaternion.identity;
                slotDisplay.transform.localScale = Vector3.one;
                // BoostDisplaySlotTitles must hold at least MaxBoostSlots sprites or this throws.
                slotDisplay.SpriteRendererTitle.sprite = BoostDisplaySlotTitles[i];
                // Each delegate captures its own slotDisplay variable, which is declared inside
                // the loop.
                slotDisplay.Button.OnClicked += delegate { OnButtonDeleteClicked(slotDisplay); };
                
                BoostSlotDisplays[i] = slotDisplay;
            }
            
            CenterHorizontally(BoostSlotDisplays, SlotSpacing);
        }
        
        /// <summary>
        /// Centers an array of <see cref="GuiComponent"/>s around the position
        /// of the parent with an optional spacing between the objects.
        /// </summary>
        private void CenterHorizontally(GuiComponent[] comps, float spacing)
        {
            // Every component is assumed to be as wide as the first; an empty array throws here.
            Vector3 size = comps[0].Bounds.size;
            float singleExtent = size.x;
            int count = comps.Length;
            // Example: 3 items 1 unit wide with 0.1 spacing give extent 2.2, placed at x offsets
            // -1.1, 0 and 1.1.
            float extent = (count - 1) * (singleExtent + spacing);
            float halfExtent = extent / 2f;
            
            for (int i = 0; i < comps.Length; i++)
            {
                GuiComponent component = comps[i];
                float localX = -halfExtent + i * (singleExtent + spacing);
                Vector3 position = component.transform.position;
                // Adds to the world x, so it relies on each item having been placed at the root's
                // origin first.
                position.x += localX;
                component.transform.position = position;
            }
        }

        private void OnButtonBuyClicked(BoostDisplay display)
        {
            CarBoostStorage carBoostStorage = Manager<GarageManager>.Instance.BoostStorage;

            // Checks run in order: free slot, no duplicate, then enough VC. VC is only deducted
            // after all three pass.
            if (carBoostStorage.IsFull)
            {
                Debug.Log("Can't add another boost: storage is full.");
                MessageBox.Show("No empty boost slots left.");
                return;
            }
            
            CarBoost boost = display.Boost;

            // Check if the boost storage contains a boost of the same type.
            if (carBoostStorage.ContainsBoost(boost))
            {
                MessageBox.Show("Boost is already active.");
                return;
            }

            PlayerProfile playerProfile = PlayerProfile.Instance;

            // Show an Insufficient Currency message if the player doesn't have
            // enough VC to buy the boost.
            if (playerProfile.VCAmount < BoostPrice)
            {
                OcMenuManager.ShowInsufficientCurrency(CurrencyType.VC);
                return;
            }
                
            playerProfile.VCAmount -= BoostPrice;
            // The profile is saved before the boost is added, so the VC is spent even if adding
            // fails.
            playerProfile.Save();

            // Add the boost and refresh the menu.
            PlayerPrefs.DeleteKey(ppKeyBoostWon + boost.ID);
            AddBoost(boost);
        }
        
        private void OnButtonDeleteClicked(BoostSlotDisplay display)
        {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            CarBoostStorage carBoostStorage = garageManager.BoostStorage;
            
            // Delete the boost and save the storage.
            if (!carBoostStorage.DeleteBoost(display.CarBoost))
            {
                return;
            }

            carBoostStorage.SaveToPlayerPrefs();
            
            // Refund VC.
            PlayerProfile playerProfile = PlayerProfile.Instance;
            // The refund is the BoostPrice that was charged, nothing for a boost won by an ad.
            playerProfile.VCAmount += PlayerPrefs.GetInt(ppKeyBoostWon + display.CarBoost.ID) == 1 ? 0 : BoostPrice;
            playerProfile.Save();
            
            Refresh();
        }

        [ContextMenu("Test unlock free boost")]
        private void UnlockFreeBoost()
        {
            CarBoostStorage carBoostStorage = Manager<GarageManager>.Instance.BoostStorage;

            if (carBoostStorage.IsFull)
            {
                return;
            }
            
            // Gather all boosts that are not currently active.
            CarBoost[] activeBoosts = carBoostStorage.Boosts;
            CarBoostDatabase carBoostDatabase = Manager<GarageManager>.Instance.CarBoostDatabase;
            List<CarBoost> databaseBoosts = carBoostDatabase.Boosts;
            List<CarBoost> unlockableBoosts = new List<CarBoost>(databaseBoosts);

            for (int i = 0; i < activeBoosts.Length; i++)
            {
                // Removes by equality, one entry per active boost, so empty slots do not shrink
                // the list.
                unlockableBoosts.Remove(activeBoosts[i]);
            }

            if (unlockableBoosts.Count == 0)
            {
                return;
            }
            
            // Select the boost that we will unlock.
            CarBoost boostToUnlock = unlockableBoosts[Random.Range(0, unlockableBoosts.Count)];
            PlayerPrefs.SetInt(ppKeyBoostWon + boostToUnlock.ID, 1);
            AddBoost(boostToUnlock);
            
            // Show a message dialog.
            BoostRewardedMessageBoxContent msgBox = MessageBox.Show<BoostRewardedMessageBoxContent>(RewardedMessageBoxContent);
            msgBox.MessageBox.ShowTitle = false;
            msgBox.SetRewardedBoost(boostToUnlock);
        }

        private void AddBoost(CarBoost boost)
        {
            CarBoostStorage carBoostStorage = Manager<GarageManager>.Instance.BoostStorage;
            
            // Add the boost and save the storage.
            carBoostStorage.AddBoost(boost);
            carBoostStorage.SaveToPlayerPrefs();

            // The refresh runs before the search because FindSlotWithBoost reads the CarBoost the
            // slots received from it.
            Refresh();

            // Play an appealing pulse animation on the boost slot hosting the boost
            BoostSlotDisplay slotDisplay = FindSlotWithBoost(boost);

            if (slotDisplay != null)
            {
                slotDisplay.Pulsate();
            }
        }
        
        private void RefreshBoostSlotDisplays()
        {
            CarBoostStorage carBoostStorage = Manager<GarageManager>.Instance.BoostStorage;

            // Assumes BoostSlotDisplays has at least MaxSlots entries.
            for (int i = 0; i < carBoostStorage.MaxSlots; i++)
            {
                BoostSlotDisplay slotDisplay = BoostSlotDisplays[i];
                CarBoost boost = carBoostStorage.GetBoost(i);

                // Set boost display to its content.
                if (boost != null)
                {
                    slotDisplay.SetCarBoost(boost);
                }
                // Or clear the display.
                else
                {
                    slotDisplay.SetCarBoost(null);
                }
            }
        }
        
        private BoostSlotDisplay FindSlotWithBoost(CarBoost boost)
        {
            for (int i = 0; i < BoostSlotDisplays.Length; i++)
            {
                BoostSlotDisplay slotDisplay = BoostSlotDisplays[i];
                
                if (slotDisplay.CarBoost == boost)
                {
                    return slotDisplay;
                }
            }

            return null;
        }

        private void RefreshBoostDisplays()
        {
            for (int i = 0; i < BoostDisplays.Length; i++)
            {
                BoostDisplay boostDisplay = BoostDisplays[i];
                boostDisplay.RefreshDisplay();
            }
        }
        
        public void Refresh()
        {
            // Update the slot displays based on the state of the CarBoostStorage.
            RefreshBoostSlotDisplays();
            
            // Update the boost displays.
            RefreshBoostDisplays();
        }
        
        /// <summary>
        /// Runs each time the menu is pushed on the stack, so the display matches the current
        /// storage.
        /// </summary>
        public override void OnStacked()
        {
            Refresh();
        }

        private void StartMission()
        {
            OcMissionManager.StartMission(false);
        }

        private void OnAdRewarded(AdPlacement adPlacement, AdReward adReward)
        {
            // Only the "earn_boost" ad placement grants a boost.
            if (adPlacement.Id != "earn_boost")
            {
                return;
            }

            UnlockFreeBoost();
        }
    }
}
