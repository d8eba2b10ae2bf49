using RenviRel.AI.Agents.Derby.Base.States;

namespace RenviRel.AI.Agents.Derby.Destruction.BehaviourStates
{
	/// <summary>
	/// Approaches the owner's target and, once close, charges it at full throttle.
	/// </summary>
	public class AttackState : ApproachState
	{
		private const float chargeDistance = 15f;

		public override void Update()
		{
			base.Update();

			// The charge overrides the throttle the difficulty gave the approach.
			if (Owner.DistanceToTarget < chargeDistance)
			{
				Owner.Car.MotorInput = 1f;
			}
		}
	}
}
