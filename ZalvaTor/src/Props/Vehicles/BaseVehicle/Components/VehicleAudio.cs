using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// The sounds of a vehicle: every AudioSource in its hierarchy.
	/// </summary>
	public class VehicleAudio : MonoBehaviour
	{
		public void SetAudioEnabled(bool isEnabled)
		{
			foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
			{
				source.enabled = isEnabled;
			}
		}
	}
}
