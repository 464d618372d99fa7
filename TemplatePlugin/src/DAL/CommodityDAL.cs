using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using TemplatePlugin.Model;

namespace TemplatePlugin.DAL
{
    /// <summary>
    /// 用户商品订购记录DAL
    /// </summary>
    public class CommodityDAL
    {
        /// <summary>
        /// 该用户含此物料或即此商品的订购记录
        /// </summary>
        public List<Commodity> GetCommodityList(string userId, int commodityId, int materialId)
        {
            return (List<Commodity>)ReflectionClass<Commodity>.ConverToModel(DataHelper.Instance.GetDataTable("select * from Commodity where UserId=? and (materialId=? or id=?)", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@materialId", materialId), new SQLiteParameter("@commodityId", commodityId)));
        }

        /// <summary>
        /// 删除该用户此商品的订购记录后重新写入
        /// </summary>
        public bool UpdateCommodity(string userId, int commodityId, List<Commodity> commodityList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from Commodity where UserId=? and id=?", new[] { new SQLiteParameter("@userId", userId), new SQLiteParameter("@id", commodityId) });
            int index = 1;
            foreach (Commodity item in commodityList)
            {
                sqlDic.Add("INSERT INTO Commodity (UserId, id, materialId, isSupportTrial, isPurchased, useOutStartDate, useOutEndDate, overdueDay) VALUES (?,?,?,?,?,?,?,?)" + index++, new[] {
                    new SQLiteParameter("@UserId", userId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@materialId", item.materialId),
                    new SQLiteParameter("@isSupportTrial", item.isSupportTrial),
                    new SQLiteParameter("@isPurchased", item.isPurchased),
                    new SQLiteParameter("@useOutStartDate", item.useOutStartDate),
                    new SQLiteParameter("@useOutEndDate", item.useOutEndDate),
                    new SQLiteParameter("@overdueDay", item.overdueDay) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
