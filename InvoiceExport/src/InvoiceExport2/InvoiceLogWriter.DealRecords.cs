/*
 * Builds SQL UPDATE statements for invoice tables and runs insert and update statements through
 * SqliteHelper against ConstDefinition.dbName, logging each outcome. The executing methods share
 * one pattern: start a log line with the current time, run the statement, append the result, show
 * a modal message box on failure or exception, then write and flush LogWriter and return a status.
 * The Build methods only return SQL text, and they log their inputs when the INI flag
 * CustomerAccount/defaultMessage is set. Values spliced into SQL here go through EscapeSql, which
 * doubles single quotes.
 */
using System;
using System.Runtime.CompilerServices;
using FormerYearsInvoiceManagement;

namespace InvoiceExport2
{
    internal partial class InvoiceLogWriter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string AddRecordWithLog(string InsertStatement, string in_flwlv, string flwlv_description, int wy)
        {
            // The result is "T" on success and "F" on failure or exception. An empty statement
            // instead returns a fixed message string, so a caller testing for "T" sees that case
            // as not successful.
            string retBool = "";
            string logRecord = "";
            // This early return comes before any log text is built, so an empty statement leaves
            // no entry in LogWriter. A null statement is not equal to "", so it goes on to
            // SqliteHelper.add.
            if (InsertStatement == "")
            {
                return "该语句的执行结果为：executeNonQuery有误！";
            }
            else
            {
                logRecord = logRecord + "Time:" + System.DateTime.Now.ToString() + ";";
            }

