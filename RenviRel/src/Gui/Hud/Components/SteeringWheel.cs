using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	/// <summary>
	/// Touch steering wheel: dragging around its centre turns it, and the value it exposes is
	/// normalised to [-1, 1].
	/// </summary>
	public class SteeringWheel : ZalvaTor.Gui.Components.GuiComponent
	{
		/// <summary>
		/// Steering angle in range [-1, 1].
		/// Set this value to alter steering wheel rotation visuals.
		/// 
		/// If <see cref="returnOnRelease"/> == true, the steering angle automatically returns to zero.
		/// </summary>
		public float SteeringAngle
		{
			get { return steeringAngle; }
			
			set
			{
				steeringAngle = Mathf.Clamp(value, -1.0f, 1);
				UpdateSteeringWheel();
			}
		}
		
		/// <summary>
		/// <c>True</c> to return to zero when touch ended.
		/// </summary>
		public bool returnOnRelease = true;
		
		/// <summary>
		/// If return on release is true, how fast it should return?
		/// </summary>
		[Range(0.0f, 10.0f)]
		public float returnSpeed = 6.0f;
		
		/// <summary>
		/// Max wheel rotation, in degrees.
		/// 
		/// Lower this value to reduce steering ability.
		/// </summary>
		[Range(0.0f, 180.0f)]
		public float maxWheelRotation = 90.0f;
		
		float steeringAngle = 0f;
		
		Vector3 centerPosition;
		Vector3 centerToStart;
		Vector3 centerToCurrent;

		Vector3 inputPositionStart;
		float angle;
		float prevAngle;

		protected override void UpdateComponent()
		{
			if (!IsDown && returnOnRelease)
				SteeringAngle = Mathf.Lerp(SteeringAngle, 0, Time.deltaTime * returnSpeed);
		}

		void UpdateSteeringWheel()
		{
			transform.localRotation = Quaternion.Euler(0, 0, -steeringAngle * maxWheelRotation);
		}

		public override void PressDown(Vector3 position)
		{
			base.PressDown(position);
			
			// The centre is taken in screen space because the drag positions it compares against
			// are screen coordinates.
			centerPosition = GuiCamera.WorldToScreenPoint(Bounds.center);
			inputPositionStart = position;
		}

		public override void UpdatePressedDown(Vector3 position)
		{
			UpdateAngle(position);

			float currentSign = Mathf.Sign(angle);
			float prevSign = Mathf.Sign(prevAngle);

			// Either the angle went past either limit or it flipped sign. The flip happens when the
			// drag passes the opposite side of the circle, where Vector3.Angle wraps at 180
			// degrees.
			if (Mathf.Abs(angle) > maxWheelRotation || currentSign != prevSign)
			{
				//make sure we came from a corner, do not update start if the
				//position goes from close to the center to the outside
				if (Mathf.Abs(SteeringAngle) > 0.9f)
				{
					// The start is rebased so the current drag direction sits exactly at the
					// wheel's limit, and the angle stays pinned instead of jumping to the other
					// side.
					Vector3 rotation = new Vector3(0, 0, prevSign * maxWheelRotation);
					Vector3 maxLocalPosition = Quaternion.Euler(rotation) * centerToCurrent;
					inputPositionStart = centerPosition + maxLocalPosition;
					UpdateAngle(position);
				}
			}
			
			//convert to [-1, 1] range.

			SteeringAngle = angle / maxWheelRotation;

			// This is kept so the next frame can spot a sign flip.
			prevAngle = angle;
		}

		///<summary>
		///Angle between vectors - http://answers.unity3d.com/questions/211236/desired-and-actual-rotation.html
		///</summary>
		void UpdateAngle(Vector3 newPosition)
		{
			centerToStart = (inputPositionStart - centerPosition).normalized;
			centerToCurrent = (newPosition - centerPosition).normalized;

			var cross = Vector3.Cross(centerToStart, centerToCurrent);
			// The sign is negated so that a clockwise drag on screen gives a positive angle, which
			// matches the negated Z rotation in UpdateSteeringWheel.
			float sign = -Mathf.Sign(cross.z);

			angle = sign * Vector3.Angle(centerToStart, centerToCurrent);
		}
		
		public override void OnDrawGizmos()
		{
			base.OnDrawGizmos();

			Gizmos.color = Color.red;
			Gizmos.DrawLine(Bounds.center, Bounds.center + centerToStart * 2);
			
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(Bounds.center, Bounds.center + centerToCurrent * 2);
		}
	}
}
