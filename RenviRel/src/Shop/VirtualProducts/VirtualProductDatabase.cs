using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Shop.VirtualProducts
{
	/// <summary>
	/// Asset listing the products sold for real money, in the order the shop shows them.
	/// </summary>
	public class VirtualProductDatabase : ScriptableObject
	{
		public List<VirtualProduct> Products;
	}
}
