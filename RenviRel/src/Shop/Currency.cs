using System;
using UnityEngine;

namespace RenviRel.Shop
{
	/// <summary>
	/// How a currency is named and coloured in texts.
	/// </summary>
	[Serializable]
	public class Currency
	{
		public CurrencyType Type;
		public string NamePlural;
		public Color TextColor;
	}
}
