/*
 * Path-following behaviour for racing cars. Each frame it refreshes the path node before the base
 * approach logic runs. After more than 0.75 seconds airborne it hands over to AirtimeState. Stuck
 * detection can be held back by an optional start delay, and once the car is stuck it switches to
 * UnstuckState.
 */
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.AI.Agents.Derby.Base.States;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Racing.States
{
    public class PathFollowingState : ApproachState
    {
        public PathFollowingState(float antiStuckDelay)
        {
            this.antiStuckDelay = antiStuckDelay;
        }

        public PathFollowingState() : this(0f)
        {
        }

        private float currentAntiStuckDelay = 0;
        private float antiStuckDelay;

        private DerbyRacingCarAI drOwner;

        private float airTime;

        public override void Enter()
        {
            drOwner = (DerbyRacingCarAI)Owner;
        }

        public override void Update()
        {
            // With no path or no nodes nothing runs, including the base approach and stuck logic.
            if (drOwner.Path == null || drOwner.Path.Nodes.Count == 0)
            {
                return;
            }

            // Updated first, so base.Update works with the current node as Target.
            drOwner.UpdateNode();
            base.Update();

            if (!drOwner.Car.IsGrounded)
            {
                airTime += Time.deltaTime;
                if (airTime > 0.75f)
                {
                    Owner.StateMachine.ChangeState(new AirtimeState());
                }
            }
            else
            {
                airTime = 0f;
            }
        }

        protected override void UpdateStuck()
        {
            // The timer grows on every call, and stuck checks begin only once it reaches
            // antiStuckDelay. With the default of 0 they begin at once.
            if ((currentAntiStuckDelay += Time.deltaTime) < antiStuckDelay)
            {
                return;
            }

            base.UpdateStuck();
        }

        protected override void OnStuck()
        {
            Owner.StateMachine.ChangeState(new UnstuckState(true));
        }
    }
}
