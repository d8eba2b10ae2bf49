/*
 * Career map menu where the player picks a derby mission. Awake gathers the slot groups and slots,
 * hooks every slot click, the popup's start event, the buttons and the map drag, and clones a glow
 * that marks the chosen slot. Start can auto-select the first unfinished slot and scroll to it.
 * Selecting moves the glow onto the slot, restarts its pulse and hands it to
 * MissionDetailsPopupBox. Deselecting, through a background click, a map drag or unstacking,
 * restores the slot's scale and hides the glow. Engine audio of the derby's spawned cars is off
 * while stacked and back on when unstacked.
 */
using RenviRel.Gameplay.Missions;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using ZalvaTor.Gameplay;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Tools.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;
using ZalvaTor.Core;
using ScrollRect = UnityEngine.UI.ScrollRect;

namespace RenviRel.Gui.Menus
{
	public class MissionSelectMenu : Menu
	{
		/// <summary>
		/// Set in Awake and cleared on unstack only while it still points at this menu, so a
		/// reference held by another instance survives.
		/// </summary>
		static MissionSelectMenu instance;
		public static MissionSelectMenu Instance
		{
			get
			{
				return instance;
			}
		}
		
		[Header("Components")]
		public RectTransform SlotBorderGlow;

		public Sprite PlayerProfileSprite;
		public Button ButtonBack;
		public Button ButtonGarage;
		public Button BackgroundButton;
		public MissionSelectScrollRect ScrollRect;

		[Header("Mission related")]
		public Transform MissionSlotsRoot;
		
		public MissionDetailsPopupBox MissionDetailsPopupBox;

		private MissionSlotGroup[] missionSlotGroups;
		
		public bool DeveloperUnlockAll = false;

		[Header("Settings")]
		public bool AutoSelectFirstSlot = true;
		public bool AllowDeselecting = true;
        
		public float SlotPulsateSpeed = 2;
		public Vector3 SlotPulsateMinimumScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		public float DetailsPulsateTime = 1f;
		public Vector3 DetailsPulsateMinimumScale = new Vector3(0.8f, 0.8f, 0.8f);

		public MissionSlot[] MissionSlots { get; private set; }

		public MissionSlot SelectedMissionSlot { get; private set; }

		public ZalvaTor.Gameplay.Mission.Mission SelectedMission
		{
			get
			{
				// With no slot selected this dereferences null, so callers need
				// SelectedMissionSlot to be set.
				return SelectedMissionSlot.Mission;
			}
		}

		float currentSlotPulsateTime;
		
		RectTransform slotBorderGlowInst;

		protected override void Awake()
		{
			base.Awake();
			instance = this;

			// Groups are searched only under MissionSlotsRoot, while slots come from the whole
			// menu hierarchy.
			this.missionSlotGroups = this.MissionSlotsRoot.GetComponentsInChildren<MissionSlotGroup>();
			this.MissionSlots = GetComponentsInChildren<MissionSlot>();
			
			// Callbacks for when the user selects a mission.
			foreach (var missionSlot in this.MissionSlots)
			{
				missionSlot.OnClicked += this.OnMissionSlotSelected;
			}
			
			// Instantiate + insert the selection border glow.
			slotBorderGlowInst = (RectTransform) Instantiate(SlotBorderGlow);
			slotBorderGlowInst.SetParent(transform);
			slotBorderGlowInst.gameObject.SetActive(false);
			
			this.MissionDetailsPopupBox.OnMissionStartClicked += OnStartMissionClicked;
			
			ButtonBack.onClick.AddListener(this.OnButtonBackClicked);
			ButtonGarage.onClick.AddListener(this.OnButtonGarageClicked);
			BackgroundButton.onClick.AddListener(this.OnBackgroundClicked);

			ScrollRect.OnBeginMapDrag += OnMapDragStarted;
		}

		protected override void Start()
		{
			base.Start();

			if (this.AutoSelectFirstSlot && this.MissionSlots.Length > 0)
			{
				// Select the first unplayed one.
				this.SelectNextUnplayedMissionSlot();
			}
		}

