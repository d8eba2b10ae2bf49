/*
 * Drives a derby car around a looping node path. The node index advances whenever the car gets
 * within Settings.NodeReachDistance and wraps to zero at the end, and UpdateNode copies that node
 * into Target. Each frame the state machine runs, starting in path following. DriveToTarget turns
 * distance, speed and steering angle into an aggression score that picks full throttle, reduced
 * throttle or full brake, then reverses or locks the steering when the target is behind. Settings
 * start from defaults, are scaled by the driver profile in Start, and are replaced as a whole by
 * SetDifficulty.
 */
using RenviRel.AI.Agents.Base;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.AI.Pathing;
using UnityEngine;
using RenviRel.AI.Agents.Derby.Racing.States;
using ZalvaTor.Core;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using ZalvaTor.Tools.StateMachine;

namespace RenviRel.AI.Agents.Derby.Racing
{
    public class DerbyRacingCarAI : DerbyCarAI
    {
        /// <summary>
        /// Index into path.Nodes; UpdateNode keeps it in range and SetPath resets it to 0.
        /// </summary>
        private int nodeIndex;
        [SerializeField] private Path path;

        /// <summary>
        /// Gets the current node.
        /// </summary>
        public Transform Node
        {
            get { return GetNode(nodeIndex); }
        }

        public Transform NextNode
        {
            // At the last node this wraps to node 0, matching the loop in UpdateNode.
            get { return GetNode(nodeIndex + 1); }
        }

        public Path Path
        {
            get { return path; }
            // The setter goes through SetPath, so assigning a path also resets progress to the
            // first node.
            set { SetPath(value); }
        }

        private float estArrivalTime;

        private float motorInput;
        private float brakeInput;
        private float steerAngle;

		public bool ShowDebug = false;

		/// <summary>
		/// Score built in DriveToTarget from time-to-target, steering angle and speed; a higher
		/// value means a sharper turn arriving sooner.
		/// </summary>
		private float AggressionAssessment;

        public RaceCarAISettings Settings;

        protected override void Awake()
        {
            base.Awake();

            Settings = new RaceCarAISettings();
        }

        protected override void Start()
        {
            base.Start();

            // Mild drivers brake at a lower score (the default 1400 becomes 1050) and use a longer
            // response window (7 becomes 9.1), which raises the score for the same approach.
            // Aggressive drivers get 1750 and 5.6 instead. Any other level keeps the defaults.
            if (DriverProfile != null)
            {
                switch (DriverProfile.Aggressiveness)
                {
                    case Profiles.AggressivenessLevel.Mild:
                        Settings.BrakeAtAggro *= 0.75f;
                        Settings.EtaResponseTime *= 1.3f;
                        break;
                    
                    case Profiles.AggressivenessLevel.Aggressive:
                        Settings.BrakeAtAggro *= 1.25f;
                        Settings.EtaResponseTime *= 0.8f;
                        break;
                }
            }

            StateMachine.ChangeState(new PathFollowingState());
		}

        public override void SetDifficulty(float normalizedDifficulty)
        {
            base.SetDifficulty(normalizedDifficulty);

            AIManager aiManager = Manager<AIManager>.Instance;
            // Replaces the whole Settings object, so the profile scaling from Start survives only
            // if this call comes before Start.
            Settings = aiManager.GetRaceCarAISettings(normalizedDifficulty);

            // Keeps the engine upgrade level within 0 to 10.
            advancedCar.Configurator.UpgradeLevels.Engine = Mathf.Clamp(advancedCar.Configurator.UpgradeLevels.Engine, 0, 10);
        }

        public void SetPath(Path path)
        {
            this.path = path;

            nodeIndex = 0;
            // Checks the distance to node 0 at once, so a car already standing on it moves
            // straight to node 1.
            UpdateNode();
        }

        private bool IsNodeReached(Transform node)
        {
            return Vector3.Distance(transform.position, node.position) <= Settings.NodeReachDistance;
        }

