/*
 * Provides test ads for development builds. SfStart registers the "editor" integration only when
 * switched on and Sparrow reports development mode. The integration supports and caches every ad
 * instantly, and showing spawns a copy of prefabTestAd. Its TestAdUnit freezes time, draws a
 * full-screen box with buttons and grants any reward through Sparrow. When destroyed, it restores
 * the time scale and reports show done through forwardShowDone.
 */
using UnityEngine;

public class SfEditorTestAds : MonoBehaviour
{
	const string _integrationName	=	"editor";
	public Transform prefabTestAd;
	public bool switchedOn = true;	
    public int vcReward = 10;

    private void SfStart()
	{
		bool devMode = false;
		// Without a Sparrow instance devMode stays false and the object is destroyed.
		if (Sparrow.GetInstance() != null)
			devMode = Sparrow.GetInstance().developmentMode;
		if (!switchedOn || !devMode)
		{
			Destroy( gameObject );
			return;
		}
		
		SfLibAdPlacementManager.addAdIntegration(_integrationName,new SfLibAdIntegrationEditor(this));
	}
	
}

public class SfLibAdIntegrationEditor : SfLibAdIntegration
{
	SfEditorTestAds _ed;
	
	public SfLibAdIntegrationEditor( SfEditorTestAds ed )
	{
		_ed=ed;
	}

    public override string getName()
	{
		return "editor";
	}
	public override bool checkSupport( SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		return true;					
	}

	public override void cacheAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		fireCache(placement);
	}

	public override void showAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		// Every ad type but MoreApps opens the on-screen test ad; MoreApps opens a web page.
		if (tp != SfAd.AdType.MoreApps)
		{
            Transform unit = Instantiate(_ed.prefabTestAd) as Transform;
            // The prefab must carry a TestAdUnit component.
            TestAdUnit tu = unit.gameObject.GetComponent<TestAdUnit>();
            tu.integrator = this;
            tu.placement = placement;
            // set Virtual currency info
			if ( (rw != SfAd.Rewards.Disabled) && (customRw == SfAd.CustomRewards.Disabled) )
                tu.virtualCurrency = _ed.vcReward;
            // set Virtual good info
			else if ( (rw != SfAd.Rewards.Disabled) && (customRw != SfAd.CustomRewards.Disabled) )
			{
                tu.integrator = this;
                tu.uidVirtualGood = vgUid;
                tu.amount = vgAmount;
			}
		}
		else
		{	// MoreApps
			Application.OpenURL( "http://www.garvafen.com" );				
		}
	}

	public override bool canShowAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		return true;
	}
	
	public void forwardShowDone( string placement )
	{
		fireShowDone(placement);
	}

}

public class TestAdUnit : MonoBehaviour
{
    public int virtualCurrency;
    public string uidVirtualGood;
    public int amount;
    public string placement;

	public SfLibAdIntegrationEditor integrator;

    float timeScaleSaved;

	void Start()
	{
		// Surviving scene loads keeps the pause and the show-done report tied to this unit.
		DontDestroyOnLoad(gameObject);
		timeScaleSaved = Time.timeScale;
		Time.timeScale=0.0f;
	}
	
	bool isAwarded()
	{
		if ( virtualCurrency>0 )
			return true;
        if ( (uidVirtualGood != null) && (amount>0 ) )
			return true;
		return false;
	}

	void OnDestroy()
	{
		// Every button destroys the unit, so skipping and collecting both restore time and report
		// show done.
		Time.timeScale = timeScaleSaved;
		integrator.forwardShowDone(placement);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// If something resumes time during the ad, the new scale is saved and time is frozen
		// again, so closing restores it: a scale set to 1.5 returns as 1.5.
		if (Time.timeScale != 0)
		{
            timeScaleSaved = Time.timeScale;
            Time.timeScale = 0;
		}
	}

	void OnGUI()
	{
		GUI.Box(new Rect( 0, 0, Screen.width, Screen.height), "Test Ad" + ( isAwarded() ? " (Rewarded)" : "" ));

		// Buttons are 200 by 200 around the centre. On a 1280 by 720 screen, y is 260, the lone
		// skip button sits at x 540 and the pair sits at 440 and 640.
		int y = Screen.height/2 - 100;
		int x1 = Screen.width/2 - 100;
		int x2 = Screen.width/2 - 200;
		int x3 = Screen.width/2;
		
		if (isAwarded())
        {
   			if (GUI.Button( new Rect( x2, y, 200, 200 ), "Collect reward"))
            {
                Debug.Log("TS: " + Time.timeScale);
                giveReward();
                Destroy(gameObject);
            }

   			if (GUI.Button( new Rect( x3, y, 200, 200 ), "Skip Ad"))
			{
                Debug.Log("TS: " + Time.timeScale);

                Destroy(gameObject);
			}
		}
		else
		{
   			if (GUI.Button( new Rect( x1, y, 200, 200 ), "Skip Ad"))
			{
                Destroy(gameObject);
			}
		}
	}

	void giveReward()
	{
        // A virtual good takes precedence when both kinds of reward are set.
        if ((uidVirtualGood != null) && (amount > 0))
        {
			giveVGReward( uidVirtualGood, amount );
        }
        else if (virtualCurrency > 0)
        {
			giveVCReward ( virtualCurrency );
        }
    }

    /// <summary>
    /// Giving Virtual Currency reward.
    /// </summary>
    void giveVCReward(int amount)
    {
        Sparrow sparrow = Sparrow.GetInstance();
		
        if (sparrow != null)
        {
            // Without Sparrow no reward is given.
            sparrow.VcReward(amount , "ad/editor");
        }
    }

    /// <summary>
    /// Giving Virtual Good reward.
    /// </summary>
	void giveVGReward(string uid, int amount)
	{

		Debug.Log ("Giving award " + uid + ", "+amount);

		Sparrow sparrow = Sparrow.GetInstance();

		if (sparrow != null)
		{
            sparrow.VgReward(uid, amount, "ad/editor");
        }
    }
}
