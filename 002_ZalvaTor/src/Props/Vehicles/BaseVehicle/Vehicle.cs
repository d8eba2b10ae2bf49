using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.BaseVehicle
{
	/// <summary>
	/// Base of every vehicle. It sits on the root that holds the vehicle's Rigidbody and hands
	/// itself to the vehicle components in its hierarchy.
	/// </summary>
	public class Vehicle : MonoBehaviour
	{
		public VehicleDamage VehicleDamage { get; private set; }
		public VehicleVisuals VehicleVisuals { get; private set; }

		protected virtual void Awake()
		{
			VehicleDamage = GetComponentInChildren<VehicleDamage>();
			VehicleVisuals = GetComponentInChildren<VehicleVisuals>();

			foreach (VehicleComponent component in GetComponentsInChildren<VehicleComponent>())
			{
				component.SetVehicle(this);
			}
		}

		/// <summary>
		/// A hit reported by one of the vehicle's parts is processed as a hit on the vehicle.
		/// </summary>
		public void ProcessCollision(Collision collision)
		{
			SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
		}
	}
}
