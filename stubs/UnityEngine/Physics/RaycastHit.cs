// Stand-in for UnityEngine.RaycastHit: where a Physics.Raycast hit.

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		public Transform transform
		{
			// Gives the collider's transform here, unlike Unity, which gives the attached
			// Rigidbody's transform when there is one.
			get { return collider != null ? collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return collider != null ? collider.attachedRigidbody : null; }
		}
	}
}
