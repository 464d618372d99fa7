/*
 * Reads System_Parameters rows from "MicroTaxS" and maps them to SystemParameters models through
 * ReflectionClass, either the rows with id 100 or those whose Name matches the argument.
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
    /// 绯荤粺闆嗗悎琛↘AL
    /// </summary>
    public class SystemParametersDAL
    {
        public List<DRASATRA.Client.Page.Model.SystemParameters> GetSystemParameters()
        {
            // The id is fixed in the query text, so only rows with id 100 are returned.
            string sql = "select * from System_Parameters where id=100";
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxS");
            IList<DRASATRA.Client.Page.Model.SystemParameters> list = ReflectionClass<DRASATRA.Client.Page.Model.SystemParameters>.ConverToModel(dt);
            return list.ToList();
        }
        public List<DRASATRA.Client.Page.Model.SystemParameters> GetSystemParameters(string Name)
        {
            // Name is escaped before quoting; when several rows share that Name, all of them are
            // returned.
            string sql = string.Format("select * from System_Parameters where Name='{0}'", SqlText(Name));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxS");
            IList<DRASATRA.Client.Page.Model.SystemParameters> list = ReflectionClass<DRASATRA.Client.Page.Model.SystemParameters>.ConverToModel(dt);
            return list.ToList();
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value cannot end the quoted literal early; null
            // stays null and formats as empty.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

    }
}
