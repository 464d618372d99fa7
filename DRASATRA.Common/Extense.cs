using System;

namespace DRASATRA.Common
{
    /// <summary>
    /// Extension methods shared by the libraries.
    /// </summary>
    public static class Extense
    {
        /// <summary>
        /// Writes the exception to the log.
        /// </summary>
        public static void WriteLog(this Exception ex)
        {
            MyLog.WriteLog(ex);
        }

        /// <summary>
        /// The text as a number; 0 when it is empty or not a number.
        /// </summary>
        public static int ConvertToInt(this string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
