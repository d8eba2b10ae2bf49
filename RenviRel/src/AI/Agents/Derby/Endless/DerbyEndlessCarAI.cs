/*
 * Turns the destruction-derby car AI into one that fights only the player. Aggro updates, damage
 * reactions and the starting aggro of every other car are filtered out before they reach the base
 * logic, and attacks use the endless-mode attack state. The endless game mode is looked up once in
 * Awake, and its PlayerCar is what the damage and relationship filters compare against.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.BaseCar;
using RenviRel.AI.Agents.Derby.Destruction;
using RenviRel.AI.Agents.Derby.Destruction.BehaviourStates;
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Endless
{
    public class DerbyEndlessCarAI : DestructionDerbyCarAI
    {
        private Gameplay.GameModes.Derby.Endless.EndlessGameMode gameMode;

        protected override void Awake()
        {
            base.Awake();

            // Assigned after base.Awake, so this value is the one that stands.
            useAvoidanceCapsule = false;

            GameModeManager gameModeManager = Manager<GameModeManager>.Instance;
            gameMode = gameModeManager.GetGameMode<Gameplay.GameModes.Derby.Endless.EndlessGameMode>();
        }

        protected override void UpdateAggro(Car otherCar, Gameplay.GameModes.Derby.Destruction.DestructionDerbyGameMode gameMode)
        {
            // Only take aggro against player car.
            if (otherCar !=
                gameMode.PlayerCar)
            {
                return;
            }

            base.UpdateAggro(otherCar, gameMode);
        }

        protected override void OnDamagedByVehicle(DamageInformation damageInformation)
        {
            // Don't replace destroyer when hit by non-player.
            if (damageInformation.Inflicter ==
                null ||
                damageInformation.Inflicter !=
                gameMode.PlayerCar)
            {
                // Without this return, a hit from another AI car would reach the base handler like
                // a player hit.
                return;
            }

            base.OnDamagedByVehicle(damageInformation);
        }

        protected override void AddCarRelationship(Car car, float startingAggro)
        {
            // Don't take aggro against other AI cars.
            if (car !=
                gameMode.PlayerCar)
            {
                // Other cars are still registered, but at zero starting aggro, so a relationship
                // exists and starts neutral.
                startingAggro = 0f;
            }

            base.AddCarRelationship(car,
                                    startingAggro);
        }

        /// <summary>
        /// Gives the state machine the endless AttackState, which adds random-direction avoidance
        /// steering on top of the base attack.
        /// </summary>
        protected override AttackState GetAttackState()
        {
            return new States.AttackState();
        }
    }
}
