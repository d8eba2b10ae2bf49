// Stand-in for UnityEngine.WheelHit: where a WheelCollider touches the ground.

namespace UnityEngine
{
	public partial struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider collider { get; set; }
	}
}
