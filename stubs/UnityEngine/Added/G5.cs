// Stand-in for UnityEngine.Input.acceleration (added by G5): the device's acceleration in g as the
// host set it (Host.SetAcceleration).

namespace UnityEngine
{
	public static partial class Input
	{
		internal static Vector3 hostAcceleration;

		public static Vector3 acceleration
		{
			get { return hostAcceleration; }
		}
	}

	public static partial class Host
	{
		public static void SetAcceleration(Vector3 acceleration)
		{
			Input.hostAcceleration = acceleration;
		}
	}
}
