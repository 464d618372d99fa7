using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 广告DAL
    /// </summary>
    public class AdvertisementDAl
    {
        public List<AdvertisementInfo> GetAdvertisement(string userid, int type)
        {
            return (List<AdvertisementInfo>)ReflectionClass<AdvertisementInfo>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Advertisement where userId=? and type=?", "MicroTaxU", new SQLiteParameter("@userId", userid), new SQLiteParameter("@type", type)));
        }

        /// <summary>
        /// 删除该用户的广告后重新写入
        /// </summary>
        public bool AddAdvertisementInfo(string userId, List<AdvertisementInfo> AdvertisementInfoList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from Advertisement where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (AdvertisementInfo item in AdvertisementInfoList)
            {
                sqlDic.Add(string.Format("INSERT INTO Advertisement (userId, id, description, link, text, picture, type, updateTime, picturePos) VALUES (?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.UserId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@description", item.description),
                    new SQLiteParameter("@link", item.link),
                    new SQLiteParameter("@text", item.text),
                    new SQLiteParameter("@picture", item.picture),
                    new SQLiteParameter("@type", item.type),
                    new SQLiteParameter("@updateTime", item.updateTime),
                    new SQLiteParameter("@picturePos", item.picturePos) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
