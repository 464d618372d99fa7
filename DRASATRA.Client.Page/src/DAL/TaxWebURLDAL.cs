/*
 * Reads and replaces a user's TaxWebURL rows in "MicroTaxU": GetSystemParameters(uid) returns the
 * user's rows as TaxWebURL models, and AddTaxWebURL queues a delete of those rows followed by one
 * insert per model and runs them through GetExecteQuery in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBHelper;
using System.Data;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 绋庤繘搴︾綉绔欓厤缃〃
    /// </summary>
    public class TaxWebURLDAL
    {
        /// <summary>
        /// 浠嶵axWebURL琛ㄨ幏鍙栫粨璐繘搴︾綉绔欓摼鎺?
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<DRASATRA.Client.Page.Model.TaxWebURL> GetSystemParameters(string uid)
        {
            // Although it shares its name with the SystemParametersDAL readers, this method reads
            // the TaxWebURL table, filtered on userID.
            string sql = string.Format("select * from TaxWebURL where userID='{0}'", SqlText(uid));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            IList<DRASATRA.Client.Page.Model.TaxWebURL> list = ReflectionClass<DRASATRA.Client.Page.Model.TaxWebURL>.ConverToModel(dt);
            return list.ToList();
        }
        /// <summary>
        /// 娣诲姞绋庤繘搴︾殑椤堕儴缃戝潃
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="TaxWebURLList"></param>
        /// <returns></returns>
        public bool AddTaxWebURL(string userid, List<DRASATRA.Client.Page.Model.TaxWebURL> TaxWebURLList)
        {
            //鎻掑叆涔嬪墠鍒犻櫎鍘熸湭鍙傝€冭鍗?
            List<string> sqlList = new List<string>();
            //鍒犻櫎棰勫鏃跺厛鍒犻櫎鍘熸湭鍙戠エ娓呭崟
            string sqlDel = string.Format("Delete from  TaxWebURL where userID='{0}'", SqlText(userid));
            // The delete goes first so the inserts replace the user's rows; with an empty list
            // only the delete is queued.
            sqlList.Add(sqlDel);
            foreach (DRASATRA.Client.Page.Model.TaxWebURL model in TaxWebURLList)
            {
                // id and sequence go in unquoted as numbers, text fields escaped and quoted; the
                // row takes model.userID, so it replaces the deleted rows only when that equals
                // userid.
                string sqlInsert = string.Format("INSERT INTO TaxWebURL ( userID ,id ,sequence ,Title ,URL ) VALUES ('{0}',{1},{2},'{3}','{4}')", SqlText(model.userID), model.id, model.sequence, SqlText(model.Title), SqlText(model.URL));
                sqlList.Add(sqlInsert);
            }
            // Returns true when GetExecteQuery reports 1 or more, otherwise false.
            int ret = DataHelper.Instance.GetExecteQuery(sqlList, "MicroTaxU");
            if (ret >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