        private Transform GetNode(int index)
        {
            // Any index past the end returns node 0, which is why NextNode of the last node is the
            // first node.
            return index > path.Nodes.Count - 1 ? path.Nodes[0] : path.Nodes[index];
        }

        public void UpdateNode()
        {
            // Advances at most one node per call, even when the following node is also within
            // reach.
            if (IsNodeReached(Node))
            {
                nodeIndex++;
                if (nodeIndex > Path.Nodes.Count - 1)
                {
                    nodeIndex = 0;
                }
            }

            Target = Node;
        }

        protected override void UpdateAI()
        {
            StateMachine.Update();
        }

        public override void DriveToTarget()
        {
            if (Target == null)
            {
                return;
            }

            brakeInput = 0f;
            motorInput = 1f;
            steerAngle = AcuteAngleTowardsTarget;

            // Seconds needed to reach the target at the current speed.
            estArrivalTime = DistanceToTarget / Car.SpeedMs;

            // Worked example with default settings: 35 m at 20 m/s (72 km/h) gives 1.75 s, so eta
            // is 0.25 and et is 0.75. A 20 degree steer angle then scores 0.75 * 20 * 72 = 1080.
            // Any arrival time at or beyond EtaResponseTime makes et 0 and the score 0.
            float eta = Mathf.Clamp(estArrivalTime / Settings.EtaResponseTime, 0f, 1f);
            float et = 1f - eta;

            AggressionAssessment = et * (Mathf.Abs(steerAngle) * Car.SpeedKmh);

            // Small angles are discounted. At 10 degrees the same approach scores 540, minus (15 -
            // 10) * 30 = 150, which leaves 390. The clamp keeps the score from going below zero.
            if (Mathf.Abs(steerAngle) < Settings.NonCareAngle)
            {
                float nonCare = Settings.NonCareAngle - Mathf.Abs(steerAngle);
                AggressionAssessment = Mathf.Clamp(AggressionAssessment - nonCare * Settings.AggroReductionPerNonCareDegree, 0f, Mathf.Infinity);
            }

            // Above BrakeAtAggro the throttle is cut and the brake is fully applied.
            if (AggressionAssessment > Settings.BrakeAtAggro)
            {
                brakeInput = 1f;
                motorInput = 0f;
            }
            else
            {
                if (AggressionAssessment < 0f || AggressionAssessment < Settings.ReduceMotorAtAggro)
                {
                    motorInput = 1f;
                }
                else
                {
                    // Continuing the 1080 example: a = (1080 - 600) / 100 = 4.8, so motor input is
                    // 1 - 4.8 * 0.05 = 0.76.
                    float a = (AggressionAssessment - Settings.ReduceMotorAtAggro) / 100f;
                    motorInput = 1f - (a * Settings.MotorReductionPer100Aggro);
                }
            }

            if (IsTargetBehind)
            {
                if (turnAction == ReverseTurnAction.None)
                {
                    // Chosen once each time the target falls behind and kept until the target is
                    // ahead again. Random.Range(0, 4) returns 0 to 3, so a wide turn is picked one
                    // time in four and a reversing 180 turn otherwise.
                    turnAction = Random.Range(0, 4) == 0 ? ReverseTurnAction.WideTurn : ReverseTurnAction.Turn180;
                }

                if (turnAction == ReverseTurnAction.Turn180)
                {
                    // Turn180 reverses with mirrored steering, so the nose swings round toward the
                    // target.
                    motorInput *= -1;
                    steerAngle *= -1;
                }
                else if (turnAction == ReverseTurnAction.WideTurn)
                {
                    float sign = Mathf.Sign(AcuteAngleTowardsTarget);
                    // A wide turn keeps driving forward at full lock toward the side the target
                    // lies on.
                    steerAngle = Car.MaxSteeringAngle * sign;
                }
            }
            else
            {
                turnAction = ReverseTurnAction.None;
            }

            Car.MotorInput = motorInput;
            Car.BrakeInput = brakeInput;
            Car.SteerInputAngle = steerAngle;
		}
    }
}
