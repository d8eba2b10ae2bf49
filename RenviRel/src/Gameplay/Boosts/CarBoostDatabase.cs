/*
 * Holds the list of car boosts as one ScriptableObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenviRel.Gameplay.Boosts
{
	public class CarBoostDatabase : ScriptableObject
	{
		public List<CarBoost> Boosts;
	}
}
