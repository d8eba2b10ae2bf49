/*
 * Shows one countdown sprite at a time: ShowSpriteNumber maps 1 to the first CountSprites entry,
 * and ShowSpriteGo shows the go sprite.
 */
using UnityEngine;

using ZalvaTor.Gui.Hud.Parts;

namespace RenviRel.Gui.Hud.Parts
{
	public class CountdownHudPart : HudPart
	{
		public Sprite[] CountSprites;
		public Sprite	SpriteGo;
		public SpriteRenderer SpriteRenderer;
		
		public void ShowSpriteNumber(int number)
		{
			// Out-of-range numbers, such as 0, leave the current sprite unchanged.
			int index = number - 1;

			if (index < 0 || index > CountSprites.Length - 1)
				return;

			SpriteRenderer.sprite = CountSprites[index];
		}

		public void ShowSpriteGo()
		{
			SpriteRenderer.sprite = SpriteGo;
		}
	}
}
