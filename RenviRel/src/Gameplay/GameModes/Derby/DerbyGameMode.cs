/*
 * Runs a destruction-derby match on top of OcGameMode. On awake it reads the current DerbyMission,
 * builds the car lists, activates the derby and countdown HUD parts and subscribes to profile and
 * menu events; on start it hooks the respawn button and can run a three-step countdown that
 * disables and then re-enables every car. Bots come from the AIManager driver profiles, and every
 * car goes through AddCar, which binds damage events that feed crash-money rewards and drop
 * wrecked cars from remainingCars. Each update refreshes the player HUD and handles auto-flip,
 * fall-off respawn and the manual respawn button. Finish clears garage boosts, has the subclass
 * rank the cars, pays rank-based money and XP into the profile and opens the end menus.
 */
using System.Collections;
using System.Collections.Generic;
using ZalvaTor.Camera;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameModes;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using RenviRel.AI;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.AI.Profiles;
using RenviRel.Gameplay.Missions;
using RenviRel.Analytics;
using RenviRel.Gui.Hud;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.Statistics;
using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;

namespace RenviRel.Gameplay.GameModes.Derby {
    /// <summary>
    /// Game mode for destruction derby game modes.
    /// </summary>
    public abstract class DerbyGameMode : OcGameMode {
        /// <summary>
        /// Any car in SpawnedCars whose world y falls below this is sent back to a random spawn
        /// point by UpdateRespawning, bots as well as the player.
        /// </summary>
        private const float carRespawnWhenUnderY   = -100f;
        /// <summary>
        /// Seconds the player car must stay flipped before UpdateCarFlipped rights it; if the car
        /// stops counting as flipped sooner, the coroutine is stopped.
        /// </summary>
        private const float respawnAutoFlipDelay   = 2f;
        /// <summary>
        /// Seconds the player car must stay nearly stationary (squared speed under 5) before the
        /// respawn button may be shown.
        /// </summary>
        private const float respawnStationaryTime  = 3f;

        /// <summary>
        /// Assigned in AwakeGameMode, so it points to whichever derby mode awoke last.
        /// </summary>
        private static DerbyGameMode instance;

        public CollisionFeedbackSettings CollisionFeedbackSettings;

        /// <summary>
        /// When set to true, it won't use the configured bot count in DerbyMission, but will use the one from this game
        /// mode.
        /// </summary>
        public bool OverrideBotCount;

        /// <summary>
        /// Both HUD parts are activated in AwakeGameMode; later code uses hudDerby without a null
        /// check, so awake must run first.
        /// </summary>
        protected DerbyHudPart hudDerby;
        protected CountdownHudPart hudCountdown;
        /// <summary>
        /// Non-null exactly while an auto-flip is pending; UpdateRespawning uses it to decide
        /// whether to start or stop the coroutine.
        /// </summary>
        private Coroutine carRespawnCoroutine;

        /// <summary>
        /// A struct held in a field, so statements like Rewards.CrashMoney += x change this
        /// instance in place.
        /// </summary>
        public PlayerRewards Rewards;
        protected DerbyMission mission;

        /// <summary>
        /// Replaced by mission.Opponents unless OverrideBotCount is set, then clamped in SpawnCars
        /// to the spawn points and in SpawnAICars to the driver profiles.
        /// </summary>
        public int BotCarCount = 5;
        public bool AutoFlipPlayerCar = true;
        public bool ShowDebugInfo;
        public bool UseCountdown = true;
        /// <summary>
        /// Seconds the player car has been near-stationary; reset when it moves, when the respawn
        /// button is clicked and after an auto-flip.
        /// </summary>
        protected float currentRespawnStationaryTime;

        /// <summary>
        /// Flat crash money added by AddCarWreckedReward for each car the player wrecks.
        /// </summary>
        protected int rewardCoinsWreckCar = 100;

        /// <summary>
        /// Set by OnApplicationQuit so that OnDestroy does not reach PlayerProfileManager while the
        /// application is quitting.
        /// </summary>
        private bool isShuttingDown;
        private float prevPlayerHealth = -1f;
        /// <summary>
        /// Together with respawnInterval this enforces at least 10 seconds between manual respawns.
        /// </summary>
        private float lastRespawnTime;
        private float respawnInterval = 10f;
        /// <summary>
        /// Written by UpdateRespawning and read by UpdatePlayerHud, which only calls the HUD when
        /// the value differs from the button's state.
        /// </summary>
        private bool showRespawnButton;

        /// <summary>
        /// Subclasses can clear this to turn off all respawning and hide the respawn button.
        /// </summary>
        protected bool isRespawningAllowed = true;

        private float currentAdCacheDelay;
        protected float adCacheDelay = 5f;
        private bool adCached;

        #region Properties

        public static DerbyGameMode Instance {
            get { return instance; }
        }

