// Stand-in for UnityEngine.WheelCollider: holds a wheel's inputs and size; whether it touches the
// ground is a state the host sets (Host.SetGrounded), grounded by default.

namespace UnityEngine
{
	public partial class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }

		internal bool grounded = true;

		public bool isGrounded
		{
			get { return grounded; }
		}

		public override Bounds bounds
		{
			get { return Bounds.Around(transform, new Bounds(center, Vector3.one * (radius * 2f))); }
		}

		// The contact is straight below the wheel centre, one radius down.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!grounded || !enabled)
			{
				return false;
			}
			Vector3 up = transform.up;
			hit.point = transform.TransformPoint(center) - up * radius;
			hit.normal = up;
			return true;
		}
	}
}
