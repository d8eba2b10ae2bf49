// Stand-in for the Sparrow SDK's SfLibAdIntegration: the base of an ad network integration that
// the placement manager asks to show a placement, and that reports back when the show is done.
public abstract partial class SfLibAdIntegration : UnityEngine.Object
{
	public abstract bool checkSupport(SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);

	public abstract void showAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);

	public abstract bool canShowAd(string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount);

	protected void fireShowDone(string placement)
	{
		SfLibAdPlacementManager.ReportShowDone(placement);
	}
}
