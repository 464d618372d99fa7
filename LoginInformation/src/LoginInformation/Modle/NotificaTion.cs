using System;

namespace LoginInformation.Modle
{
    /// <summary>
    /// 重要通知（本地 NOTIFICATION 表）
    /// </summary>
    public class NotificaTion
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int IsRead { get; set; }
        public DateTime SendTime { get; set; }
    }
}
