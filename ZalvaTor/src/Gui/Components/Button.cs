using UnityEngine;

namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// A sprite GUI button: a press and a release over it is a click. GuiManager finds it through
	/// its collider, so disabling the collider disables the button.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class Button : GuiComponent
	{
		public delegate void ClickedEventHandler(GuiComponent sender);

		public event ClickedEventHandler OnClicked;

		public override void Release(Vector3 screenPosition, bool isOver)
		{
			base.Release(screenPosition, isOver);

			if (isOver && OnClicked != null)
			{
				OnClicked(this);
			}
		}
	}
}
