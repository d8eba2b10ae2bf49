using UnityEngine;

namespace ZalvaTor.Gui.Hud.Components
{
	/// <summary>
	/// HUD pointer towards the current objective; the arrow HUD part holds it beside its distance
	/// label.
	/// </summary>
	public class ObjectivePointer : MonoBehaviour
	{
	}
}