		protected override void Update()
		{
			base.Update();
			
			UpdateSlotPulsate();
		}

		void UpdateSlotPulsate()
		{
			if (this.SelectedMissionSlot == null)
			{
				return;
			}

			// The time keeps growing while a slot stays selected; the pulse is periodic, so it
			// needs no wrapping.
			this.currentSlotPulsateTime += Time.deltaTime;
			float slotPulsateAmount = this.currentSlotPulsateTime * this.SlotPulsateSpeed;
			float slotAnimationAmount = GetPulsateValue(slotPulsateAmount);
			this.SelectedMissionSlot.transform.localScale = Vector3.Lerp(Vector3.one, this.SlotPulsateMinimumScale, slotAnimationAmount);
		}
		
		static float GetPulsateValue(float time)
		{
			// Maps time to 0..1 with a period of 2: 0 at time 0, 1 at time 1 because sin(π/2) = 1,
			// and 0 again at 2. With SlotPulsateSpeed 2 the slot shrinks to
			// SlotPulsateMinimumScale and back once per second.
			return (Mathf.Sin(-Mathf.PI / 2 + time * Mathf.PI) + 1) / 2;
		}


		void SetCarsAudioEnabled(bool isEnabled)
		{
			// Requires the running game mode to be a DerbyGameMode, because the explicit cast
			// throws for any other type.
			var gameMode = (DerbyGameMode) Manager<GameModeManager>.Instance.GameMode;
			for (int i = 0; i < gameMode.SpawnedCars.Count; i++)
			{
				AdvancedCar spawnedCar = gameMode.SpawnedCars[i];
				spawnedCar.VehicleAudio.SetAudioEnabled(isEnabled);
			}
		}
		
		/// <summary>
		/// Unsets the old slot without hiding the popup. SetMissionSlot sees the popup still active
		/// and slides it to its new place instead of jumping there.
		/// </summary>
		void SetSelectedMissionSlot(MissionSlot missionSlot)
		{
			// Deselect previous slot.
			UnsetSelectedMissionSlot(false);
			
			// Set new mission slot.
			SelectedMissionSlot = missionSlot;
			
			slotBorderGlowInst.gameObject.SetActive(true);
			slotBorderGlowInst.SetParent(missionSlot.RectTransform);
			slotBorderGlowInst.FullStretch();
			
			// Subscribe mission details popup box to our new mission slot.
			this.MissionDetailsPopupBox.SetMissionSlot(this.SelectedMissionSlot);
		}
		
		/// <summary>
		/// Walks the groups in order and skips finished groups, groups whose preceding group is
		/// unfinished, and empty groups. In the first remaining group it takes the first slot whose
		/// mission was never finished in rankings or whose best position is greater than 3. For
		/// example, a best of 4th qualifies and a best of 3rd does not.
		/// </summary>
		void SelectNextUnplayedMissionSlot()
		{
			MissionSlot missionSlotToSelect = null;

			for (int i = 0; i < missionSlotGroups.Length; i++)
			{
				MissionSlotGroup missionSlotGroup = missionSlotGroups[i];

				if (missionSlotGroup.IsFinished())
				{
					// Already finished.
					continue;
				}

				if (!missionSlotGroup.IsPrecedingGroupFinished())
				{
					// Preceding group is not finished yet.
					continue;
				}

				if (missionSlotGroup.MissionSlots == null || missionSlotGroup.MissionSlots.Length == 0)
				{
					// Group has no missions -> Not interested.
					continue;
				}

				foreach (var groupSlot in missionSlotGroup.MissionSlots)
				{
					var mission = groupSlot.Mission;

					if (!mission.HasFinishedInRankings() || mission.GetHighestPositionInRankings() > 3)
					{
						missionSlotToSelect = groupSlot;
						break;
					}
				}

				if (missionSlotToSelect != null)
				{
					// We found one, no point in looking further.
					break;
				}
			}
			
			// Did we not find any?
			if (missionSlotToSelect == null)
			{
				// Nothing left to play, so the selection and scroll stay unchanged.
				return;
			}

			// Get world position.
			SetSelectedMissionSlot(missionSlotToSelect);
			Vector3 missionSlotPosition = missionSlotToSelect.RectTransform.position;

			// Scroll to the unplayed slot.
			RectTransform scrollRectTransform = ScrollRect.GetComponent<RectTransform>();
			// ScrollTo takes a point local to the scroll rect, so the slot's world position is
			// converted first.
			Vector3 positionInScrollrect = scrollRectTransform.InverseTransformPoint(missionSlotPosition);
			ScrollRect.ScrollTo(positionInScrollrect, new Vector2(.4f, .5f));
		}
		
