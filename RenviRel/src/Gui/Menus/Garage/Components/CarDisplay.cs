using ZalvaTor.Core;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Shows the car of a garage slot, spawned at this transform; showing another slot's car
	/// replaces it.
	/// </summary>
	public class CarDisplay : MonoBehaviour
	{
		private AdvancedCar car;

		public void SpawnCar(CarSlot carSlot)
		{
			if (car != null)
			{
				Destroy(car.gameObject);
			}

			car = Manager<GarageManager>.Instance.SpawnCar(carSlot.Car, transform);
			car.transform.parent = transform;
		}
	}
}
