using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 本地首页广告页（AdvertisementPage 表）
    /// </summary>
    public class AdvertisementPageInfo
    {
        public int serverId { get; set; }
        public string UserId { get; set; }
        public int id { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public string url { get; set; }
        public int sequence { get; set; }
        public int keepTime { get; set; }
        public DateTime createTime { get; set; }
        public DateTime expireTime { get; set; }
        public int flag { get; set; }
        public string link { get; set; }
        public int jumpObjId { get; set; }
    }
}
