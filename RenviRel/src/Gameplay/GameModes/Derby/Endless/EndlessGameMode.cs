/*
 * Runs endless derby waves in which the player fights three AI opponents at a time, each wave
 * harder than the last, until the player's car breaks. StartGameMode shows the tutorial menu the
 * first time and then calls StartEndless, which spawns a wave and plays the intro cutscene. When
 * that cutscene completes, play unfreezes and a fresh EndlessWaveResult starts. Once only the
 * player remains, OnWaveCompleted slows time, ShowWaveResult adds the multiplier bonus, and
 * closing that menu raises the wave and plays the destroyed cutscene, which clears the wrecks,
 * heals the player and spawns the next wave. Smash damage and wrecks add score to both a run-long
 * ScoreTracker and the current WaveResult.
 */
using System.Collections.Generic;
using ZalvaTor.Camera;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.AI;
using RenviRel.AI.Agents.Derby.Endless;
using RenviRel.AI.Profiles;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Cinematics;
using RenviRel.Gameplay.GameModes.Derby.Destruction;
using RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.GameModes.Endless;
using RenviRel.Social;
using RenviRel.Social.Services;
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby.Endless
{
	public class EndlessGameMode : DestructionDerbyGameMode
	{
		/// <summary>
		/// PlayerPrefs key; a missing key reads as 0, so the tutorial is shown until
		/// OnTutorialMenuClosed stores 1.
		/// </summary>
		const string PpKeyTutorialCompleted = "ENDLESS_TUTORIAL_COMPLETED";

		/// <summary>
		/// Points per unit of smash damage the player deals; see OnCarCollision.
		/// </summary>
		const int ScorePerDamage = 10;
		const int ScorePerCarWrecked = 500;
		const int RewardCoinsPerWave = 200;
		const int RewardXpPerWave = 150;

		string TextWaveFormat = "ROUND: {0}";

		/// <summary>
		/// Added to opponent difficulty for each wave after the first, on top of a base of 0.05:
		/// with the default, wave 3 gives 0.05 + 2 × 0.05 = 0.15.
		/// </summary>
		[Range(0f, 1f)]
		public float DifficultyIncreasePerWave = 0.05f;
		/// <summary>
		/// Fraction of max health given back to the player between waves.
		/// </summary>
		[Range(0f, 1f)]
		public float PlayerHealthRestore = 0.25f;

		Cutscene spawnOpponentCutscene;
		Cutscene opponentDestroyedCutscene;
		/// <summary>
		/// The cutscene the skip button acts on; set in PlayCutscene.
		/// </summary>
		Cutscene activeCutscene;
		/// <summary>
		/// Opponents of the current wave; replaced by SpawnWave and cleared when the destroyed
		/// cutscene ends.
		/// </summary>
		List<DerbyEndlessCarAI> spawnedAi;

		/// <summary>
		/// Last car to break; OnWaveCompleted points the camera at it.
		/// </summary>
		AdvancedCar brokenCar;
		FovTuner camFovTuner;
		ScoreTracker scoreTracker;
		/// <summary>
		/// False until StartEndless, so UpdateGameMode does nothing while the tutorial menu is
		/// open.
		/// </summary>
		bool started;
		/// <summary>
		/// Bonus multipliers applied to each wave's score in ShowWaveResult.
		/// </summary>
		List<ScoreMultiplier> scoreMultipliers;

		int currentWave;
		TextMesh textWave;

		public EndlessWaveResult WaveResult;

		bool TutorialCompleted
		{
			get { return PlayerPrefs.GetInt(PpKeyTutorialCompleted) == 1; }
			set
			{
				PlayerPrefs.SetInt(PpKeyTutorialCompleted, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}
			

		/// <summary>
		/// Setting the wave goes through SetCurrentWave so the world text and the HUD stay in step.
		/// </summary>
		int CurrentWave { get { return currentWave; } set { SetCurrentWave(value); } }

		protected override void AwakeGameMode ()
		{
			// Turned off before the base awake so no cars are auto-spawned; only the player spawns
			// here, and opponents come with each wave.
			autoSpawnCars = false;

			base.AwakeGameMode();
			rewardCoinsWreckCar = 15;
			scoreTracker = new ScoreTracker() { ScoreBufferFlushDelay = 3f };
			hudDerby.SetDisplayMode(DerbyHudPart.DisplayMode.Endless);
			hudDerby.SetScoreTracker(scoreTracker);
			hudDerby.SetDestructionPositionEnabled(false);

			GameObject cutsceneGo = GameObject.Find("OpponentDestroyedCutscene");
			if (cutsceneGo)
			{
				opponentDestroyedCutscene = cutsceneGo.GetComponent<Cutscene>();
				opponentDestroyedCutscene.OnCompleted += OnOpponentDestroyedCutsceneCompleted;
			}

			cutsceneGo = GameObject.Find("SpawnOpponentCutscene");
			if (cutsceneGo)
			{
				spawnOpponentCutscene = cutsceneGo.GetComponent<Cutscene>();
				spawnOpponentCutscene.OnCompleted += OnSpawnOpponentCutsceneCompleted;
			}

			GameObject textWaveGo = GameObject.Find("TextWave");
			if (textWaveGo)
			{
				textWave = textWaveGo.GetComponent<TextMesh>();
				textWave.text = string.Format(TextWaveFormat, 1);
			}

			scoreMultipliers = new List<ScoreMultiplier>()
			{
				new HealthScoreMultiplier(),
				new TimeScoreMultiplier(),
				new BestSmashScoreMultiplier(),
				new WaveScoreMultiplier()
			};

			SpawnPlayer(true);
		}

		public override void StartGameMode ()
		{
			base.StartGameMode();

			Camera main = Camera.main;
			if (main != null)
				camFovTuner = main.GetComponent<FovTuner>();

			// Only show the tutorial menu when the player presses the endless button the first time.
			if (TutorialCompleted)
				StartEndless();
			else
			{
				// The game stays paused while the tutorial menu is up; OnTutorialMenuClosed
				// unpauses, marks the tutorial done and starts the first wave.
				AwesomeCore.Instance.IsPaused = true;
				EndlessTutorialMenu menu = Manager<MenuManager>.Instance.ActivateMenu<EndlessTutorialMenu>();
				menu.OnClosed += OnTutorialMenuClosed;
			}
		}

		void OnTutorialMenuClosed ()
		{
			AwesomeCore.Instance.IsPaused = false;
			TutorialCompleted = true;
			StartEndless();
		}

		protected override void UpdateGameMode ()
		{
			// game mode not started during tutorial
			if (!started)
				return;

			base.UpdateGameMode();
			// The wave time feeds the time bonus in ShowWaveResult.
			WaveResult.ElapsedTime += Time.deltaTime;
		}

		void SetPlayerCameraEnabled (bool enableCamera)
		{
			CameraManager manager = Manager<CameraManager>.Instance;
			CameraInterface iface = manager.CameraInterface;

			// The camera is retargeted to the player before it is enabled, since OnWaveCompleted
			// pointed it at the wrecked car.
			if (enableCamera)
				iface.SetTarget(PlayerCar.COM);

			iface.SetEnabled(enableCamera);
		}

		protected override string GetKeyPrefix ()
		{
			return "DERBY_ENDLESS";
		}

		// the player always respawns at the first spawn point
		public override void RespawnCar (AdvancedCar car)
		{
			// The player always uses SpawnPoints[0], which SpawnWave never gives to an opponent.
			if (car == PlayerCar)
				RespawnCar(car, SpawnPoints[0]);
			else
				base.RespawnCar(car);
		}

		/// <summary>
		/// Left empty, so no ranking list is built from broken cars in this mode.
		/// </summary>
		protected override void UpdateRankings ()
		{
			
		}

		/// <summary>
		/// Rewards scale with the wave reached, e.g. wave 4 pays 4 × 200 = 800 coins and 4 × 150 =
		/// 600 XP.
		/// </summary>
		protected override void UpdatePlayerRewards ()
		{
			Rewards.CompletionMoney = CurrentWave * RewardCoinsPerWave;
			Rewards.XPGained = CurrentWave * RewardXpPerWave;
		}

		void AddScore (int score)
		{
			scoreTracker.AddScore(score);
			// Each point goes both to the run total and to the current wave, whose total is the
			// base for the wave bonus.
			WaveResult.Score += score;
		}

		/// <summary>
		/// With cutscene mode on, the HUD, camera control, FOV tuner, AI, auto-flip and respawning
		/// are off, the player is invincible, hardware buttons are ignored and a skip menu is
		/// shown; turning it off undoes each of these and closes the skip menu only if it is still
		/// the active menu.
		/// </summary>
		void SetCutsceneModeEnabled (bool enableCutsceneMode)
		{
			// Disable hud while in cutscenes.
			HudManager.IsHudEnabled = !enableCutsceneMode;

			// Disable user input for the PlayerCar
			SetPlayerCameraEnabled(!enableCutsceneMode);
			camFovTuner.enabled = !enableCutsceneMode;
			SetAiEnabled(!enableCutsceneMode);
			AutoFlipPlayerCar = !enableCutsceneMode;
			PlayerCar.VehicleDamage.IsInvincible = enableCutsceneMode;
			isRespawningAllowed = !enableCutsceneMode;

			// Menu stuff.
			MenuManager manager = Manager<MenuManager>.Instance;
			if (enableCutsceneMode)
			{
				// Show skip button
				CutsceneControlMenu menu = manager.ActivateMenu<CutsceneControlMenu>();
				menu.ButtonSkip.OnClicked += OnButtonSkipCutsceneClicked;
			}
			else
			{
				// Hide skip button
				if (manager.ActiveMenu != null && manager.ActiveMenu is CutsceneControlMenu)
					manager.DeactivateMenu();
			}
				
			manager.UseHardwareButtons = !enableCutsceneMode;
		}

		void PlayCutscene (Cutscene cutscene)
		{
			// Cutscene mode goes on first, which shows the skip button that acts on
			// activeCutscene.
			SetCutsceneModeEnabled(true);

			activeCutscene = cutscene;
			cutscene.Play();
		}

		void OnSpawnOpponentCutsceneCompleted (Cutscene cutscene)
		{
			SetCutsceneModeEnabled(false);

			// Let the game begin!
			WaveResult = new EndlessWaveResult();
			// A fresh result per wave, so time, score and best smash count only from this point;
			// the respawn stationary timer starts again from zero.
			currentRespawnStationaryTime = 0f;
		}

		void OnOpponentDestroyedCutsceneCompleted (Cutscene cutscene)
		{
			SetCutsceneModeEnabled(false);

			// The previous wave's wrecks are destroyed before the player is healed and the next
			// wave spawns.
			for (int i = 0; i < spawnedAi.Count; i++)
			{
				DerbyEndlessCarAI ai = spawnedAi[i];
				DestroyCar(ai.Car);
			}

			spawnedAi.Clear();

			// Increase a given % of the player health and repair all wheels
			float maxHealth = PlayerCar.VehicleDamage.MaxHealth;
			// Example: max health 100 with a restore of 0.25 and health at 40 gives 65; the wheels
			// are repaired as well.
			PlayerCar.VehicleDamage.Health += PlayerHealthRestore * maxHealth;
			PlayerCar.VehicleDamage.RepairWheels();

			SpawnWave();
		}

		void StartEndless ()
		{
			started = true;
			// Wave 1 is set before spawning, since SpawnOpponent reads CurrentWave for difficulty,
			// attack damage and the roof number.
			CurrentWave = 1;
			SpawnWave();
		}

		void SetCurrentWave (int value)
		{
			currentWave = value;

			if (textWave != null)
				textWave.text = string.Format(TextWaveFormat, CurrentWave);

			hudDerby.TextWave.text = currentWave.ToString();
		}

		[ContextMenu("Show wave result")]
		void ShowWaveResult ()
		{
			DerbyCarDamage playerDamage = PlayerCar.VehicleDamage;
			WaveResult.WaveReached = currentWave;
			// Clamped to 0–1 so the health bonus stays between 0 and 0.5.
			WaveResult.HealthLeftNormalized = Mathf.Clamp(playerDamage.Health / playerDamage.MaxHealth, 0f, 1f);

			for (int i = 0; i < scoreMultipliers.Count; i++)
			{
				ScoreMultiplier multiplier = scoreMultipliers[i];
				multiplier.Result = WaveResult;
			}

			// Calculate new score
			int scoreWithoutBonus = WaveResult.Score;
			float scoreWithBonus = WaveResult.Score * ScoreMultiplier.GetCombinedMultiplier(scoreMultipliers);
			float scoreDifference = (scoreWithBonus - scoreWithoutBonus);
			int currentScore = scoreTracker.Score;
			int newScore = Mathf.CeilToInt(scoreTracker.Score + scoreDifference);
			scoreTracker.SetScore(newScore);

			Debug.Log("Wave score without multipliers: " + scoreWithoutBonus);
			Debug.Log("Wave score with multipliers: " + scoreWithBonus);
			Debug.Log("Difference (bonus score): " + scoreDifference);
			Debug.Log("Highscore: " + currentScore + " > " + newScore);

			// The menu receives the run score from before the bonus along with the wave result and
			// the multipliers.
			EndlessWaveResultMenu menu = Manager<MenuManager>.Instance.ActivateMenu<EndlessWaveResultMenu>();
			menu.OnClosed += OnWaveResultMenuClosed;
			menu.Show(currentScore, WaveResult, scoreMultipliers);
		}


		protected override void Finish ()
		{
			base.Finish();

			// Unbind events
			for (int i = 0; i < remainingCars.Count; i++)
			{
				// Remaining cars have their events unbound once the game has finished; OnCarBroke
				// also returns early after that point.
				UnbindCarEvents(remainingCars[i]);
			}
		}

		protected override void OpenGameOverMenu ()
		{
			// The wave result runs first so that the submitted score already includes the last
			// wave's bonus.
			ShowWaveResult();

			// Report our score to the leaderboards service
			DerbyMission mission = MissionManager.Mission as DerbyMission;
			// A score is submitted only for a DerbyMission with a leaderboard and a signed-in game
			// service; otherwise nothing is reported.
			if (mission != null && mission.Leaderboard != null)
			{
				Leaderboard leaderboard = mission.Leaderboard;

				GameServiceManager servicesManager = Manager<GameServiceManager>.Instance;
				GameService service = servicesManager.GameService;
				if (service != null && service.IsSignedIn)
				{
					int score = scoreTracker.Score;
					Debug.Log("Submitting " + score + " score to leaderboard " + leaderboard);
					service.SubmitScore(score, leaderboard);
				}
			}
		}

		void SetAiEnabled (bool enableAi)
		{
			for (int i = 0; i < spawnedAi.Count; i++)
			{
				// Opponents spawn disabled and are switched on here when a cutscene ends.
				spawnedAi[i].enabled = enableAi;
			}
		}

		protected override void AttachAI (AdvancedCar car)
		{
			// Only adds the endless AI and does not put it in AICars; waves track their opponents
			// in spawnedAi.
			car.gameObject.AddComponent<DerbyEndlessCarAI>();
		}

		protected DerbyEndlessCarAI SpawnOpponent (Transform spawnPoint)
		{
			AIManager manager = Manager<AIManager>.Instance;
			DriverDatabase database = manager.DriverDatabase;

			// Profiles already used by this wave's opponents are removed, so the three opponents
			// get distinct drivers; the database needs at least as many profiles as opponents, or
			// indexing the empty list throws.
			List<DriverProfile> availableProfiles = new List<DriverProfile>(database.DriverProfiles);
			for (int j = 0; j < spawnedAi.Count; j++)
			{
				DerbyEndlessCarAI existingAi = spawnedAi[j];
				availableProfiles.Remove(existingAi.DriverProfile);
			}

			// use a random profile from the remaining ones
			int profileIndex = Random.Range(0, availableProfiles.Count);
			DriverProfile profile = availableProfiles[profileIndex];
			DerbyEndlessCarAI ai = (DerbyEndlessCarAI)SpawnAI(profile, spawnPoint);

			// Wave n adds n − 1 steps to the base difficulty of 0.05.
			float difficultyIncrease = CurrentWave - 1;
			float difficulty = 0.05f + difficultyIncrease * DifficultyIncreasePerWave;
			ai.SetDifficulty(difficulty);
			ai.SetupRelationships();
			// Kept disabled until the spawn cutscene ends; SetAiEnabled turns it on.
			ai.enabled = false;

			Debug.Log("Difficulty of " + ai.name + " set to " + difficulty);

			// set out name
			DerbyCar car = ai.Car;
			// Named by its place in the wave, OpponentCar1 to OpponentCar3, because the count is
			// taken before this opponent is added.
			car.name = "OpponentCar" + (spawnedAi.Count + 1);

			// set racing number
			car.VehicleVisuals.SetRoofNumberPlateEnabled(true);
			car.VehicleVisuals.SetRoofNumberPlateText(CurrentWave.ToString());

			// set car attack damage
			float factor = 0.3f;
			float extraPerLevel = 0.05f;
			// The attack damage multiplier starts at 0.3 and grows by 0.05 per wave after the
			// first, so wave 3 gives 0.4.
			float attDamage = factor + difficultyIncrease * extraPerLevel;
			car.VehicleDamage.AttackDamageMultiplier = attDamage;

			spawnedAi.Add(ai);

			return ai;
		}

		void SpawnWave ()
		{
			// setup spawning array
			spawnedAi = new List<DerbyEndlessCarAI>();

			// Opponents take SpawnPoints[1] to [3], so at least four spawn points are needed;
			// point 0 belongs to the player.
			for (int i = 0; i < 3; i++)
			{
				Transform spawnPoint = SpawnPoints[i + 1];
				SpawnOpponent(spawnPoint);
			}

			// set relationships with all cars
			for (int i = 0; i < spawnedAi.Count; i++)
			{
				spawnedAi[i].SetupRelationships();
			}

			// play intro cutscene
			PlayCutscene(spawnOpponentCutscene);
		}

		void OnWaveCompleted ()
		{
			if (HasFinished)
				return;

			// The player cannot be wrecked during the slow motion and the result menu;
			// invincibility is lifted again when the following cutscene ends.
			PlayerCar.VehicleDamage.IsInvincible = true;

			CameraManager cameraManager = Manager<CameraManager>.Instance;
			CameraInterface camIf = cameraManager.CameraInterface;
			camIf.SetTarget(brokenCar.COM);

			// ShowWaveResult is passed as the callback for when the slowdown is done.
			SlowDownTime(2f, 5f, ShowWaveResult);
		}

		void OnWaveResultMenuClosed ()
		{
			// The same result menu serves both cases: after the game has finished it leads to the
			// game over menu, otherwise to the next wave.
			if (HasFinished)
			{
				// Show game over menu
				EndlessGameOverMenu gameOverMenu = Manager<MenuManager>.Instance.ActivateMenu<EndlessGameOverMenu>();
				gameOverMenu.Fill(Rewards, CurrentWave, scoreTracker.Score);
			}
			else
			{
				// Play cutscene after incrementing the wave    
				CurrentWave++;
				PlayCutscene(opponentDestroyedCutscene);
			}
		}

		protected override void OnCarBroke (DamageInformation damageInformation)
		{
			if (HasFinished)
				return;

			// Update broken car
			brokenCar = damageInformation.Receiver as DerbyCar;
			// The base handler is not called; the car is removed here, so remainingCars counts
			// only cars still in play.
			RemoveCar(brokenCar);

			if (brokenCar == PlayerCar)
			{
				Finish();
			}
			else
			{
				// if we didn't kill ourself, give reward
				AddCarWreckedReward(damageInformation);

				// The 500 wreck points count only when the player inflicted the break.
				if (damageInformation.Inflicter != null && damageInformation.Inflicter == PlayerCar)
					AddScore(ScorePerCarWrecked);

				// The player is still alive here, so one remaining car means every opponent is
				// gone.
				if (remainingCars.Count == 1)
					OnWaveCompleted();
			}
		}

		protected override void OnCarCollision (DamageInformation dmgInfo)
		{
			base.OnCarCollision(dmgInfo);

			// Update score
			if (dmgInfo.Inflicter == PlayerCar && dmgInfo.Damage > 1f)
			{
				int score = Mathf.RoundToInt(dmgInfo.Damage * ScorePerDamage);
				AddScore(score);

				if (dmgInfo.Damage > WaveResult.HighestSmashDamage)
					WaveResult.HighestSmashDamage = dmgInfo.Damage;
			}
		}

		void OnButtonSkipCutsceneClicked (GuiComponent sender)
		{
			// Skips whichever cutscene PlayCutscene last started.
			activeCutscene.Skip();
		}
	}
}
