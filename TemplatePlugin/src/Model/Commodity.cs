using System;

namespace TemplatePlugin.Model
{
    /// <summary>
    /// 用户的商品订购记录（本地 Commodity 表）：试用或购买后的使用期
    /// </summary>
    public class Commodity
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public int id { get; set; }
        public int materialId { get; set; }
        /// <summary>
        /// 0：可试用，1：不提供试用
        /// </summary>
        public int isSupportTrial { get; set; }
        /// <summary>
        /// 1：已购买，0：未购买
        /// </summary>
        public int isPurchased { get; set; }
        public DateTime useOutStartDate { get; set; }
        public DateTime useOutEndDate { get; set; }
        /// <summary>
        /// 到期前提醒的天数
        /// </summary>
        public int overdueDay { get; set; }
    }
}
