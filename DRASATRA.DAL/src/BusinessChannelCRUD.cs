/*
 * Queries the p_channel table in three ways: the whole table, one service id, or a user whose
 * service ids come from Helper and are tried in order until one returns rows. Results are shaped
 * by Helper.ResultDispatcher, and exceptions are written to the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Common;
using System.Data;

namespace DRASATRA.DAL
{
    public class BusinessChannelCRUD
    {
        /// <summary>
        /// 获取所有版本服务渠道，用于测试接口
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetAllBusinessChannel()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_channel ";
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        public static RetMeg GetBusinessChannelsByServiceId(int serviceId)
        {
            string sql = string.Format("select * from p_channel where serviceId = {0}", serviceId);
            RetMeg rm = new RetMeg();
            // RetCode and Data are preset to the empty outcome, so a query that throws leaves rm
            // reporting failure with no data.
            rm.RetCode = 0;
            rm.Data = null;
            try
            {
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        public static RetMeg GetBusinessChannelsByUser(string userName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // A user with no service ids gets back the freshly created RetMeg unchanged. If
                // every id gives no rows, the result of the last id is returned.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);
                for (int i = 0; i < serviceIds.Count; i++)
                {
                    rm = GetBusinessChannelsByServiceId(serviceIds[i]);
                    if (rm.RetCode == 1)
                    {
                        return rm;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Message = ex.Message;
            }
            return rm;
        }
    }
}
