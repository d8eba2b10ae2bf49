// Stand-in for UnityEngine.Rigidbody: holds a body's motion values; forces change the velocity
// directly (no simulation moves the body).

namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 centerOfMass { get; set; }
		public bool isKinematic { get; set; }

		public Vector3 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		// Force and Acceleration act for one physics step; Impulse and VelocityChange at once.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic)
			{
				velocity += VelocityChange(force, mode);
			}
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(transform.TransformDirection(force), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic)
			{
				angularVelocity += VelocityChange(torque, mode);
			}
		}

		// The force moves the body and turns it by the torque (position - centre of mass) x force.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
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
