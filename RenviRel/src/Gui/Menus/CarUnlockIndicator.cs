/*
 * Hides the lock sprite when the car's achievement is already unlocked, and otherwise keeps the
 * lock visible and tints the car sprite grey, checking once on wake.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Achievement;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    public class CarUnlockIndicator : MonoBehaviour
    {
        public Achievement CarAchievement;
        public SpriteRenderer SpriteUnlock;
        public SpriteRenderer SpriteCar;

        public void Awake()
        {
            var achievementManager = Manager<AchievementManager>.Instance;

            if (achievementManager.IsAchievementUnlocked(CarAchievement))
            {
                SpriteUnlock.enabled = false;
                return;
            }

            // All three channels get the same value, which gives a neutral grey, and the
            // three-argument Color constructor leaves alpha at 1.
            float value = 0x42 / 255f;
            SpriteCar.color = new Color(value, value, value);
        }
    }
}
