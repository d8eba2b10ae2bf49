using RenviRel.Ads;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine;
using Patches.Billing;

namespace RenviRel.Gui.Menus.Shop
{
    using MessageBox = RenviRel.Gui.MessageBox.MessageBox;
    /// <summary>
    /// Shop that is opened when the shop button is clicked.
    /// </summary>
    public class ShopMenu : Menu
    {
        /// <summary>
        /// Back button.
        /// </summary>
        public Button ButtonBack;

        /// <summary>
        /// Root transform of all boxes.
        /// </summary>
        public Transform BoxesRoot;

        /// <summary>
        /// Filled once by CacheBoxes and not refreshed, so boxes added later receive no buy
        /// handler.
        /// </summary>
        private ShopProductBox[] productBoxes;

        /// <summary>
        /// Called by Unity to initialize this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Events
            ButtonBack.OnClicked += OnButtonBackClicked;

            // Buttons and Boxes
            CacheBoxes();
            // Handlers are added only once in Awake, so buy clicks are not doubled on re-enable.
            for (int i = 0; i < productBoxes.Length; i++)
            {
                ShopProductBox box = productBoxes[i];
                box.OnBuyClicked += OnButtonBuyClicked;
            }
        }
        
        /// <summary>
        /// Caches the ShopProductBoxes.
        /// </summary>
        private void CacheBoxes()
        {
            if (productBoxes != null)
                return;
            
            // Inactive children are not found by the default GetComponentsInChildren, so their
            // boxes are left out.
            productBoxes = BoxesRoot.GetComponentsInChildren<ShopProductBox>();
        }

        /// <summary>
        /// Called when this instance is activated.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateBoxes();
            
            // Events
            ShopManager shopManager = ShopManager.Instance;
            // Added on every enable and removed in OnDisable, keeping exactly one subscription
            // while the menu is visible.
            shopManager.OnInAppPurchaseCompleted += OnInAppPurchaseCompleted;
        }
        
        /// <summary>
        /// Called by Unity when this instance is deactivated.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            if (ZalvaTor.Core.AwesomeCore.IsShuttingDown)
                return;
            
            ShopManager shopManager = ShopManager.Instance;
            shopManager.OnInAppPurchaseCompleted -= OnInAppPurchaseCompleted;
        }

        /// <summary>
        /// Called when an in-app purchase completes.
        /// </summary>
        private void OnInAppPurchaseCompleted(VirtualProduct virtualProduct)
        {
            // Guards against an event that arrives while the menu is inactive in the hierarchy.
            if (!gameObject.activeInHierarchy)
                return;
            
            UpdateBoxes();
        }
        
        /// <summary>
        /// Called when this instance is being pushed on the MenuStack.
        /// </summary>
        public override void OnStacked()
        {
            ShopManager shopManager = ShopManager.Instance;
            var products = shopManager.VirtualProductDatabase.Products;
            
            // Only the first product's price is checked; an empty price is taken to mean the store
            // catalogue failed to load.
            if (products.Count > 0)
            {
                VirtualProduct product = products[0];
                string price = BillingManager.GetProductPrice(product.ID);
                if (string.IsNullOrEmpty(price))
                {
                    var messageBox = MessageBox.Show("Error", "Could not load store products.\nPlease try again later.", MessageBox.MessageBoxOptions.Ok);
                    // Closing the error box also closes the shop.
                    messageBox.OnClosed += Close;
                }
            }
        }

        /// <summary>
        /// Called when the cancel button was clicked.
        /// </summary>
        /// <param name="sender"><see cref="Button"/> that triggered the event.</param>
        void OnButtonBackClicked(GuiComponent sender)
        {
            Close();
        }

        /// <summary>
        /// Called when the buy button was clicked.
        /// </summary>
        /// <param name="shopProductBox">Associated ShopProductBox</param>
        void OnButtonBuyClicked(ShopProductBox shopProductBox)
        {
            shopProductBox.VirtualProduct.Buy();
        }

        /// <summary>
        /// Enables or disables user control of the GUI and the back button.
        /// </summary>
        public void SetUserControlEnabled(bool enabled)
        {
            GuiManager guiManager = GuiManager.Instance;
            // Disabling the GuiManager blocks all GUI input, not just this menu's.
            guiManager.enabled = enabled;

            SupportsBackButton = enabled;
            UseBackToClose = enabled;
        }

        public void UpdateBoxes()
        {
            // UpdateBoxes can be called from OnEnable, so the cache is filled here in case it is
            // still empty.
            if (productBoxes == null)
                CacheBoxes();

            for(int i = 0; i < productBoxes.Length; ++i)
            {
                ShopProductBox shopBox = productBoxes[i];
                shopBox.Refresh();
            }
        }
    }
}
