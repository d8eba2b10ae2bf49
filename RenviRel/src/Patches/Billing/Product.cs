using System;

namespace Patches.Billing
{
	/// <summary>
	/// A product sold through the store, known there by its Id.
	/// </summary>
	[Serializable]
	public class Product
	{
		public string Id;
		public ProductType Type;
	}
}