            try
            {
                // The statement runs exactly as passed, with no escaping here. The caller must
                // supply complete, ready SQL.
                bool flag = SqliteHelper.@add(InsertStatement, ConstDefinition.dbName);
                if (flag)
                {
                    logRecord = logRecord + "flag:" + wy + ";" + "flwlv:" + in_flwlv + ";" + "Description:" + flwlv_description + ";" + "Info:" +
                        "   Record Add  Success " + ";";
                    retBool = "T";
                }
                else
                {
                    logRecord = logRecord + "flag:" + wy + ";" + "flwlv:" + in_flwlv + ";" + "Description:" + flwlv_description + ";" + "Info:" +
                        "   Record Add  Failed " + ";";
                    // MessageBox.Show is modal and blocks this thread until the user dismisses it.
                    // The text repeats the log fields without the time stamp.
                    System.Windows.MessageBox.Show(
                        "flag:" + wy + ";" + "flwlv:" + in_flwlv +
                        ";" + "Description:" + flwlv_description + ";" + "Info:" + "   Record Add  Failed " + ";");

                    retBool = "F";
                }
            }
            catch (Exception e)
            {
                // The exception message follows "Failed！" directly, with no separator.
                logRecord = logRecord + "flag:" + wy + ";" + "flwlv:" + in_flwlv + ";" + "Description:" + flwlv_description + ";" + "Info:" +
                    "   Record Add  Failed！" + e.Message;
                System.Windows.MessageBox.Show(
                    "flag:" + wy + ";" + "flwlv:" + in_flwlv +
                    ";" + "Description:" + flwlv_description + ";" + "Info:" + "   Record Add  Failed！" + e.Message);
                retBool = "F";
            }
            // Write and Flush run on every path after the empty check, including after an
            // exception, because the catch handles it and does not rethrow.
            LogWriter.Write(logRecord);
            LogWriter.Flush();
            return retBool;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FormatPair(string convertStr, string convertStr1)
        {
            // The first argument becomes the content and the second the modelType key. For
            // example, FormatPair("it's", "A") yields content ='it''s' where modelType='A'. The
            // text is only returned, not executed.
            return string.Format("UPDATE T_MsgTemplate SET content ='{0}' where modelType='{1}'", EscapeSql(convertStr), EscapeSql(convertStr1));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRecord(string strMessage, string retStr)
        {
            bool flag = false;
            string logRecord = "";
            logRecord = logRecord + "Time:" + System.DateTime.Now.ToString() + ";";
            // The argument order is the reverse of FormatPair: strMessage is the modelType key and
            // retStr is the new content.
            string convertStr = @"UPDATE T_MsgTemplate SET content = '" + EscapeSql(retStr) + @"' where modelType = '" + EscapeSql(strMessage) + @"'";

            try
            {
                // A false return from update and a thrown exception both end with flag false, but
                // they are logged differently: "更新失败" versus "ErrorSql".
                bool retFlag = SqliteHelper.update(convertStr, ConstDefinition.dbName);
                if (retFlag)
                {
                    logRecord = logRecord + "strMessage:" + strMessage + ";" + "Str:" + retStr
                      + ";" + "Info:" + "更新成功" + ";";
                    flag = true;
                }
                else
                {
                    logRecord = logRecord + "strMessage:" + strMessage + ";" + "Str:" + retStr
                      + ";" + "Info:" + "更新失败" + ";";
                    System.Windows.MessageBox.Show(
                        "strMessage:" + strMessage + ";" + "Str:" + retStr +
                        ";" + "Info:" + "更新失败" + ";");
                    flag = false;
                }
            }
            catch (Exception ss)
            {
                // The logged text in this branch omits ss.Message, while the message box below
                // includes it.
                logRecord = logRecord + "strMessage:" + strMessage + ";" + "Str:" + retStr
                  + ";" + "Description:" + "ErrorSql";
                System.Windows.MessageBox.Show(
                    "strMessage:" + strMessage + ";" + "Str:" + retStr +
                    ";" + "Description:" + "ErrorSql" + ss.Message);
                flag = false;
            }
            LogWriter.Write(logRecord);
            LogWriter.Flush();
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BuildDealNotice(FormerYearsInvoiceManagement.DealINI M_F_dealINI, string p_invoiceNo
            , string p_x03_CUSTOMER_NAME, string p_receptNo, string p_SysDate, int serialNo, int tableRowNum)
        {
            string retStr = "";
            // Only the exact strings "1" or "true" enable the input log, since the comparison is
            // case-sensitive. "True" or "yes" leave logging off.
            string strMessageCustomerInfo = M_F_dealINI.INIReadValue("CustomerAccount", "defaultMessage");
            if (strMessageCustomerInfo == "1" || strMessageCustomerInfo == "true")
                WriteLog("DealNotice:" + p_invoiceNo + "," + p_x03_CUSTOMER_NAME + "," + p_receptNo + "," + p_SysDate);
            // Rows are matched on both receptNo and sysDate, and every row matching both is
            // updated. serialNo and tableRowNum do not appear in the SQL.
            retStr = @"UPDATE T_INV_HDR SET invoiceNo = '" + EscapeSql(p_invoiceNo) + @"',customerName = '" + EscapeSql(p_x03_CUSTOMER_NAME)
                + @"' where receptNo = '" + EscapeSql(p_receptNo) + @"' and sysDate = '" + EscapeSql(p_SysDate) + @"'";
            return retStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateRecordWithLog(string p_invoiceNo, string p_x03_CUSTOMER_NAME, string p_receptNo, string p_SysDate, int tableRowNum, int serialNo)
        {
            bool flag = false;
            string logRecord = "";
            logRecord = logRecord + "Time:" + System.DateTime.Now.ToString() + ";";
            // This is the same T_INV_HDR statement that BuildDealNotice returns, but this method
            // executes it and does not read the INI logging flag.
            string str = @"UPDATE T_INV_HDR SET invoiceNo = '" + EscapeSql(p_invoiceNo) + @"',customerName = '" + EscapeSql(p_x03_CUSTOMER_NAME)
                + @"' where receptNo = '" + EscapeSql(p_receptNo) + @"' and sysDate = '" + EscapeSql(p_SysDate) + @"'";

            try
            {
                bool retFlag = SqliteHelper.update(str, ConstDefinition.dbName);
                if (retFlag)
                {
                    // tableRowNum and serialNo appear only in the log line, so they help locate
                    // the source row when reading the log.
                    logRecord = logRecord + "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                      + ";" + "Info:" + "更新成功" + ";";
                    flag = true;
                }
                else
                {
                    logRecord = logRecord + "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                      + ";" + "Info:" + "更新失败" + ";";
                    System.Windows.MessageBox.Show(
                        "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                        + ";" + "Info:" + "更新失败" + ";");
                    flag = false;
                }
            }
            catch (Exception ss)
            {
                logRecord = logRecord + "tableRowNum:" + tableRowNum
                    + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                    + ";" + "Description:" + "ErrorSql" + ss.Message;
                System.Windows.MessageBox.Show(
                    "tableRowNum:" + tableRowNum
                    + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                    + ";" + "Description:" + "ErrorSql" + ss.Message);
                flag = false;
            }
            LogWriter.Write(logRecord);
            LogWriter.Flush();
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BuildDealAlert(FormerYearsInvoiceManagement.DealINI M_F_dealINI, string p_invoiceNo
            , string p_x03_CUSTOMER_NAME, string p_receptNo, string p_SysDate, int serialNo, int tableRowNum)
        {
            string retStr = "";
            // The same flag check as BuildDealNotice controls whether the inputs are logged, here
            // with the prefix "DealAlert:".
            string strMessageCustomerInfo = M_F_dealINI.INIReadValue("CustomerAccount", "defaultMessage");
            if (strMessageCustomerInfo == "1" || strMessageCustomerInfo == "true")
                WriteLog("DealAlert:" + p_invoiceNo + "," + p_x03_CUSTOMER_NAME + "," + p_receptNo + "," + p_SysDate);
            // The statement has the same shape as BuildDealNotice's but targets T_INV_DEAL.
            retStr = @"UPDATE T_INV_DEAL SET invoiceNo = '" + EscapeSql(p_invoiceNo) + @"',customerName = '" + EscapeSql(p_x03_CUSTOMER_NAME)
                + @"' where receptNo = '" + EscapeSql(p_receptNo) + @"' and sysDate = '" + EscapeSql(p_SysDate) + @"'";

            return retStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateDealRecord(string p_invoiceNo, string p_x03_CUSTOMER_NAME, string p_receptNo, string p_SysDate, int tableRowNum, int serialNo)
        {
            bool flag = false;
            string logRecord = "";
            logRecord = logRecord + "Time:" + System.DateTime.Now.ToString() + ";";
            // This builds the same T_INV_DEAL text that BuildDealAlert returns and then executes
            // it. Its log messages say "交易更新" so they can be told apart from header updates.
            string str = @"UPDATE T_INV_DEAL SET invoiceNo = '" + EscapeSql(p_invoiceNo) + @"',customerName = '" + EscapeSql(p_x03_CUSTOMER_NAME)
                + @"' where receptNo = '" + EscapeSql(p_receptNo) + @"' and sysDate = '" + EscapeSql(p_SysDate) + @"'";

            try
            {
                bool retFlag = SqliteHelper.update(str, ConstDefinition.dbName);
                if (retFlag)
                {
                    logRecord = logRecord + "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                      + ";" + "Info:" + "交易更新成功" + ";";
                    flag = true;
                }
                else
                {
                    logRecord = logRecord + "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                      + ";" + "Info:" + "交易更新失败" + ";";
                    System.Windows.MessageBox.Show(
                        "tableRowNum:" + tableRowNum
                        + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                        + ";" + "Info:" + "交易更新失败" + ";");
                    flag = false;
                }
            }
            catch (Exception ss)
            {
                // The "ErrorDealSql" tag separates failures on this table from the "ErrorSql"
                // entries written by UpdateRecordWithLog.
                logRecord = logRecord + "tableRowNum:" + tableRowNum
                    + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                    + ";" + "Description:" + "ErrorDealSql" + ss.Message;
                System.Windows.MessageBox.Show(
                    "tableRowNum:" + tableRowNum
                    + ";" + "receptNo:" + p_receptNo + ";" + "sysDate:" + p_SysDate + ";" + "serialNo:" + serialNo
                    + ";" + "Description:" + "ErrorDealSql" + ss.Message);
                flag = false;
            }
            LogWriter.Write(logRecord);
            LogWriter.Flush();
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BuildDealReport(FormerYearsInvoiceManagement.DealINI M_F_dealINI, string p_invoiceNo
            , string p_x03_CUSTOMER_NAME, string p_receptNo, string p_SysDate, int serialNo, int tableRowNum)
        {
            string retStr = "";
            // The same INI flag gates logging, here with the prefix "DealReport:".
            string strMessageCustomerInfo = M_F_dealINI.INIReadValue("CustomerAccount", "defaultMessage");
            if (strMessageCustomerInfo == "1" || strMessageCustomerInfo == "true")
                WriteLog("DealReport:" + p_invoiceNo + "," + p_x03_CUSTOMER_NAME + "," + p_receptNo + "," + p_SysDate);
            // This targets T_INV_REPORT with the same receptNo and sysDate match. The string is
            // only returned.
            retStr = @"UPDATE T_INV_REPORT SET invoiceNo = '" + EscapeSql(p_invoiceNo) + @"',customerName = '" + EscapeSql(p_x03_CUSTOMER_NAME)
                + @"' where receptNo = '" + EscapeSql(p_receptNo) + @"' and sysDate = '" + EscapeSql(p_SysDate) + @"'";

            return retStr;
        }

        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal; for example,
            // it's becomes it''s. A null input returns null, and concatenating null yields an
            // empty string, so a null parameter becomes '' in the statement.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
