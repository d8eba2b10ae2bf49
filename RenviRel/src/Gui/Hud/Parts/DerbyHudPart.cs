/*
 * Drives the derby HUD. SetDisplayMode picks which of the race, destruction and wave details show,
 * the Lap and TotalLaps setters rewrite the lap text, and lap times fade in, or pulse and fade
 * out. Score arrives through a ScoreTracker whose events roll the score counter and refresh the
 * buffer text. Every animation is a coroutine started on the current game mode rather than on this
 * component. Update also pumps the tracker and opens the pause menu on Escape.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud.Parts;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Gui.Hud.Components;
using ZalvaTor.Tools;
using System;
using System.Collections;
using UnityEngine;

using RenviRel.Gui.Hud.Components;

using RenviRel.Gameplay;
using RenviRel.Gameplay.GameModes.Derby;

namespace RenviRel.Gui.Hud.Parts
{
	public class DerbyHudPart : HudPart
	{
		/// <summary>
		/// Race shows the race details and lap time text, Destruction shows the destruction
		/// details, and Endless shows the wave text.
		/// </summary>
		public enum DisplayMode
		{
			Race,
			Destruction,
			Endless
		}

		public CarHealthIndicator CarHealthIndicator;
		public Minimap Minimap;
		public CollisionFeedbackDisplay CollisionFeedbackDisplay;
		
		public SpriteRenderer NotificationSmashAll;
		
		public Bar HealthBar;
		public Bar ArmorBar;
		
		public TextMesh HealthText;

		public Transform RaceDetailsRoot;
		public Transform DestructionDetailsRoot;
		
		public TextMesh TextRaceLap;
		public TextMesh TextRacePosition;
		
		public TextMesh TextDestructionPosition;
		
		public LegacyBoostBar BoostBar;
		public Button ButtonSwitchCamera;
		public Button ButtonPause;
		
		public Transform LapTimeRoot;
		public SpriteRenderer SpriteRendererLapTime;
		public TextMesh		 TextLapTime;

		ScoreTracker scoreTracker;
		public Transform ScoreRoot;
		public TextMesh	TextScore;
		public TextMesh TextScoreBuffer;
		public TextMesh TextWave;

		/// <summary>
		/// Held so that SetScore can stop a running roll before starting the next one.
		/// </summary>
		IEnumerator scoreRollRoutine;
		int lap;
		int totalLaps;
		
		public int Lap
		{
			get { return lap; }
			
			set
			{
				lap = value;
				UpdateLapInfo();
			}
		}
		
		public int TotalLaps
		{
			get { return totalLaps; }
			
			set
			{
				totalLaps = value;
				UpdateLapInfo();
			}
		}

		void Awake()
		{
			SetScoreEnabled(false);
			
			// Captured before any pulse, so the lap time scales back to its authored size.
			lapTimeDefaultScale = LapTimeRoot.transform.localScale;

			ButtonSwitchCamera.OnClicked += OnButtonSwitchCameraClicked;
			ButtonPause.OnClicked += OnButtonPauseClicked;
			
			TextScore.text = "0";
			TextScoreBuffer.text = string.Empty;
		}

		void Update()
		{
			if (scoreTracker != null)
				scoreTracker.Update();
			
			if (UnityEngine.Input.GetKeyUp(KeyCode.Escape) && Manager<MenuManager>.Instance.ActiveMenu == null)
				OnButtonPauseClicked(null);
		}

		void UpdateLapInfo()
		{
			// For example, lap 2 of 5 shows "2   5".
			TextRaceLap.text = string.Format("{0}   {1}", lap, totalLaps);
		}

		void OnButtonSwitchCameraClicked(GuiComponent sender)
		{
			var gm = Manager<GameModeManager>.Instance.GameMode as DerbyGameMode;
			gm.SwitchCamera();
		}

		void OnButtonPauseClicked(GuiComponent sender)
		{
			var menuMgr = Manager<MenuManager>.Instance;
			menuMgr.ActivatePauseMenu();
		}
		
		[ContextMenu("Test smash all cars notification")]
		public void FadeSmashAllCars()
		{
			var gm = Manager<GameModeManager>.Instance.GameMode;
			gm.StartCoroutine(UpdateSmashAllCarsFade());
		}

		/// <summary>
		/// Waits one frame, then fades the notification from 1 toward 0 over 0.5 s (0.25 s in gives
		/// alpha 0.5). It finally sets exactly 0, because the loop stops before reaching fadeTime.
		/// </summary>
		IEnumerator UpdateSmashAllCarsFade()
		{
			const float fadeTime = 0.5f;
			float currentTime = 0.0f;

			yield return null;

			while ((currentTime += Time.deltaTime) < fadeTime)
			{
				float perc = currentTime / fadeTime;
				NotificationSmashAll.SetAlpha(1.0f - perc);

				yield return null;
			}

			NotificationSmashAll.SetAlpha(0.0f);
		}

		public void SetDisplayMode(DisplayMode displayMode)
		{
			DestructionDetailsRoot.gameObject.SetActive(displayMode == DisplayMode.Destruction);
			RaceDetailsRoot.gameObject.SetActive(displayMode == DisplayMode.Race);
			TextLapTime.gameObject.SetActive(displayMode == DisplayMode.Race);
			TextWave.gameObject.SetActive(displayMode == DisplayMode.Endless);
			
			// The lap time starts hidden, so it only appears through FadeInLapTime.
			SetLapTimeAlpha(0f);
		}

		public void SetDestructionPositionEnabled(bool enabled)
		{
			// Sets the destruction root independently of the current display mode.
			DestructionDetailsRoot.gameObject.SetActive(enabled);
		}

		string FormatLapTime(float seconds)
		{
			var span = TimeSpan.FromSeconds(seconds);
			// Minutes wrap at 60 and milliseconds print as three digits; for example, 75.25
			// s gives "01:15.250".
			return string.Format("{0:00}:{1:00}.{2:000}", span.Minutes, span.Seconds, span.Milliseconds);
		}

		public void FadeInLapTime(float seconds)
		{
			// While this HUD is inactive in the hierarchy, nothing happens, and the text is not
			// updated either.
			if (!gameObject.activeInHierarchy)
				return;

			SetLapTime(seconds);

			var gm = Manager<GameModeManager>.Instance.GameMode;
			gm.StartCoroutine(UpdateLapTimeFade(0f, 1f, 0.3f));
		}

		public void FadeOutLapTime(float seconds)
		{
			if (!gameObject.activeInHierarchy)
				return;

			SetLapTime(seconds);
			// Pulses the scale, holds full alpha for 1.5 s, then fades out over 0.3 s.
			PulsateLapTime();

			var gm = Manager<GameModeManager>.Instance.GameMode;
			gm.StartCoroutine(UpdateLapTimeFade(1.5f, 0f, 0.3f));
		}

		IEnumerator UpdateLapTimeFade(float initialDelay, float endAlpha, float fadeTime)
		{
			// The direction is inferred from the target: an endAlpha of 1 fades up from 0, and any
			// other value fades down from 1. The delay comes first, then one frame, then a linear
			// fade that ends exactly on endAlpha.
			float startAlpha = endAlpha == 1f ? 0f : 1f;
			SetLapTimeAlpha(startAlpha);

			yield return new WaitForSeconds(initialDelay);

			float currentTime = 0.0f;

			yield return null;

			while ((currentTime += Time.deltaTime) < fadeTime)
			{
				float perc = currentTime / fadeTime;
				SetLapTimeAlpha(Mathf.Lerp(startAlpha, endAlpha, perc));

				yield return null;
			}

			SetLapTimeAlpha(endAlpha);
		}

		public float LapTimePulsateTime = 1.0f;
		/// <summary>
		/// Scale reached at the peak of the pulse; with the default of one, the pulse only changes
		/// the size if the authored scale differs from one.
		/// </summary>
		public Vector3 LapTimeTargetScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		Vector3 lapTimeDefaultScale = Vector3.one;

		void PulsateLapTime()
		{
			var gm = Manager<GameModeManager>.Instance.GameMode;
			gm.StartCoroutine(MotionTools.PulsateOnce(LapTimePulsateTime, UpdateLapTimePulsate));
		}

		void UpdateLapTimePulsate(float t)
		{
			// A t of 0 gives the authored scale and a t of 1 gives LapTimeTargetScale.
			LapTimeRoot.transform.localScale = Vector3.Lerp(lapTimeDefaultScale, LapTimeTargetScale, t);
		}

		public void SetLapTime(float seconds)
		{
			TextLapTime.text = FormatLapTime(seconds);
		}

		void SetLapTimeAlpha(float alpha)
		{
			// Only alpha changes; the text and the background sprite keep their RGB.
			var textColor = TextLapTime.color;
			textColor.a = alpha;
			TextLapTime.color = textColor;

			var spriteColor = SpriteRendererLapTime.color;
			spriteColor.a = alpha;
			SpriteRendererLapTime.color = spriteColor;
		}

		[ContextMenu("Test lap time pulsate")]
		void TestLapTimePulsate()
		{
			PulsateLapTime();
		}

		/// <summary>
		/// Editor hooks; 75 s shows as 01:15.000.
		/// </summary>
		[ContextMenu("Test fade in lap completed")]
		void TestFadeInLapCompleted()
		{
			FadeInLapTime(75.0f);
		}

		[ContextMenu("Test fade out lap completed")]
		void TestFadeOutLapCompleted()
		{
			FadeOutLapTime(75.0f);
		}

		public void SetScoreEnabled(bool enabled)
		{
			ScoreRoot.gameObject.SetActive(enabled);
		}

		public void SetScoreTracker(ScoreTracker scoreTracker)
		{
			SetScoreEnabled(true);

			this.scoreTracker = scoreTracker;
			// Multiplier changes also go to SetScoreBuffer, which ignores the value and rebuilds
			// the text from the tracker.
			this.scoreTracker.OnScoreChanged += SetScore;
			this.scoreTracker.OnScoreBufferChanged += SetScoreBuffer;
			this.scoreTracker.OnMultiplierChanged += SetScoreBuffer;
		}

		void SetScore(int score)
		{
			var gm = Manager<GameModeManager>.Instance.GameMode;

			// Only one roll animates TextScore at a time, and the new roll runs to the latest
			// score.
			if (scoreRollRoutine != null)
				gm.StopCoroutine(scoreRollRoutine);

			scoreRollRoutine = UpdateScoreRoll(score);
			gm.StartCoroutine(scoreRollRoutine);
		}

		void SetScoreBuffer(int score)
		{
			if (scoreTracker == null)
				return;
			
			// The int argument is unused; the text comes from the tracker, and the buffer text
			// pulses on each change.
			TextScoreBuffer.text = scoreTracker.GetScoreBufferText();
			
			var gm = Manager<GameModeManager>.Instance.GameMode;
			gm.StartCoroutine(TextMeshTools.Pulsate(TextScoreBuffer, Vector3.one, Vector3.one * 0.75f, 0.3f));
		}

		IEnumerator UpdateScoreRoll(int score)
		{
			// Nested in this routine, so stopping it stops the roll too.
			yield return TextMeshTools.RollCounter(TextScore, score, 0.5f);
		}
	}
}
