/*
 * Reads named values from the application's appSettings section and falls back to a default when a
 * key is absent or empty. String settings come back as stored. Boolean settings go through the
 * same string lookup and are then parsed, so a value that does not parse also yields the default.
 */
using System.Configuration;

namespace Quasaren.Core.Configuration
{
    public static class ConfiguratorControler
    {
        #region Configuration

        public static string TemporaryFilesDirectory
        {
            get
            {
                return GetProperSetting("TemporaryFilesDirectory", ConfigurationResx.DefaultTemporaryFilesDirectory);
            }
        }

        public static string ApplicationFriendlyName
        {
            get
            {
                return GetProperSetting("ApplicationFriendlyName", ConfigurationResx.DefaultApplicationFriendlyName);
            }
        }

        public static bool ShouldLog
        {
            get
            {
                // Logging is off unless the setting is present and parses as true.
                return GetProperBoolSetting("ShouldLog", false);
            }
        }

        public static bool ShowMethodSimpleName
        {
            get 
            { 
                return GetProperBoolSetting("ShowMethodSimpleName",true); 
            }
        }

        #endregion

        #region Helpers

        public static bool GetProperBoolSetting(string configKey, bool defaultValue)
        {
            bool result;
            // The default is turned into text first, for example "False", so a missing key parses
            // back to the same default, while a stored value such as "yes" fails TryParse and also
            // ends at the default.
            if (bool.TryParse(GetProperSetting(configKey, defaultValue.ToString()), out result))
                return result;
            else
                return defaultValue;
        }

        public static string GetProperSetting(string configKey, string defaultValue)
        {
            var setting = ConfigurationManager.AppSettings[configKey];
            // An empty value counts as missing, so a key present with an empty string still gets
            // the default.
            if (string.IsNullOrEmpty(setting))
                setting = defaultValue;
            return setting;
        }

        #endregion
    }
}
