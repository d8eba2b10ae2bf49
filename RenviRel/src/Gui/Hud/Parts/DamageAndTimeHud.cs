/*
 * Exposes a current-time text and a damage bar; holds no logic.
 */
using UnityEngine;

using ZalvaTor.Gui.Hud.Parts;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Hud.Parts
{
	public class DamageAndTimeHud : HudPart
	{
		public TextMesh TextCurrentTime;
		public Bar		BarDamage;
	}
}
