using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// What a collision did to a vehicle, and who did it.
	/// </summary>
	public class DamageInformation
	{
		public Collision Collision;
		public Vector3 ContactForce;
		public Vehicle Receiver;
		// The vehicle that hit the receiver; null when the hit came from anything else.
		public Vehicle Inflicter;
		public float Damage;
		public float RawDamage;
		// The contact that dealt the damage, and the modifier of the collider it hit.
		public ContactPoint ContactPoint;
		public ColliderDamageModifier ColliderDamageModifier;

		/// <summary>
		/// The section of the receiver's body the damaging contact hit; null when its collider marks
		/// none.
		/// </summary>
		public BoxColliderSection BoxColliderSection
		{
			get { return ContactPoint.thisCollider != null ? ContactPoint.thisCollider.GetComponent<BoxColliderSection>() : null; }
		}
	}
}
