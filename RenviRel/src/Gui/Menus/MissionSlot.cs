using RenviRel.Gameplay.Missions;
using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// A mission's spot on the career map; tapping it reports the slot so the map can select it.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Button))]
	public class MissionSlot : MonoBehaviour
	{
		public event MissionSlotClickedEventHandler OnClicked;

		public delegate void MissionSlotClickedEventHandler(MissionSlot missionSlot);

		public DerbyMission Mission;

		public RectTransform RectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnButtonClicked);
		}

		/// <summary>
		/// A slot of a group whose preceding group is not finished is locked: its button takes no
		/// taps, unless the map unlocks all for the developer.
		/// </summary>
		void Start()
		{
			GetComponent<Button>().interactable = MissionSelectMenu.Instance.DeveloperUnlockAll || GetComponentInParent<MissionSlotGroup>().IsPrecedingGroupFinished();
		}

		void OnButtonClicked()
		{
			if (OnClicked != null)
			{
				OnClicked(this);
			}
		}
	}
}
