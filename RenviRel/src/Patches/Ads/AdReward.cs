namespace Patches.Ads
{
	/// <summary>
	/// The reward an ad granted. The game pays a fixed reward per placement, so it reads nothing
	/// from it.
	/// </summary>
	public class AdReward
	{
	}
}
