/*
 * Controls the car HUD. It shows the touch controls that match the player profile's touch input
 * mode, drives the nitro bar through a material cutoff, and shows or hides a pulsing respawn
 * button. Awake subscribes to mode changes, applies the current mode and hides the respawn button.
 * OnDestroy unsubscribes unless AwesomeCore reports shutdown.
 */
using ZalvaTor.Camera;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud.Parts;
using System;
using UnityEngine;
using RenviRel.Input.Touch;
using RenviRel.Management.Statistics;
using RenviRel.Gui.Hud.Components;

namespace RenviRel.Gui.Hud.Parts
{
	public class CarHudPart : HudPart
	{
		public Button ButtonArrowLeft;
		public Button ButtonArrowRight;
		public Button ButtonNitro;
		public Button ButtonPedalAccel;
		public Button ButtonPedalReverse;
		public Button ButtonPedalAccelGyro;
		public Button ButtonPedalReverseGyro;
		public Button ButtonRespawn;

		public bool IsRespawnButtonEnabled { get; private set; }

		public AccelerationSlider SliderAccel;
		public SteeringWheel SteeringWheel;

		public Transform AccelPedalsRoot;
		public Transform AccelPedalsGyroRoot;
		public Transform AccelSliderRoot;
		public Transform SteeringButtonsRoot;
		public Transform SteeringWheelRoot;
		public Transform NitroRoot;

		public MeshRenderer NitroRenderer;

		public float NitroAlphaMin = 0.1f;
		public float NitroAlphaMax = 1.0f;

		void Awake()
		{
			BindEvents();
			UpdateControls();
			SetRespawnButtonEnabled(false);
		}

		[ContextMenu("Update controls")]
		public void UpdateControls()
		{
			var profile = PlayerProfile.Instance;
			var touchInputMode = profile.TouchInputMode;

			SteeringButtonsRoot.gameObject.SetActive(touchInputMode == TouchInputMode.ArrowPedals);
			SteeringWheelRoot.gameObject.SetActive(touchInputMode == TouchInputMode.SteeringWheelSlider);

			AccelPedalsRoot.gameObject.SetActive(touchInputMode == TouchInputMode.ArrowPedals);
			AccelSliderRoot.gameObject.SetActive(touchInputMode == TouchInputMode.SteeringWheelSlider);

			AccelPedalsGyroRoot.gameObject.SetActive(touchInputMode == TouchInputMode.AccelerometerSliders);
		}

		/// <summary>
		/// Sets the nitro bar progress (where 0.0f is 0% and 1.0f is 100% boost).
		/// </summary>
		/// <param name="progress">Progress.</param>
		public void SetNitroBarProgress(float progress)
		{
			// Progress is inverted into the cutoff: 0 gives NitroAlphaMax (1.0), 1 gives
			// NitroAlphaMin (0.1) and 0.5 gives 0.55, so higher progress lowers the threshold.
			// Reading Renderer.material gives this renderer its own material instance.
			NitroRenderer.material.SetFloat("_Cutoff", Mathf.Lerp(NitroAlphaMax, NitroAlphaMin, progress));
		}

		void OnDestroy()
		{
			// Skips unbinding during shutdown, so PlayerProfile.Instance is not requested then.
			if (AwesomeCore.IsShuttingDown)
				return;
			
			UnbindEvents();
		}

		void BindEvents()
		{
			var profile = PlayerProfile.Instance;
			profile.OnTouchInputModeChanged += OnTouchInputModeChanged;
		}

		void UnbindEvents()
		{
			var profile = PlayerProfile.Instance;
			profile.OnTouchInputModeChanged -= OnTouchInputModeChanged;
		}

		void OnTouchInputModeChanged(TouchInputMode newMode)
		{
			UpdateControls();
		}

		void OnButtonSwitchCameraClicked(GuiComponent sender)
		{
			var cameraManager = Manager<CameraManager>.Instance;
			var cameraInterface = cameraManager.CameraInterface;
			
			var cameraType = cameraInterface.CameraType;
			var newCameraType = cameraType == ZalvaTor.Camera.CameraType.FirstPerson ? ZalvaTor.Camera.CameraType.ThirdPerson : ZalvaTor.Camera.CameraType.FirstPerson;

			cameraInterface.SetCameraByType(newCameraType);
		}
		
		public void SetRespawnButtonEnabled(bool enabled)
		{
			ButtonRespawn.gameObject.SetActive(enabled);
			// Alpha drops to zero on every call; only a change from disabled to enabled starts the
			// pulse.
			SetRespawnButtonAlpha(0.0f);

			if (!IsRespawnButtonEnabled && enabled)
			{
				// Coroutines need an active object, so an inactive HUD gets full alpha instead of
				// the pulse.
				if (gameObject.activeInHierarchy)
				{
					StartCoroutine(ZalvaTor.Tools.MotionTools.Pulsate(1.0f, 0.5f, t =>
					{
						SetRespawnButtonAlpha(t);
					}));
				}
				else
				{
					SetRespawnButtonAlpha(1.0f);
				}
			}

			IsRespawnButtonEnabled = enabled;
		}

		void SetRespawnButtonAlpha(float alpha)
		{
			var renderer = ButtonRespawn.GetComponent<SpriteRenderer>();
			renderer.SetAlpha(alpha);
		}
	}
}
