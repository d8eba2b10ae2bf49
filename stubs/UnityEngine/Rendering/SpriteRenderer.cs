// Stand-in for UnityEngine.SpriteRenderer: a renderer of a tinted sprite; its bounds are the
// sprite's.

namespace UnityEngine
{
	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public override Bounds bounds
		{
			get { return sprite != null ? Bounds.Around(transform, sprite.bounds) : base.bounds; }
		}
	}
}
