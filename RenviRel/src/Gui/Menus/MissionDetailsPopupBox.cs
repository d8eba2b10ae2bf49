using RenviRel.Gameplay.Missions;
using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus
{
	[RequireComponent(typeof(RectTransform))]
	public class MissionDetailsPopupBox : MonoBehaviour
	{
		public event MissionStartEventHandler OnMissionStartClicked;

		public delegate void MissionStartEventHandler(DerbyMission mission);
		
		[Header("Components")]
		public Button StartButton;

		public Text MissionNameText;
		public Text LapsText;
		public Text EarningsText;
		public Text ConditionsText;
		public Text EntryFeeText;

		RectTransform rectTransform;
		public RectTransform RectTransform
		{
			get
			{
				return rectTransform;
			}
		}
		
		MissionSlot missionSlot;

		[Header("Settings")]
		public float MovementSpeed = 15f;
		public float ScreenMargin = 50f;
		
		public float PulsateDuration = 1f;
		public Vector3 PulsateMinimumScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		float currentDetailsPulsateTime;
		
		Vector2 targetPosition;

		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			StartButton.onClick.AddListener(OnButtonStartClicked);
		}
		
		void Update()
		{
			UpdateDetailsPulsate();
			UpdatePosition();
		}

		void UpdatePosition()
		{
			Vector2 currentPosition = this.rectTransform.anchoredPosition;

			// Interpol.
			if ((this.targetPosition - currentPosition).sqrMagnitude < 0.001f)
			{
				return;
			}

			// Unscaled time keeps the box moving while the game is paused; at speed 15 and 60 fps
			// it covers a quarter of the gap each frame.
			currentPosition = Vector2.Lerp(currentPosition, targetPosition, Time.unscaledDeltaTime * MovementSpeed);
			if ((targetPosition - currentPosition).sqrMagnitude < 0.001f)
			{
				// We're close enough.
				currentPosition = targetPosition;
			}

			this.rectTransform.anchoredPosition = currentPosition;
		}
		
		void UpdateTargetPosition()
		{
			// Make sure we're active so we can get the components, etc.
			bool preEnable = gameObject.activeSelf;
			// Activates the box before it is measured; it stays active afterwards, which is how it
			// gets shown.
			gameObject.SetActive(true);
			
			// Reset scale.
			this.transform.localScale = Vector3.one;

			// Get UI root + camera.
			var guiManager = ZalvaTor.Core.Manager<ZalvaTor.Gui.GuiManager>.Instance;
			var uiRoot = guiManager.UiRoot;
			Camera uiCamera = uiRoot.Camera;
			
			RectTransform missionSlotRectTransform = missionSlot.RectTransform;

			// We want the positions relative to the UI.
			Vector3 relativePosition = uiCamera.WorldToViewportPoint(missionSlotRectTransform.position);

			// figure out our new anchor and pivot.
			Vector2 anchor = rectTransform.anchorMin;
			Vector2 pivot = rectTransform.pivot;
			
			// We want to position ourselves on either the left or the right side of the mission slot
			// depending on which side has more room available.
			float newXPosition;

			// Viewport x runs from 0 to 1, so below 0.5 means the slot sits on the left half.
			if (relativePosition.x < 0.5f)
			{
				// The slot is on the left half: the popupbox goes to the right edge.
				anchor.x = 1;
				pivot.x = 1;
				newXPosition = -Mathf.Abs(ScreenMargin);
			}
			else
			{
				// The slot is on the right half: the popupbox goes to the left edge.
				anchor.x = 0;
				pivot.x = 0;
				newXPosition = Mathf.Abs(ScreenMargin);
			}

			// Changing the anchors changes what anchoredPosition means, so the target has to be
			// read again afterwards.
			rectTransform.SetAnchors(anchor, anchor, pivot);

			// Now that our anchor has changed. Our previous position is invalidated.
			// therefore we will store our new position.
			targetPosition = rectTransform.anchoredPosition;
			targetPosition.x = newXPosition;

			// A box that was hidden jumps straight to its target instead of sliding in from its
			// old spot.
			if (!preEnable)
			{
				// We weren't visible before, so jump straight to the target position
				// instead of moving there.
				rectTransform.anchoredPosition = targetPosition;
			}
		}
		
		void UpdateDetailsPulsate()
		{
			// Time is scaled so that a single pulse, in and back out, takes PulsateDuration
			// seconds.
			const float PulsateTimeUnit = 2; // Pulsate occurs on [0..2].
			float detailsPulsateSpeed = PulsateTimeUnit / PulsateDuration;
			
			currentDetailsPulsateTime += Time.deltaTime;
			float detailsPulsateTime = currentDetailsPulsateTime * detailsPulsateSpeed;
				
			// The box pulses only once after selection and then stays at full scale.
			if (detailsPulsateTime <= PulsateTimeUnit)
			{
				float detailsAmount = GetPulsateValue(detailsPulsateTime);
				transform.localScale = Vector3.Lerp(Vector3.one, PulsateMinimumScale, detailsAmount);
			}
			else
			{
				transform.localScale = Vector3.one;
			}
		}
		
		void UpdateUi()
		{
			DerbyMission mission = missionSlot.Mission;
			
			this.MissionNameText.text = mission.Name;
			// A lap count of zero is shown as a dash.
			LapsText.text = mission.Laps == 0 ? "-" : mission.Laps.ToString();
			// The top reward is the first rank's money; with an empty array the old earnings text
			// stays.
			if (mission.RewardMoneyPerRank.Length > 0)
			{
				EarningsText.text = mission.RewardMoneyPerRank[0].ToString();
			}
			ConditionsText.text = mission.Conditions.ToString();
			EntryFeeText.text = mission.EntryFee.ToString();
			
			// Update the position.
			UpdateTargetPosition();
		}

		public void SetMissionSlot(MissionSlot newMissionSlot)
		{
			missionSlot = newMissionSlot;
			currentDetailsPulsateTime = 0;
			
			UpdateUi();
		}

		static float GetPulsateValue(float time)
		{
			// Maps 0→0, 1→1 and 2→0, so the scale eases down to its minimum and back up.
			return (Mathf.Sin(-Mathf.PI / 2 + time * Mathf.PI) + 1) / 2;
		}
		
		void OnButtonStartClicked()
		{
			if (OnMissionStartClicked != null)
			{
				OnMissionStartClicked(missionSlot.Mission);
			}
		}
	}
}