        /// <summary>
        /// SpawnedCars holds every added car still in play, wrecks included; remainingCars is the
        /// subset not yet wrecked; Rankings is filled by UpdateRankings, and FindPositionInRankings
        /// treats index 0 as rank 1.
        /// </summary>
        public List<AdvancedCar> SpawnedCars { get; private set; }
        protected List<AdvancedCar> remainingCars { get; private set; }
        public List<AdvancedCar> Rankings { get; protected set; }

        /// <summary>
        /// Gets whether the countdown has started.
        /// </summary>
        /// <para>After this value has been set to true for the first time, it will never be set to false again.</para>
        public bool IsCountdownStarted { get; private set; }

        /// <summary>
        /// Gets whether the countdown has finished.
        /// </summary>
        /// <para>After this value has been set to true for the first time, it will never be set to false again.</para>
        public bool IsCountdownFinished { get; protected set; }

        /// <summary>
        /// Cause of the game over. Will be None if the player won.
        /// </summary>
        public GameOverCause GameOverCause { get; protected set; }

        /// <summary>
        /// Refreshes the rankings. Ranking is defined by an order in the SpawnedCars list. Lowest index means higher
        /// rank.
        /// </summary>
        protected abstract void UpdateRankings();

        #endregion

        #region Initialization

        protected override void AwakeGameMode() {
            base.AwakeGameMode();

            instance = this;

            // Cached for the bot count and the mission number sent to analytics.
            mission = MissionManager.Mission as DerbyMission;

            // With OverrideBotCount set, the BotCarCount from the inspector is kept.
            if (!OverrideBotCount) {
                BotCarCount = mission.Opponents;
            }

            // The lists are created here, so AddCar, RemoveCar and the spawn methods must not run
            // before AwakeGameMode.
            SpawnedCars = new List<AdvancedCar>();
            remainingCars = new List<AdvancedCar>();
            Rankings = new List<AdvancedCar>();

            // Instantiate the HUD.
            hudDerby = HudManager.ActivateHudPart<DerbyHudPart>();
            hudCountdown = HudManager.ActivateHudPart<CountdownHudPart>();

            #region Minimap init
            // Show the level image on the minimap.
            Minimap minimap = hudDerby.Minimap;

            // The minimap is optional; a HUD without one is skipped.
            if (minimap != null) {
                minimap.SetLevelImage(MissionManager.Mission.LevelMinimapImage);
            }


            PlayerProfileManager pm = Manager<PlayerProfileManager>.Instance;
            // Level-up rewards are collected into Rewards through OnPlayerLevelingRewardReceived;
            // OnDestroy unsubscribes.
            pm.OnPlayerLevelingRewardReceived += OnPlayerLevelingRewardReceived;

            #endregion

            // Backdating by one interval lets the first manual respawn happen without waiting:
            // awake at t=0 gives -10, so by t=3.1 the check 3.1-(-10) > 10 passes.
            lastRespawnTime = Time.time - respawnInterval;

            // Needs to be called after the hud setup because methods might get signaled
            MenuManager menuManager = Manager<MenuManager>.Instance;
            // Both activation and deactivation go to OnMenuStackDirty, which hides the HUD while
            // any menu is active.
            menuManager.OnMenuActivated += OnMenuStackDirty;
            menuManager.OnMenuDeactivated += OnMenuStackDirty;
        }

        public override void StartGameMode() {
            base.StartGameMode();

            // Setup buttons.
            if (hudCar != null) {
                // hudCar belongs to the base mode; without it the respawn button is never hooked.
                hudCar.ButtonRespawn.OnClicked += OnButtonRespawnClicked;
            }

            // Refreshes the HUD once before the first UpdateGameMode.
            UpdatePlayerHud();

            if (hudCountdown != null) {
                // The countdown HUD stays visible only when a countdown is used.
                hudCountdown.gameObject.SetActive(UseCountdown);
            }


            if (UseCountdown) {
                StartCountdown();
            }

            // Sends -1 as the mission number when no DerbyMission is loaded.
            var missionOrder = mission != null ? mission.Number : -1;
            AnalyticsManager.TrackEvent("progression:mission:started", missionOrder);
        }

        protected override void UpdateGameMode() {
            base.UpdateGameMode();

            UpdatePlayerHud();

            // Runs after the HUD refresh, so a change to showRespawnButton reaches the button on
            // the next frame.
            UpdateRespawning();
        }

        #endregion

        #region Respawning

