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
			AdvancedCar car = GetComponent<AdvancedCar>();

			car.VehicleDamage.MaxArmor += UpgradeLevels.Armor * ArmorPerLevel;
			car.BrakeTorque += UpgradeLevels.Brakes * BrakeTorquePerLevel;
			car.MotorTorque += UpgradeLevels.Engine * MotorTorquePerLevel;
			foreach (WheelData wheel in car.WheelData)
			{
				wheel.Part.MaxHealth += UpgradeLevels.Wheels * WheelHealthPerLevel;
			}
		}
	}
}
