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
    }
}
