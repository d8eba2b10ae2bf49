// Stand-in for the Sparrow SDK's SfLibAdPlacement: an ad placement as configured, with the
// providers (integrations) that may serve it, in order of preference.
public partial class SfLibAdPlacement
{
	public SfAd.AdType adType;
	public SfAd.Rewards rewards;
	public SfAd.CustomRewards customRewards;
	public string vgUid;
	public int vgAmount;
	public SfLibAdPlacementProviderData[] providers = new SfLibAdPlacementProviderData[0];

	public SfLibAdPlacementProviderData[] GetAdProviders()
	{
		return providers;
	}
}
