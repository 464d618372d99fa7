namespace NewDesktop.Model
{
    /// <summary>
    /// 首页广告页：type 1 为图片广告；keepTime 显示秒数；点击时打开 jumpObjId 的应用或 link
    /// </summary>
    public class PageAdPlugin
    {
        public int id { get; set; }
        public int type { get; set; }
        public int keepTime { get; set; }
        public int jumpObjId { get; set; }
        public string url { get; set; }
        public string description { get; set; }
        public string link { get; set; }
    }
}
