using UnityEngine;
using RenviRel.Input.Touch;

namespace ZalvaTor.Core.Managers
{
	/// <summary>
	/// The level's world: its ground, whose bounds give the level size, and the main player who
	/// drives in it.
	/// </summary>
	public class WorldManager : Manager<WorldManager>
	{
		public Renderer Ground;

		public TouchPlayer MainPlayer;

		/// <summary>
		/// Each level brings its own world.
		/// </summary>
		public override bool IsPersistentManager()
		{
			return false;
		}
	}
}
