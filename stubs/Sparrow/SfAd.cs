// Stand-in for the Sparrow SDK's SfAd: the kinds of ad a placement asks for and whether it pays a
// reward (virtual currency) or a custom reward (a virtual good).
public partial class SfAd
{
	public enum AdType
	{
		Interstitial,
		MoreApps
	}

	public enum Rewards
	{
		Disabled,
		Required
	}

	public enum CustomRewards
	{
		Disabled,
		Required
	}
}
