namespace RenviRel.Shop
{
	/// <summary>
	/// Dollars are earned by playing; VC is the premium currency. HC names the coins offer of the
	/// rewarded ad button, which pays Dollars.
	/// </summary>
	public enum CurrencyType
	{
		VC,
		Dollars,
		HC
	}
}
