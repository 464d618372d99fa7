using System;
using DRASATRA.Common;

/// <summary>
/// 日志：追加写入程序目录 Log\yyyyMMdd.log（与 DRASATRA.Common.MyLog 同一文件）
/// </summary>
public static class LogHelper
{
    public static void WriteLog(string message)
    {
        MyLog.WriteLog(MyLog.LogType.Info, message);
    }

    /// <summary>
    /// 记录异常，source 为出错处（可为 null）
    /// </summary>
    public static void ErrorLog(object source, Exception ex)
    {
        MyLog.WriteLog(MyLog.LogType.Error, source + " " + ex);
    }
}
