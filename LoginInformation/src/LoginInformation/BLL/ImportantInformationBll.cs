using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.DAL;
using LoginInformation.Modle;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 重要通知：客户端页面库的通知（本地 NOTIFICATION 表），及信息中心栏目
    /// </summary>
    public class ImportantInformationBll : NotificationInfoBLL
    {
        private NotificationInfoDAl notificationInfoDAl = new NotificationInfoDAl();
        private ChannelBLL channelBLL = new ChannelBLL();

        //按用户ID查询全部通知
        public List<NotificaTion> GetNotificaTionLiat(string userId)
        {
            return notificationInfoDAl.GetNotificationListByUid(userId).Select(o => new NotificaTion
            {
                Id = o.Id,
                Title = o.Title,
                IsRead = o.isRead,
                SendTime = o.SendTime
            }).ToList();
        }

        //将该用户的通知全部置为已读
        public bool UpdateNotificaTionIsRead(string userId)
        {
            return UpdateAllNotificaTionIsRead(userId);
        }

        //按用户ID和栏目ID查询栏目
        public List<Channel> GetChannel(string userId, string channelId)
        {
            return channelBLL.GetChannel(userId, channelId).ConvertAll<Channel>(o => o);
        }
    }
}
