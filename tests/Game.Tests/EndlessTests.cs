using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Player;
using RenviRel.AI.Agents.Derby.Destruction;
using RenviRel.AI.Agents.Derby.Endless;
using RenviRel.Gameplay;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using Random = UnityEngine.Random;

namespace Game.Tests
{
	// Endless mode (Part 6), played from the start through typed commands: the run with its
	// tutorial, waves, cutscenes and menus (job 1), the endless AI (job 2), leaderboards (job 3)
	// and the nested-coroutine check (job 4). A crash at speed 50 deals 25 damage, times the
	// attacker's attack multiplier (0.3 for a first-wave opponent).
	public class EndlessTests
	{
		private static EndlessGameMode Mode
		{
			get { return GameModeManager.Instance.GameMode as EndlessGameMode; }
		}

		private static string Show()
		{
			return Commands.Execute("show");
		}

		private static AdvancedCar Opponent(int number)
		{
			return Mode.SpawnedCars.Find(car => car.name == "OpponentCar" + number);
		}

		private static List<DerbyEndlessCarAI> Opponents()
		{
			return Mode.SpawnedCars.FindAll(car => car != Mode.PlayerCar).ConvertAll(car => car.GetComponent<DerbyEndlessCarAI>());
		}

		// From the startup message to the endless mission, through the main menu and the garage.
		private static void OpenEndless()
		{
			Host.Reset();
			Scenes.Start();
			Play("tap ButtonOK", "tap ButtonEndless", "tap ButtonNext", "tap ButtonStart", "wait 1");
		}

		// The player rams the opponent until it is wrecked; returns the hits.
		private static int Ram(int number)
		{
			int hits = 0;
			while (Opponent(number) != null)
			{
				Play("crash Player OpponentCar" + number + " 50");
				hits++;
			}
			return hits;
		}

		private static int LogIndex(string line, int from = 0)
		{
			int index = Host.Log.FindIndex(from, entry => entry == line);
			Assert.True(index >= 0, "No log line \"" + line + "\".");
			return index;
		}

		private static string Text(string name)
		{
			foreach (string line in Show().Split('\n'))
			{
				if (line.StartsWith("  text " + name + ": "))
				{
					return line.Substring(("  text " + name + ": ").Length);
				}
			}
			return null;
		}

