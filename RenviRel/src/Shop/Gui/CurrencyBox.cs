using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Shop.Gui
{
	/// <summary>
	/// Shows an amount with the icon of its currency.
	/// </summary>
	public class CurrencyBox : MonoBehaviour
	{
		private const string NumberFormat = "{0:N0}";

		public Text AmountText;
		public Image Icon;
		public Sprite IconDollars;
		public Sprite IconVC;

		/// <summary>
		/// The coins (HC) show as Dollars.
		/// </summary>
		public void SetAmount(int amount, CurrencyType type)
		{
			AmountText.text = string.Format(NumberFormat, amount);
			Icon.sprite = type == CurrencyType.VC ? IconVC : IconDollars;
		}
	}
}
