using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.Gameplay.GameModes.Derby.Destruction;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Destruction
{
	/// <summary>
	/// Free-for-all derby driver. It keeps an aggro value for every other car and attacks the
	/// live car with the most. Aggro starts a little random, grows toward cars that keep out of the
	/// fight (the game mode's contact timers) and toward the last car that hit this one.
	/// </summary>
	public class DestructionDerbyCarAI : DerbyCarAI
	{
		private class CarRelationship
		{
			public float Aggro;
		}

		private const float minStartingAggro = 1f;
		private const float maxStartingAggro = 2f;

		/// <summary>
		/// Seconds without touching a live car after which a car draws idleAggroPerSecond.
		/// </summary>
		private const float idleContactTime = 5f;
		private const float idleAggroPerSecond = 1f;
		private const float revengeAggroPerSecond = 2f;

		private const float avoidanceDistance = 10f;
		private const float avoidanceCapsuleRadius = 1f;

		protected bool useAvoidanceCapsule = true;

		private DestructionDerbyGameMode gameMode;
		private readonly Dictionary<Car, CarRelationship> relationships = new Dictionary<Car, CarRelationship>();
		private Car lastAttacker;

		protected override void Awake()
		{
			base.Awake();

			GameModeManager gameModeManager = Manager<GameModeManager>.Instance;
			gameMode = gameModeManager.GetGameMode<DestructionDerbyGameMode>();

			Car.VehicleDamage.OnDamagedByVehicle += OnDamagedByVehicle;
		}

		protected override void Start()
		{
			base.Start();

			StateMachine.ChangeState(GetAttackState());
		}

		/// <summary>
		/// Relates this car to every other spawned car it has no relationship with yet, so calling
		/// it again keeps the aggro built up so far.
		/// </summary>
		public void SetupRelationships()
		{
			foreach (AdvancedCar car in gameMode.SpawnedCars)
			{
				if (car != Car && !relationships.ContainsKey(car))
				{
					AddCarRelationship(car, Random.Range(minStartingAggro, maxStartingAggro));
				}
			}
		}

		protected virtual void AddCarRelationship(Car car, float startingAggro)
		{
			relationships[car] = new CarRelationship() { Aggro = startingAggro };
		}

		/// <summary>
		/// Attacks the live car with the most aggro; a wreck, or a car with no live car left to
		/// fight, stands still.
		/// </summary>
		protected override void UpdateAI()
		{
			Car targetCar = Car.VehicleDamage.IsBroken ? null : FindTarget();
			if (targetCar == null)
			{
				Target = null;
				Car.MotorInput = 0f;
				Car.BrakeInput = 1f;
				return;
			}

			Target = targetCar.transform;
			StateMachine.Update();
		}

		/// <summary>
		/// Updates the aggro toward every live car and returns the one with the most.
		/// </summary>
		private Car FindTarget()
		{
			Car targetCar = null;
			float targetAggro = 0f;

			foreach (KeyValuePair<Car, CarRelationship> pair in relationships)
			{
				Car car = pair.Key;
				if (car == null || car.VehicleDamage.IsBroken || !gameMode.SpawnedCars.Contains(car as AdvancedCar))
				{
					continue;
				}

				UpdateAggro(car, gameMode);

				if (targetCar == null || pair.Value.Aggro > targetAggro)
				{
					targetCar = car;
					targetAggro = pair.Value.Aggro;
				}
			}

			return targetCar;
		}

		protected virtual void UpdateAggro(Car otherCar, DestructionDerbyGameMode gameMode)
		{
			CarRelationship relationship = relationships[otherCar];

			if (gameMode.GetContactTime(otherCar) > idleContactTime)
			{
				relationship.Aggro += idleAggroPerSecond * Time.deltaTime;
			}

			// The grudge grows until another car hits this one.
			if (otherCar == lastAttacker)
			{
				relationship.Aggro += revengeAggroPerSecond * Time.deltaTime;
			}
		}

		/// <summary>
		/// The attacker replaces the car this one takes revenge on.
		/// </summary>
		protected virtual void OnDamagedByVehicle(DamageInformation damageInformation)
		{
			lastAttacker = damageInformation.Inflicter as Car;
		}

		protected virtual BehaviourStates.AttackState GetAttackState()
		{
			return new BehaviourStates.AttackState();
		}

		/// <summary>
		/// With the avoidance capsule on, an obstacle the car's width would hit before reaching the
		/// target turns the car fully away from the obstacle's side.
		/// </summary>
		public override void DriveToTarget()
		{
			base.DriveToTarget();

			if (!useAvoidanceCapsule)
			{
				return;
			}

			// The capsule spans the car's width and is swept ahead; cars are not obstacles.
			Vector3 halfWidth = transform.TransformDirection(Vector3.right) * avoidanceCapsuleRadius;
			RaycastHit hit;

			if (Physics.CapsuleCast(transform.position - halfWidth, transform.position + halfWidth, avoidanceCapsuleRadius,
			                        transform.forward, out hit, avoidanceDistance, ObstacleLayerMask)
			    && hit.distance < DistanceToTarget)
			{
				Car.SteerInput = transform.InverseTransformPoint(hit.point).x > 0f ? -1f : 1f;
			}
		}
	}
}
