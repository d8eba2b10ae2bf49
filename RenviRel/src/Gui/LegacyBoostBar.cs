/*
 * Mirrors the garage's CarBoostStorage in a row of sprite slots under SlotsRoot, showing the icon
 * of the boost at each index or nothing. While enabled it listens for OnCollectionChanged and
 * redraws on each change. On enable it also redraws at once, to catch changes made while it was
 * disabled. Initialize runs once, whether it is called from Awake or from RefreshBoosts.
 */
using ZalvaTor.Core;
using RenviRel.Gameplay.Boosts;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui
{
    public class LegacyBoostBar : MonoBehaviour
    {
        public Transform SlotsRoot;

        private SpriteRenderer[] slots;

        /// <summary>
        /// Set on quit so UnbindEvents skips unsubscribing while the application shuts down.
        /// </summary>
        private bool isShuttingDown;

        private bool initialized;

        public CarBoostStorage BoostStorage
        {
            get { return Manager<GarageManager>.Instance.BoostStorage; }
        }

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (initialized)
            {
                return;
            }
            
            // Slots are taken in hierarchy order, and only active SpriteRenderers count.
            slots = SlotsRoot.GetComponentsInChildren<SpriteRenderer>();

            // Too few slots only logs a warning. With 3 slots and MaxSlots 4, the boost at index 3
            // is simply never drawn.
            if (slots.Length < BoostStorage.MaxSlots)
            {
                Debug.LogWarning("BoostBar does not have enough slots to support CarBoostStorage.");
            }

            initialized = true;
        }

        private void OnEnable()
        {
            BindEvents();
            RefreshBoosts();
        }

        private void OnDisable()
        {
            UnbindEvents();
        }

        private void OnApplicationQuit()
        {
            isShuttingDown = true;
        }

        public void RefreshBoosts()
        {
            if (!initialized)
            {
                Initialize();
            }
            
            // The loop is bounded by both counts, so slots beyond MaxSlots are left untouched.
            for (int i = 0; i < BoostStorage.MaxSlots && i < slots.Length; i++)
            {
                SpriteRenderer slotRenderer = slots[i];
                CarBoost boost = BoostStorage.GetBoost(i);
                
                if (boost != null)
                {
                    slotRenderer.sprite = boost.Icon;
                }
                else
                {
                    slotRenderer.sprite = null;
                }
            }
        }

        public void Clear()
        {
            // Unlike RefreshBoosts, this blanks every slot, and it relies on Initialize having
            // filled slots.
            for (int i = 0; i < slots.Length; i++)
            {
                SpriteRenderer slotRenderer = slots[i];
                slotRenderer.sprite = null;
            }
        }

        private void OnBoostCollectionChanged(CarBoostStorage boostStorage)
        {
            RefreshBoosts();
        }

        private void BindEvents()
        {
            // The subscription is paired with removal in OnDisable, so a disabled bar receives no
            // updates.
            BoostStorage.OnCollectionChanged += OnBoostCollectionChanged;
        }

        private void UnbindEvents()
        {
            if (isShuttingDown)
            {
                return;
            }
            
            BoostStorage.OnCollectionChanged -= OnBoostCollectionChanged;
        }
    }
}
