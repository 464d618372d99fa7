using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 本地应用商店（Appstore 表，服务端 p_appstore）
    /// </summary>
    public class Appstore
    {
        public string UserId { get; set; }
        public int id { get; set; }
        public int serviceId { get; set; }
        public int category { get; set; }
        public string icon { get; set; }
        public string name { get; set; }
        public string discription { get; set; }
        public string objLink { get; set; }
        public string appLink { get; set; }
        public int size { get; set; }
        public string version { get; set; }
        public DateTime updateTime { get; set; }
        public int downloadCount { get; set; }
        public int rate { get; set; }
        public int level { get; set; }
    }
}
