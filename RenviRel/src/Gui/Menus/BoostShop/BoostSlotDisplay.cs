using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.Boosts;
using UnityEngine;

namespace RenviRel.Gui.Menus.BoostShop
{
    /// <summary>
    /// One storage slot in the shop; it shows the held boost's icon and can play a single scale
    /// pulse.
    /// </summary>
    public class BoostSlotDisplay : GuiComponent
    {
        /// <summary>
        /// The wave is 2 time units long: the icon shrinks over the first unit and grows back over
        /// the second.
        /// </summary>
        private const float pulsateFullWaveTime = 2f;
        
        public float PulsateTime = 1f;
        
        public Vector3 PulsateMinimumScale = new Vector3(0.8f, 0.8f, 0.8f);
    
        /// <summary>
        /// Title for the boost slot.
        /// </summary>
        public SpriteRenderer SpriteRendererTitle;
        
        /// <summary>
        /// SpriteRenderer for the background of the boost slot.
        /// </summary>
        public SpriteRenderer SpriteRenderereBackground;
        
        /// <summary>
        /// SpriteRenderer for the *inner* part of the boost slot.
        /// </summary>
        public SpriteRenderer SpriteRendererIcon;
        
        public Button Button;
        
        private Vector3 startScale;

        private float currentPulsateTime;
        
        public CarBoost CarBoost
        {
            get;
            private set;
        }
        
        private void Awake()
        {
            startScale = SpriteRendererIcon.transform.localScale;
            // Starts past the end of the wave, so no pulse plays until Pulsate is called.
            currentPulsateTime = pulsateFullWaveTime;
        }

        public void SetCarBoost(CarBoost boost)
        {
            SpriteRendererIcon.sprite = boost != null ? boost.Icon : null;
            CarBoost = boost;
        }

        protected override void UpdateComponent()
        {
            UpdatePulsate();
        }

        private void UpdatePulsate()
        {
            // Example: PulsateTime 1 gives a multiplier of 2, so the whole 2-unit wave plays in 1
            // second.
            float pulsateSpeedMultiplier = pulsateFullWaveTime / PulsateTime;
            currentPulsateTime += Time.deltaTime;
            
            float time = currentPulsateTime * pulsateSpeedMultiplier; 
            
            // We want a nice animation, so we do not strictly repeat everything.
            // Instead we do a full up and down movement over PulsateTime seconds (instead of a full cycle)
            if (time <= pulsateFullWaveTime)
            {
                // To make our animations nicer, we abuse a sine function
                // to gradually blend to new values.
                float pulsateValue = GetPulsateValue(time);
                SpriteRendererIcon.transform.localScale = Vector3.Lerp(startScale, PulsateMinimumScale, pulsateValue);
            }
            else
            {
                // After the wave ends the icon is held at its original scale.
                SpriteRendererIcon.transform.localScale = startScale;
            }
        }
        
        private float GetPulsateValue(float time)
        {
            // Rises from 0 at time 0 to 1 at time 1 and falls back to 0 at time 2, easing at each
            // end.
            return (Mathf.Sin(-Mathf.PI / 2 + time * Mathf.PI) + 1f) / 2f;
        }

        public void Pulsate()
        {
            currentPulsateTime = 0;
        }
    }
}
