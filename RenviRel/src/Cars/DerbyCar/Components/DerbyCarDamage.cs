using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;

namespace RenviRel.Cars.DerbyCar.Components
{
	/// <summary>
	/// Damage of a derby car, which can be made invincible.
	/// </summary>
	public class DerbyCarDamage : AdvancedCarDamage
	{
		public bool IsInvincible { get; set; }

		// An invincible car takes no hits at all: no damage, no worn parts or wheels.
		protected override void OnCollisionEnter(Collision collision)
		{
			if (IsInvincible)
			{
				return;
			}

			base.OnCollisionEnter(collision);
		}
	}
}
