// Stand-in for the Sparrow SDK's SfLibAdIntegration (continued): an integration's name, and the
// caching of a placement, which the integration reports back to the placement manager.
public abstract partial class SfLibAdIntegration
{
	public abstract string getName();

	public abstract void cacheAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);

	protected void fireCache(string placement)
	{
		SfLibAdPlacementManager.ReportCache(placement, true);
	}

	protected void fireCacheFailed(string placement)
	{
		SfLibAdPlacementManager.ReportCache(placement, false);
	}
}
