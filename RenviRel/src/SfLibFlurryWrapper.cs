/*
 * Static wrapper around the Flurry Android plugin. StartSession records the app ID and marks the
 * wrapper initialized. EndSession marks a pause, so ResumeSession restarts the session only once
 * after it. TrackEvent adds the VC balance and the app version to the parameters, and does nothing
 * before StartSession or without Sparrow.
 */
using System.Collections.Generic;
using UnityEngine;

public class SfLibFlurryWrapper
{
	private static bool initDone = false;
    private static bool adsOn = false;

	private static string _appId;
	
	private static bool hasPaused = false;
	
	public static void StartSession( string appId )
	{
		Debug.Log ("FLURRY ->" + appId);
		
		_appId = appId;
		
		FlurryAndroid.onStartSession(appId, false, false);
		
		initDone = true;
	}

	public static void ResumeSession()
	{
		if (_appId != null && hasPaused)
		{
			StartSession(_appId);
			hasPaused = false;
		}
	}
	
	public static bool IsEnabled()
	{
		return initDone;
	}
	
	public static bool AdsEnabled()
	{
		return adsOn;
	}
	
	public static void EndSession()
	{
		if (!initDone)
			return;
		
		hasPaused = true;
		
		FlurryAndroid.onEndSession();
	}
	
	public static void TrackEvent( string eventName )
	{
		if (!initDone)
			return;
		
		Dictionary<string, string> param = new Dictionary<string, string>();
		
		TrackEvent( eventName, param );
	}
	
	public static void TrackEvent( string eventName, Dictionary<string, string> param )
	{
		Debug.Log ("FLURRY event ->" + eventName);
		
		Sparrow sparrow = Sparrow.GetInstance();
		if (!initDone)
			return;
		if (sparrow == null)
			return;


		// Add throws if the caller's dictionary already holds these keys, and it fills the
		// caller's dictionary in place.
		param.Add( "sf-vc", ""+sparrow.VcGetAmount() );
		param.Add( "sf-appversion", sparrow.GetAppVersion() );

		FlurryAndroid.logEvent( eventName, param );
	}
}
