using UnityEngine;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;

namespace RenviRel.Cars.DerbyCar.Components
{
	/// <summary>
	/// Looks of a derby car, with a number plate on its roof.
	/// </summary>
	public class DerbyCarVisuals : AdvancedCarVisuals
	{
		public GameObject RoofNumberPlate;
		public TextMesh RoofNumberPlateText;

		public void SetRoofNumberPlateEnabled(bool isEnabled)
		{
			RoofNumberPlate.SetActive(isEnabled);
		}

		public void SetRoofNumberPlateText(string text)
		{
			RoofNumberPlateText.text = text;
		}
	}
}
