using ZalvaTor.Gui.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Shows the upgrade levels of a garage slot's car as bars, each full at MaxLevel.
	/// </summary>
	public class CarStatsDisplay : MonoBehaviour
	{
		public Bar BarArmor;
		public Bar BarBrakes;
		public Bar BarEngine;
		public Bar BarWheels;

		public int MaxLevel = 5;

		public void SetCarSlot(CarSlot carSlot)
		{
			UpgradeLevels levels = carSlot.CalculateCombinedUpgradeLevels();

			BarArmor.Progress = GetProgress(levels.Armor);
			BarBrakes.Progress = GetProgress(levels.Brakes);
			BarEngine.Progress = GetProgress(levels.Engine);
			BarWheels.Progress = GetProgress(levels.Wheels);
		}

		private float GetProgress(int level)
		{
			return Mathf.Clamp01((float) level / MaxLevel);
		}
	}
}
