namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 蒙层图片（MaskDetail 表）
    /// </summary>
    public class MaskDetail
    {
        public int id { get; set; }
        public int sequence { get; set; }
        public string url { get; set; }
        public int showClose { get; set; }
    }
}
