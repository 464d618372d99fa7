namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 图标位置（服务端 p_iconposition）
    /// </summary>
    public class IconPosition
    {
        public int Id { get; set; }
        public int ChannelId { get; set; }
        public int CategoryId { get; set; }
        public int LabelIndex { get; set; }
        public int ObjId { get; set; }
        public int Sequence { get; set; }
    }
}