        private void UpdateRespawning() {
            // Do not respawn cars during countdown.
            if (UseCountdown && !IsCountdownFinished || HasFinished) {
                // && binds tighter than ||, so this returns while an enabled countdown is
                // unfinished, or at any time once the match has finished.
                return;
            }

            // Do not respawn cars if the derby mode specifically disallows it.
            if (!isRespawningAllowed) {
                // Only the button flag is cleared; the stationary timer keeps counting.
                showRespawnButton = false;
                return;
            }

            // Auto flip
            if (AutoFlipPlayerCar && PlayerCar != null) {
                // Checked every frame: the first flipped frame starts the delayed flip, and a
                // frame where the car is upright again cancels it.
                bool playerCarFlipped = IsCarFlipped(PlayerCar);
                if (carRespawnCoroutine == null && playerCarFlipped) {
                    // Car is on its roof and doesn't have much velocity.
                    carRespawnCoroutine = StartCoroutine("UpdateCarFlipped");
                }
                else if (carRespawnCoroutine != null && !playerCarFlipped) {
                    // The coroutine is started and stopped by its name, which StopCoroutine needs
                    // in order to match it.
                    StopCoroutine("UpdateCarFlipped");
                    carRespawnCoroutine = null;
                }
            }

            // Auto respawn if a car fell off the level under the map
            foreach (var spawnedCar in SpawnedCars) {
                // RespawnCar picks a random spawn point, which other cars may already occupy.
                if (spawnedCar.transform.position.y < carRespawnWhenUnderY) {
                    RespawnCar(spawnedCar);
                }
            }

            // Update the player's respawn ready time.
            if (PlayerCar != null) {
                var playerRigidBody = PlayerCar.rigidbody;
                // sqrMagnitude under 5 means a speed below about 2.24 units per second.
                bool playerIsStationary = playerRigidBody.velocity.sqrMagnitude < 5f;

                if (playerIsStationary) {
                    currentRespawnStationaryTime += Time.deltaTime;
                    if (currentRespawnStationaryTime > respawnStationaryTime) {
                        // Example: after a respawn at t=20 the button stays hidden at t=28 even
                        // when the car is still, and can appear once t passes 30.
                        bool canRespawn = Time.time - lastRespawnTime > respawnInterval;

                        if (canRespawn) {
                            showRespawnButton = true;
                        }
                    }
                }
                else {
                    // Any movement resets both the timer and the button, so the three stationary
                    // seconds must start again.
                    currentRespawnStationaryTime = 0f;
                    showRespawnButton = false;
                }
            }
        }

        /// <summary>
        /// Uses any configured spawn point, not a claimed free one.
        /// </summary>
        public virtual void RespawnCar(AdvancedCar car) {
            // Spawn at available position
            if (SpawnPoints.Length == 0) {
                // Without spawn points the car stays where it is and only a warning is logged.
                Debug.LogWarning(string.Format("Can't respawn car \"{0}\" because no spawn points could be found.", car.name));
                return;
            }

            // The integer Random.Range excludes its maximum, so the index runs from 0 to Length-1.
            Transform spawnPoint = SpawnPoints[Random.Range(0, SpawnPoints.Length)];
            RespawnCar(car, spawnPoint);
        }

        public void RespawnCar(AdvancedCar car, Transform spawnPoint) {
            RespawnCar(car, spawnPoint.position, spawnPoint.rotation);
        }

        public void RespawnCar(AdvancedCar car, Vector3 position, Quaternion rotation) {
            // Adding Vector3.one puts the car one unit above the point and one unit off along x
            // and z; the velocities are then zeroed so no momentum carries over.
            car.transform.position = position + Vector3.one;
            car.transform.rotation = rotation;

            car.rigidbody.velocity         = Vector3.zero;
            car.rigidbody.angularVelocity  = Vector3.zero;
        }

        private void OnButtonRespawnClicked(GuiComponent sender) {
            // Resetting the timer, the flag and lastRespawnTime restarts the 10-second interval
            // from this click.
            currentRespawnStationaryTime = 0f;
            showRespawnButton = false;
            lastRespawnTime = Time.time;

            RespawnCar(PlayerCar);
        }

        /// <summary>
        /// A car counts as flipped when both its linear and angular speed are under 1 and no intact
        /// wheel reports a ground hit.
        /// </summary>
        private bool IsCarFlipped(AdvancedCar car) {
            Vector3 vel = car.rigidbody.velocity;
            Vector3 angularVel = car.rigidbody.angularVelocity;

            // Car must be stationary or have a very low velocity
            bool isNearlyStill = vel.magnitude < 1f && angularVel.magnitude < 1f;

            // All wheels must not be touching the ground or wheel colliders must be removed
            bool wheelsTouchingGround = false;

            // Stops at the first intact wheel that touches the ground.
            for (int i = 0; i < car.WheelData.Count; i++) {
                WheelData wheelData = car.WheelData[i];
                WheelHit hit;

                // Short-circuiting means the collider of a broken wheel is never queried.
                if (!wheelData.IsBroken && wheelData.Collider.GetGroundHit(out hit)) {
                    wheelsTouchingGround = true;
                    break;
                }
            }

            // Flipped means nearly still and no intact wheel on the ground, which includes a car
            // whose wheels are all broken.
            return isNearlyStill && !wheelsTouchingGround;
        }

        /// <summary>
        /// Flips whatever PlayerCar is when the delay ends; clearing carRespawnCoroutine afterwards
        /// lets UpdateRespawning start another flip if the car still counts as flipped.
        /// </summary>
        private IEnumerator UpdateCarFlipped() {
            yield return new WaitForSeconds(respawnAutoFlipDelay);
            FlipCar(PlayerCar);
            currentRespawnStationaryTime = 0f;

            carRespawnCoroutine = null;
        }

