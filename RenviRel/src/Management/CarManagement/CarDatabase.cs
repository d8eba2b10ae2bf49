using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    /// <summary>
    /// The car prefabs in garage order: car slot n starts with the n-th car.
    /// </summary>
    public class CarDatabase : ScriptableObject
    {
        public List<AdvancedCar> Cars;
    }
}
