using System.Collections.Generic;
using ZalvaTor.Camera;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameModes;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Management;
using UnityEngine;

namespace RenviRel.Gameplay.GameModes
{
	/// <summary>
	/// Game mode with the player's car: it shows the car HUD, hands out spawn points and spawns the
	/// player's garage car, which the camera then follows.
	/// </summary>
	public abstract class OcGameMode : GameMode
	{
		public Transform[] SpawnPoints;

		protected CarHudPart hudCar;
		protected int vehicleLayer;

		private readonly List<Transform> claimedSpawnPoints = new List<Transform>();
		private Transform playerSpawnPoint;

		/// <summary>
		/// Set by SpawnPlayerCar.
		/// </summary>
		public DerbyCar PlayerCar { get; private set; }

		public string PlayerPrefsKeyBest
		{
			get { return GetKeyPrefix() + "_BEST"; }
		}

		public string PlayerPrefsKeyLast
		{
			get { return GetKeyPrefix() + "_LAST"; }
		}

		/// <summary>
		/// The player won when the mode has finished with the player's car still whole.
		/// </summary>
		public bool PlayerWon
		{
			get { return HasFinished && PlayerCar != null && !PlayerCar.VehicleDamage.IsBroken; }
		}

		/// <summary>
		/// The car HUD is made here, before any subclass spawns the player's car.
		/// </summary>
		protected override void AwakeGameMode()
		{
			base.AwakeGameMode();

			vehicleLayer = LayerMask.NameToLayer("Vehicles");
			hudCar = HudManager.ActivateHudPart<CarHudPart>();
		}

		/// <summary>
		/// Starts the PlayerPrefs keys of this mode's results.
		/// </summary>
		protected abstract string GetKeyPrefix();

		/// <summary>
		/// Claims the first spawn point, in array order, that is not claimed yet; null when all are.
		/// </summary>
		public Transform GetAndClaimFreeSpawnPoint()
		{
			for (int i = 0; i < SpawnPoints.Length; i++)
			{
				Transform spawnPoint = SpawnPoints[i];
				if (!claimedSpawnPoints.Contains(spawnPoint))
				{
					claimedSpawnPoints.Add(spawnPoint);
					return spawnPoint;
				}
			}

			return null;
		}

		/// <summary>
		/// Spawns the player's car on a claimed free spawn point, or unclaimed on the first one, and
		/// points the camera at it.
		/// </summary>
		public void SpawnPlayer(bool claimSpawnPoint)
		{
			playerSpawnPoint = claimSpawnPoint ? GetAndClaimFreeSpawnPoint() : SpawnPoints[0];
			SpawnPlayerCar();

			CameraInterface cameraInterface = Manager<CameraManager>.Instance.CameraInterface;
			cameraInterface.SetTarget(PlayerCar.COM);
		}

		protected virtual AdvancedCar SpawnPlayerCar()
		{
			PlayerCar = Manager<GarageManager>.Instance.SpawnPlayerCar(playerSpawnPoint) as DerbyCar;
			return PlayerCar;
		}
	}
}
