using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using TemplatePlugin.Model;

namespace TemplatePlugin.DAL
{
    /// <summary>
    /// 购买联系人DAL
    /// </summary>
    public class BuyContactInformationDAL
    {
        public List<BuyContactInformation> GetBuyContactInformationById(string userId)
        {
            return (List<BuyContactInformation>)ReflectionClass<BuyContactInformation>.ConverToModel(DataHelper.Instance.GetDataTable("select * from BuyContactInformation where UserId=?", "MicroTaxU", new SQLiteParameter("@userId", userId)));
        }

        /// <summary>
        /// 删除该用户的购买联系人后重新写入
        /// </summary>
        public bool AddBuyContactInformation(string userId, List<BuyContactInformation> buyContactInformationList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from BuyContactInformation where UserId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (BuyContactInformation item in buyContactInformationList)
            {
                sqlDic.Add("INSERT INTO BuyContactInformation (UserId, id, address, email, linkman, mobile, otherWay, qq, tel, weChat) VALUES (?,?,?,?,?,?,?,?,?,?)" + index++, new[] {
                    new SQLiteParameter("@UserId", item.UserId),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@address", item.address),
                    new SQLiteParameter("@email", item.email),
                    new SQLiteParameter("@linkman", item.linkman),
                    new SQLiteParameter("@mobile", item.mobile),
                    new SQLiteParameter("@otherWay", item.otherWay),
                    new SQLiteParameter("@qq", item.qq),
                    new SQLiteParameter("@tel", item.tel),
                    new SQLiteParameter("@weChat", item.weChat) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
