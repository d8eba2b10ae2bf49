/*
 * Sets a sprite renderer's alpha while keeping its red, green and blue.
 */
using UnityEngine;

namespace ZalvaTor.Core
{
	public static class SpriteRendererExtensions
	{
		public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
		{
			// Color is a struct, so this copy is edited and then assigned back.
			var color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}
	}
}
