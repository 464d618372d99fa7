using System;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using DBHelper;
using IniHelper;

namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Records today in Sale301.ini as the date of the last sync.
        /// </summary>
        public void RecordNowDateToINI()
        {
            IniFile inifile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\Sale301.ini");
            inifile.IniWriteValue("Date", "LastDate", DateTime.Now.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// The date of the last sync as yyyyMMdd; January 1 of this year when none is recorded.
        /// </summary>
        private string GetStartDate()
        {
            IniFile inifile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\Sale301.ini");
            string date = inifile.IniReadValue("Date", "LastDate");
            return date != "" ? date : DateTime.Now.ToString("yyyy") + "0101";
        }

        /// <summary>
        /// The month's key, yyyyMM of this year.
        /// </summary>
        private string GetMonthKey(short month, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory)
        {
            return DateTime.Now.ToString("yyyy") + month.ToString("00");
        }

        /// <summary>
        /// The "start\end" form that DeleteMonthData reads its years from.
        /// </summary>
        private string GetDeleteString(short month, string monthKey, bool isFirstTimeEnterSystem, bool isWriteFormerYears)
        {
            return monthKey + "\\" + monthKey;
        }

        private void WriteNoDataLog(short month, bool isWriteFormerYears)
        {
            string strLine = "BEGIN:" + DateTime.Now.ToString() + "\r\n";
            strLine = strLine + (isWriteFormerYears ? "Former years " : "") + "Month:" + month.ToString() + " No invoice data.\r\n";
            myStreamWriter.Write(strLine);
            myStreamWriter.Flush();
        }

        /// <summary>
        /// Makes sure the folder exists; false when it cannot be made.
        /// </summary>
        private bool CreateDirectory(string directory)
        {
            try
            {
                System.IO.Directory.CreateDirectory(directory);
                return true;
            }
            catch (Exception)
            {
                myStreamWriter.Write("BEGIN:" + DateTime.Now.ToString() + "\r\nDirectory:'" + directory + "' ERROR!\r\n");
                myStreamWriter.Flush();
                return false;
            }
        }

        // The special, freight and motor-vehicle writers call the same steps by names of their own.
        private bool PrepareOutputFile(string directory) => CreateDirectory(directory);
        private bool CheckDirectory(string directory) => CreateDirectory(directory);
        private void WriteEmptyMonth(short month, bool isWriteFormerYears) => WriteNoDataLog(month, isWriteFormerYears);
        private void DeleteInvoiceFile(short month, bool isWriteFormerYears) => WriteNoDataLog(month, isWriteFormerYears);
        private string GetPeriod() => GetStartDate();
        private string GetDataSetCurrentDate() => GetStartDate();
        private string CreateNewFileName(short month, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory) => GetMonthKey(month, isFirstTimeEnterSystem, isWriteFormerYears, directory);
        private string GetSocialCredit(short month, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory) => GetMonthKey(month, isFirstTimeEnterSystem, isWriteFormerYears, directory);
        private string GetMonthCondition(short month, string monthKey, bool isFirstTimeEnterSystem, bool isWriteFormerYears) => GetDeleteString(month, monthKey, isFirstTimeEnterSystem, isWriteFormerYears);
        private string GetInvoiceFileTmepName(short month, string monthKey, bool isFirstTimeEnterSystem, bool isWriteFormerYears) => GetDeleteString(month, monthKey, isFirstTimeEnterSystem, isWriteFormerYears);

        private string GetMD5HashFromKeyWords(string keyWords)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.Default.GetBytes(keyWords)));
        }

        #region 发票明细行
        private bool SaveInvoiceDetail(string invType, string typeCode, string invNo, string lineNo, string lineType, string wareName, string taxItem, string standard,
                                       string amount, string taxRate, string tax, string unit, string number, string price, string taxTag, DateTime invDate, int invoiceIndex, int detailIndex)
        {
            return SaveInvoiceLine("insert into t33u (ide_issudate,ide_setno,invtype,typecode,lineno,linetype,warename,taxitem,standard,amount,taxrate,tax,unit,number,price,taxtag) values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                typeCode, invNo, invoiceIndex, detailIndex, invDate, invNo, invType, typeCode, lineNo, lineType, wareName, taxItem, standard, amount, taxRate, tax, unit, number, price, taxTag);
        }

        private bool SaveInvoiceWare(string invType, string typeCode, string invNo, string lineNo, string wareName, string taxItem, string standard,
                                     string amount, string taxRate, string tax, string unit, string number, string price, string taxTag, DateTime invDate, int invoiceIndex, int detailIndex)
        {
            return SaveInvoiceLine("insert into us33 (ide_issudate,ide_setno,invtype,typecode,lineno,warename,taxitem,standard,amount,taxrate,tax,unit,number,price,taxtag) values (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                typeCode, invNo, invoiceIndex, detailIndex, invDate, invNo, invType, typeCode, lineNo, wareName, taxItem, standard, amount, taxRate, tax, unit, number, price, taxTag);
        }

        private bool UpdateDiscountRate(string rateValue, string lineNo, string typeCode, string invNo, int invoiceIndex, int detailIndex)
        {
            return SaveInvoiceLine("update t33u set taxrate=? where lineno=? and typecode=? and ide_setno=?", typeCode, invNo, invoiceIndex, detailIndex, rateValue, lineNo, typeCode, invNo);
        }

        private bool UpdateDiscountAmount(string amountValue, string lineNo, string typeCode, string invNo, int invoiceIndex, int detailIndex)
        {
            return SaveInvoiceLine("update t33u set amount=? where lineno=? and typecode=? and ide_setno=?", typeCode, invNo, invoiceIndex, detailIndex, amountValue, lineNo, typeCode, invNo);
        }

        /// <summary>
        /// Runs one statement on an invoice line in the invoice database and logs it; a failure is
        /// also shown.
        /// </summary>
        private bool SaveInvoiceLine(string sql, string typeCode, string invNo, int invoiceIndex, int detailIndex, params object[] values)
        {
            string strLine = "BEGIN:" + DateTime.Now.ToString() + "\r\n";
            strLine = strLine + "Invoice Index:" + invoiceIndex.ToString() + " Invoice:" + typeCode + "\\" + invNo + " Detail Index:" + detailIndex.ToString();
            bool bSuccess = DataHelper.Update(sql, GlobalVariables.NatureGlobals.strConn, values.Select(o => new SQLiteParameter { Value = o }).ToArray());
            if (bSuccess)
            {
                strLine += " Success!\r\n";
            }
            else
            {
                strLine += " ERROR!:记录失败!发票明细\r\n";
                MessageBox.Show(strLine);
            }
            myStreamWriter.Write(strLine);
            myStreamWriter.Flush();
            return bSuccess;
        }
        #endregion
    }
}