        private void FlipCar(Car car) {
            // Position
            Vector3 pos = car.transform.position + Vector3.up * 2f;
            // The car moves 2 units up and 2 units back along its horizontal facing: facing +z at
            // the origin it ends at (0,2,-2). If it points straight up or down, this direction
            // normalizes to zero and the car only rises.
            Vector3 dir = -car.transform.forward;
            dir.y = 0f;
            dir.Normalize();

            pos += dir * 2f;

            // Rotation
            Vector3 carEuler = car.transform.rotation.eulerAngles;
            // Only the roll about the forward axis is cleared; pitch and yaw are kept.
            carEuler.z = 0f;
            Quaternion rot = Quaternion.Euler(carEuler);

            // Apply position and rotation
            car.transform.position = pos;
            car.transform.rotation = rot;
        }

        #endregion

        #region Cars management

        /// <summary>
        /// Adds a new active car.
        /// </summary>
        protected virtual void AddCar(AdvancedCar car) {
            // Adding a duplicate is refused, so its damage events are never bound twice.
            if (SpawnedCars.Contains(car)) {
                Debug.LogWarning("Not adding car \"" + car.name + "\" because it has already been added.");
                return;
            }

            // A new car counts both as spawned and as remaining until it is wrecked or removed.
            SpawnedCars.Add(car);
            remainingCars.Add(car);
            BindCarEvents(car);
        }

        /// <summary>
        /// Irreversible remove of a car. This will still leave a wreck in the scene.
        /// </summary>
        protected virtual void RemoveCar(AdvancedCar car) {
            if (!SpawnedCars.Contains(car)) {
                Debug.LogWarning("Can't remove car \"" + car.name + "\" because it has already been removed.");
                return;
            }

            // Once out of SpawnedCars, the car is no longer checked for falling, no longer
            // respawned and no longer touched by SetCarsEnabled.
            SpawnedCars.Remove(car);

            // If the car hasn't popped, also remove it from the remaining collection.
            if (remainingCars.Contains(car)) {
                RemoveCarFromRemaining(car, false);
            }

            // Removing a handler that is not subscribed does nothing in C#, so this is harmless
            // for wrecks whose events were already unbound.
            UnbindCarEvents(car);
        }

        /// <summary>
        /// Removes a car and deletes all the references, while destroying the car.
        /// </summary>
        protected virtual void DestroyCar(AdvancedCar car) {
            // Check if the car has not already been removed by a subclass
            if (SpawnedCars.Contains(car)) {
                // DestroyCar unregisters the car from the minimap and, for AI cars, from the
                // health indicator before destroying its GameObject, which Unity does at the end
                // of the frame.
                RemoveCar(car);
            }

            UnregisterCarFromMinimap(car);

            var driverCarAI = car.GetComponent<DerbyCarAI>();
            if (driverCarAI != null) {
                UnregisterCarFromHealthIndicator(driverCarAI);
            }

            Destroy(car.gameObject);
        }

        /// <summary>
        /// Irrevesible remove of a car from the remaining cars, which decreases
        /// the remaining car count.
        /// </summary>
        protected virtual void RemoveCarFromRemaining(AdvancedCar car) {
            // The single-argument form is the one OnCarBroke uses when a car is wrecked.
            RemoveCarFromRemaining(car, true);
        }

        protected virtual void RemoveCarFromRemaining(AdvancedCar car, bool unbindEvents) {
            if (!remainingCars.Contains(car)) {
                Debug.LogWarning("Unable to remove car \"" + car.name + "\" from the remaining cars collection because it does not exist in the remaining cars collection.");
                return;
            }

            // The car leaves remainingCars and its events are unbound, but it stays in
            // SpawnedCars, so its wreck can still be respawned after falling off the map.
            remainingCars.Remove(car);
            UnbindCarEvents(car);
        }

        /// <summary>
        /// Called when the winner is decided.
        /// </summary>
        [ContextMenu("Force finish")]
        protected override void Finish() {
            // Guards against a second call, which would otherwise add the rewards to the profile
            // again.
            if (HasFinished) {
                return;
            }

            base.Finish();

            #region Clear boosts
			// Clear all boosts from the garage.
			GarageManager garageManager = Manager<GarageManager>.Instance;
			CarBoostStorage boostStorage = garageManager.BoostStorage;
			// The boosts are cleared for every match and saved right away, so they do not carry
			// over.
			boostStorage.Clear();
			boostStorage.SaveToPlayerPrefs();
            #endregion

            #region Gather rewards
            // Must run before UpdatePlayerRewards, which reads Rankings to find the player's
            // position.
            UpdateRankings();
            UpdatePlayerRewards();
            #endregion

            #region Mission
            Manager<MissionManager>.Instance.SaveMission();
            #endregion

            #region Logs
            Debug.Log("Player reward:\n" + Rewards);
            #endregion

            #region Update player profile
            PlayerProfile playerProfile = PlayerProfile.Instance;
            // Crash money and rank money both go into Dollars; the profile is saved immediately
            // after.
            playerProfile.Dollars += Rewards.CrashMoney + Rewards.CompletionMoney;
            playerProfile.XP += Rewards.XPGained;

            playerProfile.Save();
            #endregion

            // For causes other than None and PlayerWrecked, such as PlayerRearWheelsGone, the
            // cause menu is shown first and EndPositionMenu opens when it closes.
            if (GameOverCause != GameOverCause.None && GameOverCause != GameOverCause.PlayerWrecked) {
                MenuManager menuManager = Manager<MenuManager>.Instance;

                GameOverCauseMenu gameOverCauseMenu = menuManager.ActivateMenu<GameOverCauseMenu>();
                gameOverCauseMenu.OnClosed += OpenGameOverMenu;
            }
            else {
                OpenGameOverMenu();
            }

            var missionOrder = mission != null ? mission.Number : -1;
            AnalyticsManager.TrackEvent("progression:mission:finished", missionOrder);
        }

