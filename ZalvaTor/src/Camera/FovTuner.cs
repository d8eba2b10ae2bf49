using UnityEngine;

namespace ZalvaTor.Camera
{
	/// <summary>
	/// The field-of-view tuner of the player camera. The game only switches it off for cutscenes
	/// and on again; nothing in the game gives it a field of view to tune.
	/// </summary>
	public class FovTuner : MonoBehaviour
	{
	}
}
