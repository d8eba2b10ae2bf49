/*
 * Groups the upgrade catalogue into separate arrays for armor, brakes, engine, wheels and skins,
 * stored as one ScriptableObject asset.
 */
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using UnityEngine;

namespace RenviRel.Management.CarManagement.Upgrading
{
    public class CarUpgradeDatabase : ScriptableObject
    {
        public CarUpgrade[] Armor;
        public CarUpgrade[] Brakes;
        public CarUpgrade[] Engine;
        public CarUpgrade[] Wheels;
        public CarUpgrade[] Skins;
    }
}
