using System;
using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	public abstract class VehicleDamage : VehicleComponent
	{
		public delegate void DamagedEventHandler(DamageInformation damageInformation);
		public event DamagedEventHandler OnDamaged;
		public event DamagedEventHandler OnDamagedByVehicle;
		public event DamagedEventHandler OnBroken;
		
		public List<ColliderDamageModifier> Colliders;
		
		// Hit points.
		[SerializeField] private float maxHealth = 100.0f;
		public float MaxHealth
		{
			get { return maxHealth; }
			// Setting the maximum also refills health to the new value.
			set
			{
				maxHealth = value;
				ResetHealth();
			}
		}
		
		// Maximum amount the vehicle can be damaged per collision.
		// With low values, the vehicle can withstand a greater amount
		// of collisions at dangerous speeds.
		public float MaxDamagePerHit = 25.0f;

		// The damage multiplier when this vehicle attacks other vehicles.
		public float AttackDamageMultiplier = 1.0f;

		// List of parts that have already been added that this damage component keeps track of.
		protected Dictionary<Collider, VehiclePart> parts = new Dictionary<Collider, VehiclePart>();
		
		private float health;
		public float Health
		{
			get { return health; }
			set { health = value; }
		}

		private Dictionary<Collider, ColliderDamageModifier> colliderDamageModifiers;
		private int propsLayer;
		private int vehicleLayer;
		
		public bool IsBroken { get { return Health <= 0; } }

		// Look up layers and collider modifiers once the vehicle is set.
		protected override void OnVehicleSet()
		{
			base.OnVehicleSet();

			propsLayer = LayerMask.NameToLayer("Props");
			vehicleLayer = LayerMask.NameToLayer("Vehicles");

			colliderDamageModifiers = new Dictionary<Collider, ColliderDamageModifier>();
			// A collider listed twice keeps the last entry.
			for (int i = 0; i < Colliders.Count; ++i)
			{
				var c = Colliders[i];
				colliderDamageModifiers[c.Collider] = c;
			}

			Health = MaxHealth;
		}

		protected virtual void OnCollisionEnter(Collision collision)
		{
			ProcessPartCollisions(collision);
			ProcessDamage(collision);
		}

		protected virtual void ProcessDamage(Collision collision)
		{
			DamageInformation damageInformation;
			if (DoesCollisionCauseDamage(collision, out damageInformation))
			{
				float damage = damageInformation.Damage;

				// Cap the maximum damage that can be inflicted.
				if (damage > MaxDamagePerHit)
				{
					// Damage above the cap is cut to the cap. For example, a cap of 25 and a raw
					// value of 60 gives 25.
					damage = MaxDamagePerHit;
					damageInformation.Damage = damage;
				}

				// Inflict damage.
				if (!IsBroken)
				{
					Health = Mathf.Clamp(Health - damage, 0, float.MaxValue);
					// OnBroken fires only on the hit that drops health to zero. Later hits still
					// raise OnDamaged but leave health unchanged.
					if (IsBroken && OnBroken != null)
					{
						OnBroken(damageInformation);
					}
				}

				// Fire general damage event.
				if (OnDamaged != null)
				{
					OnDamaged(damageInformation);
				}

				// Fire damage event if a vehicle inflicted the damage.
				if (damageInformation.Inflicter != null && OnDamagedByVehicle != null)
				{
					OnDamagedByVehicle(damageInformation);
				}
			}
		}

		public bool DoesCollisionCauseDamage(Collision collision, out DamageInformation damageInformation)
		{
			// Damage grows with the square of speed and with the multiplier squared. A 20 m/s hit
			// gives a force of 2, squared is 4; with a multiplier of 2 the damage is 4 × 2 × 2 =
			// 16.
			Vector3 contactForce = collision.relativeVelocity * 0.1f;

			damageInformation = new DamageInformation
			{
				Collision = collision,
				ContactForce = contactForce,
				Receiver = Vehicle
			};
			
			// Test each contact point.
			for (int j = 0; j < collision.contacts.Length; ++j)
			{
				ContactPoint contact = collision.contacts[j];
				// Wheel contacts and hits against the props layer never cause damage.
				if (contact.thisCollider is WheelCollider || contact.otherCollider.gameObject.layer == propsLayer)
				{
					continue;
				}

				if (!colliderDamageModifiers.ContainsKey(contact.thisCollider))
				{
					continue;
				}

				float velocity = contactForce.sqrMagnitude;

				ColliderDamageModifier cm = colliderDamageModifiers[contact.thisCollider];
				velocity *= cm.DamageMultiplier;

				float damage = Mathf.Clamp(velocity * cm.DamageMultiplier, 0, float.MaxValue);

				// If the damage from this contact exceeds the total damage, use it.
				if (damage > damageInformation.Damage)
				{
					damageInformation.ContactPoint = contact;
					damageInformation.RawDamage = velocity;
					damageInformation.Damage = damage;
					damageInformation.ColliderDamageModifier = cm;
				}
			}

			Vehicle inflicter = null;
			if (collision.rigidbody)
			{
				Rigidbody rb = collision.rigidbody;
				// A hit from a vehicle-layer body without a Vehicle or VehicleDamage component
				// deals no damage at all.
				if (rb.gameObject.layer == vehicleLayer)
				{
					inflicter = rb.GetComponent<Vehicle>();
					
					if (inflicter != null && inflicter.VehicleDamage != null)
					{
						damageInformation.Damage *= inflicter.VehicleDamage.AttackDamageMultiplier;
						damageInformation.Inflicter = inflicter;
					}
					else
					{
						// Didn't get a inflicter. Ignore it.
						return false;
					}
				}
			}

			return damageInformation.Damage > 0.0f;
		}

		public void ResetHealth()
		{
			Health = MaxHealth;
		}

		public VehiclePart AddPart(Transform target, bool hasJoints, bool useMeshDeformation)
		{
			// A health of -1 means the part keeps its default health.
			return AddPart(target, -1, hasJoints, useMeshDeformation);
		}

		public VehiclePart AddPart(Transform target, float health, bool hasJoints, bool useMeshDeformation)
		{
			// Initial safety checks.
			if (target == null)
			{
				Debug.LogWarning("Trying to add a null part. Ignoring.");
				return null;
			}

			if (target.collider == null)
			{
				Debug.LogWarning("Trying to add part \"" + target.name + "\" without a collider. Ignoring.");
				return null;
			}

			// Remove joints.
			if (!hasJoints)
			{
				// Without joints the part becomes static: its joints and rigidbody are removed so
				// it moves with the vehicle.
				Joint[] joints = target.GetComponents<Joint>();
				for (int i = joints.Length - 1; i >= 0; i--)
				{
					Joint j = joints[i];
					j.connectedBody = null;

					Destroy(joints[i]);
				}

				// Remove rigidbody.
				if (target.rigidbody != null)
				{
					Destroy(target.rigidbody);
				}
			}
			
			// Add part component.
			GameObject g = target.gameObject;
			VehiclePart part = hasJoints ? (VehiclePart)g.AddComponent<JointVehiclePart>() : g.AddComponent<StaticVehiclePart>();

			// Add deformer.
			VehicleVisuals vehicleVisuals = Vehicle.VehicleVisuals;
			// A part gets its own deformer only when vehicle visuals allow deformation, using the
			// visuals' settings.
			if (useMeshDeformation && vehicleVisuals.DeformMeshes)
			{
				MeshDeformer deformer = part.gameObject.AddComponent<MeshDeformer>();
				deformer.DeformNoise = vehicleVisuals.DeformNoise;
				deformer.DeformRadius = vehicleVisuals.DeformRadius;
				deformer.MaxDeform = vehicleVisuals.MaxDeform;
			}

			// Set defaults.
			if (health != -1)
			{
				part.Health = health;
			}

			// Set owner.
			part.SetOwner(Vehicle);

			// Add part to the list of parts.
			parts[part.collider] = part;
			
			// Subscribe to part events.
			part.OnPartBroke += OnPartBroke;

			return part;
		}

		[ContextMenu("Break all parts")]
		public void BreakAllParts()
		{
			// The values are copied first because breaking a part removes it from the dictionary
			// during the loop.
			List<VehiclePart> vehicleParts = new List<VehiclePart>(parts.Values);
			foreach (var part in vehicleParts)
			{
				part.Health = 0;
			}
		}

		private void ProcessPartCollisions(Collision collision)
		{
			if (parts.Count == 0)
			{
				return;
			}

			for (int i = 0; i < collision.contacts.Length; ++i)
			{
				ContactPoint contact = collision.contacts[i];
				if (!parts.ContainsKey(contact.thisCollider))
				{
					continue;
				}

				VehiclePart part = parts[contact.thisCollider];
				part.OnHit(collision, contact);

				// Remove broken parts.
				if (part.IsBroken)
				{
					// A broken part may already have been removed by OnPartBroke; Remove on a
					// missing key is harmless.
					parts.Remove(part.collider);
				}
			}
		}

		public virtual void OnPartCollision(VehiclePart part, Collision collision)
		{
			Vehicle.ProcessCollision(collision);
		}
		
		public virtual void OnPartBroke(VehiclePart part)
		{
			parts.Remove(part.collider);
			// A broken part is destroyed five seconds after it breaks.
			Destroy(part.gameObject, 5.0f);
		}

		[ContextMenu("Test inflict damage")]
		public void TestInflictDamage()
		{
			Health -= MaxHealth * 0.25f;
		}
		
		[ContextMenu("Break")]
		public void TestBreak()
		{
			Health = 0;

			if (OnBroken != null)
			{
				OnBroken(new DamageInformation
				{
					Receiver = Vehicle
				});
			}
		}
	}
}
