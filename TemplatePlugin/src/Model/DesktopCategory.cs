namespace TemplatePlugin.Model
{
    /// <summary>
    /// 桌面类别（本地 DesktopCategory 表）
    /// </summary>
    public class DesktopCategory
    {
        public int CategoryID { get; set; }
        public string Category { get; set; }
    }
}
