using ZalvaTor.Gui.Menus;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management.CarManagement;

namespace RenviRel.Gui.Menus.Garage
{
	/// <summary>
	/// Upgrade screen of one garage car slot, showing the slot's upgrade levels.
	/// </summary>
	public class CarUpgradeMenu : Menu
	{
		public CarStatsDisplay CarStatsDisplay;

		public CarSlot CarSlot { get; private set; }

		public void SetCarSlot(CarSlot carSlot)
		{
			CarSlot = carSlot;
			CarStatsDisplay.SetCarSlot(carSlot);
		}
	}
}
