using System;

namespace GalneRia.Common
{
    public static class StringUtility
    {
        /// <summary>
        /// The value of key in a "Key=Value,Key=Value" string (the user info the main window hands
        /// to its pages); empty when the key is absent.
        /// </summary>
        public static string GetSpecifiedValue(string source, string key)
        {
            if (string.IsNullOrEmpty(source)) return string.Empty;
            foreach (string pair in source.Split(','))
            {
                int index = pair.IndexOf('=');
                if (index > 0 && pair.Substring(0, index).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(index + 1);
            }
            return string.Empty;
        }
    }
}
