using System.Windows.Controls;
using LoginInformation.Modle;

namespace LoginInformation.Ctl
{
    /// <summary>
    /// 首页通知、短消息的链接文字：Type 为标题名（单条为空），Url 为信息中心地址
    /// </summary>
    public class TextBlockCtl : TextBlock
    {
        public string Type { get; set; }
        public string Url { get; set; }
        public int Id { get; set; }
        public InstantMsg InstantMsg { get; set; }
    }
}
