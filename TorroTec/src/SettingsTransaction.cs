/*
 * Loads, saves and updates a settings object (an ApplicationSettingsBase such as the program's
 * user settings) while holding a lock shared by every process of the program, so that two
 * instances never read a half-written settings file or overwrite each other's change. Before a
 * save every value still at its default is set explicitly, so each one is written with its value
 * (some runtimes write an untouched default as empty text, which would replace it on the next
 * load).
 */
using System;
using System.Configuration;

namespace TorroTec
{
    /// <summary>
    /// Settings loads and saves under the shared settings lock.
    /// </summary>
    public static class SettingsTransaction
    {
        /// <summary>
        /// Reads every value of the settings from their store under the lock, discarding values
        /// read before.
        /// </summary>
        public static void LoadLocked<TSettings>(TSettings settings) where TSettings : ApplicationSettingsBase
        {
            using (AcquireLock(settings))
            {
                settings.Reload();
                foreach (SettingsProperty property in settings.Properties)
                {
                    _ = settings[property.Name];
                }
            }
        }

        /// <summary>
        /// Runs the save action under the lock.
        /// </summary>
        public static void SaveLocked<TSettings>(TSettings settings, Action save) where TSettings : ApplicationSettingsBase
        {
            using (AcquireLock(settings))
            {
                SetDefaultValues(settings);
                save();
            }
        }

        /// <summary>
        /// Under one hold of the lock, reloads the stored values, lets the update change them and
        /// runs the save action, so the update decides on what another process may have stored
        /// just before.
        /// </summary>
        public static void UpdateLocked<TSettings>(TSettings settings, Action<TSettings> update, Action save) where TSettings : ApplicationSettingsBase
        {
            using (AcquireLock(settings))
            {
                settings.Reload();
                update(settings);
                SetDefaultValues(settings);
                save();
            }
        }

        /// <summary>
        /// The lock for the settings of this type, waiting at most the shared-file timeout.
        /// </summary>
        private static IDisposable AcquireLock(ApplicationSettingsBase settings)
        {
            return SharedResourceLock.Acquire("settings", settings.GetType().FullName, SharedResourceLock.SharedFileTimeout);
        }

        /// <summary>
        /// Sets each value that is still the default to that default.
        /// </summary>
        private static void SetDefaultValues(ApplicationSettingsBase settings)
        {
            foreach (SettingsProperty property in settings.Properties)
            {
                _ = settings[property.Name];
            }
            foreach (SettingsPropertyValue value in settings.PropertyValues)
            {
                if (value.UsingDefaultValue)
                {
                    settings[value.Name] = value.PropertyValue;
                }
            }
        }
    }
}
