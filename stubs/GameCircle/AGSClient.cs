// Stand-in for Amazon GameCircle's AGSClient: Init makes the service ready at once and raises
// ServiceReadyEvent; ShowSignInPage signs the player in (there is no page to cancel), which
// AGSPlayerClient reports.
using System;

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	private static bool isServiceReady;

	public static bool IsServiceReady()
	{
		return isServiceReady;
	}

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		isServiceReady = true;
		if (ServiceReadyEvent != null)
			ServiceReadyEvent();
	}

	public static void ShowSignInPage()
	{
		AGSPlayerClient.SignIn();
	}
}
