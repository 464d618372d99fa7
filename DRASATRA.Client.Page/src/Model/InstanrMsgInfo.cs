using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 即时消息（InstantMsg 表）
    /// </summary>
    public class InstanrMsgInfo
    {
        public string UserId { get; set; }
        public int id { get; set; }
        public string content { get; set; }
        public int isRead { get; set; }
        public int msgType { get; set; }
        public string sender { get; set; }
        public DateTime sendTime { get; set; }
        public string size { get; set; }
        public string richFileName { get; set; }
    }
}
