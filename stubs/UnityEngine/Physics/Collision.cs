// Stand-in for UnityEngine.Collision: what OnCollisionEnter receives, seen from one side.

namespace UnityEngine
{
	public partial class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }

		// The collider hit, and its body if it has one.
		public Collider collider { get; internal set; }

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}

		public Transform transform
		{
			get { return rigidbody != null ? rigidbody.transform : collider.transform; }
		}

		public GameObject gameObject
		{
			get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
		}
	}
}
