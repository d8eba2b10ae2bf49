/*
 * How a biller's initialization ended; only Ready sets HasInitialized.
 */
namespace Patches.Billing
{
	public enum BillerInitializationResult
	{
		Ready,
		NotSupported
	}
}
