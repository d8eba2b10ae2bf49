using RenviRel.Cars.DerbyCar;
using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;

namespace RenviRel.Gameplay.Boosts
{
	/// <summary>
	/// A boost bought in the boost shop for the next run: extra upgrade levels that the player's car
	/// gets when it spawns.
	/// </summary>
	public class CarBoost : ScriptableObject
	{
		public string ID;
		public string Name;
		public Sprite Icon;
		public Sprite Description;
		public int PriceVC;

		public UpgradeLevels Levels;

		public void ApplyToCar(DerbyCar car)
		{
			car.Configurator.ApplyUpgrades(Levels);
		}
	}
}
