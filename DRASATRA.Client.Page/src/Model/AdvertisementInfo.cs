using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 本地广告（Advertisement 表）
    /// </summary>
    public class AdvertisementInfo
    {
        public string UserId { get; set; }
        public int id { get; set; }
        public string description { get; set; }
        public string link { get; set; }
        public string text { get; set; }
        public string picture { get; set; }
        public int type { get; set; }
        public DateTime updateTime { get; set; }
        public int picturePos { get; set; }
    }
}
