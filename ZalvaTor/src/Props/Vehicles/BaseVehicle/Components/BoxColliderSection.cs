using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// Marks a box collider of a vehicle's body as one section of it; the object's name names the
	/// section (for example "Front" or "Side").
	/// </summary>
	public class BoxColliderSection : MonoBehaviour
	{
	}
}
