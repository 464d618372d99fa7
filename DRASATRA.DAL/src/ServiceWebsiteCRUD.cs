/*
 * Looks up websites of service branches in p_service_website, either by a single service id or by
 * all service ids tied to a user, and returns them as a JSON list of ServiceWebsite inside a
 * RetMeg with RetCode 1. The user lookup first asks a database function for a comma-separated id
 * list, then queries the websites for those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Common;
using DRASATRA.Common.Model;
using MySql.Data.MySqlClient;


namespace DRASATRA.DAL
{
    public class ServiceWebsiteCRUD
    {
        private static string Escape(string value)
        {
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// 获取站点
        /// </summary>
        /// <param name="serviceId">服务ID</param>
        /// <returns></returns>
        public static RetMeg GetServiceWebsite(int serviceId)
        {
            // The integer id is quoted and compared as text, which MySQL converts for the
            // comparison.
            string sql = "select * from p_service_website where serviceId = '" + serviceId + "'";
            var dt = MysqlHelper.Query(sql);
            RetMeg reg = new RetMeg();
            List<ServiceWebsite> list = new List<ServiceWebsite>();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ServiceWebsite service = new ServiceWebsite();
                    // The direct cast needs the column to arrive boxed as a 32-bit int.
                    service.ServiceId = (int)dt.Rows[i]["serviceId"];
                    service.WebsiteName = dt.Rows[i]["website_name"].ToString();
                    service.Website = dt.Rows[i]["website_url"].ToString();
                    list.Add(service);
                }
            }
            // With no rows the serialized list is empty, and RetCode is still 1.
            reg.Data = Json.GetJSON<List<ServiceWebsite>>(list);
            reg.RetCode = 1;
            return reg;
        }

        public static RetMeg GetServiceWebsiteByUser(string userId)
        {
            // The function returns the user's service ids as one comma-separated string; selecting
            // from dual gives exactly one row.
            string sql = "select qryServiceIdByCUserId('" + Escape(userId) + "') from dual";
            var dt = MysqlHelper.Query(sql);
            string[] splitId = dt.Rows[0][0].ToString().Split(',');
            string strServiceId = "";
            for (int i = 0; i < splitId.Length; i++)
            {
                // Each id is escaped and quoted, so "3,7" becomes "'3','7',", and the trailing
                // comma is trimmed below.
                strServiceId += "'" + Escape(splitId[i].ToString()) + "',";
            }
            sql = "select * from p_service_website where serviceId in (" + strServiceId.TrimEnd(',') + ")";
            dt = MysqlHelper.Query(sql);
            List<ServiceWebsite> list = new List<ServiceWebsite>();
            RetMeg reg = new RetMeg();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ServiceWebsite service = new ServiceWebsite();
                service.ServiceId = (int)dt.Rows[i]["serviceId"];
                service.WebsiteName = dt.Rows[i]["website_name"].ToString();
                service.Website = dt.Rows[i]["website_url"].ToString();
                list.Add(service);
            }
            reg.Data = Json.GetJSON<List<ServiceWebsite>>(list);
            reg.RetCode = 1;
            return reg;
        }
    }
}
