using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 即时消息（系统广播），也是本地 InstantMsg 表的行
    /// </summary>
    public class InstantMsg
    {
        public int Id { get; set; }
        public int IsRead { get; set; }
        public string Content { get; set; }
        public int MsgType { get; set; }
        public string Sender { get; set; }
        public DateTime SendTime { get; set; }
        public string size { get; set; }
        public string richFileName { get; set; }
    }
}
