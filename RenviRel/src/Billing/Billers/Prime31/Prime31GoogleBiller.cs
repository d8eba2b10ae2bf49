/*
 * Implements the billing interface on the Prime31 Google in-app billing plugin. Initialize
 * subscribes to the plugin's events and starts it with the public key. When billing is supported,
 * inventory for every BillingManager product is queried once and the biller reports itself ready.
 * The inventory reply fills lookup tables of purchases and SKU details by product id, which back
 * titles, prices and receipts, and any consumable that already holds a purchase token is consumed.
 * A purchase remembers the requested product so a failure can be reported against it, and a
 * successful consumable purchase is consumed right after its completion is reported.
 */
using System.Collections.Generic;
using Patches.Billing;
using UnityEngine;
using Debug = Patches.Tools.Debug;


namespace RenviRel.Billing.Billers.Prime31
{
    public class Prime31GoogleBiller : Biller
    {
        public string GooglePublicKey;

        /// <summary>
        /// Product of the most recent purchase request. The failure event carries no product id, so
        /// failures are reported against this product.
        /// </summary>
        private Product lastProduct;
        /// <summary>
        /// Stops the inventory query from being sent more than once by this biller.
        /// </summary>
        private bool hasQueriedInventory;

        private readonly List<GooglePurchase> googlePurchases = new List<GooglePurchase>();

        /// <summary>
        /// Keyed by product id; filled from each inventory reply and read by HasReceipt and
        /// GetReceipt.
        /// </summary>
        private readonly Dictionary<string, GooglePurchase> googlePurchasesById =
            new Dictionary<string, GooglePurchase>();

        private readonly List<GoogleSkuInfo> googleProducts = new List<GoogleSkuInfo>();
        /// <summary>
        /// Keyed by product id. Until the inventory reply arrives, titles and prices come back as
        /// empty strings.
        /// </summary>
        private readonly Dictionary<string, GoogleSkuInfo> googleProductsById = new Dictionary<string, GoogleSkuInfo>();

        /// <summary>
        /// Handlers are attached before init so that the billing-supported reply reaches
        /// Sdk_OnBillingSupported.
        /// </summary>
        public override void Initialize()
        {
            // Register event handlers
            GoogleIABManager.billingSupportedEvent += Sdk_OnBillingSupported;
            GoogleIABManager.billingNotSupportedEvent += Sdk_OnBillingNotSupported;
            GoogleIABManager.purchaseSucceededEvent += Sdk_PurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += Sdk_PurchaseFailed;
            GoogleIABManager.queryInventorySucceededEvent += Sdk_QueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent += Sdk_QueryInventoryFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += Sdk_ConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent += Sdk_ConsumePurchaseFailed;

            // Initialize the store
            GoogleIAB.init(this.GooglePublicKey);
        }

        public override bool IsSdkAvailable()
        {
            return true;
        }

        public override void InitiatePurchase(Product product)
        {
            // Stored before the request so that Sdk_PurchaseFailed can name the product.
            lastProduct = product;
            GoogleIAB.purchaseProduct(product.Id);
        }

        public override string GetProductTitle(Product product)
        {
            GoogleSkuInfo googleProduct = GetGoogleProduct(product);
            return googleProduct != null ? googleProduct.title : string.Empty;
        }

        public override string GetProductPrice(Product product)
        {
            GoogleSkuInfo googleProduct = GetGoogleProduct(product);
            return googleProduct != null ? googleProduct.price : string.Empty;
        }

        public override bool HasReceipt(Product product)
        {
            GooglePurchase googlePurchase = GetGooglePurchase(product);
            // A purchase record without a token does not count as a receipt.
            return googlePurchase != null && !string.IsNullOrEmpty(googlePurchase.purchaseToken);
        }

        public override string GetReceipt(Product product)
        {
            GooglePurchase googlePurchase = GetGooglePurchase(product);
            return googlePurchase != null ? googlePurchase.purchaseToken : string.Empty;
        }

        public override void RestorePurchases()
        {
            // Only logs; nothing is restored on this platform.
            Debug.Log("Could not restore purchases because this platform does not support purchase restoring.");
        }

        public override void ConsumePurchase(Product product)
        {
            // Before the biller has initialized, the call returns without doing anything.
            if (!HasInitialized)
            {
                return;
            }

            if (product.Type != ProductType.Consumable)
            {
                Debug.LogWarningFormat("Could not consume product \"{0}\" because it is not consumable.", product.Id);
                return;
            }

            Debug.LogFormat("Consuming purchase \"{0}\".", product.Id);
            GoogleIAB.consumeProduct(product.Id);
        }

