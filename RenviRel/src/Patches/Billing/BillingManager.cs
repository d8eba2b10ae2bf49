using System;
using System.Collections.Generic;

namespace Patches.Billing
{
	/// <summary>
	/// Sells the store's products through the first biller whose SDK is available, and reports
	/// how each purchase ended.
	/// </summary>
	public class BillingManager : ZalvaTor.Core.Manager<BillingManager>
	{
		public static event Action<Product> OnPurchaseCompleted;
		public static event Action<Product, PurchaseFailureReason> OnPurchaseFailed;

		/// <summary>
		/// The billers to choose from, in order of preference.
		/// </summary>
		public Biller[] Billers;

		/// <summary>
		/// The products on sale, under the ids the store knows them by.
		/// </summary>
		public List<Product> StoreProducts = new List<Product>();

		private Biller biller;

		public static List<Product> Products
		{
			get { return Instance.StoreProducts; }
		}

		/// <summary>
		/// True once a biller is ready to sell; false when there is no BillingManager.
		/// </summary>
		public static bool IsInitialized
		{
			get { return Instance != null && Instance.biller != null && Instance.biller.HasInitialized; }
		}

		protected override void AwakeManager()
		{
			base.AwakeManager();

			foreach (Biller candidate in Billers)
			{
				if (candidate.IsSdkAvailable())
				{
					// Set before initializing, since a biller may report ready from Initialize.
					biller = candidate;
					biller.Initialize();
					return;
				}
			}
		}

		/// <summary>
		/// Returns null for an id that is not on sale.
		/// </summary>
		public static Product GetProduct(string id)
		{
			return Instance.StoreProducts.Find(product => product.Id == id);
		}

		/// <summary>
		/// The price as the store formats it; empty until billing is initialized or when the
		/// store does not list the product.
		/// </summary>
		public static string GetProductPrice(string id)
		{
			if (!IsInitialized)
				return string.Empty;

			return Instance.biller.GetProductPrice(GetProduct(id));
		}

		/// <summary>
		/// Asks the store to sell the product; the outcome comes through OnPurchaseCompleted or
		/// OnPurchaseFailed.
		/// </summary>
		public static void InitiatePurchase(string id)
		{
			Instance.biller.InitiatePurchase(GetProduct(id));
		}

		/// <summary>
		/// A store SDK's events reach every biller that ever listened to them, so only the biller
		/// in use is heard.
		/// </summary>
		internal static void ReportPurchaseCompleted(Biller reporter, Product product)
		{
			if (Instance == null || reporter != Instance.biller)
				return;

			if (OnPurchaseCompleted != null)
				OnPurchaseCompleted(product);
		}

		internal static void ReportPurchaseFailed(Biller reporter, Product product, PurchaseFailureReason reason)
		{
			if (Instance == null || reporter != Instance.biller)
				return;

			if (OnPurchaseFailed != null)
				OnPurchaseFailed(product, reason);
		}
	}
}