        protected virtual void OpenGameOverMenu() {
            MenuManager menuManager = Manager<MenuManager>.Instance;
            menuManager.ActivateMenu<EndPositionMenu>();
        }

        #region Rewards

        /// <summary>
        /// Turns the 1-based rank into an index into the mission's per-rank arrays. A rank beyond
        /// an array's length leaves that reward unchanged: third place with a two-entry money array
        /// gives index 2 &gt; 1.
        /// </summary>
        protected virtual void UpdatePlayerRewards() {
            // Find in rankings
            int position = FindPositionInRankings(PlayerCar);
            // An unranked player gets no rank money or XP.
            if (position == -1) {
                return;
            }

            int index = position - 1;

            // Money reward
            DerbyMission derbyMission = (MissionManager.Mission as DerbyMission);
            int[] moneyRankings = derbyMission.RewardMoneyPerRank;
            if (index <= moneyRankings.Length - 1) {
                Rewards.CompletionMoney = moneyRankings[index];
            }

            // XP reward
            int[] xpRankings = derbyMission.XPRewardPerRank;
            if (index <= xpRankings.Length - 1) {
                Rewards.XPGained = xpRankings[index];
            }
        }

        /// <summary>
        /// Finds a car in the rankings and returns the correct rank. 1 = 1st, 2 = 2nd, etc.
        /// Will return -1 if the car could not be found.
        /// </summary>
        public int FindPositionInRankings(AdvancedCar car) {
            // Returns -1 if the rankings have not yet been set (happens in derby game mode)
            if (Rankings == null) {
                return -1;
            }

            // Linear search in ranking order, so rank = index + 1.
            for (int i = 0; i < Rankings.Count; i++) {
                if (Rankings[i] == car) {
                    return i + 1;
                }

            }

            return -1;
        }

        #endregion

        #endregion

        #region Spawning

        public virtual void SpawnCars() {
            // Fewer than two spawn points disables the mode's component, which stops its Unity
            // updates.
            if (SpawnPoints.Length <= 1) {
                Debug.LogWarning("Not enough spawn points have been configured. A minimum" +
                                 " of 2 spawn points is required for derby gameplay. Disabling GameMode.");
                enabled = false;
                return;
            }

            // Check available spawn points
            if (BotCarCount + 1 > SpawnPoints.Length) {
                // No spawn made for player
                int maxBots = SpawnPoints.Length - 1;

                Debug.LogWarning("Not enough spawn points are available to spawn " + BotCarCount
                                 + " bots and the player (found " + SpawnPoints.Length + " spawn points, required "
                                 + (BotCarCount + 1) + "). Spawning the player and " + maxBots + " bots.");

                // Example: 4 spawn points and 5 bots wanted gives 3 bots, leaving one point for
                // the player.
                BotCarCount = maxBots;
            }

            // Bots claim their spawn points before the player is spawned.
            SpawnAICars();
            SpawnPlayer(true);
        }

        public void SpawnAICars() {
            // Missing managers or databases are logged and no bots are spawned, with no error
            // raised.
            if (Manager<AIManager>.Instance == null) {
                Debug.Log("AIManager not found. Unable to spawn bots.");
                return;
            }
            else if (Manager<AIManager>.Instance.DriverDatabase == null) {
                Debug.Log("No DriverDatabase has been configured in AIManager. Unable to spawn bots.");
                return;
            }

            // Spawn AI characters
            AIManager aiManager = Manager<AIManager>.Instance;
            DriverDatabase database = aiManager.DriverDatabase;

            List<DriverProfile> availableProfiles = database.DriverProfiles;
            if (availableProfiles.Count == 0) {
                Debug.LogWarning("No AI driver profiles found. Unable to spawn bots.");
                return;
            }

            if (BotCarCount > availableProfiles.Count) {
                Debug.LogWarning("GameMode wants to spawn " + BotCarCount + " bots, but only "
                                 + availableProfiles.Count + " AI driver profiles are available. Will only"
                                 + " spawn " + availableProfiles.Count + " bots.");
                // Example: 5 bots wanted and 3 profiles give 3 bots; profiles are used in database
                // order, so the first ones are always chosen.
                BotCarCount = availableProfiles.Count;
            }

            for (int i = 0; i < availableProfiles.Count && i < BotCarCount; i++) {
                DriverProfile profile = availableProfiles[i];
                SpawnAI(profile);
            }
        }

