/*
 * Resolves settings by key from two layers: the Fuse game configuration when Fuse was enabled at
 * awake, then PlayerPrefs. AwakeManager seeds PlayerPrefs from the serialized SettingsDatabase
 * without overwriting existing values. It also keeps the database values in defaultSettings as
 * parse fallbacks for GetInt(key), so the getters need AwakeManager to have run first.
 */
using System.Collections.Generic;
using ZalvaTor.Core;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Management.Settings
{
    [System.Serializable]
    public class DatabaseEntry
    {
        public string Key;
        public string Value;
    }

    public class SettingsDatabase : MonoBehaviour
    {
        public List<DatabaseEntry> Settings;
    }
    
    public class SettingsManager : Manager<SettingsManager>
    {
        public SettingsDatabase SettingsDatabase;

        private bool useFuse;
        private Dictionary<string, string> defaultSettings;

        protected override void AwakeManager()
        {
            // Decided once at awake; a later change to this pref is not seen.
            useFuse = PlayerPrefs.GetString("sf-fuse-enabled", string.Empty).Length > 0;

            LoadSettings();
        }

        private void LoadSettings()
        {
            defaultSettings = new Dictionary<string, string>();
            for (int index = 0; index < SettingsDatabase.Settings.Count; index++)
            {
                DatabaseEntry entry = SettingsDatabase.Settings[index];
                // For a duplicated key the last entry wins here, while PlayerPrefs keeps the first
                // one, because later AddSetting calls find the key already set.
                defaultSettings[entry.Key] = entry.Value;
                AddSetting(entry.Key, entry.Value, false);
            }
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            if (TryGetSetting(key, out value))
                return value;
            return defaultValue;
        }

        /// <summary>
        /// The default comes from the database entry, else 0. With database "3" and a stored "abc",
        /// the warning is logged and 3 is returned.
        /// </summary>
        public int GetInt(string key)
        {
            var defaultValue = 0;
            string defaultString;
            int parsedDefault;

            if (this.defaultSettings.TryGetValue(key, out defaultString))
            {
                if (int.TryParse(defaultString, out parsedDefault))
                    defaultValue = parsedDefault;
            }

            return GetInt(key, defaultValue);
        }

        public int GetInt(string key, int defaultValue)
        {
            string value;
            // A Fuse value that fails to parse returns the default without trying PlayerPrefs.
            if (TryGetSetting(key, out value))
            {
                int result;
                if (int.TryParse(value, out result))
                    return result;
                Debug.LogWarning("Could not parse setting value \"" + value + "\" for key \"" + key + "\".");
            }

            return defaultValue;
        }

        public bool HasSetting(string key)
        {
            string value;
            if (TryGetSetting(key, out value))
                return true;
            return false;
        }

        private bool TryGetSetting(string key, out string value)
	    {
	        // The Fuse configuration takes precedence over PlayerPrefs.
	        if (TryGetFuseSetting(key, out value))
	            return true;
	        if (PlayerPrefs.HasKey(key))
	        {
	            value = PlayerPrefs.GetString(key);
	            return true;
	        }
	        return false;
	    }

	    private bool TryGetFuseSetting(string key, out string value)
        {
            if (!useFuse)
            {
                value = null;
                return false;
            }

            value = FuseSDK.GetGameConfigurationValue(key);
	        // An empty Fuse value counts as absent, so the lookup falls through to PlayerPrefs.
	        return value != null && value.Length > 0;
	    }

        public void AddSetting(string key, string value)
        {
            AddSetting(key, value, true);
        }
        /// <summary>
        /// With overwrite false an existing pref is kept; either way, a non-empty Fuse value still
        /// shadows what is written here.
        /// </summary>
        public void AddSetting(string key, string value, bool overwrite)
        {
            if (PlayerPrefs.HasKey(key) && !overwrite)
                return;

            PlayerPrefs.SetString(key, value);
        }
    }
}
