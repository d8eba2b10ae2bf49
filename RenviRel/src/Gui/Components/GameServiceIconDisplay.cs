using RenviRel.Social;
using UnityEngine;
using Core = ZalvaTor.Core;

namespace RenviRel.Gui.Components
{
	/// <summary>
	/// Add this component to a SpriteRenderer component and it will load and render the icon of the active game service.
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	public class GameServiceIconDisplay : MonoBehaviour
	{
		private SpriteRenderer spriteRenderer;

		/// <summary>
		/// Sets the icon once in Awake; a later change of game service does not update it.
		/// </summary>
		public void Awake()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();

			if (spriteRenderer == null)
			{
				spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			}

			var gameServiceManager = Core.Manager<GameServiceManager>.Instance;
			
			// Falls back to no sprite when there is no manager or no active game service.
			if (gameServiceManager != null && gameServiceManager.GameService != null)
			{
				spriteRenderer.sprite = gameServiceManager.GameService.Icon;
			}
			else
			{
				spriteRenderer.sprite = null;
			}
		}
	}
}
