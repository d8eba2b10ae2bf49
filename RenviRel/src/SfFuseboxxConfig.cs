/*
 * Configures Fuse ads when the "sf-fuse-enabled" config is non-empty. SfStart overrides the
 * inspector reward and prompt texts from SfLibUserData and copies them into statics. It then
 * registers the "fuse" and "fuse-notify" integrations and sets isFuseAPIReady; otherwise the
 * object is destroyed.
 */
using UnityEngine;

public class SfFuseboxxConfig : MonoBehaviour
{
	const string _integrationName	=	"fuse";
	const string _integrationNamePrompt	=	"fuse-notify";
	
	public FuseSDK FuseApi;
	public int vcReward = 10;
	
	public const string DefaultZone = "";
	
	/// <summary>
	/// The prompt texts carry ##...## placeholder tokens such as ##amount##.
	/// </summary>
	public string confirmVCTitle = "Earn ##vc-name##?";
	public string confirmVCDescription = "Would you like to watch a short video to earn ##amount## ##vc-name##?";
	
    public string confirmVGTitle = "Earn a reward?";
    public string confirmVGDescription = "Would you like to watch a short video to earn ##amount## ##vg-name##(s)?";
	
	public string confirmYes = "Yes";
	public string confirmNo = "No";

	public bool CustomPrompt = false;
	
	/// <summary>
	/// Static copies readable without an instance; the text fields stay null until SfStart runs
	/// with Fuse enabled.
	/// </summary>
	public static string _confirmVCTitle;
	public static string _confirmVCDescription;
	public static string _confirmVGTitle;
    public static string _confirmVGDescription;
	public static string _confirmYes;
	public static string _confirmNo;
	public static int _vcReward = 10;
	public static bool _customPrompt = false;
	
    private static bool initSettingsDone = false;
	public static bool isFuseAPIReady = false;
	
	private void SfStart()
	{	
		bool notSwitchedOn = false;

		if (!notSwitchedOn && SfLibUserData.GetConfig( "sf-fuse-enabled", "" ).Length > 0)
		{		
			
			vcReward = SfLibUserData.GetConfigInt ( "sf-fuse-reward", vcReward );
			
			confirmVCTitle = SfLibUserData.GetConfig ( "sf-fuse-vctitle", confirmVCTitle );
			confirmVCDescription = SfLibUserData.GetConfig ( "sf-fuse-vcdescr", confirmVCDescription );
			
			confirmVGTitle = SfLibUserData.GetConfig ( "sf-fuse-vgtitle", confirmVGTitle );
			confirmVGDescription = SfLibUserData.GetConfig ( "sf-fuse-vgdescr", confirmVGDescription );
			
			confirmYes = SfLibUserData.GetConfig ( "sf-fuse-confirm", confirmYes );
			
			confirmNo = SfLibUserData.GetConfig ( "sf-fuse-cancel", confirmNo );


			// Only a stored value of exactly 1 turns the custom prompt on. The inspector bool
			// supplies the default as 1 or 0, so a stored 2 reads as false.
			CustomPrompt = SfLibUserData.GetConfigInt("sf_fuse_prompt", CustomPrompt ? 1 : 0) == 1;


			_vcReward = vcReward;
			_confirmVCTitle = confirmVCTitle;
			_confirmVCDescription = confirmVCDescription;
			
			_confirmVGTitle = confirmVGTitle;
			_confirmVGDescription = confirmVGDescription;

			_confirmYes = confirmYes;
			_confirmNo = confirmNo;
			
			_customPrompt = CustomPrompt;

			SfLibAdPlacementManager.addAdIntegration(_integrationName,new SfLibAdIntegrationFuseboxx());
			SfLibAdPlacementManager.addAdIntegration(_integrationNamePrompt,new SfLibAdIntegrationFuseboxxNotify());
			isFuseAPIReady = true;
		}
		
		// isFuseAPIReady is static and never reset here, so this reads whatever value any earlier
		// SfStart left.
		if (notSwitchedOn || !isFuseAPIReady)
		{
			Debug.Log ("Fuse boxx - dont use:" + notSwitchedOn);
			Debug.Log ("Fuse boxx - api ready:" + isFuseAPIReady);
			Destroy (gameObject);
			return;
		}
	}

}
