using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Tools.StateMachine;
using RenviRel.AI.Agents.Base;
using RenviRel.AI.Profiles;
using RenviRel.Cars.DerbyCar;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Base
{
	/// <summary>
	/// Base of the derby AI drivers: added to a car, it drives the car toward Target through the
	/// states of its StateMachine, updated each frame while enabled.
	/// </summary>
	public abstract class DerbyCarAI : MonoBehaviour
	{
		/// <summary>
		/// Throttle at difficulty 0; difficulty 1 drives at full throttle.
		/// </summary>
		private const float minMotorInput = 0.5f;
		private const float obstacleCheckDistance = 10f;

		protected AdvancedCar advancedCar;
		protected ReverseTurnAction turnAction;
		protected float difficulty;

		public DerbyCar Car { get; private set; }
		public DriverProfile DriverProfile { get; private set; }
		public StateMachine<DerbyCarAI> StateMachine { get; private set; }
		public Transform Target { get; set; }

		public float DistanceToTarget
		{
			get { return Vector3.Distance(transform.position, Target.position); }
		}

		public bool IsTargetBehind
		{
			get { return transform.InverseTransformPoint(Target.position).z < 0f; }
		}

		/// <summary>
		/// Horizontal angle in degrees from the car's forward to the target, positive to the right.
		/// A target behind is mirrored to the front, so 150 degrees reads 30 and the sign still
		/// gives the side.
		/// </summary>
		public float AcuteAngleTowardsTarget
		{
			get
			{
				Vector3 local = transform.InverseTransformPoint(Target.position);
				return Mathf.Atan2(local.x, Mathf.Abs(local.z)) * Mathf.Rad2Deg;
			}
		}

		protected virtual void Awake()
		{
			advancedCar = GetComponent<AdvancedCar>();
			Car = advancedCar as DerbyCar;
			StateMachine = new StateMachine<DerbyCarAI>(this);
		}

		protected virtual void Start()
		{
		}

		private void Update()
		{
			UpdateAI();
		}

		protected abstract void UpdateAI();

		/// <summary>
		/// Drives at the target with a throttle that grows with the difficulty, steering toward it
		/// as far as the car can; a target behind is reached by turning at full lock toward its
		/// side.
		/// </summary>
		public virtual void DriveToTarget()
		{
			float maxAngle = Car.MaxSteeringAngle;

			Car.MotorInput = Mathf.Lerp(minMotorInput, 1f, difficulty);
			Car.BrakeInput = 0f;
			Car.SteerInputAngle = IsTargetBehind
				? maxAngle * Mathf.Sign(AcuteAngleTowardsTarget)
				: Mathf.Clamp(AcuteAngleTowardsTarget, -maxAngle, maxAngle);
		}

		public virtual void SetDifficulty(float normalizedDifficulty)
		{
			difficulty = normalizedDifficulty;
		}

		/// <summary>
		/// Keeps the profile and puts its body and wheel skins, when it has them, on the car.
		/// </summary>
		public void SetDriverProfile(DriverProfile profile)
		{
			DriverProfile = profile;

			if (profile.SkinBody != null)
			{
				advancedCar.VehicleVisuals.SetBodySkin(profile.SkinBody);
			}

			if (profile.SkinWheels != null)
			{
				advancedCar.VehicleVisuals.SetWheelSkin(profile.SkinWheels);
			}
		}

		/// <summary>
		/// Casts a ray straight ahead for anything but cars, which are there to be hit.
		/// </summary>
		public bool IsObjectInWay(out RaycastHit hit)
		{
			return Physics.Raycast(transform.position, transform.forward, out hit, obstacleCheckDistance, ObstacleLayerMask);
		}

		/// <summary>
		/// Every layer but the cars'.
		/// </summary>
		protected static int ObstacleLayerMask
		{
			get { return Physics.DefaultRaycastLayers & ~(1 << LayerMask.NameToLayer("Vehicles")); }
		}
	}
}
