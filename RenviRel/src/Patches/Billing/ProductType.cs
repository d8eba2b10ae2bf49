namespace Patches.Billing
{
	/// <summary>
	/// A consumable can be bought again once consumed; a non-consumable is bought once.
	/// </summary>
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}
}
