/*
 * Writes the invoice lines that match one invoice kind, tax registration code and invoice number
 * into SQLite tables. Each line's fields come from invoiceTable and its card date from cardTable.
 * Rows are walked in order, and local state carries from one row to the next: a per-invoice line
 * counter, the first line's reissue flag, and a VAT special invoice insert that is held back until
 * the freight lines counted from its code have been written through AddDiscount and
 * SaveDiscountSchedule. Statements run on the passed command. Failures are logged or shown in a
 * message box and turn the returned flag to false instead of propagating.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers. The result is true
        /// only if none of the catch blocks below ran; a failed statement does not stop later rows
        /// unless the exception reaches the outermost catch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SyncRecords(string invoiceKind, bool writeLog, string tableName, SQLiteConnection connection, SQLiteTransaction transaction, SQLiteCommand command, DataTable cardTable, DataTable invoiceTable, string taxCode, string invoiceNumber)
        {
            bool success = true;
            string insertSql = "";
            string negateSql = "";
            string pendingSql = "";
            // Selects the source rows for this invoice, passing each value through EscapeSqlText
            // before it goes between the quotes of the DataTable filter. Rows are handled in the
            // order returned, and the line numbering below depends on rows of one invoice arriving
            // together.
            DataRow[] rows = invoiceTable.Select("发票种类 = '" + EscapeSqlText(invoiceKind) + "' and 税务登记编码 = '" + EscapeSqlText(taxCode) + "' and 发票号码 = '" + EscapeSqlText(invoiceNumber) + "'");
            string scanFlag = "";
            string lastTaxCode = "";
            string lastInvoiceNumber = "";
            string invoiceTypeName = "";
            // Position of the row within its invoice: 1 for the first row, one more for each
            // following row with the same tax code and invoice number, and back to 1 when either
            // changes.
            int lineNumber = 0;
            string invoiceCode = "";
            string issueDate = "";
            string taxPeriod = "";
            string issuer = "";
            string reissueFlag = "";
            string adminFlag = "";
            string invoiceStatus = "";
            string negativeFlag = "";
            string voidFlag = "";
            string cancelFlag = "";
            string savedInvoiceCode = "";
            string savedVoidFlag = "";
            string savedCancelFlag = "";
            string firstReissueFlag = "";
            bool reissueUpdated = false;
            // Card date used until a matching card row supplies one; 1899-12-30 is day zero of the
            // OLE Automation date scheme. A blank date cell leaves the previous value in place.
            DateTime cardDate = new DateTime(1899, 12, 30);
            // Set while a VAT special invoice waits for its freight lines; pendingSql holds that
            // invoice's insert, and the saved fields hold the code and flags SaveDiscountSchedule
            // needs later.
            bool pendingInsert = false;
            // remainingCount is how many freight lines the pending VAT special invoice still
            // expects; dashIndex is the dash position in that invoice's code and is handed on to
            // SaveDiscountSchedule.
            int remainingCount = 0; int dashIndex = 0;
            // Counts freight lines handled so far and numbers their inserts; it is never reset in
            // this method, so every later VAT special invoice's count is reduced by all freight
            // lines seen before it.
            int entryCounter = 0;
            // 打开数据库连接
            if (connection.State == System.Data.ConnectionState.Closed)
            {
                // Opened only when closed and not closed here, so the caller gets the connection
                // back open.
                connection.Open();
            }
            // Exceptions the inner handlers do not catch land in the outer catch and end
            // processing of all remaining rows. Examples are a dash too early in the code or a
            // non-numeric count while parsing it.
            try
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    #region
                    scanFlag = rows[i][0].ToString();//启用扫描标志
                    // The taxCode and invoiceNumber parameters are overwritten with the row's
                    // values, so the lookups, statements and log lines below use what the row
                    // holds.
                    taxCode = rows[i][1].ToString();//税务登记号
                    invoiceNumber = rows[i][2].ToString();//发票号码
                    // Both trackers are empty before the first row, and also after a row whose tax
                    // code and invoice number were both empty. In either case numbering advances
                    // without comparing to a previous invoice.
                    if (lastTaxCode == "" && lastInvoiceNumber == "")
                    {
                        // 第一次取值
                        lineNumber++;
                        try
                        {
                            // Card rows are matched by putting the tax code in the 联名卡代码 column,
                            // and only the first match is used. With no match the [0] index
                            // throws, the catch reports it, and the earlier cardDate stays in use.
                            DataRow[] firstCardRows = cardTable.Select("联名卡代码 = '" + EscapeSqlText(taxCode) + "' and 发票号码 = '" + EscapeSqlText(invoiceNumber) + "'");
                            if (invoiceKind == "1")
                            {
                                // Invoice kind "1" takes its date from card column 21, every other
                                // kind from column 14. Convert.ToDateTime throws on unparseable
                                // text, which the same catch handles.
                                if (!firstCardRows[0][21].ToString().Equals(string.Empty))
                                {
                                    cardDate = Convert.ToDateTime(firstCardRows[0][21].ToString());
                                }
                            }
                            else
                            {
                                if (!firstCardRows[0][14].ToString().Equals(string.Empty))
                                {
                                    cardDate = Convert.ToDateTime(firstCardRows[0][14].ToString());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The row is still processed after this failure, using whatever
                            // cardDate was set before.
                            success = false;
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    else
                    {
                        // 不是第一次取值
                        if (lastTaxCode == taxCode & lastInvoiceNumber == invoiceNumber)//相同单据
                        {
                            // Same invoice as the previous row, so only the line number advances
                            // and the card date found for the invoice's first row is reused.
                            lineNumber++;
                        }
                        else//不同单据
                        {
                            // A new invoice starts: numbering restarts at 1 and its card date is
                            // looked up the same way as for the very first row.
                            lineNumber = 1;
                            try
                            {
                                DataRow[] cardRows = cardTable.Select("联名卡代码 = '" + EscapeSqlText(taxCode) + "' and 发票号码 = '" + EscapeSqlText(invoiceNumber) + "'");
                                if (invoiceKind == "1")
                                {
                                    if (!cardRows[0][21].ToString().Equals(string.Empty))
                                    {
                                        cardDate = Convert.ToDateTime(cardRows[0][21].ToString());
                                    }
                                }
                                else
                                {
                                    if (!cardRows[0][14].ToString().Equals(string.Empty))
                                    {
                                        cardDate = Convert.ToDateTime(cardRows[0][14].ToString());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                success = false;
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                            }
                        }
                    }
                    // 记录日志
                    if (writeLog)
                    {
                        // Logs scan flag, tax code, invoice number and computed line number, for
                        // example "0,T1,00012345,2" for the second line of an invoice.
                        InvoiceExport2.InvoiceLogWriter.WriteLog(scanFlag + "," + taxCode + "," + invoiceNumber + "," + lineNumber.ToString());
                    }
                    // Kept for the next row's same-invoice comparison.
                    lastTaxCode = taxCode;
                    lastInvoiceNumber = invoiceNumber;
                    invoiceTypeName = rows[i][3].ToString();

                    //发票代码
                    invoiceCode = CleanCode(rows[i][4].ToString());
                    //开票日期
                    issueDate = rows[i][5].ToString();

                    //取税款所属期
                    taxPeriod = CleanCode(rows[i][6].ToString());
                    //开票人
                    issuer = rows[i][7].ToString();

                    //取重开标志
                    reissueFlag = rows[i][8].ToString();
                    // The first line's reissue flag becomes the reference for the invoice, and the
                    // guard is cleared so each invoice can trigger the update below at most once.
                    if (lineNumber == 1)
                    {
                        firstReissueFlag = rows[i][8].ToString();
                        reissueUpdated = false;
                    }
                    else
                    {
                        if (firstReissueFlag != reissueFlag && !reissueUpdated)
                        {
                            // 更新发票重开标志
                            try
                            {
                                command.CommandText = BuildTableReference(taxCode, invoiceNumber);
                                command.ExecuteNonQuery();
                                reissueUpdated = true;
                            }
                            catch (Exception ex)
                            {
                                success = false;
                                System.Windows.Forms.MessageBox.Show(ex.Message);
                            }
                        }
                    }
                    //超管理员
                    adminFlag = rows[i][9].ToString();
                    //发票状态
                    invoiceStatus = rows[i][10].ToString();

                    //取销项负数发票标志
                    negativeFlag = rows[i][11].ToString();
                    //取作废标志
                    voidFlag = rows[i][12].ToString();
                    //取发票注销标志
                    cancelFlag = rows[i][13].ToString();
                    if (invoiceTypeName == "增值税专用发票")
                    {
                        dashIndex = invoiceCode.IndexOf("-");
                        if (invoiceCode.IndexOf("-") > -1)
                        {
                            // The expected freight count is the number between index 4 and the
                            // dash, minus freight lines already counted. For code "XXXX3-7" with
                            // entryCounter 0, Substring(4, 1) gives "3" and remainingCount is 3. A
                            // dash at index 4 or earlier makes the substring empty or the length
                            // negative, and that throws.
                            remainingCount = Convert.ToInt32(invoiceCode.Substring(4, dashIndex - 4)) - entryCounter;
                        }
                        else
                        {
                            // A code without a dash expects one freight line, less those already
                            // counted.
                            remainingCount = 1 - entryCounter;
                        }
                        // A positive count defers this invoice: its insert is built now but runs
                        // only once the freight lines bring remainingCount to zero. A count of
                        // zero or below lets the row continue to the general insert path.
                        if (remainingCount > 0)
                        {
                            pendingInsert = true;
                            savedInvoiceCode = invoiceCode;
                            savedVoidFlag = voidFlag;
                            savedCancelFlag = cancelFlag;

                            // Keeps this row's own lineNumber for the deferred insert. Tax period
                            // and flags are spliced in unquoted, so they must be numeric text for
                            // the statement to parse.
                            pendingSql = "insert into abc_commdb select  " + scanFlag + ",'" + EscapeSqlText(taxCode) + "','" + EscapeSqlText(invoiceNumber) + "'" +
                                                 "," + lineNumber.ToString() + ",'" + EscapeSqlText(invoiceTypeName) + "','" + invoiceCode + "','" + EscapeSqlText(issueDate) + "'," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + ",'" + EscapeSqlText(issuer) + "','" + cardDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("insert into abc_commdb select  " + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                 "," + lineNumber.ToString() + "," + invoiceTypeName + "," + invoiceCode + "," + issueDate + "," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            // Skips the rest of the loop body; nothing is written for this row
                            // until pendingSql runs.
                            continue;
                        }
                    }
                    // Freight VAT special lines use up the pending count, are recorded through
                    // AddDiscount, and are inserted numbered by entryCounter instead of
                    // lineNumber.
                    if (invoiceTypeName == "货物运输业增值税专用发票")
                    {
                        if (remainingCount > 0)
                        {
                            // Guarded so a freight line arriving with nothing pending cannot push
                            // the count below zero.
                            remainingCount = remainingCount - 1; //货运专票份数减1，即抵打-1份
                        }
                        AddDiscount(errorMessages, logLines, sourceDates, lineNumber, voidFlag, cancelFlag, entryCounter);
                        entryCounter++;

                        // Freight lines are written here only while a VAT special invoice is
                        // pending; otherwise they go on to the checks below.
                        if (pendingInsert)
                        {
                            // 插入启用扫描
                            insertSql = "insert into abc_commdb select  " + scanFlag + ",'" + EscapeSqlText(taxCode) + "','" + EscapeSqlText(invoiceNumber) + "'" +
                                                 "," + entryCounter.ToString() + ",'" + EscapeSqlText(invoiceTypeName) + "','" + invoiceCode + "','" + EscapeSqlText(issueDate) + "'," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + ",'" + EscapeSqlText(issuer) + "','" + cardDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("insert into abc_commdb select  " + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                 "," + entryCounter.ToString() + "," + invoiceTypeName + "," + invoiceCode + "," + issueDate + "," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            negateSql = "insert into negate_invoice_glps select  " + scanFlag + ",'" + EscapeSqlText(taxCode) + "','" + EscapeSqlText(invoiceNumber) + "'" +
                                                " ," + entryCounter.ToString() + ",'" + invoiceCode + "','" + EscapeSqlText(issueDate) + "'," + taxPeriod + "," + voidFlag + "," + reissueFlag + "," + cancelFlag
                                                + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + ",'" + EscapeSqlText(issuer) + "','" + cardDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("insert into negate_invoice_glps select  " + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                "," + entryCounter.ToString() + "," + invoiceCode + "," + issueDate + "," + taxPeriod + "," + voidFlag + "," + reissueFlag + "," + cancelFlag
                                                + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            // Each of the two inserts has its own try, so a failed scan-table
                            // insert still lets the negative-detail insert run, and each failure
                            // is logged and shown.
                            try
                            {
                                command.CommandText = insertSql;
                                command.ExecuteNonQuery();
                                if (writeLog)
                                {
                                    InvoiceExport2.InvoiceLogWriter.WriteLog("Insert Successed");
                                }
                            }
                            catch (Exception ex)
                            {
                                success = false;
                                string ErrMessage = "插入启用扫描表失败" + scanFlag + "," + taxCode + "," + invoiceNumber + "," + ex.Message;
                                InvoiceExport2.InvoiceLogWriter.WriteLog(ErrMessage);
                                System.Windows.Forms.MessageBox.Show(ErrMessage);
                            }
                            // 货运专票作废、冲红进不正数发票明细表，保持与其他发票一致
                            if (invoiceTypeName != "增值税专用发票")
                            {
                                // 插入不正数发票明细表
                                try
                                {
                                    command.CommandText = negateSql;
                                    command.ExecuteNonQuery();
                                    if (writeLog)
                                    {
                                        InvoiceExport2.InvoiceLogWriter.WriteLog("Insert Successed");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    success = false;
                                    string ErrMessage = "插入启用扫描表失败" + scanFlag + "," + taxCode + "," + invoiceNumber + "," + ex.Message;
                                    InvoiceExport2.InvoiceLogWriter.WriteLog(ErrMessage);
                                    System.Windows.Forms.MessageBox.Show(ErrMessage);
                                }
                            }
                        }

                        // When this freight line brings the count to zero, the discount schedule
                        // is saved with the pending VAT invoice's saved code and flags rather than
                        // the freight row's.
                        if (pendingInsert && remainingCount == 0)
                        {
                            SaveDiscountSchedule(savedInvoiceCode, savedVoidFlag, savedCancelFlag, dashIndex, lineNumber, entryCounter, i, errorMessages, logLines, sourceDates, command, taxCode, invoiceNumber, writeLog);
                        }
                    }
                    // Runs the deferred VAT insert on the freight row that brings its count to
                    // zero. With a code count of 2, rows VAT, freight, freight give freight
                    // inserts numbered 1 and 2, then SaveDiscountSchedule, then the VAT insert,
                    // all while handling the second freight row. Otherwise, the else-if below
                    // takes rows whose code lacks one resource-table marker and whose type name
                    // differs from another resource-table value.
                    if (pendingInsert && pendingSql != "" && remainingCount == 0)
                    {
                        try
                        {
                            command.CommandText = pendingSql;
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                        // Clearing both lets a following VAT special invoice set up its own
                        // pending insert.
                        pendingSql = "";
                        pendingInsert = false;
                    }
                    else if (invoiceCode.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(42946)) <= -1 && !(invoiceTypeName == ResourceStrings.StringTable.P2jajGuC7a(30340)))
                    {
                        // Scan flag "1" rows get a shorter statement whose prefix and date format
                        // come from the resource table. It omits issue date, tax period, admin
                        // flag, status and negative flag.
                        if (scanFlag == "1")
                        {
                            insertSql = ResourceStrings.StringTable.P2jajGuC7a(24438) + scanFlag + "," + taxCode + ",'" + invoiceNumber + "'" +
                                                 "," + lineNumber.ToString() + "," + invoiceTypeName + "," + invoiceCode + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + issuer + ",'" + cardDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(23610)) + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(24404) + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                 "," + lineNumber.ToString() + "," + invoiceTypeName + "," + invoiceCode + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        else
                        {
                            // Other scan flags get the full abc_commdb row and a matching
                            // negate_invoice_glps row, both numbered by lineNumber.
                            insertSql = "insert into abc_commdb select  " + scanFlag + ",'" + EscapeSqlText(taxCode) + "','" + EscapeSqlText(invoiceNumber) + "'" +
                                                 "," + lineNumber.ToString() + ",'" + EscapeSqlText(invoiceTypeName) + "','" + invoiceCode + "','" + EscapeSqlText(issueDate) + "'," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + ",'" + EscapeSqlText(issuer) + "','" + cardDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("insert into abc_commdb select  " + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                 "," + lineNumber.ToString() + "," + invoiceTypeName + "," + invoiceCode + "," + issueDate + "," + taxPeriod + "," + voidFlag + "," + reissueFlag
                                                 + "," + cancelFlag + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            negateSql = "insert into negate_invoice_glps select  " + scanFlag + ",'" + EscapeSqlText(taxCode) + "','" + EscapeSqlText(invoiceNumber) + "'" +
                                                " ," + lineNumber.ToString() + ",'" + invoiceCode + "','" + EscapeSqlText(issueDate) + "'," + taxPeriod + "," + voidFlag + "," + reissueFlag + "," + cancelFlag
                                                + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + ",'" + EscapeSqlText(issuer) + "','" + cardDate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("insert into negate_invoice_glps select  " + scanFlag + "," + taxCode + "," + invoiceNumber +
                                                "," + lineNumber.ToString() + "," + invoiceCode + "," + issueDate + "," + taxPeriod + "," + voidFlag + "," + reissueFlag + "," + cancelFlag
                                                + "," + adminFlag + "," + invoiceStatus + "," + negativeFlag + "," + issuer + "," + cardDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        // 插入启用扫描表
                        try
                        {
                            // A failed insert is logged with scan flag, tax code and invoice
                            // number, then shown, and the row's next step still runs.
                            command.CommandText = insertSql;
                            command.ExecuteNonQuery();
                            if (writeLog)
                            {
                                InvoiceExport2.InvoiceLogWriter.WriteLog("Insert Successed");
                            }
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            string ErrMessage = "插入启用扫描表失败" + scanFlag + "," + taxCode + "," + invoiceNumber + "," + ex.Message;
                            InvoiceExport2.InvoiceLogWriter.WriteLog(ErrMessage);
                            System.Windows.Forms.MessageBox.Show(ErrMessage);
                        }
                        // Every type except the VAT special one also goes into the negative-detail
                        // table. The VAT special type instead has its discount schedule saved with
                        // its own code and flags.
                        if (invoiceTypeName != "增值税专用发票")
                        {
                            // 插入不正数发票明细表
                            try
                            {
                                command.CommandText = negateSql;
                                command.ExecuteNonQuery();
                                if (writeLog)
                                {
                                    InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30402));
                                }
                            }
                            catch (Exception ex)
                            {
                                success = false;
                                string ErrMessage = "插入不正数发票明细表失败" + scanFlag + "," + taxCode + "," + invoiceNumber + "," + ex.Message;
                                InvoiceExport2.InvoiceLogWriter.WriteLog(ErrMessage);
                                System.Windows.Forms.MessageBox.Show(ErrMessage);
                            }
                        }
                        else
                        {
                            // Reached by a VAT special row that was not deferred, meaning its code
                            // count minus entryCounter was zero or below.
                            SaveDiscountSchedule(invoiceCode, voidFlag, cancelFlag, dashIndex, lineNumber, entryCounter, i, errorMessages, logLines, sourceDates, command, taxCode, invoiceNumber, writeLog);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                // Ends the loop, so rows after the failing one are not processed.
                success = false;
                InvoiceExport2.InvoiceLogWriter.WriteLog(e.Message);
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            // False if any step above failed.
            return success;
        }
    }
}
