// Stand-in for the Sparrow SDK's Sparrow component: the one persistent Sparrow object. On Start it
// loads its configuration (the ad placements below; the values are in PlayerPrefs, see
// SfLibUserData), sends SfStart once to the config components on it and its children, then has the
// placements cached. It keeps the virtual currency (VC) wallet, and reports the rewards an ad
// integration grants as the reward of the placement on screen.
using UnityEngine;

public partial class Sparrow : MonoBehaviour
{
	private const string ppKeyVC = "sf-vc";

	private static Sparrow instance;

	/// <summary>
	/// Serves the editor's test ads (SfEditorTestAds).
	/// </summary>
	public bool developmentMode;

	public string appVersion;

	/// <summary>
	/// The name the player knows the virtual currency by.
	/// </summary>
	public string vcName;

	public SfLibAdPlacement[] adPlacements = new SfLibAdPlacement[0];

	/// <summary>
	/// Fuse is offline here, so its session never starts.
	/// </summary>
	public bool HasFuseSessionStarted
	{
		get { return false; }
	}

	/// <summary>
	/// Null when there is no Sparrow object.
	/// </summary>
	public static Sparrow GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// A second Sparrow object (e.g. from a scene loaded again) goes, with its config components.
	/// </summary>
	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// A duplicate may still get its Start before it is gone.
	/// </summary>
	private void Start()
	{
		if (instance != this)
			return;

		SfLibAdPlacementManager.Load(adPlacements);
		BroadcastMessage("SfStart", SendMessageOptions.DontRequireReceiver);
		SfLibAdPlacementManager.CacheAll();
	}

	public int VcGetAmount()
	{
		return PlayerPrefs.GetInt(ppKeyVC);
	}

	public void VcAddAmount(int amount)
	{
		PlayerPrefs.SetInt(ppKeyVC, VcGetAmount() + amount);
	}

	public void VcReward(int amount, string source)
	{
		Debug.Log("Sparrow: " + amount + " VC reward from " + source);
		VcAddAmount(amount);
		SfLibAdPlacementManager.ReportReward();
	}

	public void VgReward(string uid, int amount, string source)
	{
		Debug.Log("Sparrow: " + amount + " x \"" + uid + "\" reward from " + source);
		SfLibAdPlacementManager.ReportReward();
	}

	public string GetAppVersion()
	{
		return appVersion;
	}
}
