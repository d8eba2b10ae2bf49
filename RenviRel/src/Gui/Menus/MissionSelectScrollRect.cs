/*
 * ScrollRect that runs the base drag start and then raises OnBeginMapDrag, so listeners learn that
 * a map drag has begun.
 */
using System;
using UnityEngine.EventSystems;

namespace RenviRel.Gui.Menus
{
	public class MissionSelectScrollRect : UnityEngine.UI.ScrollRect
	{
		public event Action OnBeginMapDrag;

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			if (OnBeginMapDrag != null)
			{
				OnBeginMapDrag();
			}
		}
	}
}
