using System;
using System.Collections.Generic;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 蒙层（Mask 表）
    /// </summary>
    public class Mask
    {
        public string userId { get; set; }
        public int id { get; set; }
        public int sequence { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public int triggerEvent { get; set; }
        public string triggerParam { get; set; }
        public int triggerDelay { get; set; }
        public int functionType { get; set; }
        public string functionParam1 { get; set; }
        public string functionParam2 { get; set; }
        public int showCount { get; set; }
        public List<MaskDetail> maskDetailList { get; set; }
    }
}
