/*
 * Holds the steering straight while a racing car is in the air and keeps advancing its path node.
 * It returns to the previous state once the car has spent 0.05 seconds grounded.
 */
using RenviRel.AI.Agents.Derby.Base;
using ZalvaTor.Tools.StateMachine;
using RenviRel.AI.Agents.Base;

using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Racing.States
{
    public class AirtimeState : State<DerbyCarAI>
    {
        private const float steerIgnoreTime = 0.05f;
        private float currentSteerIgnoreTime = 0f;
        private DerbyRacingCarAI drOwner;

        public override void Enter()
        {
            drOwner = Owner as DerbyRacingCarAI;
        }

        public override void Update()
        {
            drOwner.Car.SteerInput = 0f;
            drOwner.UpdateNode();

            if (drOwner.Car.IsGrounded)
            {
                // Counts grounded time only and is not reset if the car leaves the ground again,
                // so short touches within one airtime add up.
                currentSteerIgnoreTime += Time.deltaTime;
                if (currentSteerIgnoreTime >= steerIgnoreTime)
                {
                    Owner.StateMachine.ChangeToPreviousState();
                }
            }
        }
    }
}
