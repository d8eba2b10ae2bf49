/*
 * Asset that holds a list of driver profiles, editable in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.AI.Profiles
{
    public class DriverDatabase : ScriptableObject
	{
		public List<DriverProfile> DriverProfiles;
	}
}
