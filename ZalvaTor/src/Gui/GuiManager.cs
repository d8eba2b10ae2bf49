using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;

namespace ZalvaTor.Gui
{
	/// <summary>
	/// Holds the GUI camera, layer and canvas, and owns GUI input: each frame it presses, drags and
	/// releases the GuiComponent under each touch (or the mouse). While disabled no control gets
	/// input.
	/// </summary>
	public class GuiManager : Manager<GuiManager>
	{
		public UnityEngine.Camera GuiCamera;
		// The project's "GUI" layer.
		public int GuiLayer = 8;
		public UiRoot UiRoot;

		public event Action OnClickedNothing;

		// The control held by each pointer: a touch's finger id, or -1 for the mouse.
		private readonly Dictionary<int, GuiComponent> pressedComponents = new Dictionary<int, GuiComponent>();

		/// <summary>
		/// Shows or hides the whole GUI.
		/// </summary>
		public bool IsGuiEnabled
		{
			set
			{
				GuiCamera.enabled = value;
				if (UiRoot != null)
				{
					UiRoot.Camera.enabled = value;
				}
			}
		}

		protected override void UpdateManager()
		{
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; ++i)
				{
					var touch = Input.GetTouch(i);
					var ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
					UpdatePointer(touch.fingerId, touch.position, touch.phase == TouchPhase.Began, ended);
				}
			}
			else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
			{
				UpdatePointer(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
			}
		}

		private void UpdatePointer(int pointerId, Vector3 screenPosition, bool began, bool ended)
		{
			GuiComponent component;
			if (began)
			{
				component = GetComponentAt(screenPosition);
				if (component == null)
				{
					if (OnClickedNothing != null)
					{
						OnClickedNothing();
					}
					return;
				}

				pressedComponents[pointerId] = component;
				component.PressDown(screenPosition);
			}

			if (!pressedComponents.TryGetValue(pointerId, out component))
			{
				return;
			}

			if (ended)
			{
				pressedComponents.Remove(pointerId);
			}

			// A control destroyed while held gets nothing more.
			if (component == null)
			{
				return;
			}

			if (ended)
			{
				component.Release(screenPosition, GetComponentAt(screenPosition) == component);
			}
			else
			{
				component.UpdatePressedDown(screenPosition);
			}
		}

		/// <summary>
		/// The control whose collider on the GUI layer is nearest under the screen position.
		/// </summary>
		private GuiComponent GetComponentAt(Vector3 screenPosition)
		{
			var ray = GuiCamera.ScreenPointToRay(screenPosition);
			RaycastHit hit;
			if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << GuiLayer))
			{
				return null;
			}

			return hit.collider.GetComponent<GuiComponent>();
		}
	}
}
