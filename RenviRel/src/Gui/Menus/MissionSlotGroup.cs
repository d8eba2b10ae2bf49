using UnityEngine;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// A group of mission slots on the career map. A mission counts as done once it has been
	/// finished in 3rd place or better, and a group is finished when all its missions are done.
	/// </summary>
	public class MissionSlotGroup : MonoBehaviour
	{
		/// <summary>
		/// The group to finish before this one; none for the first group.
		/// </summary>
		public MissionSlotGroup PrecedingGroup;

		/// <summary>
		/// The slots under this group, in hierarchy order.
		/// </summary>
		public MissionSlot[] MissionSlots
		{
			get { return GetComponentsInChildren<MissionSlot>(); }
		}

		public bool IsFinished()
		{
			foreach (var missionSlot in MissionSlots)
			{
				var mission = missionSlot.Mission;

				if (!mission.HasFinishedInRankings() || mission.GetHighestPositionInRankings() > 3)
				{
					return false;
				}
			}

			return true;
		}

		public bool IsPrecedingGroupFinished()
		{
			return PrecedingGroup == null || PrecedingGroup.IsFinished();
		}
	}
}
