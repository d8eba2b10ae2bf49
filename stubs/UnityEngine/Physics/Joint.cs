// Stand-in for UnityEngine.Joint: links a body to another; it breaks only when the host says so
// (Host.BreakJoint).

namespace UnityEngine
{
	public partial class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}
}
