/*
 * Describes a purchasable car upgrade: the upgrade levels it grants, plus an optional skin
 * material and the part of the car it targets.
 */
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Management.CarManagement.Upgrading
{
    public class CarUpgrade : ShopProduct
    {
        public UpgradeLevels Levels;
        public Material Skin;
        public CarSkinTarget SkinTarget;

        // Unlocked by default? Are we selectable then? Skin?
        public bool IsSelectableWhenUnlocked
        {
            get
            {
                // Selectable only when a skin material is set; a null Skin gives false.
                return Skin != null;
            }
        }
    }
}
