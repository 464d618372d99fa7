/*
 * Reads and replaces a user's SrvCardInfo rows in "MicroTaxU". GetSrvCardInfo returns every row
 * for the user, and AddSrvCardInfo queues a delete of the user's rows followed by one insert per
 * item and runs the list through GetExecteQuery. Text values pass through SqlText before being
 * quoted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBHelper;
using System.Data;
using DRASATRA.Client.Page.Common;
using System.Data.SQLite;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 绋庡姟宸℃浼樺崱淇℃伅DAL
    /// </summary>
    public class SrvCardInfoDAL
    {
        /// <summary>
        /// 鑾峰彇绋庡姟宸℃浼樺崱淇℃伅
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<DRASATRA.Client.Page.Model.SrvCardInfo> GetSrvCardInfo(string userid)
        {
            // There is no order by, so rows come back in whatever order the database returns them.
            string sqlQuery = string.Format("select * from SrvCardInfo where userId ='{0}'", SqlText(userid));
            DataTable dt = DataHelper.Instance.GetDataTable(sqlQuery, "MicroTaxU");
            IList<DRASATRA.Client.Page.Model.SrvCardInfo> list = ReflectionClass<DRASATRA.Client.Page.Model.SrvCardInfo>.ConverToModel(dt);
            return list.ToList();
        }


        /// <summary>
        /// 娣诲姞绋庡姟宸℃浼樺崱淇℃伅
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="SrvCardInfoList"></param>
        /// <returns></returns>
        public bool AddSrvCardInfo(string userId, List<DRASATRA.Client.Page.Model.SrvCardInfo> SrvCardInfoList)
        {
            // The delete goes first so the inserts replace the user's rows instead of adding to
            // them; an empty list queues only the delete.
            List<string> sqlList = new List<string>();
            //鍒犻櫎璐紭浼樺崱鐧诲綍淇℃伅
            string sqlDel = string.Format("Delete from  SrvCardInfo where UserId='{0}'", SqlText(userId));
            sqlList.Add(sqlDel);
            foreach (DRASATRA.Client.Page.Model.SrvCardInfo SrvCardInfo in SrvCardInfoList)
            {
                // Each row takes the item's own userId, not the userId argument used by the
                // delete.
                string sqlInsert = string.Format("INSERT INTO SrvCardInfo ( userId ,srvCompany ,srvAddr ,Tel ,business ) VALUES ('{0}','{1}','{2}','{3}','{4}')", SqlText(SrvCardInfo.userId), SqlText(SrvCardInfo.srvCompany), SqlText(SrvCardInfo.srvAddr), SqlText(SrvCardInfo.Tel), SqlText(SrvCardInfo.business));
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
