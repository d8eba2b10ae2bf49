// Stand-in for UnityEngine.FixedJoint: a joint that holds two bodies together.

namespace UnityEngine
{
	public partial class FixedJoint : Joint
	{
	}
}
