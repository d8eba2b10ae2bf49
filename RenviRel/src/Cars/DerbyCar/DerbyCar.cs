using RenviRel.Cars.DerbyCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;

namespace RenviRel.Cars.DerbyCar
{
	/// <summary>
	/// A car of the derby, with its own damage and looks.
	/// </summary>
	public class DerbyCar : AdvancedCar
	{
		public new DerbyCarDamage VehicleDamage
		{
			get { return base.VehicleDamage as DerbyCarDamage; }
		}

		public new DerbyCarVisuals VehicleVisuals
		{
			get { return base.VehicleVisuals as DerbyCarVisuals; }
		}
	}
}
