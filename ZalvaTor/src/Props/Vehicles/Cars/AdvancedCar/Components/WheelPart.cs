using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
	/// <summary>
	/// The breakable part of a wheel, on its wheel collider.
	/// </summary>
	public class WheelPart : VehiclePart
	{
		// Each hit on the wheel costs health equal to the relative speed.
		public override void OnHit(Collision collision, ContactPoint contact)
		{
			if (IsBroken)
			{
				return;
			}

			Health -= collision.relativeVelocity.magnitude;
		}
	}
}
