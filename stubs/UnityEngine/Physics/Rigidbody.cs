// Stand-in for UnityEngine.Rigidbody: holds a body's motion values; forces change the velocity
// directly (no simulation moves the body).

namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }

		// Force and Acceleration act for one physics step; Impulse and VelocityChange at once.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic)
			{
				velocity += VelocityChange(force, mode);
			}
		}

		private Vector3 VelocityChange(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return force / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration:
					return force * Time.fixedDeltaTime;
				case ForceMode.Impulse:
					return force / mass;
				default:
					return force;
			}
		}
	}
}
