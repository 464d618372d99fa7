using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using LoginInformation.Modle;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 短消息：客户端页面库的即时消息（本地 InstantMsg 表）
    /// </summary>
    public class InstantMsgBLL : DRASATRA.Client.Page.BLL.InstantMsgBLL
    {
        private InstantMsgDal instantMsgDal = new InstantMsgDal();

        //按用户ID查询全部短消息
        public List<InstantMsg> GetInstantMsg(string userId)
        {
            return instantMsgDal.GetInstantMsgListByUid(userId).Select(o => new InstantMsg
            {
                id = o.Id,
                msgType = o.MsgType,
                sender = o.Sender,
                sendTime = o.SendTime,
                isRead = o.IsRead,
                content = o.Content
            }).ToList();
        }

        //将该用户的短消息全部置为已读
        public bool UpdateInstantMsgIsRead(string userId)
        {
            return UpdateAllInstantMsgIsRead(userId);
        }
    }
}
