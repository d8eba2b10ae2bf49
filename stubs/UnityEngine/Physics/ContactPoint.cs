// Stand-in for UnityEngine.ContactPoint: one point of a collision, with both colliders.

namespace UnityEngine
{
	public partial struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}
}
