// Stand-in for UnityEngine.Sprite: a blank image region; only its size in world units is kept.

namespace UnityEngine
{
	public partial class Sprite : Object
	{
		// The local box of the sprite: its rect in world units, placed around the pivot.
		public Bounds bounds { get; private set; }

		private Sprite()
		{
		}

		// pivot is relative to the rect: (0.5, 0.5) is the centre.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { bounds = new Bounds(center, size) };
		}
	}
}
