using UnityEngine;

namespace RenviRel.Shop
{
	/// <summary>
	/// A product bought with the game's currencies, priced in each of them.
	/// </summary>
	public class ShopProduct : ScriptableObject
	{
		public string ID;
		public int PriceDollars;
		public int PriceVC;

		/// <summary>
		/// The VC price for VC; Dollars (and the coins, HC) are the Dollar price.
		/// </summary>
		public int GetPrice(CurrencyType currencyType)
		{
			return currencyType == CurrencyType.VC ? PriceVC : PriceDollars;
		}
	}
}
