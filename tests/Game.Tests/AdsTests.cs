/*
 * Drives the game's scenes through the host to check rewarded and interstitial ads, network
 * configs, analytics, the Facebook icon and the debug overlay. Most tests begin with Start or with
 * Host.Reset and a scene load, feed input with Play scripts, then read GUI.Drawn (texts of the
 * last OnGUI pass), Host.Log, the player profile and the "show" command's dump. Static state in
 * game classes (the analytics flag, AdManager's first-ad skip, Fuse and Flurry statics) is set by
 * hand where a test depends on it. xUnit builds a new instance per test and calls Dispose after
 * each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using Player;
using RenviRel.Ads;
using RenviRel.Analytics;
using RenviRel.Gui.Components;
using RenviRel.Management.Statistics;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Gui;
using AdManager = RenviRel.Ads.AdManager;

namespace Game.Tests
{
	// Ads, analytics and the Sparrow glue, the Facebook page and the debug overlay (Part 7), played
	// in the player's scenes: the Sparrow object is in development mode, so the editor's test ad
	// (drawn with OnGUI: "Test Ad", "Collect reward", "Skip Ad") serves every placement. Its
	// placements ask "admob", "fuse-notify", "fuse", "editor", "empty" in that order.
	public class AdsTests : IDisposable
	{
		// From the main menu to the results of a lost first mission (third place, no level up).
		private static readonly string[] ToGameOver =
		{
			"tap ButtonCareer", "tap Rookie Rumble", "tap StartButton", "tap ButtonNext", "tap ButtonStart", "wait 4",
			"crash Player Rex 50", "crash Player Rex 50", "crash Player Rex 50", "crash Player Rex 50", "tap ButtonNext"
		};

		/// <summary>
		/// Unity names instantiated prefab copies with "(Clone)", so this taps the rewarded-ad
		/// button spawned on the results screen.
		/// </summary>
		private const string Earn = "tap RewardedAdButtonPrefab(Clone)";

		/// <summary>
		/// Posts every text in Texts to DebugGui each Update, letting the overlay test choose per
		/// frame what is shown; an empty array posts nothing.
		/// </summary>
		public class Poster : MonoBehaviour
		{
			public string[] Texts = new string[0];

			private void Update()
			{
				foreach (string text in Texts)
				{
					DebugGui.ShowMessage(text);
				}
			}
		}

		// AnalyticsManager keeps its "enabled" flag static; later tests without the manager would
		// send to a destroyed one.
		public void Dispose()
		{
			Host.Reset();
			typeof(AnalyticsManager).GetProperty("AreAnalyticsEnabled").SetValue(null, false);
		}

		private static void SetStatic(Type type, string field, object value)
		{
			// Finds a static field of any visibility and writes it with a null target; a wrong
			// name makes GetField return null and SetValue throw NullReferenceException.
			type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
		}

		// The game from the start, at the main menu.
		private static void Start()
		{
			Host.Reset();
			Scenes.Start();
			// This tap takes the freshly started game from its first screen to the main menu.
			Play("tap ButtonOK");
		}

		/// <summary>
		/// Must run before Scenes.Start so the network configs find these keys; the Config test
		/// expects "admob-app", "admob-unit", "flurry-key" and reward 7 to come back out.
		/// </summary>
		private static void SetConfig()
		{
			PlayerPrefs.SetString("sf_admob_appid", "admob-app");
			PlayerPrefs.SetString("sf_admob_secret", "admob-unit");
			PlayerPrefs.SetString("sf-flurry-appid", "flurry-key");
			PlayerPrefs.SetString("sf-fuse-enabled", "1");
			PlayerPrefs.SetString("sf-fuse-reward", "7");
		}

		private static Transform Config(string name)
		{
			// Null once that config object has removed itself from under the Sparrow object.
			return Sparrow.GetInstance().transform.Find(name);
		}

		// The coroutines running on the behaviour.
		private static int Coroutines(MonoBehaviour owner)
		{
			FieldInfo running = typeof(Host).GetField("coroutines", BindingFlags.Static | BindingFlags.NonPublic);
			FieldInfo ownerField = typeof(Coroutine).GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
			// Reads the host's private coroutine list and each Coroutine's private owner; == on
			// two objects compares references, so only coroutines of this exact behaviour count.
			return ((System.Collections.IEnumerable)running.GetValue(null)).Cast<object>().Count(c => ownerField.GetValue(c) == owner);
		}

		// A Fuse rewarded ad that shows at once, as it would with an ad in its zone.
		private class ShownFuseAd : FuseAd
		{
			public ShownFuseAd() : base("earn_money", true)
			{
			}

			/// <summary>
			/// Exposes the base class's show call; the Fuse test calls it twice to play a show left
			/// unfinished and then shown again.
			/// </summary>
			public void Shown()
			{
				SDK_ShowAd();
			}
		}

		[Fact]
		public void RewardedAd_TheResultsEarnButtonShowsATestAdThatPaysOnCollectAndNothingOnSkip()
		{
			Start();
			Play(ToGameOver);
			Play("tap Skip Ad", "wait 1");
			// Saved after the interstitial is gone, so it is the game's normal scale to compare
			// with once the rewarded ad closes.
			float timeScale = Time.timeScale;

			Play(Earn);
			Assert.Contains("Test Ad (Rewarded)", GUI.Drawn);
			// While the rewarded ad is up the game is paused: time scale 0, and a one-second wait
			// leaves Time.time unchanged.
			Assert.Equal(0f, Time.timeScale);
			float time = Time.time;
			Play("wait 1");
			Assert.Equal(time, Time.time);

			// The placement's 4 VC from the game and the test ad's own 10 from Sparrow.
			Play("tap Collect reward");
			Assert.Equal(timeScale, Time.timeScale);
			Assert.Equal(14, PlayerProfile.Instance.VCAmount);
			Assert.Contains("text AmountText: 4\n  image Icon: Diamonds", Commands.Execute("show"));

			// ButtonOK closes the reward popup; the second ad is skipped, so the balance stays at
			// 14.
			Play("tap ButtonOK", Earn, "tap Skip Ad");
			Assert.DoesNotContain("Test Ad (Rewarded)", GUI.Drawn);
			Assert.Equal(14, PlayerProfile.Instance.VCAmount);
			// The editor's test ad served every time, so no placement fell through to the empty
			// provider.
			Assert.DoesNotContain("Log: Sparrow: Empty Ad - Show", Host.Log);
		}

		[Fact]
		public void RewardedAd_FromTenDiamondsTheEarnButtonPaysMoneyInstead()
		{
			Start();
			Play(ToGameOver);
			Play("tap Skip Ad", "wait 1");
			int dollars = PlayerProfile.Instance.Dollars;

			// First ad: VC 0 + 4 + 10 = 14, dollars unchanged.
			Play(Earn, "tap Collect reward", "tap ButtonOK");
			Assert.Equal(14, PlayerProfile.Instance.VCAmount);
			Assert.Equal(dollars, PlayerProfile.Instance.Dollars);

			// Now holding 14 VC, at least ten, the placement pays 250 dollars instead, while the
			// test ad's own 10 VC still arrive: 14 + 10 = 24.
			Play(Earn, "tap Collect reward");
			Assert.Equal(24, PlayerProfile.Instance.VCAmount);
			Assert.Equal(dollars + 250, PlayerProfile.Instance.Dollars);
			Assert.Contains("text AmountText: 250\n  image Icon: Dollars", Commands.Execute("show"));
		}

		[Fact]
		public void RewardedAd_TheBoostShopsFreeBoostAdGivesABoostWhenCollectedOnly()
		{
			Start();
			// Stops at the boost shop, where ButtonFreeBoost is the rewarded-ad button.
			Play("tap ButtonCareer", "tap Rookie Rumble", "tap StartButton", "tap ButtonNext");

			// The button pulses only when set to, one pulse however often it refreshes.
			RewardedAdButton free = UnityEngine.Object.FindObjectOfType<RewardedAdButton>();
			Vector3 scale = free.transform.localScale;
			// Without Pulsate the scale does not change over 0.3 s.
			Play("wait 0.3");
			Assert.Equal(scale, free.transform.localScale);
			free.Pulsate = true;
			// Two off/on cycles with Pulsate set must leave exactly one coroutine owned by the
			// button.
			free.enabled = false;
			free.enabled = true;
			free.enabled = false;
			free.enabled = true;
			Assert.Equal(1, Coroutines(free));

			Play("tap ButtonFreeBoost", "tap Skip Ad");
			Assert.Equal(0, Boosts());

			Play("tap ButtonFreeBoost", "tap Collect reward");
			Assert.Equal(1, Boosts());
			// The boost came from the ad, so no dollars were spent.
			Assert.Equal(0, PlayerProfile.Instance.Dollars);

			// A won boost is given back for nothing; the VC are the test ad's own.
			Play("tap OkButton", "tap Button#1");
			Assert.Equal(0, Boosts());
			Assert.Equal(10, PlayerProfile.Instance.VCAmount);
		}

		// A Fuse rewarded video closed unfinished, shown again and completed pays once.
		[Fact]
		public void RewardedAd_AFuseVideoShownAgainAfterAnUnfinishedShowPaysOnce()
		{
			Start();
			ShownFuseAd ad = new ShownFuseAd();
			ad.Shown();
			ad.Shown();
			int dollars = PlayerProfile.Instance.Dollars;

			// Fetches the private static completion delegate FuseSDK holds and calls it as the SDK
			// would on a finished video, with 100 coins.
			Action<FuseMisc.RewardedInfo> completed = (Action<FuseMisc.RewardedInfo>)typeof(FuseSDK).GetField("RewardedAdCompletedWithObject", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			completed(new FuseMisc.RewardedInfo { RewardItem = "Coin", RewardAmount = 100 });

			// Paid once: dollars + 100, not + 200, despite two shows.
			Assert.Equal(dollars + 100, PlayerProfile.Instance.Dollars);
		}

		[Fact]
		public void Wallet_AnAdsVcALevelUpsRewardAndASpendAreOneBalanceShownOnTheBar()
		{
			Start();
			// The free-boost ad adds the test ad's 10 VC to the bar.
			Play("tap ButtonCareer", "tap Rookie Rumble", "tap StartButton", "tap ButtonNext", "tap ButtonFreeBoost", "tap Collect reward", "tap OkButton");
			Assert.Contains("text DiamondsText: 10", Commands.Execute("show"));

			// XP 200 brings a level up whose reward lifts the bar from 10 to 20.
			PlayerProfile.Instance.XP = 200;
			Assert.Contains("text DiamondsText: 20", Commands.Execute("show"));

			// The buy spends 10, and Sparrow's own VC count agrees with the bar at 10, so both
			// read one balance.
			Play("tap ButtonBuy#1");
			Assert.Contains("text DiamondsText: 10", Commands.Execute("show"));
			Assert.Equal(10, Sparrow.GetInstance().VcGetAmount());
		}

		private static int Boosts()
		{
			// Counts filled slots in the boost storage array; empty slots are null.
			return Array.FindAll(RenviRel.Management.GarageManager.Instance.BoostStorage.Boosts, boost => boost != null).Length;
		}

		[Fact]
		public void Interstitials_MainMenuAdSkipsItsFirstCallMoreGamesCrossPromotesGameOverAdHidesTheUi()
		{
			Start();
			// No test ad at the main menu yet, since AdManager skips its first main-menu call.
			Assert.Null(UnityEngine.Object.FindObjectOfType<TestAdUnit>());

			// More Games opens a page through the host, not an ad.
			AdManager.Instance.ShowMoreGames();
			Assert.Equal("http://www.garvafen.com", Host.OpenedUrl);

			Play(ToGameOver);
			Assert.Contains("Test Ad", GUI.Drawn);
			// The GUI manager is off while the interstitial shows and for 0.4 s after Skip, and
			// back on by 0.6 s.
			Assert.False(GuiManager.Instance.enabled);
			Play("tap Skip Ad", "wait 0.4");
			Assert.False(GuiManager.Instance.enabled);
			Play("wait 0.2");
			Assert.True(GuiManager.Instance.enabled);

			Play("tap ButtonHome");
			// Back home, the main-menu ad is now shown, its first call already skipped.
			Assert.Equal("main_menu", UnityEngine.Object.FindObjectOfType<TestAdUnit>().placement);
		}

		[Fact]
		public void Interstitials_OnceAdsAreBoughtAwayTheGameOverAdIsNotShownButThePlayersOwnAdsAre()
		{
			Start();
			GoogleIAB.PayForTesting = true;
			try
			{
				// ButtonBuy#3 is the purchase that sets AdsRemoved; the finally turns paid
				// purchases off again even if Play throws.
				Play("tap BuyCurrencyButton", "tap ButtonBuy#3");
			}
			finally
			{
				GoogleIAB.PayForTesting = false;
			}
			Assert.True(AdManager.Instance.AdsRemoved);
			// The notice appears within 0.5 s and is gone 2 s later; "back" leaves the shop.
			Play("wait 0.5");
			Assert.Contains("text TextNotice: Upgrade installed!", Commands.Execute("show"));
			Play("wait 2");
			Assert.DoesNotContain("TextNotice", Commands.Execute("show"));
			Play("back");

			Play(ToGameOver);
			Assert.DoesNotContain("Test Ad", GUI.Drawn);
			// Interstitials are gone but rewarded ads still show.
			Play("wait 1", Earn);
			Assert.Contains("Test Ad (Rewarded)", GUI.Drawn);
			Play("tap Skip Ad");

			AdManager.Instance.ShowMoreGames();
			Assert.Equal("http://www.garvafen.com", Host.OpenedUrl);
		}

		[Fact]
		public void Config_ConfiguredNetworksStartAndRegisterUnconfiguredOnesRemoveThemselves()
		{
			Host.Reset();
			// These statics survive Host.Reset in this test, so the Flurry session is ended and
			// the Fuse values cleared before each start.
			FlurryAndroid.onEndSession();
			SfFuseboxxConfig.isFuseAPIReady = false;
			SfFuseboxxConfig._vcReward = 0;
			SetConfig();
			Scenes.Start();

			foreach (string name in new[] { "EditorTestAds", "EmptyAds", "AdMob", "Flurry", "Fuseboxx", "Facebook" })
			{
				Assert.NotNull(Config(name));
			}
			Assert.Equal("flurry-key", FlurryAndroid.SessionApiKey);
			Assert.Contains("Log: AdMob: init admob-app", Host.Log);
			// Registered, so asked first to cache: AdMob the interstitials, Fuse the rest, whose
			// offline answer passes each placement on to the editor's test ad.
			Assert.Contains("Log: AdMob: interstitial requested for admob-unit, no network", Host.Log);
			Assert.Contains("Log: Fuse: no ad for zone \"\", no network", Host.Log);
			Assert.Contains("Log: Sparrow: placement \"earn_diamonds\" cached", Host.Log);
			// The Fuse config parsed the "sf-fuse-reward" key, "7".
			Assert.Equal(7, SfFuseboxxConfig._vcReward);

			// A second start without SetConfig: AdMob, Flurry and Fuse remove themselves and log
			// nothing, while EditorTestAds stays.
			Host.Reset();
			FlurryAndroid.onEndSession();
			SfFuseboxxConfig.isFuseAPIReady = false;
			Scenes.Start();

			Assert.Null(Config("AdMob"));
			Assert.Null(Config("Flurry"));
			Assert.Null(Config("Fuseboxx"));
			Assert.NotNull(Config("EditorTestAds"));
			Assert.Null(FlurryAndroid.SessionApiKey);
			Assert.DoesNotContain(Host.Log, line => line.StartsWith("Log: AdMob") || line.StartsWith("Log: Fuse:"));
		}

		[Fact]
		public void Config_SwitchedOffNetworksRemoveThemselvesThoughConfigured()
		{
			Host.Reset();
			FlurryAndroid.onEndSession();
			SetConfig();
			// Loading without Scenes.Start runs no frame yet, so switchedOn is cleared before the
			// configs start in Host.Frame.
			Scenes.Register();
			Host.LoadScene(Scenes.First);
			Config("AdMob").GetComponent<SfAdMobConfig>().switchedOn = false;
			Config("Flurry").GetComponent<SfFlurryConfig>().switchedOn = false;
			Config("EditorTestAds").GetComponent<SfEditorTestAds>().switchedOn = false;
			Host.Frame();

			Assert.Null(Config("AdMob"));
			Assert.Null(Config("Flurry"));
			Assert.Null(Config("EditorTestAds"));
			Assert.Null(FlurryAndroid.SessionApiKey);
			Assert.DoesNotContain("Log: AdMob: init admob-app", Host.Log);
		}

		[Fact]
		public void Placements_APlacementWaitsOutItsFirstProvidersInterval()
		{
			Start();
			// Marks the first main-menu call as already skipped so the first ShowMainMenuAd here
			// shows.
			SetStatic(typeof(AdManager), "hasSkippedFirstMainMenuAd", true);
			// With a 5 s interval: shown at t, refused at t + 3, shown again at t + 5. Host.Frame
			// runs OnGUI so GUI.Drawn holds the ad's texts.
			SfLibAdPlacementManager.getAdPlacement("main_menu").providers[0]._min_time_interval = 5f;

			AdManager.Instance.ShowMainMenuAd();
			Host.Frame();
			Assert.Contains("Test Ad", GUI.Drawn);
			Play("tap Skip Ad", "wait 3");

			AdManager.Instance.ShowMainMenuAd();
			Host.Frame();
			Assert.DoesNotContain("Test Ad", GUI.Drawn);

			Play("wait 2");
			AdManager.Instance.ShowMainMenuAd();
			Host.Frame();
			Assert.Contains("Test Ad", GUI.Drawn);
		}

		[Fact]
		public void Placements_OutOfDevelopmentModeTheEditorAdGoesAndTheNextProviderServes()
		{
			Host.Reset();
			SetStatic(typeof(AdManager), "hasSkippedFirstMainMenuAd", true);
			Scenes.Register();
			Host.LoadScene(Scenes.First);
			// Turned off before the first frame, so the editor ad config removes itself when it
			// starts.
			Sparrow.GetInstance().developmentMode = false;
			Host.Frame();
			Play("tap ButtonOK");

			Assert.Null(Config("EditorTestAds"));
			AdManager.Instance.ShowMainMenuAd();
			Host.Frame();
			Assert.DoesNotContain("Test Ad", GUI.Drawn);
			Assert.Contains("Log: Sparrow: Empty Ad - Show", Host.Log);
		}

		[Fact]
		public void Analytics_MissionStartAndFinishAndRewardedAdOpenReachGameAnalytics()
		{
			Start();
			GameAnalytics.DesignEvents.Clear();
			Play(ToGameOver);
			Play("tap Skip Ad", "wait 1", Earn);

			// Mission start and finish carry the value 1; the ad-open event carries none, hence
			// null.
			Assert.Contains(new KeyValuePair<string, float?>("progression:mission:started", 1f), GameAnalytics.DesignEvents);
			Assert.Contains(new KeyValuePair<string, float?>("progression:mission:finished", 1f), GameAnalytics.DesignEvents);
			Assert.Contains(new KeyValuePair<string, float?>("misc:ads:rewarded:opened", null), GameAnalytics.DesignEvents);
		}

		[Fact]
		public void Analytics_DottedNamesAreSentWithColonsAndDictionariesAreNotSent()
		{
			Start();
			GameAnalytics.DesignEvents.Clear();

			AnalyticsManager.TrackEvent("shop.opened");
			AnalyticsManager.TrackEvent("shop.bought", new Dictionary<string, object> { { "item", "vc_small" } });

			// Only the dotted event arrives, renamed with a colon; the one with a dictionary is
			// not sent.
			Assert.Equal(new[] { new KeyValuePair<string, float?>("shop:opened", null) }, GameAnalytics.DesignEvents);
		}

		[Fact]
		public void Facebook_TheIconOpensTheConfiguredPageOnceTheConfigHasStartedAndNothingBefore()
		{
			Host.Reset();
			// Clears the page URL so only the config can supply it; Sparrow disabled before the
			// first frame keeps the config from starting.
			SetStatic(typeof(SfFacebookConfig), "_fabebookPageUrl", null);
			Scenes.Register();
			Host.LoadScene(Scenes.First);
			Sparrow.GetInstance().enabled = false;
			Host.Frame();
			Play("tap ButtonOK", "tap FacebookIcon");
			Assert.DoesNotContain(Host.Log, line => line.StartsWith("Log: OpenURL"));

			Sparrow.GetInstance().enabled = true;
			// Re-enabled, a 0.1 s wait lets the config start; the next tap opens the configured
			// page.
			Play("wait 0.1", "tap FacebookIcon");
			Assert.Equal("http://www.studio.example/facebook", Host.OpenedUrl);
		}

		[Fact]
		public void DebugGui_ShowsTheMessagesPostedEachFrameAndWarnsPastTwenty()
		{
			Start();
			new GameObject("DebugGui").AddComponent<DebugGui>();
			Poster poster = new GameObject("Poster").AddComponent<Poster>();

			poster.Texts = new[] { "speed 12", "gear 2" };
			Host.Frame();
			Assert.Contains("OnGUI: speed 12 | gear 2", Commands.Execute("show"));

			poster.Texts = new[] { "speed 13" };
			Host.Frame();
			// Only this frame's message shows; the newline checks the line ends after it.
			Assert.Contains("OnGUI: speed 13\n", Commands.Execute("show"));

			poster.Texts = Array.ConvertAll(new int[20], i => "line");
			Host.Frame();
			// Each posted message is one drawn text: 20 give no warning, 21 give one.
			Assert.Equal(20, GUI.Drawn.Count);
			Assert.DoesNotContain("Warning: Displaying too many DebugGuiMessages!", Host.Log);

			poster.Texts = Array.ConvertAll(new int[21], i => "line");
			Host.Frame();
			Assert.Equal(21, GUI.Drawn.Count);
			Assert.Contains("Warning: Displaying too many DebugGuiMessages!", Host.Log);

			// Once nothing is posted, nothing stays drawn.
			poster.Texts = new string[0];
			Host.Frame();
			Assert.Empty(GUI.Drawn);
		}
	}
}
