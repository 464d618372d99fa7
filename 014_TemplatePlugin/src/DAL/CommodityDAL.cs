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
    }
}
