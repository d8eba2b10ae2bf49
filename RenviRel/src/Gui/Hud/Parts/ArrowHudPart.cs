/*
 * Exposes a distance text and an objective pointer; holds no logic.
 */
using UnityEngine;

using ZalvaTor.Gui.Hud.Parts;

namespace RenviRel.Gui.Hud.Parts
{
	public class ArrowHudPart : HudPart
	{
		public TextMesh TextDistance;
		public ZalvaTor.Gui.Hud.Components.ObjectivePointer Pointer;
	}
}
