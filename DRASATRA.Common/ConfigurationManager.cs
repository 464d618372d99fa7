using System;

namespace DRASATRA.Common
{
    /// <summary>
    /// The program's settings: the appSettings of its .config file.
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// The value of the setting, or null when it is not there.
        /// </summary>
        public static string GetConfigFromKeyValue(string key)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }
    }
}
