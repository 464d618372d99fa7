using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 重要通知（NOTIFICATION 表）
    /// </summary>
    public class NotificationInfo
    {
        public int id { get; set; }
        public string userId { get; set; }
        public string content { get; set; }
        public string title { get; set; }
        public int msgType { get; set; }
        public int priority { get; set; }
        public string sender { get; set; }
        public int isRead { get; set; }
        public DateTime sendTime { get; set; }
        public string size { get; set; }
    }
}
