using System;
using ZalvaTor.Gui.Components;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Price of a locked car in coins and in VC; each price has its own buy button.
	/// </summary>
	public class PriceBox : MonoBehaviour
	{
		public CurrencyPrice BoxCoins;
		public CurrencyPrice BoxVC;

		public void SetProduct(ShopProduct product)
		{
			BoxCoins.TextPrice.text = product.GetPrice(CurrencyType.Dollars).ToString();
			BoxVC.TextPrice.text = product.GetPrice(CurrencyType.VC).ToString();
		}

		[Serializable]
		public class CurrencyPrice
		{
			public TextMesh TextPrice;
			public Button Button;
		}
	}
}
