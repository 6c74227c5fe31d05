using System;
using System.IO.IsolatedStorage;
using System.Linq;

namespace MyBiorhythms.Utils
{
    /// <summary>
    /// Static wrapper over the application's isolated storage settings. Every write that stores a
    /// new or changed value is saved at once.
    /// </summary>
    public static class AppSettingHelper
    {
        // Our isolated storage settings
        static IsolatedStorageSettings settings;

        /// <summary>
        // Constructor that gets the application settings.
        /// </summary>
        static AppSettingHelper()
        {
            // Get the settings for this application.
            settings = IsolatedStorageSettings.ApplicationSettings;
        }

        /// <summary>
        /// Update a setting value for our application. If the setting does not
        /// exist, then add the setting.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void AddOrUpdateValue(string key, Object value)
        {
            // Save runs only when this ends up true, so writing an existing entry again with the
            // same reference causes no disk write.
            bool valueChanged = false;

            // If the key exists
            if (settings.Contains(key))
            {
                // If the value has changed
                if (settings[key] != value)
                {
                    // Store the new value
                    settings[key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                // Add is used only for a missing key, since adding a key that already exists
                // throws.
                settings.Add(key, value);
                valueChanged = true;
            }

            // If the value has changed
            if (valueChanged)
            {
                // Save the settings.
                Save();
            }
        }

        /// <summary>
        /// Get the current value of the setting, or if it is not found, return the
        /// default value.
        /// </summary>
        /// <typeparam name="valueType"></typeparam>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static valueType GetValueOrDefault<valueType>(string key, valueType defaultValue)
        {
            valueType value;

            // If the key exists, retrieve the value.
            if (settings.Contains(key))
            {
                // The cast throws if the stored object is not a valueType, so callers must ask for
                // the same type that was stored under the key.
                value = (valueType)settings[key];
            }
            // Otherwise, use the default value.
            else
            {
                // The default is not written back, so it is returned on every read until a value
                // is stored.
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Save the settings.
        /// </summary>
        static void Save()
        {
            settings.Save();
        }

        /// <summary>
        /// Property to get and set a User Birthday Setting Key.
        /// </summary>
        private const string UserBirthdayKeyName = "UserBirthday";

        // The default value of the setting
        private const string UserBirthdayDefault = "";

        /// <summary>
        /// Property to get and set a User Birthday.
        /// </summary>
        public static string UserBirthday
        {
            get
            {
                // An empty string means no birthday has been set yet, and MainPage checks for it
                // before parsing.
                return GetValueOrDefault<string>(UserBirthdayKeyName, UserBirthdayDefault);
            }
            set
            {
                // MainPage stores the birthday as "yyyy-MM-dd" text, which is later parsed back
                // with DateTime.Parse.
                AddOrUpdateValue(UserBirthdayKeyName, value);
            }
        }
    }
}
