/*
 * Exports one owner's kind-11 freight invoices month by month from the invoice interface object,
 * writing progress lines to myStreamWriter. WriteFreightInvoiceData drives the run. For each month
 * it decides whether to skip, clears that month's log rows through DeleteMonthData, saves each
 * invoice through CallSaveToXmlFile and inserts each detail line through AppendDetailInfo. Both
 * helpers build SQL text, pass their string arguments through QuoteSql, and on failure log the
 * error, show a message box and return false. A false from directory creation, month deletion, an
 * invoice save or a detail insert ends the whole export at once.
 */
using System;
using System.Windows;
using DBHelper;

namespace TransData
{
    public partial class DealData
    {
        #region 写入一个货主的货运发票资料
        /// <summary>
        /// 写入一个货主的货运发票资料
        /// </summary>
        /// <param name="mySBInvoice">发票接口对象</param>
        /// <param name="isFirstTimeEnterSystem">是否首次进入系统</param>
        /// <param name="isWriteFormerYears">是否写入往年数据</param>
        /// <param name="directory">往年数据保存目录</param>
        /// <returns>True成功 false失败</returns>
        public bool WriteFreightInvoiceData(RepInterFace.SBInvoice mySBInvoice, bool isFirstTimeEnterSystem,bool isWriteFormerYears,string directory)
        {
            // Only set to true inside the month loop and never reset, so a false result means no
            // month was written or skipped through the up-to-date branch.
            bool isWriteSucceed = false;
            string strLine = "";
            //------------------------------------

            if (isWriteFormerYears)
            {
                // For former years the interface is pointed at the given directory, and that
                // directory must be created before any month is read, or the method returns false.
                mySBInvoice.XMLFilePath = directory;
                if (!CreateDirectory(directory))
                {
                    return isWriteSucceed;
                }
            }
            // The kind is set once, before the loop, so every month's Count, MoveToPos and
            // GetDetails read the same kind.
            mySBInvoice.InvKind = 11;
            //按月份循环
            for (Int16 i = 0; i <= 12; i++)
            {
                //按发票月份过虑
                mySBInvoice.Month = i;
                //----------------------------------
                //获取指定月份的查询记录数
                //Count：
                //发票数记录条数
                int iInvoiceCount = mySBInvoice.Count;

                // An empty month is only logged, and it leaves isWriteSucceed unchanged.
                if (iInvoiceCount == 0)
                {
                    //----------------------------------
                    DeleteInvoiceFile(i,isWriteFormerYears);
                    // Jumps straight to the next month, so none of the skip rules or deletions
                    // below run for an empty month.
                    continue;
                }

                if (isFirstTimeEnterSystem)
                {
                    // On first entry, months after the current calendar month are skipped without
                    // marking success; run in March, months 4 to 12 are passed over.
                    if (i > Convert.ToInt16(System.DateTime.Now.ToString("MM")))
                    {
                        continue;
                    }
                }
                else if (!isWriteFormerYears)
                {
                    // Characters 4 and 5 of the data set's current date are read as a month
                    // number; a month before it counts only when that date is in this year. A
                    // skipped month holds invoices that were already written.
                    if ((GetDataSetCurrentDate().Substring(0, 4) == System.DateTime.Now.ToString("yyyy") && i < Convert.ToInt16(GetDataSetCurrentDate().Substring(4, 2))) || i > Convert.ToInt16(System.DateTime.Now.ToString("MM")))
                    {
                        // Example: with a data-set date starting 202403 and a run in May 2024,
                        // months 1 and 2 and months 6 to 12 reach this line and count as success.
                        isWriteSucceed = true;
                        continue;
                    }
                }
                string xmlFile1 = CreateNewFileName(i, isFirstTimeEnterSystem, isWriteFormerYears, directory);
                // The count test always holds here because empty months were already skipped. Old
                // records are cleared only for the current-year export, and before any of the
                // month's invoices are written.
                if (iInvoiceCount != 0 && !isWriteFormerYears)
                {

                    // A failure to delete the month's old records aborts the whole export, not just
                    // this month.
                    if (!DeleteMonthData(GetInvoiceFileTmepName(i, xmlFile1, isFirstTimeEnterSystem,isWriteFormerYears), i))
                    {

                        return false;
                    }
                }
                //循环第i个月的每条发票记录
                for (int j = 1; j <= iInvoiceCount; j++)
                {
                    //------------------------------------
                    strLine = "";
                    // Each invoice's log line is flushed before it is saved, so the log shows
                    // which index was being worked on if a later step fails.
                    strLine = strLine + "BEGIN:" + System.DateTime.Now.ToString() + "\r\n";
                    strLine = strLine + "Index:" + j.ToString() + "\r\n";

                    myStreamWriter.Write(strLine);
                    myStreamWriter.Flush();

                    //指向发票表
                    mySBInvoice.MoveToPos(j);
                    //------------------------------------
                    //写发票
                    if (!CallSaveToXmlFile(CreateInvoiceXml(mySBInvoice, xmlFile1, i, j, isFirstTimeEnterSystem, isWriteFormerYears, directory),
                                           mySBInvoice.TypeCode, mySBInvoice.InvNo, j))
                    {
                        // A failed invoice save returns false at once. No later invoice or month
                        // is tried.
                        return false;
                    }

                    //------------------------------------
                    //循环第j条发票的每条清单
                    int iDetailCount = mySBInvoice.DetailCount;
                    // Detail positions are 1-based, like the invoice positions used with
                    // MoveToPos.
                    for (int m = 1; m <= iDetailCount; m++)
                    {
                        // Loads the m-th detail of the current invoice into the Wares_ properties
                        // read below.
                        mySBInvoice.GetDetails(m);

                        string strDetailID = m.ToString();
                        string iLineKind = mySBInvoice.Wares_LineType.ToString();
                        string strWareName = mySBInvoice.Wares_WareName;
                        string strTaxItem = mySBInvoice.Wares_TaxItem;
                        string strStandard = mySBInvoice.Wares_Standard;
                        string iTaxType = mySBInvoice.Wares_TaxTag.ToString();
                        // The stored rate is divided by 100, so 17 becomes 0.17. ToString formats
                        // it with the current culture.
                        string sngTaxRate = (Convert.ToDouble(mySBInvoice.Wares_TaxRate) / 100).ToString();
                        string sUnit = mySBInvoice.Wares_Unit;
                        string sngNumber = mySBInvoice.Wares_Number.ToString();
                        string sUnitprice = "";
                        string sngAmount = mySBInvoice.Wares_Amount.ToString();
                        string sngTaxAmount = mySBInvoice.Wares_Tax.ToString();
                        //------------------------------------
                        if (iLineKind != "3")
                        {
                            // For line kind 3 the price is not read and stays an empty string.
                            sUnitprice = mySBInvoice.Wares_Price.ToString();
                        }
                        // A failed detail insert aborts the whole export, just like a failed
                        // invoice save.
                        if (!AppendDetailInfo(GeneralInfo.XMLInfo.DetailInfoFile, mySBInvoice.TypeCode,
                                              mySBInvoice.InvNo, strDetailID, iLineKind, strWareName,
                                              sngAmount, sngTaxRate, sngTaxAmount, iTaxType,
                                              mySBInvoice.InvDate, j, m))
                        {
                            return false;
                        }
                    }
                }
                // Reached only after every invoice and detail of the month was written.
                isWriteSucceed = true;
            }
            // Returns true if at least one month was written or skipped as up to date, with no
            // failure before it. Returns false if every month was empty or all were skipped on
            // first entry.
            return isWriteSucceed;
        }
        #endregion
        #region 写入发票清单
        /// <summary>
        /// Inserts one detail line by calling the Ex_S_NatureInvDetail procedure with eleven quoted
        /// arguments. Success or failure is written to the log, and a failure is also shown in a
        /// message box.
        /// </summary>
        private bool AppendDetailInfo(string strFileName, string strTypeCode, string strInvNo,
                                                string strDetailID, string iLineKind, string strWareName,
                                                string sngAmount, string sngTaxRate, string sngTaxAmount,
                                                string iTaxType, DateTime dInvDate, int iInvoicePos, int iDetailPos)
        {
            bool bSuccess = false;
            string strLine = "";
            //------------------------------------

            strLine = strLine + "BEGIN:" + System.DateTime.Now.ToString() + "\r\n";

            string SQL = "";
            SQL = "Exec Ex_S_NatureInvDetail";
            //------------------------------------
            SQL = SQL + "'" + QuoteSql(strFileName) + "',";
            SQL = SQL + "'" + QuoteSql(strTypeCode) + "',";
            SQL = SQL + "'" + QuoteSql(strInvNo) + "',";
            SQL = SQL + "'" + QuoteSql(strDetailID) + "',";
            SQL = SQL + "'" + QuoteSql(iLineKind) + "',";
            SQL = SQL + "'" + QuoteSql(strWareName) + "',";
            SQL = SQL + "'" + QuoteSql(sngAmount) + "',";
            SQL = SQL + "'" + QuoteSql(sngTaxRate) + "',";
            SQL = SQL + "'" + QuoteSql(sngTaxAmount) + "',";
            SQL = SQL + "'" + QuoteSql(iTaxType) + "',";
            // The date uses a fixed pattern, for example 20240315 14:05:00, and is not passed
            // through QuoteSql.
            SQL = SQL + "'" + dInvDate.ToString("yyyyMMdd HH:mm:ss") + "'";

            try
            {
                // A false return and a thrown exception lead to the same error text and message
                // box. Both end with bSuccess false.
                bSuccess = DataHelper.AddData(SQL, GlobalVariables.NatureGlobals.strConn);
                if (bSuccess)
                {
                    strLine = strLine + "Invoice Index:" + iInvoicePos.ToString() +
                                        " Invoice:" + strTypeCode + "\\" + strInvNo +
                                        " Detail Index:" + iDetailPos.ToString() +
                                        " Success!" + "\r\n";
                    bSuccess = true;
                }
                else
                {
                    strLine = strLine + "Invoice Index:" + iInvoicePos.ToString() +
                                        " Invoice:" + strTypeCode + "\\" + strInvNo +
                                        " Detail Index:" + iDetailPos.ToString() +
                                        " ERROR!:记录失败!发票清单" + "\r\n";

                    //-----------------------------------------------------
                    MessageBox.Show("Invoice Index:" + iInvoicePos.ToString() +
                                    " Invoice:" + strTypeCode + "\\" + strInvNo +
                                    " Detail Index:" + iDetailPos.ToString() +
                                    " ERROR!:记录失败!发票清单" + "\r\n");
                    bSuccess = false;
                }
            }
            catch
            {
                //---------------------------------------
                strLine = strLine + "Invoice Index:" + iInvoicePos.ToString() +
                                    " Invoice:" + strTypeCode + "\\" + strInvNo +
                                    " Detail Index:" + iDetailPos.ToString() +
                                    " ERROR!:记录失败!发票清单" + "\r\n";
                //---------------------------------------
                MessageBox.Show("Invoice Index:" + iInvoicePos.ToString() +
                                " Invoice:" + strTypeCode + "\\" + strInvNo +
                                " Detail Index:" + iDetailPos.ToString() +
                                " ERROR!:记录失败!发票清单" + "\r\n");
                bSuccess = false;
            }
            //------------------------------------
            myStreamWriter.Write(strLine);
            // The log is written after either outcome, so every detail attempt leaves one entry.
            myStreamWriter.Flush();
            return bSuccess;
        }

