using System;
using DBHelper;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 绯荤粺鏃ュ織琛↘AL
    /// </summary>
    public class SysLogDAL
    {
        /// <summary>
        /// 娣诲姞绯荤粺鏃ュ織
        /// </summary>
        /// <param name="sysLogInfo"></param>
        /// <returns></returns>
        public bool AddSysLog(DRASATRA.Client.Page.Model.SysLog sysLogInfo)
        {
            // Each field goes through SqlText, so a quote in the log text, as in can't, is sent as
            // can''t and stays inside its literal.
            string sql = string.Format("INSERT INTO SysLog (userId ,logName ,value ) VALUES ('{0}','{1}','{2}')", SqlText(sysLogInfo.userId), SqlText(sysLogInfo.logName), SqlText(sysLogInfo.value));
            return DataHelper.Instance.Add(sql, "MicroTaxU");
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
