// Stand-in for Prime31's Google Play In-App Billing plugin (GoogleIAB): billing is supported, the
// inventory lists every sku it is asked for and owns none, and every purchase is answered unpaid
// unless a test's own call sets PayForTesting.
public static class GoogleIAB
{
	/// <summary>
	/// The price the stand-in store lists for every sku, formatted as the store formats it.
	/// </summary>
	private const string price = "$0.99";

	/// <summary>
	/// Google's response code for a purchase the user did not complete.
	/// </summary>
	private const int responseUserCanceled = 1;

	/// <summary>
	/// When true, purchases are paid. Nothing in the game sets it; only a test does.
	/// </summary>
	public static bool PayForTesting;

	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		var purchases = new System.Collections.Generic.List<GooglePurchase>();
		var skuInfos = new System.Collections.Generic.List<GoogleSkuInfo>();

		foreach (string sku in skus)
		{
			skuInfos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = price });
		}

		GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos);
	}

	public static void purchaseProduct(string sku)
	{
		if (!PayForTesting)
		{
			GoogleIABManager.RaisePurchaseFailed("The purchase of \"" + sku + "\" was not paid.", responseUserCanceled);
			return;
		}

		GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase { productId = sku, purchaseToken = "paid-" + sku });
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase { productId = sku });
	}
}