        #endregion
        #region 删除指定月份的记录
        /// <summary>
        /// Deletes invoicefilelog rows whose LastOperationTime falls inside the given month. The
        /// year is taken from the first four characters of each part of strFilePath.
        /// </summary>
        private bool DeleteMonthData(string strFilePath, short iMonth)
        {
            bool result = false;
            string sql = "";
            // strFilePath must contain a backslash. If it does not, IndexOf gives -1 and the
            // Substring below throws before the try block. The text before the first backslash
            // becomes the folder and the rest becomes the file.
            int iPos = strFilePath.IndexOf("\\");
            string strFolder = strFilePath.Substring(0, iPos);
            string strFile = strFilePath.Substring(iPos + 1, strFilePath.Length - iPos - 1);
            // Picks the month's last day. Months 0, 1, 3, 5, 7, 8, 10 and 12 get 31, February gets
            // 29 when the year divides by 4 and 28 otherwise, and the rest get 30. For a file part
            // starting 2024 and month 2 this gives 2024-2-29.
            if (iMonth == 0)
            {
                strFile = strFile.Substring(0, 4) + "-" + iMonth.ToString() + "-31";
            }
            else if (iMonth == 1 || iMonth == 3 || iMonth == 5 || iMonth == 7 ||
                     iMonth == 8 || iMonth == 10 || iMonth == 12)
            {
                strFile = strFile.Substring(0, 4) + "-" + iMonth.ToString() + "-31";
            }
            else if (iMonth == 2 && Convert.ToInt32(strFile.Substring(0, 4)) % 4 == 0)
            {
                strFile = strFile.Substring(0, 4) + "-" + iMonth.ToString() + "-29";
            }
            else if (iMonth == 2 && Convert.ToInt32(strFile.Substring(0, 4)) % 4 != 0)
            {
                strFile = strFile.Substring(0, 4) + "-" + iMonth.ToString() + "-28";
            }
            else
            {
                strFile = strFile.Substring(0, 4) + "-" + iMonth.ToString() + "-30";
            }
            // The start year comes from the folder part and the end year from the file part. The
            // month is not zero-padded, for example '2024-2-01'. The .997 end time is the last SQL
            // Server datetime value of the day, because .999 would round up to the next midnight.
            sql = "delete invoicefilelog where LastOperationTime between '" + QuoteSql(strFolder.Substring(0, 4)) + "-" + iMonth.ToString() +
                  "-01' and '" + QuoteSql(strFile) + " 23:59:59.997'";
            string strLine = "";
            strLine = strLine + "BEGIN:" + DateTime.Now.ToString() + "\r\n";
            try
            {
                // The return value of DeleteInfo is not checked. Only an exception makes the
                // result false.
                DataHelper.DeleteInfo(sql, GlobalVariables.NatureGlobals.strConn);
                strLine = strLine + "DELETE: '" + strFolder + "','" + strFile + "' Success!\r\n";
                result = true;
            }
            catch (Exception)
            {
                strLine = strLine + "DELETE: '" + strFolder + "','" + strFile + "' ERROR!\r\n";
                MessageBox.Show("DELETE: '" + strFolder + "','" + strFile + "' ERROR!\r\n");
                result = false;
            }
            myStreamWriter.Write(strLine);
            myStreamWriter.Flush();
            return result;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, turning it's
        /// into it''s. A null value stays null, and concatenation then adds it as empty text.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }//:~DealData
}//:~TransData
