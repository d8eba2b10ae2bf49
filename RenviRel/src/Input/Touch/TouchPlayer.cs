using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using RenviRel.Gameplay.GameModes;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Management.Statistics;
using UnityEngine;

namespace RenviRel.Input.Touch
{
	/// <summary>
	/// The world's main player. While ProcessInput is on, it reads the car HUD's driving controls
	/// of the profile's touch input mode and drives the game mode's player car with them.
	/// </summary>
	public class TouchPlayer : MonoBehaviour
	{
		public bool ProcessInput = true;

		/// <summary>
		/// Sideways tilt, in g, that steers fully in accelerometer mode.
		/// </summary>
		public float FullSteeringTilt = 0.5f;

		private CarHudPart hud;
		private DecelerationSlider[] decelerationSliders;

		void Update()
		{
			// While input is off the car keeps the inputs it was given, e.g. the handbrake of the
			// countdown.
			if (!ProcessInput)
				return;

			var gameMode = Manager<GameModeManager>.Instance.GameMode as OcGameMode;
			if (gameMode == null || gameMode.PlayerCar == null)
				return;

			if (hud == null)
			{
				hud = FindObjectOfType<CarHudPart>();
				if (hud == null)
					return;

				decelerationSliders = hud.GetComponentsInChildren<DecelerationSlider>(true);
			}

			float steer = 0f;
			float motor = 0f;

			switch (PlayerProfile.Instance.TouchInputMode)
			{
				case TouchInputMode.ArrowPedals:
					steer = GetAxis(hud.ButtonArrowLeft, hud.ButtonArrowRight);
					motor = GetAxis(hud.ButtonPedalReverse, hud.ButtonPedalAccel);
					break;

				case TouchInputMode.SteeringWheelSlider:
					steer = hud.SteeringWheel.SteeringAngle;
					motor = hud.SliderAccel.Input;
					break;

				case TouchInputMode.AccelerometerSliders:
					steer = Mathf.Clamp(UnityEngine.Input.acceleration.x / FullSteeringTilt, -1f, 1f);
					motor = GetAxis(hud.ButtonPedalReverseGyro, hud.ButtonPedalAccelGyro);
					break;
			}

			// A deceleration slider brakes from wherever it is shown.
			float brake = 0f;
			foreach (var slider in decelerationSliders)
			{
				if (slider.gameObject.activeInHierarchy)
					brake = Mathf.Max(brake, slider.Input);
			}

			var car = gameMode.PlayerCar;
			car.SteerInput = steer;
			car.MotorInput = motor;
			car.BrakeInput = brake;
			car.NitroInput = hud.ButtonNitro.IsDown;
		}

		/// <summary>
		/// -1 while only the negative button is held, 1 while only the positive one is, else 0.
		/// </summary>
		static float GetAxis(ZalvaTor.Gui.Components.Button negative, ZalvaTor.Gui.Components.Button positive)
		{
			return (positive.IsDown ? 1f : 0f) - (negative.IsDown ? 1f : 0f);
		}
	}
}
