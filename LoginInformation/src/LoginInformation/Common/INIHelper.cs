namespace LoginInformation.Common
{
    /// <summary>
    /// INI 文件读写，即客户端页面库的 INIHelper
    /// </summary>
    public class INIHelper : DRASATRA.Client.Page.Common.INIHelper
    {
    }
}
