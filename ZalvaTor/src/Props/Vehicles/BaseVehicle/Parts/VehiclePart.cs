/*
 * Base for vehicle parts: every health change goes through SetHealth, which clamps to
 * 0..MaxHealth, and reaching 0 calls Break, which may unparent the part and raises OnPartBroke so
 * listeners such as VehicleDamage can drop and destroy it.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Parts
{
	public abstract class VehiclePart : MonoBehaviour
	{
		public bool IsInvulnerable;

		public Vehicle Owner { get; protected set; }

		private float health;
		private float maxHealth = 100;

		public bool AutoDetach = true;
		
		public delegate void PartEventHandler(VehiclePart carPart);
		public event PartEventHandler OnPartBroke;

		public float MaxHealth
		{
			get { return maxHealth; }
			set { SetMaxHealth(value); }
		}

		public float Health
		{
			get { return health; }
			set { SetHealth(value); }
		}

		/// <summary>
		/// An exact zero test is enough because SetHealth clamps every value to at least 0.
		/// </summary>
		public bool IsBroken { get { return health == 0.0f; } }

		protected virtual void Awake()
		{
			Health = MaxHealth;
		}
		
		public virtual void SetOwner(Vehicle owner)
		{
			Owner = owner;
		}
		
		private void SetHealth(float health)
		{
			// Ignore negative health changes if invulnerable.
			if (health < this.health && IsInvulnerable)
			{
				return;
			}

			this.health = Mathf.Clamp(health, 0, MaxHealth);
			if (this.health == 0.0f)
			{
				// Break runs on every set that lands on 0, so setting 0 again on a broken part
				// raises OnPartBroke again.
				Break();
			}
		}
		
		private void SetMaxHealth(float maxHealth)
		{
			this.maxHealth = maxHealth;
			// Changing MaxHealth also refills health to the new maximum; a maximum of 0 breaks the
			// part.
			SetHealth(maxHealth);
		}
		
		public virtual void OnHit(Collision collision, ContactPoint contact)
		{
		}
		
		[ContextMenu("Break")]
		public virtual void Break()
		{
			if (AutoDetach)
			{
				transform.parent = null;
			}

			if (OnPartBroke != null)
			{
				OnPartBroke(this);
			}
		}
	}
}
