/*
 * Collects system settings and writes transfer log entries. Connection strings are built from
 * StringTable fragments wrapped around a database path. WriteSystemInformationToINI copies query
 * results from GetListDataFromParadoxTable into the BaseData section of Sale301.ini, which sits
 * beside the executable, and ReadIniValues reads three values back from that same file.
 * WriteDataPrepareLog and WriteTransferLog build a timestamped entry from the transfer type and
 * the date-swap flag, then write it through the shared myStreamWriter and flush at once.
 * myStreamWriter must therefore be open before either method is called.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using TransData.SaleDataTableAdapters;
using IniHelper;
using StringStore;
namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Reads the default value of a LocalMachine registry subkey and appends a StringTable
        /// fragment to form a path. That path is then wrapped in the same prefix and suffix
        /// fragments that GetDataDateRange uses around its caller-given path.
        /// </summary>
        private string GetRegistryConnectionString()
        {
            string strPath = "";
            // If the subkey is absent, OpenSubKey returns null and the next line throws a
            // NullReferenceException before the key is ever closed.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(StringTable.Get(92));
            strPath = key.GetValue("").ToString() + StringTable.Get(994);
            string strConn = StringTable.Get(584) + strPath + StringTable.Get(678);
            strConn += StringTable.Get(748);
            key.Close();
            return strConn;
        }

        public void WriteSystemInformationToINI()
        {
            string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Sale301.ini";
            IniFile inifile = new IniFile(strFilePath);
            string sqlstr = "";
            sqlstr = "select FDescribe from system where FMacName='FTaskname'";
            // Only row 0 of each result is read, so an empty result makes the Rows[0] access
            // throw.
            DataTable dt = GetListDataFromParadoxTable(sqlstr, GetEtaxConnectionString());
            inifile.IniWriteValue("BaseData", "TaskName", dt.Rows[0][0].ToString());
            inifile.IniWriteValue("BaseData", "FTaskName", dt.Rows[0][0].ToString());
            // The extra keys are written only when the result has more than three columns, or more
            // than one for the second query. A narrower result leaves those INI keys as they were.
            if (dt.Columns.Count > 3)
            {
                inifile.IniWriteValue("BaseData", "TaskID", dt.Rows[0][2].ToString());
                inifile.IniWriteValue("BaseData", "Address", dt.Rows[0][3].ToString());
            }
            sqlstr = "select FDescribe from system where FMacName='FMainAuthority'";
            // This second query goes through the registry-derived connection instead of
            // GetEtaxConnectionString.
            dt = GetListDataFromParadoxTable(sqlstr, GetRegistryConnectionString());
            inifile.IniWriteValue("BaseData", "SHOWterminalINFO", dt.Rows[0][0].ToString());
            if (dt.Columns.Count > 1)
            {
                inifile.IniWriteValue("BaseData", "FShowTerSoftVer", dt.Rows[0][1].ToString());
            }
        }

        /// <summary>
        /// Runs two queries against the data at filePath and converts the first cell of each to a
        /// date. It joins them as "yyyy-MM-dd 至 yyyy-MM-dd", with the first query's date on the
        /// left.
        /// </summary>
        private string GetDataDateRange(string filePath)
        {
            string strDescribe = "";
            string strNewTime = "adddate('0000-1-1', interval ? day)";
            string strOldTime = "adddate('0000-1-1', interval ? day)";
            string strConn = StringTable.Get(584) + filePath + StringTable.Get(678);
            strConn += StringTable.Get(748);
            DataTable dtNewTime = GetListDataFromParadoxTable(strNewTime, strConn);
            DataTable dtOldTime = GetListDataFromParadoxTable(strOldTime, strConn);
            DateTime newTime = Convert.ToDateTime(dtNewTime.Rows[0][0]);
            DateTime oldTime = Convert.ToDateTime(dtOldTime.Rows[0][0]);

            strDescribe = newTime.ToString("yyyy-MM-dd") + " 至 " + oldTime.ToString("yyyy-MM-dd");
            return strDescribe;
        }

        /// <summary>
        /// Returns the day-of-month text it logs, or an empty string when isSwapDate is set.
        /// </summary>
        private string WriteDataPrepareLog(short n306TransType, bool bPartSecondsTask, bool isSwapDate, string SYHTimeBeforeSale)
        {
            string strLog = "";
            string strDay = "";
            strLog += "<" + DateTime.Now.ToString() + StringTable.Get(376);
            if (!isSwapDate)
            {
                if (n306TransType == 0)
                {
                    // This is the day of month minus one, as plain integer text: the 15th gives
                    // "14". No month rollover is applied, so the 1st gives "0".
                    strDay = (Convert.ToInt32(DateTime.Now.ToString("dd")) - 1).ToString();
                    strLog += StringTable.Get(2162) + strDay + StringTable.Get(2178);
                }
                else
                {
                    string[] a;
                    // Type 1 logs the previous day, then the current day together with the type
                    // number.
                    if (n306TransType == 1)
                    {
                        strDay = DateTime.Now.ToString("dd");
                        strLog += (Convert.ToInt32(DateTime.Now.ToString("dd")) - 1).ToString() + StringTable.Get(2202);
                        a = new string[6];
                        a[0] = strLog;
                        a[1] = StringTable.Get(2162);
                        a[2] = strDay;
                        a[3] = StringTable.Get(2234);
                        a[4] = n306TransType.ToString();
                        a[5] = StringTable.Get(2240);
                        strLog = string.Concat(a);
                    }
                    else
                    {
                        // For other types the current day appears twice. It appears once with the
                        // preceding type number (n306TransType - 1, so type 3 gives 2) and once
                        // with n306TransType itself.
                        strDay = DateTime.Now.ToString("dd");
                        a = new string[5];
                        a[0] = strLog;
                        a[1] = DateTime.Now.ToString("dd");
                        a[2] = StringTable.Get(2234);
                        a[3] = (n306TransType - 1).ToString();
                        a[4] = StringTable.Get(2258);
                        strLog = string.Concat(a);
                        a = new string[6];
                        a[0] = strLog;
                        a[1] = StringTable.Get(2162);
                        a[2] = strDay;
                        a[3] = StringTable.Get(2234);
                        a[4] = n306TransType.ToString();
                        a[5] = StringTable.Get(2240);
                        strLog = string.Concat(a);
                    }
                }
            }
            else
            {
                GetDataDateRange(SYHTimeBeforeSale);
                strLog += StringTable.Get(2284) + n306TransType.ToString() + StringTable.Get(2240);
            }
            myStreamWriter.Write(strLog);   //将更新STFORM表的SQL语句写入日志
            myStreamWriter.Flush();
            return strDay;
        }

        /// <summary>
        /// Unlike WriteDataPrepareLog, this adds the timestamp prefix inside each branch and
        /// returns no day. Type 0 uses the previous day, with the same minus-one arithmetic and no
        /// rollover, and other types use the current day.
        /// </summary>
        private void WriteTransferLog(short n306TransType, bool isSwapDate)
        {
            string strLog = "";
            string strDay = "";
            if (!isSwapDate)
            {
                if (n306TransType == 0)
                {
                    strDay = (Convert.ToInt32(DateTime.Now.ToString("dd")) - 1).ToString();
                    strLog += "<" + DateTime.Now.ToString() + StringTable.Get(376);
                    strLog += strDay + StringTable.Get(2304);
                }
                else
                {
                    strDay = DateTime.Now.ToString("dd");
                    strLog += "<" + DateTime.Now.ToString() + StringTable.Get(376);
                    strLog += strDay + StringTable.Get(2234) + n306TransType.ToString() + StringTable.Get(2330);
                }
            }
            else
            {
                // With isSwapDate set, no day number is logged, only fixed text plus the type
                // number for non-zero types.
                strLog += "<" + DateTime.Now.ToString() + StringTable.Get(376);
                if (n306TransType == 0)
                {
                    strLog += StringTable.Get(2350);
                }
                else
                {
                    strLog += StringTable.Get(2384) + n306TransType.ToString() + StringTable.Get(2330);
                }
            }
            myStreamWriter.Write(strLog);
            myStreamWriter.Flush();
        }

        /// <summary>
        /// Concatenates three values from Sale301.ini with no separator between them. If the file
        /// does not exist, the result is an empty string.
        /// </summary>
        private string ReadIniValues()
        {
            string strValue = "";
            string strFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Sale301.ini";
            IniFile inifile = new IniFile(strFilePath);
            if (File.Exists(strFilePath))
            {
                strValue = inifile.IniReadValue(StringTable.Get(170), StringTable.Get(190))
                         + inifile.IniReadValue(StringTable.Get(210), StringTable.Get(232))
                         + inifile.IniReadValue(StringTable.Get(254), StringTable.Get(272));
            }
            return strValue;
        }
    }
}
