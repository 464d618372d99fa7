/*
 * Loads every row of p_system_parameters and lets Helper.ResultDispatcher fill the RetMeg through
 * ref. An exception is logged, and the RetMeg is returned in whatever state it reached.
 */
using System;
using System.Linq;
using DRASATRA.Common;

namespace DRASATRA.DAL
{
    public class SystemParameterCRUD
    {
        public static RetMeg GetSystemParameter()
        {

            RetMeg ret = new RetMeg();
            try
            {
                var sql = String.Format(@"select * from p_system_parameters");
                var dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref ret);
            }
            catch (Exception ex)
            {
                Extense.WriteLog(ex);
            }
            return ret;
        }
    }
}
