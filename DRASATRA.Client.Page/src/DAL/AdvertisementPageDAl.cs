using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 首页广告页DAL
    /// </summary>
    public class AdvertisementPageDAl
    {
        /// <summary>
        /// 该用户的广告页，按顺序号排列
        /// </summary>
        public List<T> GetAdvertisementPageInfo<T>(string userId) where T : AdvertisementPageInfo, new()
        {
            return (List<T>)ReflectionClass<T>.ConverToModel(DataHelper.Instance.GetDataTable("select * from AdvertisementPage where userId=? order by sequence", "MicroTaxU", new SQLiteParameter("@userId", userId)));
        }

        /// <summary>
        /// 删除该用户的广告页后重新写入
        /// </summary>
        public bool AddAdvertisementPageInfo(string userId, List<AdvertisementPageInfo> AdvertisementPageInfoList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from AdvertisementPage where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (AdvertisementPageInfo item in AdvertisementPageInfoList)
            {
                sqlDic.Add(string.Format("INSERT INTO AdvertisementPage (serverId, userId, id, description, type, url, sequence, keepTime, createTime, expireTime, flag, link, jumpObjId) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@serverId", item.serverId),
                    new SQLiteParameter("@userId", item.UserId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@description", item.description),
                    new SQLiteParameter("@type", item.type),
                    new SQLiteParameter("@url", item.url),
                    new SQLiteParameter("@sequence", item.sequence),
                    new SQLiteParameter("@keepTime", item.keepTime),
                    new SQLiteParameter("@createTime", item.createTime),
                    new SQLiteParameter("@expireTime", item.expireTime),
                    new SQLiteParameter("@flag", item.flag),
                    new SQLiteParameter("@link", item.link),
                    new SQLiteParameter("@jumpObjId", item.jumpObjId) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