		[Fact]
		public void EndlessRun_TutorialWavesWithCutscenesScoreAndGameOver()
		{
			OpenEndless();

			// The first run opens paged on the tutorial, the game paused; Start ends it.
			Assert.Contains("menus: EndlessTutorialMenu", Show());
			Assert.Equal("1/3", Text("TextCurrentStep"));
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("No control \"ButtonStart\" on screen.", Commands.Execute("tap ButtonStart"));
			Play("tap ButtonNext", "tap ButtonNext");
			Assert.Equal("3/3", Text("TextCurrentStep"));
			Play("tap ButtonStart");

			// Wave 1 comes with a cutscene: the player is invincible, AI and controls are off.
			Assert.Contains("menus: CutsceneControlMenu", Show());
			Assert.Equal(3, Opponents().Count);
			Assert.All(Opponents(), ai => Assert.False(ai.enabled));
			Assert.All(Opponents(), ai => Assert.Equal(0.3f, ai.Car.VehicleDamage.AttackDamageMultiplier, 3));
			Play("crash OpponentCar1 Player 50");
			Assert.Equal(100f, Mode.PlayerCar.VehicleDamage.Health);
			Assert.StartsWith("No control", Commands.Execute("hold ButtonPedalAccel 1"));
			Play("tap ButtonSkip");
			LogIndex("Log: Cutscene SpawnOpponentCutscene skipped.");
			Assert.All(Opponents(), ai => Assert.True(ai.enabled));
			Assert.Contains("menus: \n", Show());
			Assert.Equal("1", Text("TextWave"));

			// Opponents crashing into each other score nothing; the player's hits score ten a
			// point of damage, a wrecking one 500 instead. The last wreck ends the wave; its
			// score counts from the end of the cutscene, the total from the start.
			for (int i = 0; i < 3; i++)
			{
				Play("crash OpponentCar1 OpponentCar2 50", "crash OpponentCar2 OpponentCar3 50", "crash OpponentCar3 OpponentCar1 50");
			}
			int hits = Ram(1) + Ram(2) + Ram(3);
			float health = Mode.PlayerCar.VehicleDamage.Health;
			Assert.Equal(100f - 7.5f * hits, health, 3);
			Play("wait 4");
			Assert.Contains("menus: EndlessWaveResultMenu", Show());
			int waveScore = 250 * (hits - 3) + 3 * 500;
			Assert.Equal(waveScore.ToString(), Text("TextWaveScore"));
			Assert.Equal((waveScore + 250).ToString(), Text("TextScore"));

			// The menu lists the four multipliers, then Next rolls the bonus into the total.
			Play("wait 2");
			string result = Show();
			foreach (string bonus in new[] { "Health bonus", "Time bonus", "Best smash bonus", "Round bonus" })
			{
				Assert.Contains("text TextMultiplier: " + bonus, result);
			}
			Assert.Contains("TextMultiplication: x" + (1f + 0.5f * health / 100f).ToString("0.00"), result);
			Assert.Contains("TextMultiplication: x1.30", result);
			// The time bonus runs down from 1 over two minutes; the wave took a few seconds.
			string logged = Host.Log[LogIndex("Log: Wave score without multipliers: " + waveScore) + 1];
			float withBonus = float.Parse(logged.Substring(logged.LastIndexOf(' ') + 1), System.Globalization.CultureInfo.InvariantCulture);
			Assert.InRange(withBonus, waveScore * (2.3f + 0.5f * health / 100f - 0.1f), waveScore * (2.3f + 0.5f * health / 100f));
			int total = 250 + Mathf.CeilToInt(withBonus);
			Play("tap ButtonNext", "wait 1.5");
			Assert.Equal(total.ToString(), Text("TextScore"));

			// The next wave is harder; the player got a quarter of the health back.
			Play("wait 1");
			LogIndex("Log: Cutscene OpponentDestroyedCutscene playing.");
			Play("tap ButtonSkip");
			int wave2 = LogIndex("Log: Cutscene SpawnOpponentCutscene playing.", LogIndex("Log: Cutscene OpponentDestroyedCutscene skipped."));
			Assert.Equal(3, Host.Log.GetRange(wave2 - 3, 3).FindAll(line => line.EndsWith(" set to 0.1")).Count);
			Assert.All(Opponents(), ai => Assert.Equal(0.35f, ai.Car.VehicleDamage.AttackDamageMultiplier, 3));
			Assert.Equal(health + 25f, Mode.PlayerCar.VehicleDamage.Health, 3);
			Play("tap ButtonSkip");
			Assert.Equal("2", Text("TextWave"));

			// The player's wreck ends the run: the wave result, then the game over menu.
			int crashes = 0;
			while (Mode.SpawnedCars.Contains(Mode.PlayerCar))
			{
				Play("crash Player OpponentCar" + (crashes++ % 3 + 1) + " 50");
			}
			Play("wait 3");
			Assert.Contains("menus: EndlessWaveResultMenu", Show());
			Assert.Equal((total + 250 * (crashes - 1)).ToString(), Text("TextScore"));
			Play("tap ButtonNext", "wait 1.5");
			string highscore = Text("TextScore");
			Play("wait 1.5", "tap Skip Ad", "tap NextButton", "wait 1");
			string over = Show();
			Assert.Contains("menus: EndlessGameOverMenu\n", over);
			Assert.Contains("text TextRewardCrashMoney: " + (25 + 25 * (hits - 3 + crashes - 1) + 3 * 15), over);
			Assert.Contains("text TextRewardWaveMoney: 400", over);
			Assert.Contains("text TextRewardXP: 300", over);
			Assert.Contains("text TextWaveReached: 2", over);
			Assert.Contains("text TextHighscore: " + highscore, over);

			// Garage (back again), then the main menu.
			Play("tap ButtonGarage");
			Assert.Contains("image HeaderEndless: Endless", Show());
			Play("tap ButtonBack", "tap ButtonMainMenu", "wait 2");
			Assert.Contains("scene MainMenu", Show());
		}

