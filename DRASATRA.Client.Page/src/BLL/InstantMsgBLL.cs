/*
 * Keeps a local copy of the user's instant and system-broadcast messages. UpdateSystemBroadcast
 * stores the server's list while keeping the read flag of messages already stored. The other
 * public methods read unread messages or mark one or all of them as read through InstantMsgDal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRASATRA.Client.Page.BLL
{
    public class InstantMsgBLL
    {
        private DRASATRA.Client.Page.DAL.InstantMsgDal InstantMsgDal = new DRASATRA.Client.Page.DAL.InstantMsgDal();

        /// <summary>
        /// 新增即時消息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="InstanrMsgInfoList"></param>
        /// <returns></returns>             
        private bool AddInstantMsgInfoList(string userid, List<DRASATRA.Client.Page.Model.InstanrMsgInfo> InstanrMsgInfoList)
        {
            return InstantMsgDal.AddInstanrMsgInfoList(userid, InstanrMsgInfoList);
        }

        //获取即時消息通過用戶編號
        private List<DRASATRA.Common.Model.InstantMsg> GetInstantMsgListByUid(string uid)
        {
            return InstantMsgDal.GetInstantMsgListByUid(uid);
        }


        //获取即時消息
        public List<DRASATRA.Common.Model.InstantMsg> GetInstantMsgListNoRead(string uid)
        {
            return InstantMsgDal.GetInstantMsgListNoRead(uid);
        }
        //只更新未读消息
        public bool UpdateInstantMsgIsRead(string userId, int id)
        {
            // Marks the single message with this id as read for the user.
            return InstantMsgDal.UpdateInstantMsgIsRead(userId, id);
        }


        //将所有未读消息设置已读
        public bool UpdateAllInstantMsgIsRead(string userId)
        {
            // Calls the DAL overload that takes only the user id.
            return InstantMsgDal.UpdateInstantMsgIsRead(userId);
        }


        public bool UpdateSystemBroadcast(string userId, List<DRASATRA.Common.Model.InstantMsg> lstSystemBroadcast)
        {
            // A null list leaves stored messages untouched and reports success.
            if (lstSystemBroadcast == null)
            {
                return true;
            }

            bool rs = true;

            try
            {
                List<DRASATRA.Client.Page.Model.InstanrMsgInfo> lstItem = new List<DRASATRA.Client.Page.Model.InstanrMsgInfo>();
                // Stored messages are read once, before the loop. A null result makes the lookup
                // below throw, and the catch turns that into false.
                List<DRASATRA.Common.Model.InstantMsg> lstItemLocal = GetInstantMsgListByUid(userId);

                if (lstSystemBroadcast != null && lstSystemBroadcast.Count > 0)
                {
                    foreach (DRASATRA.Common.Model.InstantMsg item in lstSystemBroadcast)
                    {
                        // Matching by Id carries the stored read flag over. An incoming Id 7
                        // stored with IsRead 1 is written with 1, while an Id not stored yet
                        // starts at 0.
                        List<DRASATRA.Common.Model.InstantMsg> lstLocal = lstItemLocal.Where(o => o.Id.Equals(item.Id)).ToList();
                        // id and msgType are converted to int through their string form, so a
                        // value outside the int range makes int.Parse throw.
                        lstItem.Add(new DRASATRA.Client.Page.Model.InstanrMsgInfo()
                        {
                            UserId = userId,
                            id = int.Parse(item.Id.ToString()),
                            content = item.Content,
                            isRead = (lstLocal != null && lstLocal.Count > 0) ? lstLocal[0].IsRead : 0,
                            msgType = int.Parse(item.MsgType.ToString()),
                            sender = item.Sender,
                            sendTime = item.SendTime,
                            size = item.size,
                            richFileName = item.richFileName
                        });
                    }
                }

                // An empty incoming list still writes an empty list here.
                if (lstItem != null)
                {
                    rs = AddInstantMsgInfoList(userId, lstItem);
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                rs = false;
            }

            return rs;
        }
    }
}
