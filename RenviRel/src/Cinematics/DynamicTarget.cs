using UnityEngine;

namespace RenviRel.Cinematics
{
	/// <summary>
	/// A point in the level that a cinematic camera can aim at; only placed and referenced
	/// (TestThingLel.Target), it does nothing itself.
	/// </summary>
	public class DynamicTarget : MonoBehaviour
	{
	}
}
