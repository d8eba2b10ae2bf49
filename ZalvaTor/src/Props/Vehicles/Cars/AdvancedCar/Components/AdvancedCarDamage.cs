using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.BaseVehicle.Parts;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
	/// <summary>
	/// Damage of a car: armor that takes hits before health, wheels that break, and contact with
	/// other vehicles.
	/// </summary>
	public class AdvancedCarDamage : VehicleDamage
	{
		public delegate void WheelEventHandler(WheelPart wheelPart, AdvancedCar owner);
		// Raised on every touch of another vehicle, whether it hurt or not.
		public event DamagedEventHandler OnVehicleContact;
		public event WheelEventHandler OnWheelBroken;

		[SerializeField] private float maxArmor = 0.0f;
		public float MaxArmor
		{
			get { return maxArmor; }
			// Setting the maximum also refills armor to the new value.
			set
			{
				maxArmor = value;
				Armor = value;
			}
		}

		public float Armor { get; set; }

		private AdvancedCar Car
		{
			get { return (AdvancedCar)Vehicle; }
		}

		protected override void OnVehicleSet()
		{
			base.OnVehicleSet();

			Armor = MaxArmor;

			// Each wheel becomes a part that hits on its collider wear; a broken wheel stays on.
			foreach (WheelData wheel in Car.WheelData)
			{
				WheelPart part = wheel.Collider.gameObject.AddComponent<WheelPart>();
				part.AutoDetach = false;
				part.SetOwner(Vehicle);
				part.OnPartBroke += OnPartBroke;
				parts[wheel.Collider] = part;
				wheel.Part = part;
			}
		}

		protected override void OnCollisionEnter(Collision collision)
		{
			base.OnCollisionEnter(collision);

			DamageInformation contact;
			DoesCollisionCauseDamage(collision, out contact);
			if (contact.Inflicter != null && OnVehicleContact != null)
			{
				OnVehicleContact(contact);
			}
		}

		protected override void ProcessDamage(Collision collision)
		{
			if (IsBroken || Armor <= 0.0f)
			{
				base.ProcessDamage(collision);
				return;
			}

			// Armor counts as health for the hit; what the hit leaves above the health the car had
			// is the armor left.
			float health = Health;
			Health = health + Armor;
			base.ProcessDamage(collision);
			Armor = Mathf.Max(Health - health, 0.0f);
			Health -= Armor;
		}

		public override void OnPartBroke(VehiclePart part)
		{
			WheelPart wheelPart = part as WheelPart;
			if (wheelPart == null)
			{
				base.OnPartBroke(part);
				return;
			}

			// A broken wheel stops working until it is repaired.
			parts.Remove(wheelPart.collider);
			wheelPart.collider.enabled = false;

			if (OnWheelBroken != null)
			{
				OnWheelBroken(wheelPart, Car);
			}
		}

		public void RepairWheels()
		{
			foreach (WheelData wheel in Car.WheelData)
			{
				if (!wheel.IsBroken)
				{
					continue;
				}

				wheel.Part.Health = wheel.Part.MaxHealth;
				wheel.Collider.enabled = true;
				parts[wheel.Collider] = wheel.Part;
			}
		}
	}
}
