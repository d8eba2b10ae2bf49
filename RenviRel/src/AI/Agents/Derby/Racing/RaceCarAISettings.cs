/*
 * Tuning values for the racing car AI's node tracking, throttle and braking. The field defaults
 * apply until a difficulty is set, and a field-by-field blend combines two sets of settings.
 */
using System;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Racing
{
    [Serializable]
    public class RaceCarAISettings
    {
        /// <summary>
        /// Distance in metres from a node at which the car counts it as reached.
        /// </summary>
        public float NodeReachDistance = 10f;

        public float EtaResponseTime = 7f;
        public float ReduceMotorAtAggro = 600f;
        public float MotorReductionPer100Aggro = 0.05f;
        public float BrakeAtAggro = 1400f;
        public float NonCareAngle = 15f;
        public float AggroReductionPerNonCareDegree = 30f;

        /// <summary>
        /// Each field uses Mathf.Lerp, which clamps t to 0..1. For example, with BrakeAtAggro 1000
        /// and 1400, t = 0.5 gives 1200. A new object is returned and both inputs are left
        /// unchanged.
        /// </summary>
        public static RaceCarAISettings Lerp(RaceCarAISettings from, RaceCarAISettings to, float t)
        {
            return new RaceCarAISettings
            {
                NodeReachDistance = Mathf.Lerp(from.NodeReachDistance, to.NodeReachDistance, t),
                EtaResponseTime = Mathf.Lerp(from.EtaResponseTime, to.EtaResponseTime, t),
                ReduceMotorAtAggro = Mathf.Lerp(from.ReduceMotorAtAggro, to.ReduceMotorAtAggro, t),
                MotorReductionPer100Aggro = Mathf.Lerp(from.MotorReductionPer100Aggro, to.MotorReductionPer100Aggro, t),
                BrakeAtAggro = Mathf.Lerp(from.BrakeAtAggro, to.BrakeAtAggro, t),
                NonCareAngle = Mathf.Lerp(from.NonCareAngle, to.NonCareAngle, t),
                AggroReductionPerNonCareDegree = Mathf.Lerp(from.AggroReductionPerNonCareDegree, to.AggroReductionPerNonCareDegree, t)
            };
        }
    }

}
