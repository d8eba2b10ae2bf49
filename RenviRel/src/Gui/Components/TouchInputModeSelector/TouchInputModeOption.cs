/*
 * Represents one selectable touch input mode. Clicking its Button stores InputMode in the player
 * profile and saves it. Refresh shows the status sprite only when the profile's mode is this
 * option's.
 */
using RenviRel.Input.Touch;
using RenviRel.Management.Statistics;
using UnityEngine;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Components.TouchInputModeSelector
{
	public class TouchInputModeOption : MonoBehaviour
	{
		public TouchInputMode InputMode;
		public SpriteRenderer SpriteRendererStatus;
		public Button Button;

		private void Awake()
		{
			Button.OnClicked += OnButtonClicked;
		}

		public void Refresh()
		{
			var playerProfile = PlayerProfile.Instance;
			SpriteRendererStatus.gameObject.SetActive(playerProfile.TouchInputMode == InputMode);
		}

		private void OnButtonClicked(GuiComponent sender)
		{
			var playerProfile = PlayerProfile.Instance;
			playerProfile.TouchInputMode = InputMode;
			playerProfile.Save();
		}
	}
}
