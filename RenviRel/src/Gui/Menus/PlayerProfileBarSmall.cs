using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management.Statistics;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    /// <summary>
    /// Displays XP, Dollars and Gears
    /// </summary>
    public class PlayerProfileBarSmall : MonoBehaviour
    {
        /// <summary>
        /// All values will be formatted according to this string.
        /// </summary>
        private const string NumberFormat = "{0:N0}";

        /// <summary>
        /// A text mesh for the amount of XP.
        /// </summary>
        public TextMesh TextXP;

        /// <summary>
        /// A text mesh for the amount of Coins.
        /// </summary>
        public TextMesh TextCoins;

        /// <summary>
        /// A text mesh for the amount of Gears.
        /// </summary>
        public TextMesh TextVC;

        /// <summary>
        /// The buy currency (shop) button.
        /// </summary>
        public Button ButtonShop;

        /// <summary>
        /// Cached in Awake, so PlayerProfile.Instance must exist before this component wakes.
        /// </summary>
        PlayerProfile PlayerProfile;
        /// <summary>
        /// Set only in OnApplicationQuit; it is never reset.
        /// </summary>
        bool isShuttingDown;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Awake()
        {
            // Subscribed once in Awake and never removed; the button shares this object's
            // lifetime.
            ButtonShop.OnClicked += OnButtonBuyCurrencyClicked;
            PlayerProfile = PlayerProfile.Instance;
        }

        /// <summary>
        /// Bound on every enable and unbound on every disable, so the subscriptions stay paired
        /// while the bar is hidden and shown.
        /// </summary>
        void OnEnable()
        {
            BindEvents();

            // Events only report changes, so the current values are pulled here to cover changes
            // made while the bar was disabled.
            TextXP.text = string.Format(NumberFormat, PlayerProfile.Level);
            TextCoins.text = string.Format(NumberFormat, PlayerProfile.Dollars);
            TextVC.text = string.Format(NumberFormat, PlayerProfile.VCAmount);
        }

        void OnDisable()
        {
            // On quit, Unity calls OnApplicationQuit before OnDisable, so the flag is already set
            // here.
            UnbindEvents();
        }

        /// <summary>
        /// Updates the Dollars value.
        /// </summary>
        void OnDollarsChanged(int newDollars)
        {
            TextCoins.text = string.Format(NumberFormat, newDollars);
        }

        /// <summary>
        /// Updates the VC value.
        /// </summary>
        void OnGearsChanged(int newGears)
        {
            TextVC.text = string.Format(NumberFormat, newGears);
        }

        /// <summary>
        /// Updates the XP value after leveling up.
        /// </summary>
        void OnLeveledUp(int oldLevel, int newLevel)
        {
            TextXP.text = string.Format(NumberFormat, newLevel);
        }

        /// <summary>
        /// Binds class to events.
        /// </summary>
        void BindEvents()
        {
            PlayerProfile.OnDollarsChanged += OnDollarsChanged;
            PlayerProfile.OnVCChanged += OnGearsChanged;
            PlayerProfile.OnLeveledUp += OnLeveledUp;
        }

        /// <summary>
        /// Unbinds class from events.
        /// </summary>
        void UnbindEvents()
        {
            // Don't unbind if the game is shutting down
            // This causes errors in the logs otherwise
            if (isShuttingDown)
                return;

            PlayerProfile.OnDollarsChanged -= OnDollarsChanged;
            PlayerProfile.OnVCChanged -= OnGearsChanged;
            PlayerProfile.OnLeveledUp -= OnLeveledUp;
        }

        /// <summary>
        /// Raised when the application quits.
        /// </summary>
        void OnApplicationQuit()
        {
            // Stops UnbindEvents from touching the profile while objects are being torn down.
            isShuttingDown = true;
        }

        /// <summary>
        /// Called when the ShopButton is clicked.
        /// </summary>
        /// <param name="sender">The <see cref="Button"/> that was clicked.</param>
        private void OnButtonBuyCurrencyClicked(GuiComponent sender)
        {
            var menuManager = Manager<MenuManager>.Instance;
            menuManager.ActivateMenu<ShopMenu>();
        }
    }
}
