/*
 * One shop tile for a single CarBoost, showing its icon, a description sprite and a buy button.
 * The owner sets the boost, then calls RefreshDisplay. That call hides the buy button and
 * brightens the icon when the garage storage already holds the boost. Buy-button clicks are
 * re-raised as OnClicked, passing this display.
 */
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.Boosts;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus.BoostShop
{
    public class BoostDisplay : GuiComponent
    {
        public SpriteRenderer SpriteRendererIcon;
        
        public SpriteRenderer SpriteRendererDescription;
        
        public Button ButtonBuy;
        
        private Color availableColor;
        
        private Color unavailableColor;

        public event ClickedEventHandler OnClicked;

        public CarBoost Boost
        {
            get;
            private set;
        }

        private void Awake()
        {
            // Both colors are taken from the icon's starting color, so toggling ownership always
            // returns to it.
            availableColor = SpriteRendererIcon.color;
            unavailableColor = SpriteRendererIcon.color.Brighten(0.4f);
            
            ButtonBuy.OnClicked += delegate(GuiComponent component)
                                   {
                                       // With no subscribers, a click does nothing.
                                       if (OnClicked != null)
                                       {
                                           OnClicked.Invoke(this);
                                       }
                                   };
        }

        /// <summary>
        /// Only stores the boost; nothing is drawn until RefreshDisplay runs.
        /// </summary>
        public void SetCarBoost(CarBoost boost)
        {
            Boost = boost;
        }
        
        public void RefreshDisplay()
        {
            // With no boost set, the tile keeps whatever its prefab shows.
            if (Boost == null)
            {
                return;
            }
            
            // Set carBoost icon.
            SpriteRendererIcon.sprite = Boost.Icon;
            
            // Set carBoost description.
            SpriteRendererDescription.sprite = Boost.Description;
            
            // Toggle price / activated mode.
            CarBoostStorage carBoostStorage = Manager<GarageManager>.Instance.BoostStorage;
            bool containsCarBoost = carBoostStorage.ContainsBoost(Boost);
            ButtonBuy.gameObject.SetActive(!containsCarBoost);

            // Owned boosts use the brightened color and others the original, matching the hidden
            // or shown buy button.
            SpriteRendererIcon.color = carBoostStorage.ContainsBoost(Boost)
                                               ? unavailableColor
                                               : availableColor;
        }

        public delegate void ClickedEventHandler(BoostDisplay boostDisplay);
    }
}
