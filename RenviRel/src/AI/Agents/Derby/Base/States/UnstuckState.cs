using ZalvaTor.Tools.StateMachine;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Base.States
{
	/// <summary>
	/// Drives the stuck car out, in reverse or forward, for a moment while turning its nose toward
	/// the target, then returns to the state before it.
	/// </summary>
	public class UnstuckState : State<DerbyCarAI>
	{
		private const float unstuckTime = 1.5f;

		private readonly bool reverse;
		private float currentTime;

		public UnstuckState(bool reverse)
		{
			this.reverse = reverse;
		}

		public override void Update()
		{
			// Reversing with the steering mirrored swings the nose to the target's side.
			float targetSide = Mathf.Sign(Owner.AcuteAngleTowardsTarget);
			Owner.Car.MotorInput = reverse ? -1f : 1f;
			Owner.Car.BrakeInput = 0f;
			Owner.Car.SteerInput = reverse ? -targetSide : targetSide;

			currentTime += Time.deltaTime;
			if (currentTime >= unstuckTime)
			{
				Owner.StateMachine.ChangeToPreviousState();
			}
		}
	}
}
