using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 即时消息DAL
    /// </summary>
    public class InstantMsgDal
    {
        /// <summary>
        /// 删除该用户的消息后重新写入
        /// </summary>
        public bool AddInstanrMsgInfoList(string userid, List<InstanrMsgInfo> InstanrMsgInfoList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from InstantMsg where userId=?", new[] { new SQLiteParameter("@userId", userid) });
            int index = 1;
            foreach (InstanrMsgInfo item in InstanrMsgInfoList)
            {
                sqlDic.Add(string.Format("INSERT INTO InstantMsg (userId, id, content, isRead, msgType, sender, sendTime, size, richFileName) VALUES (?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.UserId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@content", item.content),
                    new SQLiteParameter("@isRead", item.isRead),
                    new SQLiteParameter("@msgType", item.msgType),
                    new SQLiteParameter("@sender", item.sender),
                    new SQLiteParameter("@sendTime", item.sendTime),
                    new SQLiteParameter("@size", item.size),
                    new SQLiteParameter("@richFileName", item.richFileName) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }

        public List<InstantMsg> GetInstantMsgListByUid(string uid)
        {
            return (List<InstantMsg>)ReflectionClass<InstantMsg>.ConverToModel(DataHelper.Instance.GetDataTable("select * from InstantMsg where userId=?", "MicroTaxU", new SQLiteParameter("@userId", uid)));
        }

        /// <summary>
        /// 未读消息，按时间降序
        /// </summary>
        public List<InstantMsg> GetInstantMsgListNoRead(string uid)
        {
            return (List<InstantMsg>)ReflectionClass<InstantMsg>.ConverToModel(DataHelper.Instance.GetDataTable("select * from InstantMsg where userId=? and isRead=0 order by sendTime DESC", "MicroTaxU", new SQLiteParameter("@userId", uid)));
        }

        public bool UpdateInstantMsgIsRead(string userId, int id)
        {
            return DataHelper.Instance.Update("update InstantMsg set isRead=1 where userId=? and id=?", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@id", id));
        }

        public bool UpdateInstantMsgIsRead(string userId)
        {
            return DataHelper.Instance.Update("update InstantMsg set isRead=1 where userId=?", "MicroTaxU", new SQLiteParameter("@userId", userId));
        }
    }
}
