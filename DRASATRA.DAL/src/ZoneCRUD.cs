/*
 * Reads the province, city and county lists of a three-level region hierarchy. Each level is
 * filtered by its parent's code and sorted by the name converted to GBK. Helper.ResultDispatcher
 * wraps each table into a RetMeg. Exceptions are only logged, which leaves rm at its defaults.
 */
using System;
using System.Linq;

using MySql.Data.MySqlClient;
using System.Data;

using DRASATRA.Common;
using DRASATRA.Common.Model;


namespace DRASATRA.DAL
{
    public class ZoneCRUD
    {
        /// <summary>
        /// Accepts strings only. Null stays null, and string.Format renders it as an empty literal.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// 获取省份
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetProvince()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = @"select code, name from p_province order by convert(name using gbk)";

                DataTable dt = MysqlHelper.Query(sql);

                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                Extense.WriteLog(ex);
                 
            }

            return rm;

        }


        /// <summary>
        /// 获取相应省份的城市
        /// </summary>
        /// <param name="provinceId"></param>
        /// <returns></returns>
        public static RetMeg GetCity(string provinceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // provinceId is matched against provincecode, which takes the code values returned
                // by GetProvince.
                string sql = @"select code, name from p_city where provincecode='{0}' order by convert(name using gbk)";

                sql = string.Format(sql, Escape(provinceId));

                DataTable dt = MysqlHelper.Query(sql);

                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                Extense.WriteLog(ex);
            }

            return rm;

        }


        /// <summary>
        /// 获取对应城市的区县
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        public static RetMeg GetCounty(string cityId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // cityId is matched against citycode, which takes the code values returned by
                // GetCity.
                string sql = @"select code, name from p_county where citycode='{0}' order by convert(name using gbk)";

                sql = string.Format(sql, Escape(cityId));

                DataTable dt = MysqlHelper.Query(sql);

                // The table reaches ResultDispatcher only when it has rows. An empty result
                // returns rm untouched, and a null dt throws here and is logged.
                if(dt.Rows.Count>0)
                {
                    Helper.ResultDispatcher(dt, ref rm);
                }
            }
            catch (Exception ex)
            {
                Extense.WriteLog(ex);
            }

            return rm;

        }

    }
}
