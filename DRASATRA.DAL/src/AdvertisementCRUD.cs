/*
 * Reads p_advertisement rows from MySQL and wraps them in a RetMeg. It can select by service id
 * with an update-time filter, by service id newest-first with a row cap, or by user name. The
 * user-name form gets the user's service ids from Helper.QueryServiceIdByUserName and tries them
 * in list order, returning the first that yields rows. Query results pass through
 * Helper.ResultDispatcher, so RetCode 1 means at least one row; exceptions are logged and folded
 * into the returned RetMeg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Common;
using System.Data;

namespace DRASATRA.DAL
{
    public class AdvertisementCRUD
    {
        /// <summary>
        /// 只获取当前公司的公告消息
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="sendTime"></param>
        /// <returns></returns>
        public static RetMeg GetAdvertisement(int serviceId, DateTime sendTime)
        { 
            RetMeg rm = new RetMeg();
            try
            {
                // The time is put into the SQL as text in MySQL's own format, whatever the culture.
                string sql = string.Format(@"select * from p_advertisement
                                        where updateTime > '{0}' and serviceId={1}", sendTime.ToString("yyyy-MM-dd HH:mm:ss"), serviceId);
                // Only rows updated strictly after sendTime come back; a row whose updateTime
                // equals sendTime is excluded.
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                // Only the log is written here, so rm keeps whatever ResultDispatcher set, or its
                // initial state if the query threw first.
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// Returns at most adCount rows for one service, newest updatetime first; with the default
        /// of 10, an eleventh matching row is dropped.
        /// </summary>
        public static RetMeg GetAdvertisement(int serviceId, int adCount = 10)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = string.Format(@"select * from p_advertisement 
                                            where serviceId = {0} 
                                            order by updatetime desc limit {1}", serviceId, adCount);
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Message = ex.Message;
            }
            return rm;
        }

        public static RetMeg GetAdvertisement(string userName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // Ids are tried in list order: with ids [100003, 100000], if 100003 gives "No
                // Data" the loop moves on to 100000. If no id has rows, rm holds the last id's
                // result; with no ids at all, rm is the freshly created RetMeg.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);
                for (int i = 0; i < serviceIds.Count; i++)
                {
                    rm = GetAdvertisement(serviceIds[i]);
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
