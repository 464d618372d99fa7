/*
 * Deletes the rows of one month table whose PLCTime equals that month's last second, then appends
 * an ok or error line to the shared log writer. Both methods run the same steps. They split the
 * argument at its first hyphen, build the month-end timestamp from the year in the second part,
 * and build the table name from the first four characters of the first part plus the month. They
 * then run the delete through DataHelper.DeleteInfo. myStreamWriter must be open before either is
 * called.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Data.OleDb;
using CommClass;
using BaseForm;
using DBHelper;


namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Returns true only when DeleteInfo completes without throwing; a failure is logged and
        /// shown in a message box instead of being rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeletePlcMonthData(string tableDate, Int16 month)
        {
            bool flag = false;
            string deletecmd = "";

            // With no hyphen, i is -1 and Substring(0, -1) throws before the try block, so nothing
            // is logged.
            int i = tableDate.IndexOf("-");
            string tableName = tableDate.Substring(0, i);
            string cmd = tableDate.Substring(i + 1, tableDate.Length - i - 1);

            // Month 0 still gets day 31, producing text such as "2024-0-31 23:59:59.000".
            if (month == 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-31 23:59:59.000";
            }
            else if (month == 1 || month == 3 || month == 5 || month == 7 || month == 8 || month == 10 || month == 12)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-31 23:59:59.000";
            }
            else if (month == 2 && Convert.ToInt32(cmd.Substring(0, 4)) % 4 == 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-29 23:59:59.000";
            }
            else if (month == 2 && Convert.ToInt32(cmd.Substring(0, 4)) % 4 != 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-28 23:59:59.000";
            }
            else
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-30 23:59:59.000";
            }

            // For example, tableDate "2023Data-2023-05" with month 2 gives: delete from [2023-2]
            // where PLCTime='2023-2-28 23:59:59.000'. The month carries no leading zero in either
            // place.
            deletecmd = "delete from [" + tableName.Substring(0, 4) + "-" + month.ToString() + "] where PLCTime='" + cmd + "'";
            string logText = "";
            logText = logText + "\r\n" + DateTime.Now.ToString() + " ";
            try
            {
                DataHelper.DeleteInfo(deletecmd, "DealData");
                logText = logText + "Table " + tableName + " Delete " + cmd + " data ok";
                flag = true;
            }
            catch (Exception)
            {
                logText = logText + "Table " + tableName + " Delete " + cmd + " data error";
                // The message box blocks until dismissed, so the log line below is written only
                // after the user closes it.
                System.Windows.MessageBox.Show("Table " + tableName + " Delete " + cmd + " data error");
                flag = false;
            }

            // The log line is written on both outcomes and flushed at once, so it is kept even if
            // a later step fails.
            myStreamWriter.Write(logText);
            myStreamWriter.Flush();
            return flag;
        }

        /// <summary>
        /// Runs the same steps as DeletePlcMonthData on the same table and column; only the method
        /// name differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeleteCreateMonthData(string tableDate, Int16 month)
        {
            bool flag = false;
            string deletecmd = "";

            int i = tableDate.IndexOf("-");
            string tableName = tableDate.Substring(0, i);
            string cmd = tableDate.Substring(i + 1, tableDate.Length - i - 1);

            if (month == 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-31 23:59:59.000";
            }
            else if (month == 1 || month == 3 || month == 5 || month == 7 || month == 8 || month == 10 || month == 12)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-31 23:59:59.000";
            }
            else if (month == 2 && Convert.ToInt32(cmd.Substring(0, 4)) % 4 == 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-29 23:59:59.000";
            }
            else if (month == 2 && Convert.ToInt32(cmd.Substring(0, 4)) % 4 != 0)
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-28 23:59:59.000";
            }
            else
            {
                cmd = cmd.Substring(0, 4) + "-" + month.ToString() + "-30 23:59:59.000";
            }

            // The table name uses only the first four characters of the part before the hyphen, so
            // that part must be at least four characters long.
            deletecmd = "delete from [" + tableName.Substring(0, 4) + "-" + month.ToString() + "] where PLCTime='" + cmd + "'";
            string logText = "";
            logText = logText + "\r\n" + DateTime.Now.ToString() + " ";
            try
            {
                DataHelper.DeleteInfo(deletecmd, "DealData");
                logText = logText + "Table " + tableName + " Delete " + cmd + " data ok";
                flag = true;
            }
            catch (Exception)
            {
                logText = logText + "Table " + tableName + " Delete " + cmd + " data error";
                System.Windows.MessageBox.Show("Table " + tableName + " Delete " + cmd + " data error");
                flag = false;
            }

            myStreamWriter.Write(logText);
            myStreamWriter.Flush();
            return flag;
        }
    }
}
