namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 桌面类别（DesktopCategory 表）
    /// </summary>
    public class DesktopCategory
    {
        public string UserId { get; set; }
        public int channelId { get; set; }
        public int categoryID { get; set; }
        public string category { get; set; }
    }
}
