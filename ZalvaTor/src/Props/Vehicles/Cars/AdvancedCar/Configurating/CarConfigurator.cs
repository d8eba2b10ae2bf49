using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
	/// <summary>
	/// Holds a car's upgrade levels and applies them to the car.
	/// </summary>
	public class CarConfigurator : MonoBehaviour
	{
		public UpgradeLevels UpgradeLevels;

		// What one level of each category adds to the car.
		public float ArmorPerLevel = 10.0f;
		public float BrakeTorquePerLevel = 100.0f;
		public float MotorTorquePerLevel = 40.0f;
		public float WheelHealthPerLevel = 20.0f;

		// Adds what the levels give to the car; done once, when the car is spawned.
		public void ApplyUpgrades()
		{
			ApplyUpgrades(UpgradeLevels);
		}

		// Adds what the given levels give to the car (the installed upgrades, or a boost's).
		public void ApplyUpgrades(UpgradeLevels levels)
		{
			AdvancedCar car = GetComponent<AdvancedCar>();

			car.VehicleDamage.MaxArmor += levels.Armor * ArmorPerLevel;
			car.BrakeTorque += levels.Brakes * BrakeTorquePerLevel;
			car.MotorTorque += levels.Engine * MotorTorquePerLevel;
			foreach (WheelData wheel in car.WheelData)
			{
				wheel.Part.MaxHealth += levels.Wheels * WheelHealthPerLevel;
			}
		}
	}
}
