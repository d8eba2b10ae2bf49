/*
 * Runs a destruction derby round. Cars are spawned unless a subclass turns that off. Each car has
 * a contact timer that counts up every frame and resets when the car touches another unbroken
 * vehicle. Broken cars are recorded in the order they broke. The round finishes once one car
 * remains or the player's car breaks, and at ranking the survivors are added and the list is
 * reversed so the last car standing comes first. The HUD shows how many cars are still in play,
 * and during the countdown the minimap is hidden behind a smash-all notice.
 */
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using RenviRel.AI.Agents.Derby.Destruction;
using RenviRel.Gui.Hud.Parts;
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby.Destruction
{
	public class DestructionDerbyGameMode : DerbyGameMode
	{
		/// <summary>
		/// Per-car record kept in ContactTimers; ContactTimer holds the seconds since that car last
		/// touched another unbroken vehicle.
		/// </summary>
		public class CarTrackingInfo
		{
			public Car Car;
			public float ContactTimer;
		}

		/// <summary>
		/// Subclasses that spawn their own cars set this to false before calling AwakeGameMode.
		/// </summary>
		protected bool autoSpawnCars = true;

		/// <summary>
		/// One entry per spawned car, added by SpawnPlayerCar and SpawnAICar and dropped in
		/// RemoveCar; the indexers in UpdateContactTimers, GetContactTime and ResetContactTimer
		/// throw for a car with no entry.
		/// </summary>
		public Dictionary<Car, CarTrackingInfo> ContactTimers { get; private set; }
		public List<DestructionDerbyCarAI> AICars { get; private set; }
		/// <summary>
		/// Cars in the order they broke; UpdateRankings adds the survivors and reverses it.
		/// </summary>
		protected List<AdvancedCar> brokenCarsOrdered { get; set; }

		protected override void AwakeGameMode ()
		{
			// The collections are created before the base awake and SpawnCars so that the spawn
			// and AttachAI overrides, which add to them, find them ready.
			ContactTimers = new Dictionary<Car, CarTrackingInfo>();
			brokenCarsOrdered = new List<AdvancedCar>();
			AICars = new List<DestructionDerbyCarAI>();

			base.AwakeGameMode();

			if (autoSpawnCars)
				SpawnCars();

			hudDerby.SetDisplayMode(DerbyHudPart.DisplayMode.Destruction);
		}

		public override void StartGameMode ()
		{
			base.StartGameMode();

			HudManager.IsHudEnabled = true;

			UpdatePositionInfo();

			// Relationships are set up here, after spawning has finished, so all cars exist when
			// each AI runs SetupRelationships.
			for (int i = 0; i < AICars.Count; i++)
			{
				DestructionDerbyCarAI ai = AICars[i];
				ai.SetupRelationships();
			}
		}

		protected override void UpdateGameMode ()
		{
			base.UpdateGameMode();
			UpdateContactTimers();
		}

		/// <summary>
		/// Adds the frame time to every spawned car's timer on each update, so a timer grows until
		/// OnCarContact resets it.
		/// </summary>
		void UpdateContactTimers ()
		{
			if (SpawnedCars == null)
				return;

			for (int i = 0; i < SpawnedCars.Count; i++)
			{
				AdvancedCar car = SpawnedCars[i];
				CarTrackingInfo trackInfo = ContactTimers[car];
				trackInfo.ContactTimer += Time.deltaTime;
			}
		}

		protected override void RemoveCar (AdvancedCar car)
		{
			base.RemoveCar(car);

			if (ContactTimers.ContainsKey(car))
				ContactTimers.Remove(car);
		}

		protected override void OnCarBroke (DamageInformation dmgInfo)
		{
			AdvancedCar broken = dmgInfo.Receiver as AdvancedCar;

			// Do not count the cars dying outside the map
			if (!remainingCars.Contains(broken))
				return;

			base.OnCarBroke(dmgInfo);

			// The break order recorded here is what UpdateRankings later reverses.
			brokenCarsOrdered.Add(broken);
			UpdatePositionInfo();
			Debug.Log("Remaining cars: " + remainingCars.Count);

			// The player counts as out if this break is theirs or their car was already broken;
			// the cause is set only while it is still None, so an earlier cause is kept.
			bool playerBroke = PlayerCar.VehicleDamage.IsBroken || broken == PlayerCar;
			if (playerBroke && GameOverCause == Derby.GameOverCause.None)
				GameOverCause = Derby.GameOverCause.PlayerWrecked;

			if (!HasFinished)
			{
				// Finish when there are 1 car remaining
				if (remainingCars.Count <= 1 || playerBroke)
				{
					Finish();
				}
			}
		}

		void UpdatePositionInfo ()
		{
			hudDerby.TextDestructionPosition.text = remainingCars.Count.ToString();
		}

		protected override void OnCarContact (DamageInformation damageInfo)
		{
			base.OnCarContact(damageInfo);

			// Only track cars colliding with other cars and not broken
			Rigidbody otherRigidbody = damageInfo.Collision.rigidbody;
			// The receiver's timer resets only when the other body is on the vehicle layer and the
			// inflicting car is not broken; contact with scenery or a wreck leaves it running.
			Car receiver = damageInfo.Receiver as Car;
			if (otherRigidbody != null
			    && otherRigidbody.gameObject.layer == vehicleLayer
			    && !damageInfo.Inflicter.VehicleDamage.IsBroken)
			{
				ResetContactTimer(receiver);
			}
		}

		protected override AdvancedCar SpawnPlayerCar ()
		{
			base.SpawnPlayerCar();

			ContactTimers.Add(PlayerCar, new CarTrackingInfo() { Car = PlayerCar });

			return PlayerCar;
		}

		protected override AdvancedCar SpawnAICar (AdvancedCar prefab, Transform spawnpoint, UpgradeLevels levels)
		{
			AdvancedCar spawned = base.SpawnAICar(prefab, spawnpoint, levels);

			ContactTimers.Add(spawned, new CarTrackingInfo() { Car = spawned });

			return spawned;
		}

		protected override void AttachAI (AdvancedCar car)
		{
			// Add a destruction derby AI to the car
			DestructionDerbyCarAI ai = car.gameObject.AddComponent<DestructionDerbyCarAI>();

			AICars.Add(ai);
		}

		public float GetContactTime (Car car)
		{
			CarTrackingInfo info = ContactTimers[car];
			return info.ContactTimer;
		}

		public void ResetContactTimer (Car car)
		{
			CarTrackingInfo info = ContactTimers[car];
			info.ContactTimer = 0f;
		}

		protected override string GetKeyPrefix ()
		{
			return "DERBY_DESTRUCTION";
		}

		/// <summary>
		/// Example: A breaks first, then B, and C survives; [A, B] plus [C] reversed gives [C, B,
		/// A], with the last car standing ranked first.
		/// </summary>
		protected override void UpdateRankings ()
		{
			brokenCarsOrdered.AddRange(remainingCars);
			brokenCarsOrdered.Reverse();
			Rankings = new List<AdvancedCar>(brokenCarsOrdered);
		}

		protected override void StartCountdown ()
		{
			base.StartCountdown();

			// The minimap is hidden and the smash-all notice is shown fully opaque for the
			// countdown; ShowCountdownGo fades the notice and brings the minimap back.
			hudDerby.Minimap.gameObject.SetActive(false);
			hudDerby.NotificationSmashAll.SetAlpha(1f);
		}

		protected override void ShowCountdownGo ()
		{
			base.ShowCountdownGo();

			hudDerby.FadeSmashAllCars();
			hudDerby.Minimap.gameObject.SetActive(true);
		}

		/// <summary>
		/// Editor gizmo: a half-transparent green sphere of radius 0.3 marks each spawn point.
		/// </summary>
		void OnDrawGizmos ()
		{
			Gizmos.color = new Color(0, 1, 0, 0.5f);
			for (int i = 0; i < SpawnPoints.Length; i++)
			{
				Gizmos.DrawSphere(SpawnPoints[i].position, 0.3f);
			}
		}
	}
}
