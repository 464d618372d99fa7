namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 桌面图标类别（服务端 p_desktopcategory）
    /// </summary>
    public class DesktopIconCategory
    {
        public int ChannelId { get; set; }
        public int CategoryId { get; set; }
        public string Category { get; set; }
    }
}
