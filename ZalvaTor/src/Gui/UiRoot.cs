using UnityEngine;

namespace ZalvaTor.Gui
{
	/// <summary>
	/// The uGUI canvas: its root, the root the menus go under, and the camera that draws it.
	/// </summary>
	public class UiRoot : MonoBehaviour
	{
		public RectTransform Root;
		public RectTransform MenuRoot;
		public UnityEngine.Camera Camera;
	}
}
