/*
 * Sets up AdMob interstitials as an ad integration named "admob". SfStart reads the app and
 * interstitial IDs from SfLibUserData and destroys its object when switched off or when either ID
 * is empty. Otherwise it initializes AdMob and registers SfLibAdIntegrationAdmob. The integration
 * shares one interstitial across placements: requested prevents duplicate load requests, plc holds
 * the placement that load callbacks report, and the static cache flags mirror the last result.
 */
using UnityEngine;

public class SfAdMobConfig : MonoBehaviour
{
	[HideInInspector]
	public static bool _testMode	=	false;
	
	[HideInInspector]
	public static bool _cacheSuccess	=	false;
	[HideInInspector]
	public static bool _cacheFailed		=	false;

	const string _integrationName	=	"admob";
	private string gameId			=	"";
	private string interstitialId	=	"";
	
	public static string _interstitialId	=	"";

    public static bool pendingDisplay = false;
    public static bool pendingCache = false;

    public bool switchedOn = true;
	
	private void SfStart()
	{
		gameId = SfLibUserData.GetConfig( "sf_admob_appid", "" );
		interstitialId = SfLibUserData.GetConfig( "sf_admob_secret", "" );
		if (!switchedOn || gameId.Length == 0 || interstitialId.Length == 0)
		{
			Destroy( gameObject );
			return;
		}
		
		_interstitialId = interstitialId;
		
		AdMob.init(gameId,"");
		SfLibAdPlacementManager.addAdIntegration(_integrationName,new SfLibAdIntegrationAdmob());
	}

}

public class SfLibAdIntegrationAdmob : SfLibAdIntegration {
	
	bool requested = false;
		
	bool _hasCached = false;
	string plc = "";
	
	public SfLibAdIntegrationAdmob()
	{
		// Subscribed for the instance's lifetime; the load callbacks report on whichever placement
		// plc holds at that moment.
		AdMob.interstitialReceivedAdEvent 				+= onAdLoaded;
		AdMob.interstitialFailedToReceiveAdEvent		+= onFailedToLoad;
					
	}
	
	
	public override string getName()
	{
		return "admob";
	}
	
	/// <summary>
	/// Rejects required rewards, required custom rewards and MoreApps; the interstitials carry no
	/// reward.
	/// </summary>
	public override bool checkSupport( SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		if (rw == SfAd.Rewards.Required) return false;
		if (customRw == SfAd.CustomRewards.Required) return false;
		if (tp==SfAd.AdType.MoreApps) return false;
		return true;			
	}

	public override void cacheAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
	    SfAdMobConfig._cacheFailed = false;
	    SfAdMobConfig._cacheSuccess = false;
		Debug.Log("@@@@ADMOB - cache");
		if ( !AdMob.isInterstitalReady() ) {
			// While a request is pending, further calls leave plc unchanged, so the load result is
			// reported for the first placement.
			if (!requested)
			{
				plc = placement;
				AdMob.requestInterstital(SfAdMobConfig._interstitialId,SfAdMobConfig._interstitialId);
				requested = true;
			}
		}
		else
		{
			Debug.Log("    - we have cached version already....");
			plc=placement;
			requested = false;
			// An interstitial that is already loaded is reported as cached at once.
			fireCache(plc);	
		}
	}

    

	public override void showAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		Debug.Log("@@@@ADMOB - show");
        AdMob.displayInterstital();


        _hasCached = false;

        // Show done is reported right after the display call. Clearing requested lets the next
        // cacheAd ask for a new interstitial.
        fireShowDone(placement);
		
		requested = false;
	}

	public override bool canShowAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		bool ok = false;
		ok = AdMob.isInterstitalReady();
		Debug.Log("@@@@ADMOB - canShow: "+ok);
		return ok;
	}
	
	private void onAdLoaded()
	{
		Debug.Log("@@@@ADMOB - loaded (" + plc + ")");
		fireCache(plc);
		requested =false;
		_hasCached =true;
		
		SfAdMobConfig._cacheSuccess = true;
	}
	
	private void onFailedToLoad( string s )
	{
        Debug.Log("@@@@ADMOB - failed msg: "+s);
        
        

        fireCacheFailed(plc);
        requested = false;

        SfAdMobConfig._cacheFailed = true;
	}
}
