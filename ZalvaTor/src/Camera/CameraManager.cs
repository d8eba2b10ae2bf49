using ZalvaTor.Core;

namespace ZalvaTor.Camera
{
	/// <summary>
	/// Gives access to the player camera.
	/// </summary>
	public class CameraManager : Manager<CameraManager>
	{
		public CameraInterface CameraInterface;

		// The camera belongs to the level.
		public override bool IsPersistentManager()
		{
			return false;
		}
	}
}
