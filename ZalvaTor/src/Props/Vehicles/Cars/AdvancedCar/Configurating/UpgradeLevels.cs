using System;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
	/// <summary>
	/// Upgrade levels of a car, one per category.
	/// </summary>
	[Serializable]
	public struct UpgradeLevels
	{
		public int Armor;
		public int Brakes;
		public int Engine;
		public int Wheels;

		public static UpgradeLevels operator +(UpgradeLevels a, UpgradeLevels b)
		{
			return new UpgradeLevels
			{
				Armor = a.Armor + b.Armor,
				Brakes = a.Brakes + b.Brakes,
				Engine = a.Engine + b.Engine,
				Wheels = a.Wheels + b.Wheels
			};
		}
	}
}
