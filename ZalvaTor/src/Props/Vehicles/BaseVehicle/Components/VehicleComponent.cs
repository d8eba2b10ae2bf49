/*
 * Base for behaviours owned by a Vehicle: SetVehicle stores the owner, then calls the OnVehicleSet
 * hook, where subclasses do setup that needs it.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	public abstract class VehicleComponent : MonoBehaviour
	{
		protected Vehicle Vehicle { get; private set; }

		public void SetVehicle(Vehicle vehicle)
		{
			Vehicle = vehicle;
			OnVehicleSet();
		}

		[ContextMenu("Force attach")]
		public void ForceAttach()
		{
			// Only looks on this same game object, not on parents.
			Vehicle vehicle = GetComponent<Vehicle>();
			if (vehicle != null)
			{
				SetVehicle(vehicle);
			}
		}

		protected virtual void OnVehicleSet()
		{
		}
	}
}
