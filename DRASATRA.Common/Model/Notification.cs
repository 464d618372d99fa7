using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 重要通知，也是本地 NOTIFICATION 表的行
    /// </summary>
    public class Notification
    {
        public int Id { get; set; }
        public int isRead { get; set; }
        public string Content { get; set; }
        public string Title { get; set; }
        public int MsgType { get; set; }
        public int Priority { get; set; }
        public string Sender { get; set; }
        public DateTime SendTime { get; set; }
        public string size { get; set; }
        public string richFileName { get; set; }
    }
}