		public void UnsetSelectedMissionSlot(bool hideDetailsBox)
		{
			// Unity's bool conversion also treats a destroyed slot as no selection.
			if (!this.SelectedMissionSlot)
			{
				return;
			}

			// Set target scale of selected mission slot back to 1.
			this.SelectedMissionSlot.transform.localScale = Vector3.one;

			// "Select" no mission slot.
			this.SelectedMissionSlot = null;
			// Resetting the time makes the next selection start its pulse at full scale, since the
			// pulse value at time 0 is 0.
			this.currentSlotPulsateTime = 0;

			// Hide this box.
			if (hideDetailsBox)
			{
				this.MissionDetailsPopupBox.gameObject.SetActive(false);
			}

			slotBorderGlowInst.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides the popup and glow directly but leaves SelectedMissionSlot as it is, unlike
		/// UnsetSelectedMissionSlot.
		/// </summary>
		public override void OnStacked()
		{
			// Disable car engine sounds.
			SetCarsAudioEnabled(false);

			// Make sure to hide the details box by default.
			this.MissionDetailsPopupBox.gameObject.SetActive(false);
			
			// Hide border glow.
			slotBorderGlowInst.gameObject.SetActive(false);

			PlayerProfileBar.Instance.SetTitleSprite(PlayerProfileSprite);
		}

		public override void OnUnstacked()
		{
			// Make sure to leave things in the default state.
			UnsetSelectedMissionSlot(true);

			// Reenable car engine sounds.
			SetCarsAudioEnabled(true);

			if (instance == this)
				instance = null;
		}

		void OnBackgroundClicked()
		{
			// With AllowDeselecting off, background clicks leave the selection and popup
			// untouched.
			if (AllowDeselecting)
			{
				UnsetSelectedMissionSlot(true);
			}
		}

		void OnButtonBackClicked()
		{
			Close();
		}

		void OnButtonGarageClicked()
		{
			CarSelectionMenu carSelectionMenu = Manager<MenuManager>.Instance.ActivateMenu<CarSelectionMenu>();
			carSelectionMenu.SetHeaderType(CarSelectionMenu.HeaderType.Career);
		}

		void OnMissionSlotSelected(MissionSlot missionSlot)
		{
			SetSelectedMissionSlot(missionSlot);
		}
		
		void OnStartMissionClicked(DerbyMission mission)
		{
			PlayerProfile profile = Manager<PlayerProfileManager>.Instance.PlayerProfile;
			// The fee is only compared here, and nothing in this method deducts it.
			if (profile.Dollars < mission.EntryFee)
			{
				OcMenuManager.ShowInsufficientCurrencyForFee();
			}
			else
			{
				// The mission is stored in MissionManager before car selection opens with its Next
				// button shown; the garage button opens the same menu without touching that
				// button.
				MissionManager.Mission = mission;
				CarSelectionMenu carSelectionmenu = Manager<MenuManager>.Instance.ActivateMenu<CarSelectionMenu>();
				carSelectionmenu.SetNextButtonVisible(true);
				carSelectionmenu.SetHeaderType(CarSelectionMenu.HeaderType.Career);
			}
		}

		void OnMapDragStarted()
		{
			// A map drag always drops the selection and hides the popup, even when
			// AllowDeselecting is off.
			UnsetSelectedMissionSlot(true);
		}
	}
}
