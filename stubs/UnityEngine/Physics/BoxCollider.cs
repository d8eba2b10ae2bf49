// Stand-in for UnityEngine.BoxCollider: a box given in local space.

namespace UnityEngine
{
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return Bounds.Around(transform, new Bounds(center, size)); }
		}
	}
}
