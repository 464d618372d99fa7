namespace DRASATRA.Toolkit
{
    /// <summary>
    /// The client's own toolkit: the version of this client, as the About dialog shows it.
    /// </summary>
    public class WsptSdkA
    {
        /// <summary>
        /// 获取客户端版本号
        /// </summary>
        public static string GetSysVersion(string sysName)
        {
            return DRASATRA.Client.Page.MainWindow.Version;
        }
    }
}
