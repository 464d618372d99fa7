using System;
using System.IO;

/// <summary>
/// 日志：追加写入程序目录 Log\yyyyMMdd.log
/// </summary>
public static class LogHelper
{
    private static readonly object logLock = new object();

    public static void WriteLog(string message)
    {
        lock (logLock)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// 记录异常，source 为出错处（可为 null）
    /// </summary>
    public static void ErrorLog(object source, Exception ex)
    {
        WriteLog("ERROR " + source + " " + ex);
    }
}
