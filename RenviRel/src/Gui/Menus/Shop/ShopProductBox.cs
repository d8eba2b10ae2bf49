using RenviRel.Ads;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine;

namespace RenviRel.Gui.Menus.Shop
{
    /// <summary>
    /// Displays a virtual product in the shop and fires events on user interaction.
    /// </summary>
    public class ShopProductBox : MonoBehaviour
    {
        /// <summary>
        /// Raised, if the user chooses to buy this item.
        /// </summary>
        public event BuyEventHandler OnBuyClicked;

        /// <summary>
        /// A SpriteRenderer showing the background of the box.
        /// </summary>
        public SpriteRenderer SpriteRendererBackground;

        /// <summary>
        /// A SpriteRenderer showing the title of the virtual product.
        /// </summary>
        public SpriteRenderer SpriteRendererTitle;

        /// <summary>
        /// A SpriteRenderer that displays whether the product removes ads.
        /// </summary>
        public SpriteRenderer SpriteRendererRemoveAds;

        /// <summary>
        /// A button to buy this product.
        /// </summary>
        public Button ButtonBuy;

        /// <summary>
        /// A TextMesh displaying the price of this product.
        /// </summary>
        public TextMesh TextPrice;

        /// <summary>
        /// A Transform that serves as the root for the associated virtual products prefab.
        /// </summary>
        public Transform ContentRoot;

        /// <summary>
        /// The virtual product displayed.
        /// </summary>
        [SerializeField]
        private VirtualProduct virtualProduct;

        /// <summary>
        /// The copy shown in ContentRoot, replaced by the next product set.
        /// </summary>
        private VirtualProduct shownProduct;

        /// <summary>
        /// The product displayed.
        /// </summary>
        public VirtualProduct VirtualProduct
        {
            // The serialized field holds the source prefab, not the instantiated copy shown in
            // ContentRoot.
            get { return virtualProduct; }
            set { SetVirtualProduct(value); }
        }

        /// <summary>
        /// Gets the bounds of this product box.
        /// </summary>
        public Bounds Bounds
        {
            get { return SpriteRendererBackground.bounds; }
        }

        void Awake()
        {
            // Buy clicks are forwarded with this box as the argument, so a single handler can
            // serve every box.
            ButtonBuy.OnClicked += (_) =>
            {
                if (OnBuyClicked != null) OnBuyClicked(this);
            };
        }

        void Start()
        {
            // Runs in Start, after ShopMenu's Awake has subscribed, and spawns the serialized
            // product.
            SetVirtualProduct(virtualProduct);
        }

        /// <summary>
        /// Sets the virtual product and updates the box.
        /// </summary>
        /// <param name="virtualProduct">The virtual product to set.</param>
        public void SetVirtualProduct(VirtualProduct virtualProduct)
        {
            // Remove the product shown before, then create new one and set parent
            if (shownProduct != null)
                Destroy(shownProduct.gameObject);
            VirtualProduct spawnedProduct = Instantiate(virtualProduct) as VirtualProduct;
            shownProduct = spawnedProduct;
            Transform spawnedProductTransform = spawnedProduct.transform;
            spawnedProductTransform.parent = ContentRoot;

            // Position - Most prefabs should have a scale of one
            spawnedProductTransform.localPosition = virtualProduct.transform.localPosition;
            spawnedProductTransform.localScale = Vector3.one;
            spawnedProductTransform.localRotation = Quaternion.identity;

            // Visuals
            if (SpriteRendererTitle != null)
                SpriteRendererTitle.sprite = spawnedProduct.SpriteTitle;
            // This value is replaced straight away by Refresh, which also takes into account ads
            // already removed.
            if (SpriteRendererRemoveAds != null)
                SpriteRendererRemoveAds.enabled = spawnedProduct.RemovesAds;

            // Set price
            TextPrice.text = spawnedProduct.Price;
            // The source prefab is stored, not the spawned copy, so Refresh reads RemovesAds from
            // the prefab.
            this.virtualProduct = virtualProduct;

            // Refresh
            Refresh();
        }
        
        /// <summary>
        /// Refresh product box.
        /// </summary>
        public void Refresh()
        {
            // Show "no ads" label only if it removes ads and we aren't already
            if (SpriteRendererRemoveAds != null)
                SpriteRendererRemoveAds.enabled = virtualProduct.RemovesAds && !AdManager.Instance.AdsRemoved;
        }

        /// <summary>
        /// Event handler for BuyClicked event.
        /// </summary>
        public delegate void BuyEventHandler(ShopProductBox ShopProductBox);
    }
}
