using System;
using Patches.Billing;
using RenviRel.Management.Statistics;
using RenviRel.Shop.VirtualProducts;
using ZalvaTor.Core;

namespace RenviRel.Shop
{
	/// <summary>
	/// Holds the shop's products and currencies, and grants a product bought for real money once
	/// billing reports it paid.
	/// </summary>
	public class ShopManager : Manager<ShopManager>
	{
		public event Action<VirtualProduct> OnInAppPurchaseCompleted;
		public event Action<PurchaseInformation> OnPaywallRemoved;

		/// <summary>
		/// The car products, bought with Dollars or VC.
		/// </summary>
		public ShopProductDatabase ProductDatabase;

		/// <summary>
		/// The products sold for real money.
		/// </summary>
		public VirtualProductDatabase VirtualProductDatabase;

		public Currency[] Currencies;

		protected override void AwakeManager()
		{
			base.AwakeManager();

			BillingManager.OnPurchaseCompleted += OnPurchaseCompleted;
			BillingManager.OnPurchaseFailed += OnPurchaseFailed;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			BillingManager.OnPurchaseCompleted -= OnPurchaseCompleted;
			BillingManager.OnPurchaseFailed -= OnPurchaseFailed;
		}

		/// <summary>
		/// Real-money purchases are possible only once billing is initialized.
		/// </summary>
		public bool IsBillingEnabled()
		{
			return BillingManager.IsInitialized;
		}

		/// <summary>
		/// Returns null when no product has the ID.
		/// </summary>
		public ShopProduct GetProductByID(string id)
		{
			return ProductDatabase.Products.Find(product => product.ID == id);
		}

		public Currency GetCurrencyInfo(CurrencyType type)
		{
			return Array.Find(Currencies, currency => currency.Type == type);
		}

		private void OnPurchaseCompleted(Product product)
		{
			VirtualProduct virtualProduct = VirtualProductDatabase.Products.Find(p => p.ID == product.Id);

			PlayerProfile playerProfile = PlayerProfile.Instance;
			playerProfile.VCAmount += virtualProduct.VCAmount;
			playerProfile.Save();

			if (virtualProduct.RemovesAds)
			{
				RenviRel.Ads.AdManager.Instance.SetAdsRemoved(true);
			}

			if (OnInAppPurchaseCompleted != null)
				OnInAppPurchaseCompleted(virtualProduct);

			// Removing the ads is what lifts the paywall.
			if (virtualProduct.RemovesAds && OnPaywallRemoved != null)
				OnPaywallRemoved(new PurchaseInformation());
		}

		private void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			RenviRel.Gui.MessageBox.MessageBox.Show("The purchase could not be completed.");
		}
	}
}
