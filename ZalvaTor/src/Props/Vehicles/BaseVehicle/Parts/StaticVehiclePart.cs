/*
 * Rigid part that loses one health point per unit of impact speed and, when broken, can get its
 * own Rigidbody so it falls free.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
	public class StaticVehiclePart : VehiclePart
	{
		public bool AttachRigidbodyOnBreak = true;
		
		public override void OnHit(Collision collision, ContactPoint point)
		{
			if (IsBroken)
			{
				return;
			}

			// A hit at relative speed 30 on a part at full 100 health leaves 70.
			float velocity = collision.relativeVelocity.magnitude;
			Health -= velocity;
		}

		public override void Break()
		{
			base.Break();

			if (AttachRigidbodyOnBreak)
			{
				gameObject.AddComponent<Rigidbody>();
			}
		}
	}
}
