using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorials;
using RenviRel.Shop;
using RenviRel.Gui.Menus.Shop;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus
{
    /// <summary>
    /// GUI Bar to display the dollars, gears and XP of a player profile.
    /// </summary>
    public class PlayerProfileBar : MonoBehaviour
    {
        /// <summary>
        /// All values will be formatted according to this string.
        /// </summary>
        private const string NumberFormat = "{0:N0}";

        /// <summary>
        /// Single shared bar; set only by CreateInstance and cleared in OnDestroy when it still
        /// points at this object.
        /// </summary>
        private static PlayerProfileBar instance;

        [Header("Components")]
        public Image TitleImage;
        public Text XpText;
        public Text DollarsText;
        public Text DiamondsText;
        public Button BuyCurrencyButton;
        public GameObject BuyCurrencyButtonGlow;
        public BoostBar BoostBar;

        private RectTransform rectTransform;
        
        private PlayerProfile playerProfile;
        private bool isInteractable;

        /// <summary>
        /// Returns the global instance of this class, if one exists.
        /// </summary>
        public static PlayerProfileBar Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns the RectTransform of the PlayerProfileBar.
        /// </summary>
        public RectTransform RectTransform
        {
            get { return rectTransform; }
        }

        /// <summary>
        /// If the user can interact with this GUI.
        /// </summary>
        public bool IsInteractable
        {
            get { return isInteractable; }
            set { SetInteractable(value); }
        }

        /// <summary>
        /// Creates a PlayerProfileBar on the global GUI canvas if no other instance exists.
        /// </summary>
        public static PlayerProfileBar CreateInstance()
        {
            // Check if an instance already exists
            if (instance != null)
                return instance;
            
            // Request the prefab
            PlayerProfileManager manager = PlayerProfileManager.Instance;
            // PlayerProfileManager.Instance is dereferenced without a check, so the manager must
            // exist before the first call.
            PlayerProfileBar prefab = manager.PlayerProfileBarPrefab;

            // Check if the prefab has been set
            if (prefab == null)
                return null;

            // Instantiate prefab and set parent
            instance = (PlayerProfileBar)Instantiate(prefab);
            // Initialize runs before the bar is parented, so UpdateUi fills the texts while it is
            // still unattached.
            instance.Initialize();

            UiRoot uiRoot = GuiManager.Instance.UiRoot;
            RectTransform uiRootTransform = uiRoot.Root;
            RectTransform profileBarTransform = instance.RectTransform;

            // Parent first, then stretch, so the full-stretch anchors are taken relative to the UI
            // root.
            profileBarTransform.SetParent(uiRootTransform);
            profileBarTransform.FullStretch();

            // Ensure the PlayerProfileBar is drawn above any other GUIs
            instance.UpdateOrder();
            
            return instance;
        }
        
        /// <summary>
        /// Caches the transform and profile, subscribes to events, wires the shop button, then
        /// fills the texts; BindEvents needs playerProfile to be set first.
        /// </summary>
        private void Initialize()
        {
            rectTransform = GetComponent<RectTransform>();

            playerProfile = PlayerProfile.Instance;
            BindEvents();

            // Bind UI buttons
            if (BuyCurrencyButton != null)
                BuyCurrencyButton.onClick.AddListener(OnButtonBuyCurrencyClicked);

            // Hide shop button if billing is disabled
            ShopManager shopManager = ShopManager.Instance;
            // BuyCurrencyButton is null-checked above but used here without a check, so a prefab
            // without the button fails whenever billing is disabled.
            if (!shopManager.IsBillingEnabled())
                BuyCurrencyButton.gameObject.SetActive(false);
            
            UpdateUi();
        }

        private void UpdateOrder()
        {
            // The last sibling is drawn on top within the same canvas parent.
            rectTransform.SetAsLastSibling();
        }
        
        private void BindEvents()
        {
            playerProfile.OnDollarsChanged += OnDollarsChanged;
            playerProfile.OnVCChanged += OnGearsChanged;
            playerProfile.OnLeveledUp += OnLeveledUp;
            
            MenuManager menuManager = MenuManager.Instance;
            // Each menu activation pushes the bar back to the top, so newly opened menus do not
            // cover it.
            menuManager.OnMenuActivated += OnMenuActivated;

            TutorialManager.OnTutorialStarted += OnTutorialStarted;
            TutorialManager.OnTutorialStopped += OnTutorialStopped;
        }

        /// <summary>
        /// Mirrors BindEvents; every handler added there must be removed here, or the static
        /// tutorial events keep this destroyed bar alive.
        /// </summary>
        private void UnbindEvents()
        {
            // During shutdown the managers may already be gone, so unsubscribing is skipped
            // altogether.
            if (ZalvaTor.Core.AwesomeCore.IsShuttingDown)
                return;
            
            playerProfile.OnDollarsChanged -= OnDollarsChanged;
            playerProfile.OnVCChanged -= OnGearsChanged;
            playerProfile.OnLeveledUp -= OnLeveledUp;

            // The menu manager may be destroyed before this bar, so it is checked before
            // unsubscribing.
            var menuManager = ZalvaTor.Core.Manager<MenuManager>.Instance;
            if (menuManager != null)
                ZalvaTor.Core.Manager<MenuManager>.Instance.OnMenuActivated -= OnMenuActivated;

            TutorialManager.OnTutorialStarted -= OnTutorialStarted;
            TutorialManager.OnTutorialStopped -= OnTutorialStopped;
        }

        /// <summary>
        /// Sets the image of the current level's title (e.g. "Student", "Mechanic").
        /// </summary>
        public void SetTitleSprite(Sprite sprite)
        {
            TitleImage.sprite = sprite;
        }
        
        private void UpdateUi()
        {
            // N0 adds group separators and no decimals, e.g. 12345 shows as "12,345" in an English
            // culture.
            XpText.text = string.Format(NumberFormat, playerProfile.Level);
            DollarsText.text = string.Format(NumberFormat, playerProfile.Dollars);
            DiamondsText.text = string.Format(NumberFormat, playerProfile.VCAmount);
            // Restores the lock state when the bar is created in the middle of a tutorial.
            SetInteractable(!TutorialManager.IsTutorialInProgress);
        }

        private void SetInteractable(bool newIsInteractable)
        {
            // BuyCurrencyButton and its glow must both be assigned; neither is null-checked here.
            isInteractable = newIsInteractable;

            BuyCurrencyButton.interactable = isInteractable;
            BuyCurrencyButtonGlow.SetActive(isInteractable);
        }
        
        private void OnDestroy()
        {
            UnbindEvents();
            
            if (instance == this)
                instance = null;
        }

        private void OnDollarsChanged(int newDollars)
        {
            DollarsText.text = string.Format(NumberFormat, newDollars);
        }

        private void OnGearsChanged(int newGears)
        {
            DiamondsText.text = string.Format(NumberFormat, newGears);
        }

        private void OnLeveledUp(int oldLevel, int newLevel)
        {
            XpText.text = string.Format(NumberFormat, newLevel);
        }

        private void OnButtonBuyCurrencyClicked()
        {
            MenuManager menuManager = MenuManager.Instance;
            menuManager.ActivateMenu<ShopMenu>();
        }

        /// <summary>
        /// The menu argument is not used; any activation triggers the reorder.
        /// </summary>
        private void OnMenuActivated(Menu menu)
        {
            UpdateOrder();
        }

        private void OnTutorialStarted(Tutorial tutorial)
        {
            SetInteractable(false);
        }

        private void OnTutorialStopped(Tutorial tutorial)
        {
            // Unlocks on every tutorial stop, without checking whether another tutorial is still
            // running.
            SetInteractable(true);
        }
    }
}