		[Fact]
		public void EndlessAI_AimsAtThePlayerOnlyAndKeepsThePlayerAsItsRevengeTarget()
		{
			// Starting grudges under which an opponent counting the others would turn on one.
			Random.seed = 1;
			OpenEndless();
			Play("tap ButtonNext", "tap ButtonNext", "tap ButtonStart", "tap ButtonSkip");

			// An opponent rams another, then the player keeps touching the first opponent for ten
			// seconds while the others keep out of the fight.
			Play("crash OpponentCar2 OpponentCar3 50");
			for (int i = 0; i < 5; i++)
			{
				Play("crash Player OpponentCar1 10", "wait 2");
			}

			Assert.All(Opponents(), ai => Assert.Same(Mode.PlayerCar.transform, ai.Target));
			FieldInfo revenge = typeof(DestructionDerbyCarAI).GetField("lastAttacker", BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.Same(Mode.PlayerCar, revenge.GetValue(Opponent(1).GetComponent<DerbyEndlessCarAI>()));
			Assert.Null(revenge.GetValue(Opponent(3).GetComponent<DerbyEndlessCarAI>()));
		}

		// Loses both rear wheels against the opponents: the run ends, disqualified.
		private static void LoseRearWheels()
		{
			Play("tap ButtonSkip", "crash Player:WheelRL OpponentCar1 50", "crash Player:WheelRR OpponentCar2 50", "crash Player:WheelRL OpponentCar3 50", "crash Player:WheelRR OpponentCar1 50");
			Assert.Contains("text CauseRearWheelsGone: Disqualified: both rear wheels lost", Show());
			Play("wait 4");
			Assert.Contains("menus: EndlessWaveResultMenu", Show());
			Play("tap ButtonNext", "wait 4", "tap Skip Ad", "wait 1");
		}

		[Fact]
		public void Leaderboard_SignsInFirstSubmitsTheHighScoreAndShowsTheBoard_ThenEachRunEndSubmits()
		{
			OpenEndless();
			Host.SetSocialSignIn(false);
			Play("tap ButtonNext", "tap ButtonNext", "tap ButtonStart");
			LoseRearWheels();
			Assert.DoesNotContain(Host.Log, line => line.StartsWith("Log: Submitting") || line.StartsWith("Exception"));
			string over = Show();
			Assert.Contains("menus: EndlessGameOverMenu\n", over);
			Assert.Contains("image Icon: Google Play Games", over);
			string highscore = Text("TextHighscore");

			// A failed sign-in shows the login-failed box.
			Play("tap ButtonGameService");
			Assert.Contains("There was a problem signing in to Google Play Games.", Show());
			Assert.DoesNotContain(Host.Log, line => line.StartsWith("Log: Social: score"));
			Play("tap ButtonOK", "wait 1");

			Host.SetSocialSignIn(true);
			Play("tap ButtonGameService");
			int submitted = LogIndex("Log: Social: score " + highscore + " reported to leaderboard endless_highscore.");
			LogIndex("Log: Social: leaderboards shown (1).", submitted);

			// Signed in, the next run's end submits its score; the tutorial is not shown again.
			Play("tap ButtonRestart", "wait 1");
			Assert.Contains("menus: CutsceneControlMenu", Show());
			LoseRearWheels();
			string second = Text("TextHighscore");
			int again = LogIndex("Log: Submitting " + second + " score to leaderboard Endless high scores (RenviRel.Social.Leaderboard)", submitted);
			LogIndex("Log: Social: score " + second + " reported to leaderboard endless_highscore.", again);
		}

		[Fact]
		public void TestThingLel_TestRunsItsNestedCoroutinesToDone()
		{
			OpenEndless();

			// The editor runs a component's context menu item by its method.
			TestThingLel thing = UnityEngine.Object.FindObjectOfType<TestThingLel>();
			Array.Find(typeof(TestThingLel).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic),
				m => Array.Exists(m.GetCustomAttributes<ContextMenu>().ToArray(), item => item.menuItem == "Test")).Invoke(thing, null);

			Play("wait 1");
			Assert.True(LogIndex("Log: Done.") > LogIndex("Log: Done. Returning"));
		}

		[Fact]
		public void ScoreMultipliers_AddTheBonusesThatPassToOne()
		{
			List<ScoreMultiplier> multipliers = new List<ScoreMultiplier> { new HealthScoreMultiplier(), new TimeScoreMultiplier(), new BestSmashScoreMultiplier(), new WaveScoreMultiplier() };
			Func<EndlessWaveResult, float> combined = result =>
			{
				multipliers.ForEach(m => m.Result = result);
				return ScoreMultiplier.GetCombinedMultiplier(multipliers);
			};

			// 40% health, a minute, a best smash of 7.5 in wave 3: 1 + 0.2 + 0.5 + 0.15 + 0.5.
			Assert.Equal(2.35f, combined(new EndlessWaveResult { HealthLeftNormalized = 0.4f, ElapsedTime = 60f, HighestSmashDamage = 7.5f, WaveReached = 3 }), 3);

			// Past two minutes the time bonus fails and a smash counts up to 15 damage.
			Assert.Equal(1.8f, combined(new EndlessWaveResult { HealthLeftNormalized = 1f, ElapsedTime = 150f, HighestSmashDamage = 30f, WaveReached = 1 }), 3);
			Assert.Equal(new[] { true, false, true, true }, multipliers.ConvertAll(m => m.Passed));
		}

		[Fact]
		public void ScoreTracker_FoldsTheMultipliedBufferInOnceNoPointsCameForTheDelay()
		{
			Host.Reset();
			ScoreTracker tracker = new ScoreTracker { ScoreBufferFlushDelay = 1f, ScoreMultiplier = 2 };
			tracker.AddScore(100);
			Assert.Equal(200, tracker.Score);
			Assert.Equal("+100 x2", tracker.GetScoreBufferText());

			// Each 0.02 s frame counts towards the delay, which new points restart.
			for (int i = 0; i < 30; i++)
			{
				tracker.Update();
			}
			tracker.AddScore(50);
			for (int i = 0; i < 45; i++)
			{
				tracker.Update();
			}
			Assert.Equal(0, tracker.ScoreWithoutBuffer);
			for (int i = 0; i < 10; i++)
			{
				tracker.Update();
			}
			Assert.Equal(300, tracker.ScoreWithoutBuffer);
			Assert.Equal("", tracker.GetScoreBufferText());

			// A score set through the multiplied buffer is the score asked for; a flush that
			// resets the multiplier sets it back to 1.
			tracker.Score = 305;
			Assert.Equal(305, tracker.Score);
			tracker.ResetMultiplierAfterBufferFlush = true;
			for (int i = 0; i < 55; i++)
			{
				tracker.Update();
			}
			Assert.Equal(305, tracker.ScoreWithoutBuffer);
			tracker.AddScore(10);
			Assert.Equal(315, tracker.Score);
		}
	}
}
