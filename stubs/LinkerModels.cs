// Stand-in for the data the client's server link (Linker) hands out for adverts, sales and
// sign-in: the masks, recommended goods, news, app icons, purchase records and the default cache.
using System;
using System.Collections.Generic;

namespace Linker
{
    /// <summary>
    /// 服务端蒙版及其明细
    /// </summary>
    public class MaskModel
    {
        public MaskInfo mask { get; set; }
        public List<MaskDetailInfo> detail { get; set; }

        public class MaskInfo
        {
            public int id { get; set; }
            public DateTime startTime { get; set; }
            public DateTime endTime { get; set; }
            public int sequence { get; set; }
            public int showCount { get; set; }
            public int triggerDelay { get; set; }
            public int triggerEvent { get; set; }
            public string triggerParam { get; set; }
            public int functionType { get; set; }
            public string functionParam1 { get; set; }
            public string functionParam2 { get; set; }
        }

        public class MaskDetailInfo
        {
            public int id { get; set; }
            public int sequence { get; set; }
            public string url { get; set; }
            public int showClose { get; set; }
        }
    }
}

namespace Linker.Models
{
    /// <summary>
    /// 应用图标（桌面、开始菜单快捷方式的显示与删除）
    /// </summary>
    public class AppIcon
    {
        public int deleteDesktopIcon { get; set; }
        public int deleteStartMenu { get; set; }
        public int showIcon { get; set; }
        public string desktopIcon { get; set; }
        public string startMenuPath { get; set; }
        public string title { get; set; }
        public string summary { get; set; }
        public string objLink { get; set; }
        public string parameters { get; set; }
        public string iconName { get; set; }
    }

    /// <summary>
    /// 推荐商品
    /// </summary>
    public class RecommendCommodity
    {
        public int id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string imageurl { get; set; }
    }

    /// <summary>
    /// 综合新闻
    /// </summary>
    public class ComprehensiveNews
    {
        public int dataid { get; set; }
        public string title { get; set; }
        public string imageUrl { get; set; }
    }

    /// <summary>
    /// 未登录时的默认缓存数据
    /// </summary>
    public class CacheDataModel
    {
        public List<RecommendCommodity> RecommendCommodity { get; set; }
        public List<ComprehensiveNews> ComprehensiveNews { get; set; }
    }

    /// <summary>
    /// 用户对某商品的订购记录（销售服务）：是否购买、是否提供试用及使用期
    /// </summary>
    public class CommodityPurchaseRecord
    {
        public int commodityId { get; set; }
        public int materialId { get; set; }
        public int isSupportTrial { get; set; }
        public int isPurchased { get; set; }
        public DateTime useOutStartDate { get; set; }
        public DateTime useOutEndDate { get; set; }
        public int overdueDay { get; set; }
    }
}
