namespace LoginInformation.Common
{
    /// <summary>
    /// 代理服务器测试，即客户端页面库的 AgentHelper
    /// </summary>
    public class AgentHelper : DRASATRA.Client.Page.Common.AgentHelper
    {
    }
}