        public virtual DerbyCarAI SpawnAI(DriverProfile profile) {
            // Each bot claims a free spawn point through the base mode.
            Transform spawnpoint = GetAndClaimFreeSpawnPoint();
            return SpawnAI(profile, spawnpoint);
        }

        public virtual DerbyCarAI SpawnAI(DriverProfile profile, Transform spawnpoint) {
            // The car is built from the profile's prefab and upgrade levels, added and put on the
            // minimap before the AI check below.
            AdvancedCar car = SpawnAICar(profile.CarPrefab, spawnpoint, profile.Levels);
            var ai = car.GetComponent<DerbyCarAI>();

            if (ai != null) {
                ai.SetDriverProfile(profile);
            } else {
                Debug.LogWarning("Spawned an AI car that does not have an AI script. Please " +
                                 "make sure SpawnAI is overridden in gamemode \"" + name + "\".");
                // ai is null here, so null is returned while the car stays spawned, added and on
                // the minimap.
                return ai;
            }

            DerbyMission dm = MissionManager.Mission as DerbyMission;
            // Difficulty comes from the current mission, not from the profile.
            ai.SetDifficulty(dm.AIDifficulty);

            // Only cars with a DerbyCarAI reach the health indicator.
            RegisterCarToHealthIndicator(ai);

            return ai;
        }

        protected virtual AdvancedCar SpawnAICar(AdvancedCar prefab, Transform spawnpoint, UpgradeLevels upgradeLevels) {
            AdvancedCar car = Manager<GarageManager>.Instance.SpawnCar(prefab, spawnpoint, upgradeLevels);

            // AddCar binds damage events, so the car's collisions count from this point on.
            AddCar(car);
            RegisterCarToMinimap(car);

            // Add AI depending on what gamemode this is.
            AttachAI(car);

            return car;
        }

        /// <summary>
        /// Hook for subclasses to add the AI components their mode needs; the spawned car goes
        /// through it before being returned.
        /// </summary>
        protected virtual void AttachAI(AdvancedCar car) {
            // Nothing here, intentionally.
            // Can be overridden by child classes.
        }

        protected override AdvancedCar SpawnPlayerCar() {
            var playerCar = base.SpawnPlayerCar() as DerbyCar;
            // The base result is cast to DerbyCar and named "Player" before it is added like any
            // other car.
            playerCar.name = "Player";
            AddCar(playerCar);

            // The nitro HUD is shown only for cars that have nitro.
            hudCar.NitroRoot.gameObject.SetActive(PlayerCar.HasNitro);

            // Register the player's car to the minimap.
            Minimap minimap = hudDerby.Minimap;
            if (minimap != null) {
                minimap.SetPlayerCar(PlayerCar);
            }

            return playerCar;
        }

        protected void RegisterCarToMinimap(AdvancedCar car) {
            hudDerby.Minimap.RegisterCar(car);
        }

        protected void UnregisterCarFromMinimap(AdvancedCar car) {
            hudDerby.Minimap.UnregisterCar(car);
        }

        protected void RegisterCarToHealthIndicator(DerbyCarAI carAI) {
            hudDerby.CarHealthIndicator.RegisterCar(carAI);
        }

        protected void UnregisterCarFromHealthIndicator(DerbyCarAI carAI) {
            hudDerby.CarHealthIndicator.UnregisterCar(carAI);
        }

        private void UpdatePlayerHud() {
            if (PlayerCar == null) {
                return;
            }

            var dmg = PlayerCar.VehicleDamage;
            // Example: 75 of 100 health gives 0.75; armor shows 0 when MaxArmor is 0, which avoids
            // dividing by zero.
            float hpProgress    = dmg.Health / dmg.MaxHealth;
            float armorProgress = dmg.MaxArmor > 0 ? dmg.Armor / dmg.MaxArmor : 0f;

            // Update health bar/text
            if (dmg.Health != prevPlayerHealth) {
                hudDerby.HealthText.text  = Mathf.RoundToInt(dmg.Health).ToString();

                hudDerby.HealthBar.Progress = hpProgress;
                hudDerby.ArmorBar.Progress = armorProgress;
            }

            // Update nitro bar
            float nitroProgress = Mathf.Clamp (1f - (PlayerCar.NitroTime / PlayerCar.NitroTimeMax), 0f, 1f);
            hudCar.SetNitroBarProgress(nitroProgress);

            // Update respawn button state.
            if (showRespawnButton != hudCar.IsRespawnButtonEnabled) {
                hudCar.SetRespawnButtonEnabled(showRespawnButton);
            }
        }

        public void SwitchCamera() {
            CameraManager manager = Manager<CameraManager>.Instance;
            CameraInterface cameraInterface  = manager.CameraInterface;

            CameraType currentType   = cameraInterface.CameraType;
            // Toggles between Behind and Hood; any other camera type goes to Behind.
            CameraType targerType = currentType == CameraType.Behind
                                      ? CameraType.Hood
                                      : CameraType.Behind;

            cameraInterface.SetCameraByType(targerType);
        }

