/*
 * Part held on by joints whose health falls in proportion to broken joints: with 4 joints and
 * MaxHealth 100, one break leaves 75 and the last leaves 0, which breaks the part.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
	[RequireComponent(typeof(Rigidbody))]
	public class JointVehiclePart : VehiclePart
	{
		private int jointsLeft;
		private int totalJoints;
		
		protected override void Awake()
		{
			base.Awake();

			Joint[] joints = GetComponents<Joint>();
			totalJoints = joints.Length;
			jointsLeft = totalJoints;
			
			UpdateHealth();
		}

		private void OnJointBreak(float force)
		{
			jointsLeft--;
			UpdateHealth();
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (IsBroken)
			{
				return;
			}
			
			var damage = Owner.VehicleDamage;
			// Hits from the owner's own rigidbody are not forwarded to the damage component.
			if (collision.rigidbody != Owner.rigidbody)
			{
				damage.OnPartCollision(this, collision);
			}
		}
		
		private void UpdateHealth()
		{
			Health = ((float)jointsLeft / totalJoints) * MaxHealth;
		}
	}
}
