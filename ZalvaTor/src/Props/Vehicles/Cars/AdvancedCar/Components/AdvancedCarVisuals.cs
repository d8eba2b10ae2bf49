using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
	/// <summary>
	/// Looks of a car: skins go on the body meshes and on the wheels.
	/// </summary>
	public class AdvancedCarVisuals : VehicleVisuals
	{
		public MeshRenderer[] WheelRenderers;

		public void SetBodySkin(Material skin)
		{
			foreach (MeshFilter body in BodyMeshes)
			{
				body.renderer.material = skin;
			}
		}

		public void SetWheelSkin(Material skin)
		{
			foreach (MeshRenderer wheel in WheelRenderers)
			{
				wheel.material = skin;
			}
		}
	}
}