        #region Enable/disable gameplay

        /// <summary>
        /// Enables or disables all cars to prevent driving. Used in countdown.
        /// </summary>
        public void SetCarsEnabled(bool enabled) {
            foreach (var car in SpawnedCars) {
                var ai = car.GetComponent<DerbyCarAI>();

                // Cars without a DerbyCarAI, like the player's, skip this and are controlled
                // through ProcessInput below.
                if (ai) {
                    ai.enabled = enabled;
                }

                // Apply the handbrake, so the cars don't drive.
                car.BrakeInput = 1f;
            }

            // Lock controls for the player's car.
            WorldManager worldManager = Manager<WorldManager>.Instance;
            if (worldManager.MainPlayer != null) {
                // Locks or unlocks the player's input to match the cars.
                worldManager.MainPlayer.ProcessInput = enabled;
            }
        }

        #endregion

        #region Collisions

        private void OnPlayerLevelingRewardReceived(int reward, int newLevel) {
            // Collects the level-up reward into Rewards; it is not added to the profile in Finish.
            Rewards.ReceivedLevelUpReward = true;
            Rewards.VCGained += reward;
            Rewards.RewardLevel = newLevel;
        }

        #endregion

        #region Destroy

        private void OnDestroy() {
            // During application quit the profile manager is not touched.
            if (isShuttingDown) {
                return;
            }

            PlayerProfileManager pm = Manager<PlayerProfileManager>.Instance;
            pm.OnPlayerLevelingRewardReceived -= OnPlayerLevelingRewardReceived;
        }

        private void OnApplicationQuit() {
            isShuttingDown = true;
        }

        #endregion

        protected virtual void OnCarCollision(DamageInformation dmgInfo) {
            // Display the collision feedback in the top left corner.
            if (dmgInfo.Inflicter == PlayerCar && dmgInfo.Damage > 5f && !dmgInfo.Receiver.VehicleDamage.IsBroken &&
                dmgInfo.BoxColliderSection != null) {
                var feedbackDisplay = hudDerby.CollisionFeedbackDisplay;
                string feedbackText = CollisionFeedbackSettings.GetScreenName(dmgInfo.BoxColliderSection);

                feedbackDisplay.EnqueueMessage(feedbackText, Mathf.RoundToInt(dmgInfo.Damage), false);

                // Example: 12.6 damage shows 13 and adds 13 to crash money.
                Rewards.CrashMoney += Mathf.RoundToInt(dmgInfo.Damage);
            }
        }

        /// <summary>
        /// Hook for contacts; bound and unbound with the other damage events.
        /// </summary>
        protected virtual void OnCarContact(DamageInformation dmgInfo) {
            // Nothing here, override in child classes if needed.
        }

        /// <summary>
        /// When a vehicle has broken this method will be called.
        /// </summary>
        /// <param name="dmgInfo">Information about how the vehicle broke</param>
        protected virtual void OnCarBroke(DamageInformation dmgInfo) {
            // Player broke other car, give a reward.
            if (dmgInfo.Inflicter != null && dmgInfo.Inflicter == PlayerCar) {
                // Rewards only wrecks the player caused; a null inflicter, as in
                // OnPlayerCarImmobilized, gives none.
                AddCarWreckedReward(dmgInfo);
            }

            // Remove the car from the remaining cars collection.
            // It won't get destroyed because its wreck is placed in the scene.
            var car = dmgInfo.Receiver as AdvancedCar;

            // Receivers that are not AdvancedCar are ignored.
            if (car != null) {
                RemoveCarFromRemaining(car);
            }
        }

        protected void AddCarWreckedReward(DamageInformation dmgInfo) {
            Rewards.CrashMoney += rewardCoinsWreckCar;

            // The receiver's DerbyCarAI supplies the driver name for the message, which is shown
            // together with the flat reward.
            DerbyCarAI ai = dmgInfo.Receiver.GetComponent<DerbyCarAI>();

            var display            = hudDerby.CollisionFeedbackDisplay;
            display.EnqueueMessage(ai.DriverProfile.Name, rewardCoinsWreckCar, true);
        }

        protected virtual void OnPlayerWheelBroken(WheelPart wheelPart, AdvancedCar owner) {
            // Does nothing once the player car is wrecked, so immobilization is not reported on
            // top of a wreck.
            if (PlayerCar == null || PlayerCar.VehicleDamage.IsBroken) {
                return;
            }

            // Immobilized means the wheels at WheelData indices 2 and 3 are both broken.
            if (PlayerCar.WheelData[2].IsBroken && PlayerCar.WheelData[3].IsBroken) {
                OnPlayerCarImmobilized();
            }
        }

