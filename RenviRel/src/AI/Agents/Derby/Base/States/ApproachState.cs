using ZalvaTor.Tools.StateMachine;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Base.States
{
	/// <summary>
	/// Drives the owner to its target and backs it out when the car is stuck.
	/// </summary>
	public class ApproachState : State<DerbyCarAI>
	{
		private const float stuckSpeed = 1f;
		private const float stuckDelay = 2f;

		private float currentStuckTime;

		public override void Update()
		{
			Owner.DriveToTarget();
			UpdateStuck();
		}

		/// <summary>
		/// The car is stuck once it has stayed below stuckSpeed (m/s) for more than stuckDelay
		/// seconds in a row.
		/// </summary>
		protected virtual void UpdateStuck()
		{
			if (Owner.Car.SpeedMs >= stuckSpeed)
			{
				currentStuckTime = 0f;
				return;
			}

			currentStuckTime += Time.deltaTime;
			if (currentStuckTime > stuckDelay)
			{
				currentStuckTime = 0f;
				OnStuck();
			}
		}

		protected virtual void OnStuck()
		{
			Owner.StateMachine.ChangeState(new UnstuckState(true));
		}
	}
}
