/*
 * Keeps the user's locally stored notifications in step with a pushed list. UpdateImportantNotice
 * reads the stored notifications and converts each pushed Notification into a NotificationInfo,
 * carrying over its local read flag. It saves the batch through AddNotificationInfo. The other
 * public methods pass read-state queries and updates straight to NotificationInfoDAl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Client.Page.BLL
{
    public class NotificationInfoBLL
    {
        private NotificationInfoDAl NotificationInfoDAL = new NotificationInfoDAl();
        //增加消息通道信息
        private bool AddNotificationInfo(string userId, List<NotificationInfo> NotificationInfoList)
        {
            return NotificationInfoDAL.AddNotificationInfo(userId, NotificationInfoList);
        }

        //按用户ID查询消息，按时间降序显示
        private List<Notification> GetNotificationListByUid(string uid)
        {
            return NotificationInfoDAL.GetNotificationListByUid(uid);
        }

        //按用户ID查询未读消息
        public List<Notification> GetNotificationListNORead(string uid)
        {
            return NotificationInfoDAL.GetNotificationListNORead(uid);
        }
        //修改已读信息
        public bool UpdateNotificaTionIsRead(string userId, int id)
        {
            return NotificationInfoDAL.UpdateNotificaTionIsRead(userId, id);
        }
        //对所有未读的进行置焦
        public bool UpdateAllNotificaTionIsRead(string userId)
        {
            // Calls the data-layer overload without an id, unlike UpdateNotificaTionIsRead above.
            return NotificationInfoDAL.UpdateNotificaTionIsRead(userId);
        }

        /// <summary>
        /// 更新推送消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="lstImportantNotice"></param>
        /// <returns></returns>
        public bool UpdateImportantNotice(string userId, List<Notification> lstImportantNotice)
        {
            // A null list is a no-op reported as success. An empty list is not a no-op and still
            // reaches AddNotificationInfo as an empty batch.
            if (lstImportantNotice == null)
            {
                return true;
            }

            bool result = true;
            try
            {

                List<NotificationInfo> lstNotification = new List<NotificationInfo>();
                List<Notification> lstNotificationTemp = this.GetNotificationListByUid(userId);

                if (lstImportantNotice != null && lstImportantNotice.Count > 0)
                {
                    foreach (var item in lstImportantNotice)
                    {
                        // Matched by Id against stored copies, so a notice already marked read
                        // locally keeps that state; an unmatched notice gets isRead 0.
                        var lstLocal = lstNotificationTemp.Where(o => o.Id.Equals(item.Id)).ToList();

                        NotificationInfo notification = new NotificationInfo
                        {
                            id = int.Parse(item.Id.ToString()),
                            userId = userId,
                            content = item.Content,
                            title = item.Title,
                            msgType = int.Parse(item.MsgType.ToString()),
                            priority = item.Priority,
                            sender = item.Sender,
                            isRead = ((lstLocal != null && lstLocal.Count > 0) ? lstLocal[0].isRead : 0),
                            sendTime = item.SendTime,
                            size = item.size
                        };

                        // When size is set, the stored content is richFileName instead of the
                        // message content.
                        if (!string.IsNullOrEmpty(item.size))
                        {
                            notification.content = item.richFileName;
                        }

                        lstNotification.Add(notification);
                    }
                }

                if (lstNotification != null)
                {
                    result = AddNotificationInfo(userId, lstNotification);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false; nothing is rethrown.
                LogHelper.ErrorLog(null, ex);
                result = false;
            }

            return result;
        }
    }
}
