using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 客服DAL
    /// </summary>
    public class CustomerServiceDAL
    {
        public List<CustomerServiceInfo> GetCustomerService(string userid)
        {
            return (List<CustomerServiceInfo>)ReflectionClass<CustomerServiceInfo>.ConverToModel(DataHelper.Instance.GetDataTable("select * from CustomerService where userId=?", "MicroTaxU", new SQLiteParameter("@userId", userid)));
        }

        /// <summary>
        /// 客服所属类型，每类一条
        /// </summary>
        public List<CustomerServiceInfo> GetCustomerServiceGroupby(string userid)
        {
            return (List<CustomerServiceInfo>)ReflectionClass<CustomerServiceInfo>.ConverToModel(DataHelper.Instance.GetDataTable("select BusinessType from CustomerService where userId=? group by BusinessType", "MicroTaxU", new SQLiteParameter("@userId", userid)));
        }

        /// <summary>
        /// 删除该用户的客服后重新写入
        /// </summary>
        public bool AddCustomerService(string userId, List<CustomerServiceInfo> CustomerServiceList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from CustomerService where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (CustomerServiceInfo item in CustomerServiceList)
            {
                sqlDic.Add(string.Format("INSERT INTO CustomerService (userId, Name, qqAccount, BusinessType) VALUES (?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.UserId),
                    new SQLiteParameter("@Name", item.Name),
                    new SQLiteParameter("@qqAccount", item.qqAccount),
                    new SQLiteParameter("@BusinessType", item.BusinessType) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
