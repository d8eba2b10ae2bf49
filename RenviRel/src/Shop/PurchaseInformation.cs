namespace RenviRel.Shop
{
	/// <summary>
	/// Describes a purchase that removed the paywall. Its listener reads nothing from it.
	/// </summary>
	public class PurchaseInformation
	{
	}
}
