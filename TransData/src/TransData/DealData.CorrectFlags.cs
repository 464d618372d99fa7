/*
 * Writes a correctness flag and an update time into every TBTRNS or TBDISTS row with a given
 * disaster code, with one method per table. Each method builds a single UPDATE statement and runs
 * it through DataHelper.Update. It builds a text log of the outcome and shows a message box on
 * failure. It then appends the log to the shared myStreamWriter field and flushes it before
 * returning. The two methods differ only in the table name and the label in their log lines.
 */
using BaseForm;
using DBHelper;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// 更新 TBTRNS 的 CORRECT 欄與 UPDATETIME 欄
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private bool UpdateTrnsCorrect(string correctFlag, string updateTime, string orgCode, string disasterCode, int year, int districtCode)
        {
            bool result = false;
            string log = "";
            log = string.Concat(log, "-- ====update s17ecpr3 LASTDATETIME:  ", DateTime.Now.ToString(), "\r\n");
            // Null values become empty, and single quotes are doubled, so A'B is embedded as A''B.
            // SET_ORG changes to '5' only when it is currently '0' and orgCode is not "0". For
            // example, orgCode "3" turns a '0' row into '5', and orgCode "0" leaves it as '0'. A
            // null orgCode becomes "", so it also turns a '0' row into '5'.
            string text = "UPDATE TBTRNS SET CORRECT='" + (correctFlag ?? "").Replace("'", "''") + "',UPDATETIME='" + (updateTime ?? "").Replace("'", "''") + "',SET_ORG=(CASE WHEN (SET_ORG='0' AND '0' <> '" + (orgCode ?? "").Replace("'", "''") + "') THEN '5' ELSE SET_ORG END) WHERE DISASTERCODE ='" + (disasterCode ?? "").Replace("'", "''") + "'";
            try
            {
                // A false return and a thrown exception are handled alike: both log an error line,
                // show a message box and return false, so no exception reaches the caller. year
                // and districtCode appear only in the log text.
                if (DataHelper.Update(text, "DealData"))
                {
                    log = log + " DCP# S17ECPR3 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE OK\r\n";
                    result = true;
                }
                else
                {
                    log = log + " DCP# S17ECPR3 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n";
                    MessageBox.Show(" DCP# S17ECPR3 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n");
                    result = false;
                }
            }
            catch
            {
                log = log + " DCP# S17ECPR3 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n";
                MessageBox.Show(" DCP# S17ECPR3 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n");
                result = false;
            }
            // The log is written on every path, and only after any message box is dismissed,
            // because MessageBox.Show blocks until closed.
            myStreamWriter.Write(log);
            myStreamWriter.Flush();
            return result;
        }

        /// <summary>
        /// 更新 TBDISTS 的 CORRECT 欄與 UPDATETIME 欄
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private bool UpdateDistsCorrect(string correctFlag, string updateTime, string orgCode, string disasterCode, int year, int districtCode)
        {
            bool result = false;
            string log = "";
            log = string.Concat(log, "-- ====update s17ecpr1 LASTDATETIME:  ", DateTime.Now.ToString(), "\r\n");
            // Same statement shape as UpdateTrnsCorrect, aimed at TBDISTS, with identical quote
            // doubling and SET_ORG rule.
            string text = "UPDATE TBDISTS SET CORRECT='" + (correctFlag ?? "").Replace("'", "''") + "',UPDATETIME='" + (updateTime ?? "").Replace("'", "''") + "',SET_ORG=(CASE WHEN (SET_ORG='0' AND '0' <> '" + (orgCode ?? "").Replace("'", "''") + "') THEN '5' ELSE SET_ORG END) WHERE DISASTERCODE ='" + (disasterCode ?? "").Replace("'", "''") + "'";
            try
            {
                if (DataHelper.Update(text, "DealData"))
                {
                    log = log + " DCP# s17ecpr1 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE OK\r\n";
                    result = true;
                }
                else
                {
                    log = log + " DCP# s17ecpr1 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n";
                    MessageBox.Show(" DCP# s17ecpr1 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n");
                    result = false;
                }
            }
            catch
            {
                log = log + " DCP# s17ecpr1 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n";
                MessageBox.Show(" DCP# s17ecpr1 UPDATE R5 #" + year + " # DISTCODE# " + orgCode + ",  MessageFlag# " + disasterCode + " #" + districtCode + " UPDATE ERROR\r\n");
                result = false;
            }
            // Flushing makes this call's log lines reach the stream at once instead of staying in
            // the writer's buffer.
            myStreamWriter.Write(log);
            myStreamWriter.Flush();
            return result;
        }
    }
}
