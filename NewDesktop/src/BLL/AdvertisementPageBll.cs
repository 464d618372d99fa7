using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;

namespace NewDesktopPage.BLL
{
    /// <summary>
    /// 首页广告页：读取登录同步时008的AdvertisementPageBLL存下的广告页
    /// </summary>
    public class AdvertisementPageBll
    {
        private AdvertisementPageDAl advertisementPageDAl = new AdvertisementPageDAl();

        /// <summary>
        /// 该用户的广告页，没有时为空列表
        /// </summary>
        public List<AdvertisementPageInfo> GetAdvertisementPage(string userId)
        {
            return advertisementPageDAl.GetAdvertisementPageInfo<AdvertisementPageInfo>(userId);
        }
    }

    /// <summary>
    /// 首页使用的广告页信息
    /// </summary>
    public class AdvertisementPageInfo : DRASATRA.Client.Page.Model.AdvertisementPageInfo
    {
    }
}
