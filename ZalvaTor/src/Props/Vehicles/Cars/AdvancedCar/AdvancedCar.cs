using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar
{
	/// <summary>
	/// A car driven through its wheel colliders, with breakable wheels, upgrades and skins.
	/// </summary>
	public class AdvancedCar : Car
	{
		public string ID;

		// The first two wheels are the front pair, which steers; the third and fourth the rear pair.
		public List<WheelData> WheelData = new List<WheelData>();

		// Centre of mass.
		public Transform COM;

		public float MaxSteeringAngle = 30.0f;
		public float MotorTorque = 400.0f;
		public float BrakeTorque = 1500.0f;

		public bool HasNitro;
		// Nitro time used so far, out of NitroTimeMax.
		public float NitroTime;
		public float NitroTimeMax = 5.0f;
		public float NitroAcceleration = 10.0f;

		// Nitro is burnt while this is on and nitro time is left.
		public bool NitroInput { get; set; }

		// Throttle, -1 to 1; negative drives backwards.
		public float MotorInput { get; set; }

		// Brake, 0 to 1.
		public float BrakeInput { get; set; }

		// Steering in degrees.
		public float SteerInputAngle { get; set; }

		// Steering from -1 to 1, as a share of the maximum steering angle.
		public float SteerInput
		{
			set { SteerInputAngle = value * MaxSteeringAngle; }
		}

		// Grounded while any wheel that still works touches the ground.
		public bool IsGrounded
		{
			get
			{
				foreach (WheelData wheel in WheelData)
				{
					if (!wheel.IsBroken && wheel.Collider.isGrounded)
					{
						return true;
					}
				}
				return false;
			}
		}

		public float SpeedMs
		{
			get { return rigidbody.velocity.magnitude; }
		}

		public float SpeedKmh
		{
			get { return SpeedMs * 3.6f; }
		}

		public CarConfigurator Configurator { get; private set; }
		public VehicleAudio VehicleAudio { get; private set; }

		public new AdvancedCarDamage VehicleDamage
		{
			get { return base.VehicleDamage as AdvancedCarDamage; }
		}

		public new AdvancedCarVisuals VehicleVisuals
		{
			get { return base.VehicleVisuals as AdvancedCarVisuals; }
		}

		protected override void Awake()
		{
			Configurator = GetComponent<CarConfigurator>();
			VehicleAudio = GetComponentInChildren<VehicleAudio>();

			base.Awake();
		}

		// The inputs drive every wheel and brake it; the front pair steers.
		private void FixedUpdate()
		{
			for (int i = 0; i < WheelData.Count; ++i)
			{
				WheelCollider wheel = WheelData[i].Collider;
				wheel.motorTorque = MotorInput * MotorTorque;
				wheel.brakeTorque = BrakeInput * BrakeTorque;
				if (i < 2)
				{
					wheel.steerAngle = SteerInputAngle;
				}
			}
			if (NitroInput && HasNitro && NitroTime < NitroTimeMax)
			{
				NitroTime += Time.fixedDeltaTime;
				rigidbody.AddForce(transform.forward * NitroAcceleration, ForceMode.Acceleration);
			}
		}
	}
}
