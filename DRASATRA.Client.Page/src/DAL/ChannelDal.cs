using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    using Channel = DRASATRA.Client.Page.Model.Channel;

    /// <summary>
    /// 栏目DAL
    /// </summary>
    public class ChannelDal
    {
        public List<Channel> GetChannel()
        {
            return (List<Channel>)ReflectionClass<Channel>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Channel order by sequence", "MicroTaxU"));
        }

        public List<Channel> GetChannel(string userId)
        {
            return (List<Channel>)ReflectionClass<Channel>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Channel where userId=? order by sequence", "MicroTaxU", new SQLiteParameter("@userId", userId)));
        }

        public List<Channel> GetChannel(string userId, string channelId)
        {
            return (List<Channel>)ReflectionClass<Channel>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Channel where userId=? and id=?", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@id", channelId)));
        }

        /// <summary>
        /// 删除该用户的栏目后重新写入
        /// </summary>
        public bool AddChannel(string userId, List<Channel> ChannelList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from Channel where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (Channel item in ChannelList)
            {
                sqlDic.Add(string.Format("INSERT INTO Channel (userId, id, sequence, title, iconName, targetURL, isMax, isVisible, sidebarMode, parameters, isNewest) VALUES (?,?,?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.userId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@sequence", item.sequence),
                    new SQLiteParameter("@title", item.title),
                    new SQLiteParameter("@iconName", item.iconName),
                    new SQLiteParameter("@targetURL", item.targetURL),
                    new SQLiteParameter("@isMax", item.isMax),
                    new SQLiteParameter("@isVisible", item.isVisible),
                    new SQLiteParameter("@sidebarMode", item.sidebarMode),
                    new SQLiteParameter("@parameters", item.parameters),
                    new SQLiteParameter("@isNewest", item.isNewest) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
