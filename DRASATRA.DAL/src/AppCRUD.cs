/*
 * Reads app objects, app store entries and app store categories from MySQL and returns them inside
 * RetMeg results. Most methods pass the DataTable through Helper.ResultDispatcher. GetAllAppObj
 * instead sets RetCode 1 directly, and GetAppStoreByServiceId maps each row into an AppstoreInfo
 * and serializes the list with Json.GetJSON. The user-name lookup gets service ids from Helper and
 * returns the first service that has app objects. Failures are logged, and some methods also clear
 * Data and report RetCode 0 with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using DRASATRA.Common;
using DRASATRA.Common.Model;

namespace DRASATRA.DAL
{
    public class AppCRUD
    {
        /// <summary>
        /// 获取全部AppObj
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetAllAppObj()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_appobj";
                DataTable dt = MysqlHelper.Query(sql);
                // This skips ResultDispatcher, so RetCode becomes 1 even for an empty table and
                // Message is not set.
                rm.Data = dt;
                rm.RetCode = 1;
            }
            catch (Exception ex)
            {
                // If Query throws, RetCode never reaches 1 and keeps the value the new RetMeg
                // started with.
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 根据ServiceId值，获取AppObj
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public static RetMeg GetAppObjByServiceId(int serviceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = string.Format("select * from p_appobj where serviceId = {0}", serviceId);
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 根据ChUserName值，获取AppObj
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static RetMeg GetAppObjByUserName(string userName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // The order of this list decides which service's app objects are returned: the
                // first id whose query yields at least one row wins.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);
                for (int i = 0; i < serviceIds.Count; i++)
                {
                    rm = GetAppObjByServiceId(serviceIds[i]);
                    if (rm.RetCode == 1)
                    {
                        return rm;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                // Unlike GetAppObjByServiceId, a failure here forces RetCode 0 and copies the
                // exception message.
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 获取应用商店
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public static RetMeg GetAppStore(int currentPage, int number)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // LIMIT offset,count uses offset = (currentPage - 1) * number, so pages are
                // 1-based. For example, currentPage 3 with number 10 gives LIMIT 20,10, which is
                // rows 21 to 30 in ascending downloadcount order.
                string sql = string.Format(@"select * from p_appstore 
                                    order by downloadcount limit {0},{1}", ((currentPage - 1) * number).ToString(), number.ToString());
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 获取所有应用商店分类
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetAllAppStoreCategory()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_appstorecategory";
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                // Data is cleared so a caught failure never carries a table back to the caller.
                rm.Data = null;
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 获取应用商店，根据serviceIds,JSON 字符类型，例如 "100000,100005"
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public static RetMeg GetAppStoreByServiceId(string serviceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // The comma-separated input is rebuilt from parsed integers, so blank or
                // non-numeric entries are dropped and only digits reach the IN list. "100000,
                // 100005" still works because int.TryParse accepts surrounding whitespace, and a
                // null argument is treated as empty.
                List<string> ids = new List<string>();
                foreach (string id in (serviceId ?? string.Empty).Split(','))
                {
                    int idValue;
                    if (int.TryParse(id, out idValue))
                    {
                        ids.Add(idValue.ToString());
                    }
                }
                string sql = "SELECT * FROM p_appstore where serviceId in (" + string.Join(",", ids) + ")";
                DataTable dt = MysqlHelper.Query(sql);
                List<AppstoreInfo> appResult = new List<AppstoreInfo>();
                // A null or empty table still counts as success: Data becomes the JSON of an empty
                // list and RetCode is 1.
                if (dt != null && dt.Rows.Count > 0)
                {
                    AppstoreInfo app;
                    foreach (DataRow dr in dt.Rows)
                    {
                        app = new AppstoreInfo();
                        // Each column is converted one by one. A DBNull in any numeric or date
                        // column makes Convert throw, which sends the whole call into the catch
                        // block with no partial list.
                        app.Id = Convert.ToInt32(dr["id"]);
                        app.ServiceId = Convert.ToInt32(dr["serviceId"]);
                        app.Category = Convert.ToInt32(dr["category"]);
                        app.Icon = dr["icon"].ToString();
                        app.Name = dr["name"].ToString();
                        app.Discription = dr["discription"].ToString();
                        app.ObjLink = dr["objLink"].ToString();
                        app.AppLink = dr["appLink"].ToString();
                        app.Size = Convert.ToInt32(dr["size"]);
                        app.Version = dr["version"].ToString();                        
                        app.UpdateTime = Convert.ToDateTime(dr["updateTime"]);
                        app.DownloadCount = Convert.ToInt32(dr["downloadCount"]);
                        app.Rate = Convert.ToInt32(dr["rate"]);
                        app.Level = Convert.ToInt32(dr["level"]);
                        appResult.Add(app);
                    }
                }
                // Data holds the output of Json.GetJSON rather than a DataTable as in the other
                // methods, so callers must read it differently.
                rm.Data = Json.GetJSON<List<AppstoreInfo>>(appResult);
                rm.RetCode = 1;
                rm.Message = "Success";
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Data = null;
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

    }
}
