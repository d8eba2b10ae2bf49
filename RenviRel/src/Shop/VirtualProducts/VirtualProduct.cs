using Patches.Billing;
using UnityEngine;

namespace RenviRel.Shop.VirtualProducts
{
	/// <summary>
	/// A product sold for real money through billing, under the store's product ID. When billing
	/// reports it paid, the ShopManager grants its VC and, if it removes ads, removes them.
	/// </summary>
	public class VirtualProduct : MonoBehaviour
	{
		public string ID;
		public Sprite SpriteTitle;
		public int VCAmount;
		public bool RemovesAds;

		/// <summary>
		/// The store's price; empty until billing has loaded it.
		/// </summary>
		public string Price
		{
			get { return BillingManager.GetProductPrice(ID); }
		}

		public void Buy()
		{
			BillingManager.InitiatePurchase(ID);
		}
	}
}
