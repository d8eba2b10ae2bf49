using System;
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components
{
	/// <summary>
	/// One wheel of a car.
	/// </summary>
	[Serializable]
	public class WheelData
	{
		public WheelCollider Collider;

		// The wheel's breakable part, made by the car's damage.
		public WheelPart Part { get; set; }

		public bool IsBroken
		{
			get { return Part != null && Part.IsBroken; }
		}
	}
}
