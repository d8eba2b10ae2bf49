// Stand-in for UnityEngine.Collider: a shape with world bounds; it does not simulate contacts.

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		// The world-space box around the collider; a bare collider is a point at its transform.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}
	}
}
