/*
 * Expands and collapses a menu of touch input mode options by scaling the options root and
 * spreading its children along SlideDirection. Awake collects the options and hooks their clicks,
 * and OnEnable binds to input mode changes and to clicks on nothing. Toggle, or a click elsewhere,
 * starts an UpdateSlide coroutine that eases SlideProgress toward 0 or 1, and each progress change
 * repositions the options. Picking an option disables the buttons and collapses the menu half a
 * second later.
 */
using System.Collections;
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using RenviRel.Management.Statistics;
using UnityEngine;

namespace RenviRel.Gui.Components.TouchInputModeSelector
{
	[ExecuteInEditMode]
	public class TouchInputModeSelector : MonoBehaviour
	{
		public Transform OptionsRoot;

		private TouchInputModeOption[] Options;

		private const float slideDeadZone = 0.001f;

		public bool UseSliding = true;
		public Vector3 SlideDirection = Vector3.up;

		[Range(0, 1)]
		[SerializeField]
		private float slideProgress;

		public float SlideSpeed = 8.0f;
		public Vector3 SlideSpacing = new Vector3(.85f, .85f, .85f);
		public Vector3 SlideStartScale = Vector3.zero;
		public Vector3 SlideEndScale = new Vector3(1.5f, 1.5f, 1.5f);

		private bool isExpanded;
		private bool isShuttingDown;

		public float SlideProgress {
			get { return this.slideProgress; }
			set { this.SetProgress(value); }
		}

		private void Awake()
		{
			this.Options = this.OptionsRoot.GetComponentsInChildren<TouchInputModeOption>();

			foreach (var option in this.Options)
				option.Button.OnClicked += this.OnOptionSelected;

			// With sliding the menu starts collapsed, so button colliders stay off until Expand
			// turns them on.
			if (this.UseSliding)
				this.SetButtonsEnabled(false);
		}

		private void OnEnable()
		{
			this.BindEvents();
			this.UpdateButtons();
		}

		private void OnDisable()
		{
			if (this.isShuttingDown)
				return;

			this.UnbindEvents();
		}

		private void OnApplicationQuit()
		{
			// Accessing events on disabling after quitting application would result in exceptions.
			// So set a flag to ignore all calls to OnDisable when the application runs shotdown.
			this.isShuttingDown = true;
		}

		[ContextMenu("Toggle")]
		public void Toggle()
		{
			if (this.isExpanded)
				this.Contract();
			else
				this.Expand();
		}

		[ContextMenu("Expand")]
		private void Expand()
		{
			// Stopping running coroutines keeps an earlier slide or a delayed contract from
			// fighting this one.
			this.StopAllCoroutines();
			this.SetButtonsEnabled(true);

			this.isExpanded = true;
			this.StartCoroutine(this.UpdateSlide(0.0f, 1.0f));
		}

		[ContextMenu("Contract")]
		private void Contract()
		{
			this.StopAllCoroutines();
			this.SetButtonsEnabled(false);

			this.isExpanded = false;
			this.StartCoroutine(this.UpdateSlide(1.0f, 0.0f));
		}

		private IEnumerator UpdateSlide(float startProgress, float endProgress)
		{
			if (!this.UseSliding)
				yield break;

			if (startProgress == 0.0f)
				this.OptionsRoot.gameObject.SetActive(true);


			var diff = endProgress - startProgress;
			int diffSign = diff < 0.0f ? -1 : diff > 0.0f ? 1 : 0;

			// The sign flips the test for a contracting slide. For 1 to 0, -progress < -0.001
			// keeps looping while progress is above 0.001; for 0 to 1 it loops while progress is
			// below 0.999. Progress stops inside that margin and is not snapped to the end value.
			while (diffSign * this.SlideProgress < endProgress - slideDeadZone)
			{
				// Lerping by deltaTime times SlideSpeed covers a fixed share of the remaining gap
				// each frame, about 13 percent at speed 8 and 60 frames per second.
				this.SlideProgress = Mathf.Lerp(this.SlideProgress, endProgress, Time.deltaTime * this.SlideSpeed);
				yield return null;
			}

			// The root is hidden only after a full contraction, and shown before an expansion that
			// starts from zero.
			if (endProgress == 0.0f)
				this.OptionsRoot.gameObject.SetActive(false);
		}

		private void SetProgress(float progress)
		{
			this.slideProgress = progress;

			this.UpdateVisuals();
		}

		[ContextMenu("Update visuals")]
		private void UpdateVisuals()
		{
			this.OptionsRoot.localScale = Vector3.Lerp(this.SlideStartScale, this.SlideEndScale, slideProgress);

			var offset = Vector3.Scale(this.SlideSpacing, this.SlideDirection) * this.SlideProgress;

			for (int i = 0; i < this.Options.Length; i++)
			{
				var option = this.Options[i];

				// Option i sits at (i + 1) steps of the scaled spacing, so at progress 0 all
				// options collapse onto the root origin.
				option.transform.localPosition = offset * (i + 1);
			}
		}

		public void SetButtonsEnabled(bool enabled)
		{
			foreach (var option in this.Options)
				option.Button.collider.enabled = enabled;
		}

		private void UpdateButtons()
		{
			// Update button visuals, depending on the active input mode.
			foreach (var option in this.Options)
				option.Refresh();
		}

		private void BindEvents()
		{
			var playerProfile = PlayerProfile.Instance;
			playerProfile.OnTouchInputModeChanged += this.OnTouchInputModeChanged;

			var guiManager = Manager<GuiManager>.Instance;
			guiManager.OnClickedNothing += this.OnNothingClicked;
		}

		private void UnbindEvents()
		{
			var playerProfile = PlayerProfile.Instance;
			playerProfile.OnTouchInputModeChanged -= this.OnTouchInputModeChanged;

			var guiManager = Manager<GuiManager>.Instance;
			guiManager.OnClickedNothing -= this.OnNothingClicked;
		}

		private void OnTouchInputModeChanged(Input.Touch.TouchInputMode newMode)
		{
			this.UpdateButtons();
		}

		private void OnOptionSelected(GuiComponent sender)
		{
			if (this.UseSliding)
				this.StartCoroutine(this.UpdateContractDelay());
		}

		private void OnNothingClicked()
		{
			if (this.isExpanded)
				this.Contract();
		}

		private IEnumerator UpdateContractDelay()
		{
			this.SetButtonsEnabled(false);

			// Sliding in when options are clicked.
			yield return new WaitForSeconds(.5f);

			this.Contract();
		}
	}

}
