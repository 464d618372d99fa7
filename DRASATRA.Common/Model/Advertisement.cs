using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 广告（服务端 p_advertisement）
    /// </summary>
    public class Advertisement
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public string Text { get; set; }
        public string Picture { get; set; }
        public int Type { get; set; }
        public DateTime UpdateTime { get; set; }
        public int Position { get; set; }
    }
}
