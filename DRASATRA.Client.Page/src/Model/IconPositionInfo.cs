namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 图标位置（IconPosition 表）
    /// </summary>
    public class IconPositionInfo
    {
        public string userID { get; set; }
        public int id { get; set; }
        public int channelId { get; set; }
        public int categoryID { get; set; }
        public int labelIndex { get; set; }
        public int objID { get; set; }
        public int sequence { get; set; }
    }
}
