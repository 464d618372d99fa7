namespace LoginInformation.BLL
{
    /// <summary>
    /// 系统参数（本地 System_Parameters 表），即客户端页面库的 SystemParametersBLL
    /// </summary>
    public class SystemParametersBLL : DRASATRA.Client.Page.BLL.SystemParametersBLL
    {
    }
}
