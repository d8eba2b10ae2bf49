using System;
using System.Collections.Generic;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;

namespace RenviRel.Gameplay.GameModes.Derby
{
	/// <summary>
	/// The names the collision feedback shows for the body sections a hit can land on.
	/// </summary>
	[Serializable]
	public class CollisionFeedbackSettings
	{
		[Serializable]
		public class SectionScreenName
		{
			/// <summary>
			/// Name of the section's object, e.g. "Front".
			/// </summary>
			public string Section;
			public string ScreenName;
		}

		public List<SectionScreenName> ScreenNames = new List<SectionScreenName>();

		/// <summary>
		/// The screen name listed for the section; a section not listed shows its own name.
		/// </summary>
		public string GetScreenName(BoxColliderSection section)
		{
			foreach (SectionScreenName entry in ScreenNames)
			{
				if (entry.Section == section.name)
				{
					return entry.ScreenName;
				}
			}

			return section.name;
		}
	}
}
