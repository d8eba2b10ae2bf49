/*
 * Data for one AI driver: name, car prefab, skin materials, indicator sprite and colour, and
 * upgrade levels. It also holds an aggressiveness level, which DerbyRacingCarAI reads in Start to
 * scale its settings.
 */
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using UnityEngine;

namespace RenviRel.AI.Profiles
{
    public class DriverProfile : MonoBehaviour
	{
        public string Name;
        public AdvancedCar CarPrefab;

        public Material SkinBody;
        public Material SkinWheels;
        public Material SkinDriver;
        public Sprite IndicatorSprite;
        public Color IndicatorColor;

        public AggressivenessLevel Aggressiveness;
        public UpgradeLevels Levels;
	}
}
