/*
 * Holds the steps shared by the DAL classes: turning a user name into a list of service ids, and
 * mapping a query DataTable onto a RetMeg. A user name is looked up through UserCRUD.GetUser to
 * get its id. That id goes to the MySQL function qryServiceIdByCUserId, and the resulting service
 * id goes to qryParentServicebranch, whose comma-separated output is parsed into integers. Both
 * lookups return an empty or partial list instead of throwing when a step fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRASATRA.Common;
using System.Data;
using System.Data.Odbc;

namespace DRASATRA.DAL
{
    public class Helper
    {
        /// <summary>
        /// 根据CloudUserID查询ServiceId
        /// </summary>
        /// <param name="userId"></param>
        public static List<int> QueryServiceIdByUserId(string userId)
        {
            StringBuilder strBud = new StringBuilder();
            List<int> result = new List<int>();
            try
            {
                strBud.Clear();
                // The user id is escaped with MySqlHelper.EscapeString before it is placed between
                // quotes; null becomes an empty string.
                strBud.AppendFormat("select qryServiceIdByCUserId('{0}')", MySql.Data.MySqlClient.MySqlHelper.EscapeString(userId ?? string.Empty));
                DataTable dt = MysqlHelper.Query(strBud.ToString());
                DataRow dr = dt.Rows[0];
                int serviceId = 100000;//设置默认值，若DataReader没有读取到任何记录，则采用默认值
                // A DBNull from the function keeps the fallback 100000, so an unmatched user still
                // gets the branch list of service 100000.
                if (dr[0].GetType().Name.CompareTo("DBNull") != 0)
                {
                    // The unboxing cast needs the value to come back as an Int32; any other
                    // runtime type throws, and the method returns the empty list.
                    serviceId = (int)dr[0];
                }
                strBud.Clear();
                strBud.AppendFormat("select qryParentServicebranch({0})", serviceId);
                dt = MysqlHelper.Query(strBud.ToString());
                dr = dt.Rows[0];
                string serviceIds = dr[0].ToString();
                // Empty pieces, "$" pieces and anything that does not parse as an int are skipped.
                // For example, "100005,100000,$" gives [100005, 100000], and callers try the ids
                // in that order.
                string[] servicesId = serviceIds.Split(',');
                foreach (string service in servicesId)
                {
                    if (service.CompareTo("$") != 0 && !string.IsNullOrEmpty(service))
                    {
                        int serviceTemp = 0;
                        if (int.TryParse(service, out serviceTemp))
                        {
                            result.Add(serviceTemp);
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including an empty result table at Rows[0], returns the ids
                // collected so far and writes no log.
                return result;
            }
        }

        /// <summary>
        /// 根据chUserName查询ServiceId
        /// </summary>
        /// <param name="userName"></param>
        public static List<int> QueryServiceIdByUserName(string userName)
        {
            StringBuilder strBud = new StringBuilder();
            List<int> result = new List<int>();
            try
            {
                DataTable dt = UserCRUD.GetUser(userName, "", false);//读取userID
                if (dt.Rows.Count > 0)
                {
                    // The as-cast yields null when the id column is not a string, and the next
                    // lookup then runs with an empty id.
                    string userId = dt.Rows[0]["id"] as string;
                    return QueryServiceIdByUserId(userId);
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                return result;
            }
        }

        /// <summary>
        /// 根据dataTable的行数，决定返回结果的RetCode和Message属性
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="rm"></param>
        public static void ResultDispatcher(DataTable dt,ref RetMeg rm)
        {
            // A null table sets Message to "Null Result" and leaves Data as it was.
            if (dt == null)
            {
                rm.RetCode = 0;
                rm.Message = "Null Result";
                return;
            }
            if (dt.Rows.Count == 0)
            {
                // For zero rows Data is not assigned, so it keeps whatever rm already carried;
                // callers that compare Message see the exact texts "No Data" or "Successful".
                rm.RetCode = 0;
                rm.Message = "No Data";
            }
            else
            {
                rm.RetCode = 1;
                rm.Data = dt;
                rm.Message = "Successful";
            }
        }

    }
}
