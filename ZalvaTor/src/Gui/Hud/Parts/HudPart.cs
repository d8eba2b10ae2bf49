using UnityEngine;

namespace ZalvaTor.Gui.Hud.Parts
{
	/// <summary>
	/// A part of the HUD, made by HudManager from its prefab.
	/// </summary>
	public class HudPart : MonoBehaviour
	{
	}
}
