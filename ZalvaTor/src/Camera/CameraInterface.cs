using UnityEngine;

namespace ZalvaTor.Camera
{
	/// <summary>
	/// Drives the camera it sits on: while enabled it follows its target from behind or from the
	/// hood, as its camera type says.
	/// </summary>
	public class CameraInterface : MonoBehaviour
	{
		public CameraType CameraType;
		public Vector3 BehindOffset = new Vector3(0.0f, 2.0f, -6.0f);
		public Vector3 HoodOffset = new Vector3(0.0f, 1.0f, 1.0f);

		private Transform target;

		public void SetCameraByType(CameraType cameraType)
		{
			CameraType = cameraType;
		}

		public void SetTarget(Transform target)
		{
			this.target = target;
		}

		public void SetEnabled(bool isEnabled)
		{
			enabled = isEnabled;
		}

		private void LateUpdate()
		{
			if (target == null)
			{
				return;
			}

			var offset = CameraType == CameraType.Hood ? HoodOffset : BehindOffset;
			transform.position = target.TransformPoint(offset);
			transform.rotation = target.rotation;
		}
	}
}
