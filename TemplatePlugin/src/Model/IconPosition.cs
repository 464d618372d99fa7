namespace TemplatePlugin.Model
{
    /// <summary>
    /// 图标位置（本地 IconPosition 表）
    /// </summary>
    public class IconPosition
    {
        public int ChannelId { get; set; }
        public int CategoryID { get; set; }
        public int ObjID { get; set; }
        public int LabelIndex { get; set; }
        public int Sequence { get; set; }
    }
}
