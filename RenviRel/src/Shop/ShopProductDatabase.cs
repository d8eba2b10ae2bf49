using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Shop
{
	/// <summary>
	/// Asset listing the shop products of the cars, one per car slot.
	/// </summary>
	public class ShopProductDatabase : ScriptableObject
	{
		public List<ShopProduct> Products;
	}
}
