using System.Reflection;
using RenviRel.Ads;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Game.Tests.FreshRun]

namespace Game.Tests
{
	// Each test is a new run of the game: the main menu ad skips the first main menu of a run.
	public class FreshRunAttribute : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void Before(MethodInfo methodUnderTest)
		{
			Begin();
		}

		public static void Begin()
		{
			typeof(AdManager).GetField("hasSkippedFirstMainMenuAd", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		}
	}
}
