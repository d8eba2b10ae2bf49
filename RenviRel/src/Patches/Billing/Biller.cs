using UnityEngine;

namespace Patches.Billing
{
	/// <summary>
	/// A store SDK behind the BillingManager. A biller reports how its initialization and its
	/// purchases ended through the *Internal methods.
	/// </summary>
	public abstract class Biller : MonoBehaviour
	{
		/// <summary>
		/// True once the store reported itself ready.
		/// </summary>
		public bool HasInitialized { get; private set; }

		public abstract void Initialize();
		public abstract bool IsSdkAvailable();
		public abstract void InitiatePurchase(Product product);
		public abstract string GetProductTitle(Product product);
		public abstract string GetProductPrice(Product product);
		public abstract bool HasReceipt(Product product);
		public abstract string GetReceipt(Product product);
		public abstract void RestorePurchases();
		public abstract void ConsumePurchase(Product product);

		protected void OnInitializedInternal(BillerInitializationResult result)
		{
			HasInitialized = result == BillerInitializationResult.Ready;
		}

		protected void OnPurchaseCompletedInternal(Product product)
		{
			BillingManager.ReportPurchaseCompleted(this, product);
		}

		protected void OnPurchaseFailedInternal(Product product, PurchaseFailureReason reason)
		{
			BillingManager.ReportPurchaseFailed(this, product, reason);
		}
	}
}
