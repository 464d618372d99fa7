using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 栏目新内容提示DAL
    /// </summary>
    public class AppHintLogDAl
    {
        public List<AppHintLog> GetAppHintLog(string userId)
        {
            return (List<AppHintLog>)ReflectionClass<AppHintLog>.ConverToModel(DataHelper.Instance.GetDataTable("select * from AppHintLog where userId=?", "MicroTaxU", new SQLiteParameter("@userId", userId)));
        }

        public List<AppHintLog> GetAppHintLog(string userId, int channelId)
        {
            return (List<AppHintLog>)ReflectionClass<AppHintLog>.ConverToModel(DataHelper.Instance.GetDataTable("select * from AppHintLog where userId=? and channelId=?", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@channelId", channelId)));
        }

        /// <summary>
        /// 删除该用户的提示后重新写入
        /// </summary>
        public bool AddAppHintLog(string userId, List<AppHintLog> AppHintLogList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from AppHintLog where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (AppHintLog item in AppHintLogList)
            {
                sqlDic.Add(string.Format("INSERT INTO AppHintLog (userId, channelId, isNew) VALUES (?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.userId),
                    new SQLiteParameter("@channelId", item.channelId),
                    new SQLiteParameter("@isNew", item.isNew) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }

        /// <summary>
        /// 栏目已查看：清除新内容标示
        /// </summary>
        public bool updateAddAppHintLog(string userId, int channelId)
        {
            return DataHelper.Instance.Update("update AppHintLog set isNew=0 where userId=? and channelId=?", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@channelId", channelId));
        }
    }
}
