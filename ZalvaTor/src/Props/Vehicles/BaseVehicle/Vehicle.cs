using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.BaseVehicle
{
	/// <summary>
	/// Base of every vehicle. It sits on the root that holds the vehicle's Rigidbody and hands
	/// itself to the vehicle components in its hierarchy, then registers the breakable parts its
	/// prefab names with its damage.
	/// </summary>
	public class Vehicle : MonoBehaviour
	{
		[Serializable]
		public class BreakablePart
		{
			public Transform Target;
			public bool HasJoints;
			public bool UseMeshDeformation;
		}

		public List<BreakablePart> BreakableParts = new List<BreakablePart>();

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

			foreach (BreakablePart part in BreakableParts)
			{
				VehicleDamage.AddPart(part.Target, part.HasJoints, part.UseMeshDeformation);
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
