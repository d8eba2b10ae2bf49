/*
 * SfStart starts a Flurry session when switched on and the "sf-flurry-appid" config is non-empty;
 * otherwise it switches off and destroys its object.
 */
using UnityEngine;

public class SfFlurryConfig : MonoBehaviour
{
	private const string _integrationName = "flurry";
	private string AppId;
    public bool switchedOn = true;

    private void SfStart()
	{
	    if (switchedOn)
	    {
	        AppId = SfLibUserData.GetConfig( "sf-flurry-appid", "" );
	        if (AppId != null && AppId.Length > 0)
	        {
	            SfLibFlurryWrapper.StartSession( AppId );
	        }
	        else
	        {
	            switchedOn = false;
	        }
	    }

	    if (!switchedOn)
	    {
            Destroy(gameObject);
	    }
	}
}
