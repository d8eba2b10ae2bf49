using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Endless.States
{
    /// <summary>
    /// Attack state that steers away from obstacles in front, holding the turn briefly after the
    /// path clears.
    /// </summary>
    public class AttackState : Destruction.BehaviourStates.AttackState
    {
        /// <summary>
        /// 0 means no avoid side chosen yet; otherwise -1 or 1 and kept until avoidance ends so the
        /// car doesn't wobble.
        /// </summary>
        private float avoidSteerInput = 0;

        private float extendedAvoidTime = 0f;
        private bool extendedAvoidEnabled = false;

        public override void Update()
        {
            base.Update();

            RaycastHit hit;


            //check if object in front of us
            //if so, turn around to avoid it
            bool isObjectInWay = Owner.IsObjectInWay(out hit);

            //if raycast hit is after nav agent target position, we don't need to avoid the object.
            float objectHitDistance = Vector3.Distance(Owner.transform.position, hit.point);
            // An obstacle further away than the target is ignored, since the car reaches its
            // target first.
            if (Owner.DistanceToTarget < objectHitDistance)
            {
                isObjectInWay = false;
            }

            if (isObjectInWay || extendedAvoidEnabled)
            {
                //AvoidSomething
                extendedAvoidEnabled = true;
                if (avoidSteerInput == 0)
                {
                    // Random.Range with ints excludes the max, so this picks 0 or 1, a fair coin
                    // for left or right.
                    avoidSteerInput = (Random.Range(0, 2) == 1) ? -1 : 1;
                }
                Owner.Car.SteerInput = avoidSteerInput;

                if (!isObjectInWay)
                {
                    // Accumulates only while clear; reset when the avoidance ends, so each one
                    // lasts 0.2 s past the clear way.
                    extendedAvoidTime += Time.deltaTime;
                    if (extendedAvoidTime > 0.2f)
                    {
                        extendedAvoidEnabled = false;
                        avoidSteerInput = 0;
                        extendedAvoidTime = 0f;
                    }
                }
            }
            else
            {
                avoidSteerInput = 0;
            }
        }
    }
}