        private GooglePurchase GetGooglePurchase(Product product)
        {
            GooglePurchase result;
            // Null while the product has no purchase record.
            return googlePurchasesById.TryGetValue(product.Id, out result) ? result : null;
        }

        private GoogleSkuInfo GetGoogleProduct(Product product)
        {
            GoogleSkuInfo result;
            return googleProductsById.TryGetValue(product.Id, out result) ? result : null;
        }

        private void QueryInventory()
        {
            if (hasQueriedInventory)
            {
                return;
            }

            // Set before the request, so a failed query is not sent again by this code.
            hasQueriedInventory = true;

            List<Product> products = BillingManager.Products;
            string[] ids = new string[products.Count];

            for (int i = 0; i < products.Count; i++)
            {
                ids[i] = products[i].Id;
            }

            // Asks the plugin for every product id that BillingManager lists, in list order.
            GoogleIAB.queryInventory(ids);
        }

        /// <summary>
        /// Runs after each inventory reply. Non-consumables and products without a purchase token
        /// are skipped.
        /// </summary>
        private void VerifyConsumptions()
        {
            List<Product> products = BillingManager.Products;

            for (int i = 0; i < products.Count; i++)
            {
                Product product = products[i];
                if (product.Type != ProductType.Consumable)
                {
                    continue;
                }

                if (!HasReceipt(product))
                {
                    continue;
                }

                // Seems we do have a valid receipt but not consumed - consume it now.
                ConsumePurchase(product);
            }
        }

        private void Sdk_OnBillingSupported()
        {
            // Inventory is requested before Ready is reported, so titles and prices may still be
            // empty when listeners first learn the biller is ready.
            QueryInventory();

            OnInitializedInternal(BillerInitializationResult.Ready);
        }

        private void Sdk_OnBillingNotSupported(string errorMessage)
        {
            Debug.LogWarningFormat("Could not initialize billing: {0}", errorMessage);

            OnInitializedInternal(BillerInitializationResult.NotSupported);
        }

        private void Sdk_QueryInventorySucceeded(List<GooglePurchase> googlePurchasesLog, List<GoogleSkuInfo> googleSkuInfos)
        {
            // The lists are rebuilt from each reply, and dictionary entries are overwritten by
            // product id, so a later record for the same id replaces an earlier one.
            googlePurchases.Clear();
            googlePurchases.AddRange(googlePurchasesLog);

            for (int i = 0; i < googlePurchases.Count; i++)
            {
                GooglePurchase googlePurchase = googlePurchases[i];
                googlePurchasesById[googlePurchase.productId] = googlePurchase;
            }

            googleProducts.Clear();
            googleProducts.AddRange(googleSkuInfos);

            for (int i = 0; i < googleProducts.Count; i++)
            {
                GoogleSkuInfo googleProduct = googleProducts[i];
                googleProductsById[googleProduct.productId] = googleProduct;
            }

            // Runs once both tables are filled, because it reads receipts through HasReceipt.
            VerifyConsumptions();
        }

        private void Sdk_QueryInventoryFailed(string error)
        {
            Debug.LogWarningFormat("Failed to query IAP products: {0}", error);
        }

        private void Sdk_PurchaseSucceeded(GooglePurchase googlePurchase)
        {
            Product product = BillingManager.GetProduct(googlePurchase.productId);

            // Completion is reported first, and only after that are consumables consumed by
            // product id.
            OnPurchaseCompletedInternal(product);

            if (product.Type == ProductType.Consumable)
            {
                ConsumePurchase(product);
            }
        }

        private void Sdk_PurchaseFailed(string error, int response)
        {
            // With no purchase requested yet there is no product to report, so the failure is
            // dropped without a log.
            if (lastProduct == null)
            {
                return;
            }

            Debug.LogErrorFormat("Failed to purchase \"{0}\": {1} (response {2})", lastProduct.Id, error, response);
            // Every failure is reported with reason Unknown; the plugin's error text and response
            // code go only to the log.
            OnPurchaseFailedInternal(lastProduct, PurchaseFailureReason.Unknown);
        }

        /// <summary>
        /// These static handlers only log; consumption results do not change the lookup tables.
        /// </summary>
        private static void Sdk_ConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            Debug.LogFormat("Successfully consumed IAP product \"{0}\".", purchase.productId);
        }

        private static void Sdk_ConsumePurchaseFailed(string error)
        {
            Debug.LogWarningFormat("Failed to consume IAP product: {0}", error);
        }
    }
}
