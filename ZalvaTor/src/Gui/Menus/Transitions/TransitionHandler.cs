using UnityEngine;
using ZalvaTor.Core;

namespace ZalvaTor.Gui.Menus.Transitions
{
	/// <summary>
	/// Shows and hides a menu, at once. Showing activates the menu; hiding deactivates it, or
	/// destroys it once it has left the stack unless it is kept alive.
	/// </summary>
	public class TransitionHandler : MonoBehaviour
	{
		public void StartTransition(bool transitionIn, bool deactivateWhenDone)
		{
			if (transitionIn)
			{
				gameObject.SetActive(true);
				return;
			}

			if (!deactivateWhenDone)
			{
				return;
			}

			var menu = GetComponent<Menu>();
			if (menu.KeepAlive || Manager<MenuManager>.Instance.MenuStack.Contains(menu))
			{
				gameObject.SetActive(false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
