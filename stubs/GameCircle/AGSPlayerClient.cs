// Stand-in for Amazon GameCircle's AGSPlayerClient: whether the player is signed in, and the event
// raised when that changes.
using System;
using UnityEngine;

public static class AGSPlayerClient
{
	public static event Action<bool> OnSignedInStateChangedEvent;

	private static bool isSignedIn;

	public static bool IsSignedIn()
	{
		return isSignedIn;
	}

	internal static void SignIn()
	{
		if (isSignedIn)
			return;

		isSignedIn = true;
		Debug.Log("GameCircle: signed in.");
		if (OnSignedInStateChangedEvent != null)
			OnSignedInStateChangedEvent(true);
	}
}
