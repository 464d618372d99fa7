/*
 * Supports an invoice data-transfer process: it writes a daily log, reshapes date strings, reads
 * Paradox tables through the Jet OLE DB provider and checks local configuration and tax card state
 * before work goes ahead. The static log writer is shared state: InitializeLog must run before
 * IsConnectionGoldTaxCard, which writes to it and flushes. Database access goes through
 * GetListDataFromParadoxTable. Its connection strings are built from either a given directory or
 * the tax software's install path, which is found under the default value of the HKLM Software key
 * with "\ChengDe\etax" appended.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Windows;

using XMLInvoice;
using TaxUSBKey;
using InvoiceUseInfo;
using System.Threading;
using System.Runtime.CompilerServices;
using ConfigReader;
using DBHelper;
using GoldTaxCardCheckPwd;
using GoldTaxCard;


namespace TransData
{
    public partial class DealData
    {
        
        public static object lockObj;

        /// <summary>
        /// Static, so every DealData instance writes to the same log file; both are set by
        /// InitializeLog and stay null until it runs.
        /// </summary>
        public static FileStream myFileStream;
        public static StreamWriter myStreamWriter;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StepProgressBar(ProgressBar pb)
        {
            // WPF coerces Value into the Minimum..Maximum range, so with the default maximum of
            // 100, ten calls fill the bar and later calls leave it full.
            pb.Value = pb.Value + 10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string DoubleFirstQuote(string value)
        {
            // Only the first double quote is doubled: a"b"c becomes a""b"c. A string without
            // quotes comes back unchanged.
            string result = value;
            if (value.IndexOf("\"") > -1)
            {
                int quoteIndex = value.IndexOf("\"");
                result = value.Insert(quoteIndex + 1, "\"");
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeLog()
        {
            // Relies on the process working directory, not the executable's folder, so the log
            // lands wherever the program was started from.
            string path = Directory.GetCurrentDirectory();
            string filename = "\\log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            // Opens log\log_yyyyMMdd.txt in append mode, so one file accumulates per day across
            // runs. FileShare.ReadWrite lets other readers open it while it is held. The log
            // subfolder must already exist, or FileStream throws DirectoryNotFoundException.
            myFileStream = new FileStream(path + "\\log" + filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            // Encoding.Default is the system ANSI code page on .NET Framework, which the Chinese
            // log text is encoded with.
            myStreamWriter = new StreamWriter(myFileStream, Encoding.Default);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string TrimDateZeros(string date)
        {
            // Assumes a yyyy-MM-dd layout, reading fixed positions 0-3, 5-6 and 8-9; shorter input
            // makes Substring throw ArgumentOutOfRangeException.
            string year = date.Substring(0, 4);
            string month = date.Substring(5, 2);
            string day = "";
            if (month.IndexOf("0") == 0)
            {
                month = month.Substring(1, 1);
                day = date.Substring(8, 2);
            }
            else
            {
                day = date.Substring(8, 2);
            }
            // Only a leading zero is dropped, so month "05" and day "09" become "5" and "9", while
            // "10" and "20" stay whole.
            if (day.IndexOf("0") == 0)
            {
                day = day.Substring(1, 1);
            }
            date = year + "-" + month + "-" + day;
            return date;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ToMonthDayYear(string date)
        {
            // Reorders yyyy-MM-dd into MM-dd-yyyy with the zero padding kept, so "05" and "09"
            // stay two digits.
            string year = date.Substring(0, 4);
            string month = date.Substring(5, 2);
            string day = date.Substring(8, 2);
            date = month + "-" + day + "-" + year;
            return date;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //读取数据，存放于DataTable中
        public static DataTable GetListDataFromParadoxTable(string sql, string connectionString)
        {
            try
            {
                // The using block closes the connection even when Fill throws, before the catch
                // shows its message.
                using (OleDbConnection conn = new OleDbConnection(connectionString))
                {
                    conn.Open();
                    OleDbCommand command = new OleDbCommand(sql, conn);
                    OleDbDataAdapter da = new OleDbDataAdapter(command);
                    DataSet ds = new DataSet();
                    //填充数据集
                    da.Fill(ds);
                    // Only the first result table is returned; any further tables from the query
                    // are ignored.
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("数据库连接失败\r\n" + ex.ToString());
                // Any failure shows a message box and returns null, so callers get no exception
                // and must check the result themselves.
                return null;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WriteInvoiceLineInformation()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isFirstTimeEnterSystem()
        {
            bool enterResult = false;
            string userRegistInfo = "";
            string ddd = "";
            string representFileName = "";
            string sectionName = "";
            string representConfigFileName = "";
            string representjqbh = "";
            string keyName = "";
            RegistryKey retkey = Registry.LocalMachine.OpenSubKey("Software");
            // The file is looked for under the application base directory, unlike the log and
            // config.xml, which use the current directory.
            ddd = System.AppDomain.CurrentDomain.BaseDirectory + "Globe\\PrintCfg.dat";
            ConfigFile rcIC = new ConfigFile(ddd);
            // When PrintCfg.dat is missing, the method returns false without showing anything.
            if (File.Exists(ddd))
            {
                representFileName = rcIC.ReadValue("CCCDCJDM5NPGEIPHCOFHJPKCHDJIEDFNAJIH", "ABEDDLKHJIJKAMCBCEH7ECMKNONEFFBB8NHPE");
                representConfigFileName = rcIC.ReadValue("CCCDCJDM5NPGEIPHCOFHJPKCHDJIEDFNAJIH", "CLBMINNLIBODEPCKBPDJEAANPICOPJMNGGGE");
                keyName = rcIC.ReadValue("LCEEICBCAIDDILFFIPJCBEDHBEMFPJAJNNLE", "MOANKPNFCCBNIOLDJNKKPOEJEIMBMNCJFBPP");
                sectionName = rcIC.ReadValue("LCEEICBCAIDDILFFIPJCBEDHBEMFPJAJNNLE", "MOANKPNFCCBNIOLDJNKKPOEJEIMBMNCJFBPP");
                representjqbh = rcIC.ReadValue("LCEEICBCAIDDILFFIPJCBEDHBEMFPJAJNNLE", "AFPEMINPPPOAMIOCKLHGIHKPBACNFGEKLBOF");
                // Returns true, after telling the user that the machine is registered and needs
                // the authorised IC card, only when both values read from the first section match
                // these exact strings.
                if (representFileName == "Invoice" && representConfigFileName == "FailInvocie")
                {
                    userRegistInfo = userRegistInfo + "\r\n" + DateTime.Now.ToString() + "\r\n";
                    userRegistInfo += "机器已注册,请插入授权IC卡重新启动系统.\r\n";
                    MessageBox.Show("机器已注册，请插入授权IC卡重新启动系统.");
                    enterResult = true;
                }
                else
                {
                    enterResult = false;
                }
            }
            return enterResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //检查税号是否匹配
        private bool CheckTaxNumber(string jqbh)
        {
            bool checkJQBHResult = true;
            // config.xml is resolved against the current directory, and the comparison below runs
            // only when its value equals "Invoice"; otherwise the check passes.
            string configxmlpath = System.IO.Directory.GetCurrentDirectory() + "\\Globe\\config.xml";
            ConfigFile ress = new ConfigFile(configxmlpath);
            // With the Paradox provider, the Data Source is a directory holding the tables, so
            // jqbh is treated as a folder path here.
            string connectionstring = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + jqbh + ";Mode=Share Deny None;Extended Properties=Paradox 5.X;Persist Security Info=False";
            connectionstring = connectionstring + ";Jet OLEDB:Socket Timeout=420;";
            if (ress.ReadValue("CCCDCJDM5NPGEIPHCOFHJPKCHDJIEDFNAJIH", "ABEDDLKHJIJKAMCBCEH7ECMKNONEFFBB8NHPE") == "Invoice")
            {
                string config = "";
                string curConfigStart = "Select 税控盘使用者 From 124SS";
                // The same query runs against two sources: first the directory passed in, then the
                // etax directory under the tax software's install path.
                DataTable dtStart = GetListDataFromParadoxTable(curConfigStart, connectionstring);
                string curConfigStartCode = dtStart.Rows[0][0].ToString();
                string curConfigStartName = dtStart.Rows[0][1].ToString();
                RegistryKey retkey = Registry.LocalMachine.OpenSubKey("Software");
                config = config + retkey.GetValue("").ToString() + "\\ChengDe\\etax";
                connectionstring = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + config + ";Mode=Share Deny None;Extended Properties=Paradox 5.X;Persist Security Info=False";
                connectionstring = connectionstring + ";Jet OLEDB:Socket Timeout=420;";
                DataTable dtNow = GetListDataFromParadoxTable(curConfigStart, connectionstring);
                string curConfigNowCode = dtNow.Rows[0][0].ToString();
                string curConfigNowName = dtNow.Rows[0][1].ToString();
                // A difference in either column counts as a mismatch, which shows a message and
                // makes the method return false.
                if (curConfigStartCode != curConfigNowCode || curConfigStartName != curConfigNowName)
                {
                    MessageBox.Show("税号不匹配！");
                    checkJQBHResult = false;
                }
            }
            return checkJQBHResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //连接金税卡，写入日志并返回返回码
        public string IsConnectionGoldTaxCard(RepInterFace.SBInvoice mySBInvoice)
        {
            string strRetCode = "";
            string strLog = "";
            // Return code 1 means the card connected. Codes 0 and 1001-1005 get specific messages;
            // any other failing code logs an empty reason.
            if (mySBInvoice.RetCode != 1)
            {
                String strRetMessage = "";
                if (mySBInvoice.RetCode == 0)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n请检查金税卡是否完好，请参照《防伪税控增值税发票开票软件用户手册》后面附录说明处理问题！";
                }
                if (mySBInvoice.RetCode == 1001)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n是金税卡接口没有初始化，请重新运行税控软件！";
                }
                if (mySBInvoice.RetCode == 1002)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n是金税卡证书文件异常，请重新操作防伪税控卡。";
                }
                if (mySBInvoice.RetCode == 1003)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n是金税卡忙，请稍候操作金税卡。";
                }
                if (mySBInvoice.RetCode == 1004)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n请检查金税盘是否正确插入USB接口！";
                }
                if (mySBInvoice.RetCode == 1005)
                {
                    strRetMessage = "初始化防伪税控卡失败！返回码是\"" + mySBInvoice.RetCode.ToString() + "\"。\r\n是指定的进程句柄无效！";
                }
                strLog = strLog + "\r\n" + DateTime.Now.ToString() + "\r\n";
                strLog += "连接金税卡失败！";
                strLog = strLog + "\r\n" + DateTime.Now.ToString() + "\r\n";
                strLog += strRetMessage;
                // After a failed connection the card session is closed before logging, so the
                // caller is not left with a half-open connection.
                mySBInvoice.DisconnectKP();
            }
            if (mySBInvoice.RetCode == 1)
            {
                strLog = strLog + "\r\n" + DateTime.Now.ToString() + "\r\n";
                strLog += "连接金税卡成功！";
                strLog = strLog + "\r\n" + DateTime.Now.ToString() + "\r\n";
                strLog = strLog + "连接时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Throws NullReferenceException if InitializeLog has not run, because myStreamWriter
            // is still null.
            myStreamWriter.Write(strLog);
            myStreamWriter.Flush();
            // The numeric code goes back as text, so callers compare against "1" for success.
            strRetCode = mySBInvoice.RetCode.ToString();
            return strRetCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //获取税控盘数据库连接字符串
        private string GetSkpConnectionString(bool PfirstReadSkpcpwd, string strSkpcpwd)
        {
            string strSql4_2 = "";
            // When the flag is false, the path comes from the registry, the same way
            // GetEtaxConnectionString builds it. When it is true, strSkpcpwd is used directly as
            // the Paradox directory.
            if (!PfirstReadSkpcpwd)
            {
                string config4_3 = "";
                RegistryKey retkey4_3 = Registry.LocalMachine.OpenSubKey("Software") as RegistryKey;
                config4_3 = retkey4_3.GetValue("").ToString() + "\\ChengDe\\etax";
                strSql4_2 = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + config4_3 + ";Mode=Share Deny None;Extended Properties=Paradox 5.X;Persist Security Info=False";
                // The Socket Timeout setting is appended after the main string, so every
                // connection string in this class ends with it.
                strSql4_2 += ";Jet OLEDB:Socket Timeout=420;";
                retkey4_3.Close();
            }
            else
            {
                strSql4_2 = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + strSkpcpwd + ";Mode=Share Deny None;Extended Properties=Paradox 5.X;Persist Security Info=False";
                strSql4_2 += ";Jet OLEDB:Socket Timeout=420;";
            }
            return strSql4_2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //从注册表中获取金税设备安装路径，生成数据库连接字符串
        private string GetEtaxConnectionString()
        {
            string config = "";
            RegistryKey retkey = Registry.LocalMachine.OpenSubKey("Software") as RegistryKey;
            // The default value of HKLM\Software must exist; if GetValue returns null, ToString
            // throws before any string is built.
            config = retkey.GetValue("").ToString() + "\\ChengDe\\etax";
            string strSql = "Provider=Microsoft.Jet.Oledb.4.0;Data Source=" + config + ";Mode=Share Deny None;Extended Properties=Paradox 5.X;Persist Security Info=False";
            strSql += ";Jet OLEDB:Socket Timeout=420;";
            retkey.Close();
            return strSql;
        }

    }
}
