using System;
using System.IO;

namespace DRASATRA.Common
{
    /// <summary>
    /// Appends lines to Log\yyyyMMdd.log under the program folder. Logging never throws.
    /// </summary>
    public class MyLog
    {
        public enum LogType
        {
            Debug,
            Info,
            Error
        }

        private static readonly object lockObj = new object();

        public static void WriteLog(string tag, string message)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (lockObj)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + tag + "] " + message + Environment.NewLine);
                }
            }
            catch
            {
            }
        }

        public static void WriteLog(LogType type, string message)
        {
            WriteLog(type.ToString(), message);
        }

        public static void WriteLog(Exception ex)
        {
            WriteLog(LogType.Error, ex.ToString());
        }
    }
}
