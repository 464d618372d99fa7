using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 应用商店DAL
    /// </summary>
    public class AppstoreCategoryDAL
    {
        public List<Appstore> GetAppstore()
        {
            return (List<Appstore>)ReflectionClass<Appstore>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Appstore", "MicroTaxU"));
        }

        /// <summary>
        /// 删除该用户的应用商店后重新写入
        /// </summary>
        public bool AddAppstore(string userId, List<Appstore> AppstoreList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from Appstore where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (Appstore item in AppstoreList)
            {
                sqlDic.Add(string.Format("INSERT INTO Appstore (userId, id, serviceId, category, icon, name, discription, objLink, appLink, size, version, updateTime, downloadCount, rate, level) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", userId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@serviceId", item.serviceId),
                    new SQLiteParameter("@category", item.category),
                    new SQLiteParameter("@icon", item.icon),
                    new SQLiteParameter("@name", item.name),
                    new SQLiteParameter("@discription", item.discription),
                    new SQLiteParameter("@objLink", item.objLink),
                    new SQLiteParameter("@appLink", item.appLink),
                    new SQLiteParameter("@size", item.size),
                    new SQLiteParameter("@version", item.version),
                    new SQLiteParameter("@updateTime", item.updateTime),
                    new SQLiteParameter("@downloadCount", item.downloadCount),
                    new SQLiteParameter("@rate", item.rate),
                    new SQLiteParameter("@level", item.level) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