        protected virtual void OnPlayerCarImmobilized() {
            Debug.Log("Player car immobilized, disqualifying.");

            // The cause is set before OnCarBroke runs, so Finish later shows the cause menu before
            // the end menu.
            GameOverCause = GameOverCause.PlayerRearWheelsGone;
            // Goes through the wreck path with no inflicter, which removes the player from
            // remainingCars without giving any reward.
            OnCarBroke(new DamageInformation() { Receiver = PlayerCar });
        }

        protected virtual void BindCarEvents(AdvancedCar car) {
            if (car == null) {
                return;
            }

            // Client specific events
            car.VehicleDamage.OnDamagedByVehicle += OnCarCollision;
            car.VehicleDamage.OnVehicleContact   += OnCarContact;
            car.VehicleDamage.OnBroken           += OnCarBroke;

            // Only the player car gets the wheel handler that checks for immobilization.
            if (car == PlayerCar) {
                car.VehicleDamage.OnWheelBroken += OnPlayerWheelBroken;
            }
        }

        /// <summary>
        /// Mirrors BindCarEvents; it must be called with the same car so the player's wheel handler
        /// is removed as well.
        /// </summary>
        protected virtual void UnbindCarEvents(AdvancedCar car) {
            if (car == null) {
                return;
            }

            // Client specific events
            car.VehicleDamage.OnDamagedByVehicle -= OnCarCollision;
            car.VehicleDamage.OnVehicleContact   -= OnCarContact;
            car.VehicleDamage.OnBroken           -= OnCarBroke;

            if (car == PlayerCar) {
                car.VehicleDamage.OnWheelBroken -= OnPlayerWheelBroken;
            }
        }

        #endregion

        #region Countdown

        protected virtual void StartCountdown() {
            // The countdown can start only once; repeated calls return early.
            if (IsCountdownStarted) {
                return;
            }

            IsCountdownStarted = true;
            // The cars are frozen before the first number is shown.
            SetCarsEnabled(false);
            StartCoroutine(UpdateCountdown());
        }

        protected IEnumerator UpdateCountdown() {
            // Shows 3, 2 and 1 one second each: countdown 2 shows 3, then 1 shows 2, then 0 shows
            // 1, and -1 ends the loop.
            int countdown = 2;

            while (countdown >= 0) {
                hudCountdown.ShowSpriteNumber(countdown + 1);

                yield return new WaitForSeconds(1f);
                countdown--;
            }

            ShowCountdownGo();
            // The cars are enabled at the moment "Go" appears; the countdown HUD is hidden one
            // second later.
            OnCountdownFinished();

            yield return new WaitForSeconds(1f);
            hudCountdown.gameObject.SetActive(false);
        }

        protected virtual void ShowCountdownGo() {
            hudCountdown.ShowSpriteGo();
        }

        /// <summary>
        /// Called when the countdown has finished.
        /// </summary>
        protected virtual void OnCountdownFinished() {
            IsCountdownFinished = true;
            SetCarsEnabled(true);
        }

        #endregion

        #region Slowdown

        /// <summary>
        /// Slow down the time.
        /// </summary>
        public void SlowDownTime(float duration, float changeSpeed) {
            SlowDownTime(duration, changeSpeed, null);
        }

        public void SlowDownTime(float duration, float changeSpeed, System.Action onSlowdownFinished) {
            // The target time scale is 0.3.
            StartCoroutine(UpdateTimeSlowDown(0.3f, duration, changeSpeed, onSlowdownFinished));
        }

        private IEnumerator UpdateTimeSlowDown(float targetTimeScale, float stayDuration, float timeChangeSpeed, System.Action onSlowdownFinished) {
            // Slowdown
            while (Time.timeScale >= targetTimeScale * 1.05f) {
                yield return null;
                Time.timeScale = Mathf.Lerp(Time.timeScale, targetTimeScale, Time.unscaledDeltaTime * timeChangeSpeed);
            }

            // Stay at low timescale for a while.
            yield return new WaitForSeconds(stayDuration * targetTimeScale);

            if (onSlowdownFinished != null) {
                onSlowdownFinished();
            }

            // Return back to normal.
            while (Time.timeScale <= 0.98f ) {
                yield return null;
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.unscaledDeltaTime * timeChangeSpeed);
            }

            Time.timeScale = 1f;
        }

        #endregion

        /// <summary>
        /// The HUD is enabled only when MenuManager has no active menu.
        /// </summary>
        private static void OnMenuStackDirty(Menu menu) {
            var mm = Manager<MenuManager>.Instance;
            HudManager.IsHudEnabled = mm.ActiveMenu == null;
        }

        /// <summary>
        /// Reward totals for one match; all fields start at zero as struct defaults.
        /// </summary>
        public struct PlayerRewards {
            public int CompletionMoney;
            public int CrashMoney;

            public int XPGained;

            public bool ReceivedLevelUpReward;
            public int  RewardLevel;
            public int  NextRewardLevel;
            public int  VCGained;

            public override string ToString() {
                return string.Format("[PlayerRewards] Rank money: {0}, crash money: {1}, XP: {2}, VC: {3}.",
                                     CompletionMoney,
                                     CrashMoney,
                                     XPGained,
                                     VCGained);
            }
        }
    }
}
