using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.BLL;
using LoginInformation.Modle;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 首页广告：客户端页面库保存的广告（只存 1 类）
    /// </summary>
    public class AdvertisementInfoBLL
    {
        private AdvertisementBLL advertisementBLL = new AdvertisementBLL();

        //按用户ID查询广告
        public List<AdvertisementInfo> GetAdvertisementInlist(string userId)
        {
            return advertisementBLL.GetAdvertisement(userId, 1).Select(o => new AdvertisementInfo
            {
                id = o.id,
                position = o.picturePos,
                updateTime = o.updateTime,
                picture = o.picture,
                description = o.description,
                link = o.link
            }).ToList();
        }
    }
}
