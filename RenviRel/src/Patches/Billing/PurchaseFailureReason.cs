/*
 * Why a purchase failed, as BillingManager.OnPurchaseFailed reports it.
 */
namespace Patches.Billing
{
	public enum PurchaseFailureReason
	{
		Unknown
	}
}
