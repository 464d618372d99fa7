using System;

namespace LoginInformation.Modle
{
    /// <summary>
    /// 广告：position 为图片位置（1 上方，2 下方）
    /// </summary>
    public class AdvertisementInfo
    {
        public int id { get; set; }
        public int position { get; set; }
        public DateTime updateTime { get; set; }
        public string picture { get; set; }
        public string description { get; set; }
        public string link { get; set; }
    }
}
