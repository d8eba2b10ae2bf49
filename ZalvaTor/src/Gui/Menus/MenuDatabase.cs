using System.Collections.Generic;
using UnityEngine;

namespace ZalvaTor.Gui.Menus
{
	/// <summary>
	/// The menu prefabs MenuManager can open by type.
	/// </summary>
	public class MenuDatabase : ScriptableObject
	{
		public List<Menu> Menus = new List<Menu>();
	}
}
