namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 栏目（Channel 表），即 LoginInformation.Modle.Channel
    /// </summary>
    public class Channel : LoginInformation.Modle.Channel
    {
    }
}
