// Host control of the UnityEngine.Social stand-in (added by G6): a test can make sign-in to the
// platform game service fail.

namespace UnityEngine
{
	public static partial class Host
	{
		// Whether later sign-ins succeed; true again after Reset (Social.Reset).
		public static void SetSocialSignIn(bool succeeds)
		{
			Social.signInSucceeds = succeeds;
		}
	}
}
