using System;
using ZalvaTor.Core;
using RenviRel.Gameplay.Boosts;
using UnityEngine;

namespace RenviRel.Management.CarManagement
{
    /// <summary>
    /// The boosts held for the next run, one a slot, null in an empty slot. Kept in PlayerPrefs under
    /// its key as the slots' boost IDs joined by commas.
    /// </summary>
    public class CarBoostStorage
    {
        public delegate void CollectionChangedHandler(CarBoostStorage sender);
        public event CollectionChangedHandler OnCollectionChanged;

        private readonly string playerPrefsKey;

        public CarBoost[] Boosts { get; private set; }

        public int MaxSlots
        {
            get { return Boosts.Length; }
        }

        public bool IsFull
        {
            get { return Array.IndexOf(Boosts, null) < 0; }
        }

        /// <summary>
        /// The storage has GarageManager.MaxBoostSlots slots.
        /// </summary>
        public CarBoostStorage(string playerPrefsKey)
        {
            this.playerPrefsKey = playerPrefsKey;
            Boosts = new CarBoost[Manager<GarageManager>.Instance.MaxBoostSlots];
        }

        /// <summary>
        /// The IDs are looked up in the GarageManager; an ID it does not know leaves the slot empty.
        /// </summary>
        public void LoadFromPlayerPrefs()
        {
            GarageManager garageManager = Manager<GarageManager>.Instance;
            string[] boostIDs = PlayerPrefs.GetString(playerPrefsKey).Split(',');
            for (int i = 0; i < Boosts.Length && i < boostIDs.Length; i++)
                Boosts[i] = garageManager.GetCarBoostByID(boostIDs[i]);
        }

        public void SaveToPlayerPrefs()
        {
            string[] boostIDs = new string[Boosts.Length];
            for (int i = 0; i < Boosts.Length; i++)
                boostIDs[i] = Boosts[i] != null ? Boosts[i].ID : "";

            PlayerPrefs.SetString(playerPrefsKey, string.Join(",", boostIDs));
            PlayerPrefs.Save();
        }

        public CarBoost GetBoost(int index)
        {
            return Boosts[index];
        }

        public bool ContainsBoost(CarBoost boost)
        {
            return Array.IndexOf(Boosts, boost) >= 0;
        }

        /// <summary>
        /// Fills the first empty slot; the caller checks IsFull first.
        /// </summary>
        public void AddBoost(CarBoost boost)
        {
            Boosts[Array.IndexOf(Boosts, null)] = boost;
            FireCollectionChanged();
        }

        /// <summary>
        /// Empties the boost's slot; false when no slot holds it.
        /// </summary>
        public bool DeleteBoost(CarBoost boost)
        {
            int index = Array.IndexOf(Boosts, boost);
            if (boost == null || index < 0)
                return false;

            Boosts[index] = null;
            FireCollectionChanged();
            return true;
        }

        public void Clear()
        {
            Array.Clear(Boosts, 0, Boosts.Length);
            FireCollectionChanged();
        }

        private void FireCollectionChanged()
        {
            if (OnCollectionChanged != null)
                OnCollectionChanged(this);
        }
    }
}
