/*
 * Registers an "empty" ad integration from SfStart with no condition. It accepts every ad and
 * reports it as showable. Caching or showing immediately fires the cache or show-done callback for
 * the placement without displaying anything, and each call is logged.
 */
using UnityEngine;

public class SfEmptyAdConfig : MonoBehaviour
{
	const string _integrationName	=	"empty";

	private void SfStart()
	{
		SfLibAdPlacementManager.addAdIntegration (_integrationName, new SfLibAdIntegrationEmptyAd ());
	}

}

public class SfLibAdIntegrationEmptyAd : SfLibAdIntegration 
{	
	public override string getName()
	{
		UnityEngine.Debug.Log("Sparrow: Empty Ad - getName");
		
		return "empty";
	}

	public override bool checkSupport( SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		UnityEngine.Debug.Log("Sparrow: Empty Ad - checkSupport");
		return true;
	}
	
	public override void cacheAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		UnityEngine.Debug.Log("Sparrow: Empty Ad - Cache");
        fireCache(placement);
    }
	
	public override void showAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		UnityEngine.Debug.Log("Sparrow: Empty Ad - Show");
		// Show completes at once, so callers proceed as if an ad had run.
		fireShowDone(placement);
	}

	public override bool canShowAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		UnityEngine.Debug.Log("Sparrow: Empty Ad - canShowAd");
		return true;
	}
}
