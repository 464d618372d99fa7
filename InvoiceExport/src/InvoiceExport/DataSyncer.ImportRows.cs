/*
 * Imports the rows of a worksheet's DataTable into SQLite tables by building one INSERT statement
 * per row from the row's cell text and running it through a shared SQLiteCommand.
 * ImportFilteredRows and ImportTableByType pick rows with DataTable.Select and choose a worker by
 * sheet name and flags. ImportRowsDetailed and ImportRowsWithTaxCode first delete the unit's
 * earlier rows. Each row is then written to the 往来明细明细账当前模板 table and, unless it is an
 * opening-balance row, to a second table. ImportGroupedRows writes every row to 往来明细账草稿箱. In these
 * three workers a failed statement is logged, shown in a MessageBox and makes the result false,
 * and the loop goes on; opening-balance rows also feed AddDiscount and SaveDiscountSchedule
 * through class members such as entryCounter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
using InvoiceExport2;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        #region 类型账户
        /// <summary>
        /// 插入信息到原始表和账户表中的子目表中   类型账户
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ImportRowsDetailed(InvoiceLogWriter systemInfoProvider, SQLiteCommand mCmd, DataTable sourceTable, DataRow[] rows, string sheetName, string tableName, string subsidiaryCode, DateTime recordDate, int year, bool useTaxCode, bool isReTestUseINI)
        {
            // success starts true and only ever turns false; each failing statement below is
            // logged and shown, then work continues, so one bad row does not stop the rows after
            // it.
            bool success = true;
            // startIndex is never changed in this method, so SaveDiscountSchedule always receives
            // 0 for it.
            int startIndex = 0;
            // rowNumber counts the rows actually written: it is raised for each row and lowered
            // again for skipped rows. It is still 0 while the deletes run, so their log and error
            // texts report 0.
            int rowNumber = 0;
            try
            {
                // Removes this unit's earlier rows from the table named by tableName before
                // reimporting, so a rerun replaces them instead of adding duplicates. The values
                // go into the SQL text directly through string.Format.
                mCmd.CommandText = string.Format("delete  from  {0} where [单位标记]='{1}'", tableName, subsidiaryCode);
                mCmd.ExecuteNonQuery();
                if (isReTestUseINI)
                {
                    InvoiceLogWriter.WriteLog(string.Format("已将原始表单位标记中有{0}的数据全部删除", rowNumber.ToString()));
                }
            }
            catch (Exception ex)
            {
                success = false;
                string message = string.Format("删除原始表中的数据出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                InvoiceLogWriter.WriteLog(message);
                MessageBox.Show(message);
            }
            try
            {
                // Second delete, on 往来明细明细账, matching [单位标记] against tableName and 类型账户 against
                // subsidiaryCode; it runs even when the first delete failed.
                mCmd.CommandText = string.Format("delete  from  往来明细明细账 where [单位标记]='{0}' and 类型账户='{1}'", tableName, subsidiaryCode);
                mCmd.ExecuteNonQuery();
                if (isReTestUseINI)
                {
                    InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账单位标记中有{0}的数据全部删除", rowNumber.ToString()));
                }
            }
            catch (Exception ex)
            {
                success = false;
                string message = string.Format("删除类型账户中的数据出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                InvoiceLogWriter.WriteLog(message);
                MessageBox.Show(message);
            }
            // Both builders are reused for every row and cleared at the top of each pass.
            // templateSql targets the template table and detailSql the detail table; they receive
            // the same values in the same order except for column 12 on opening-balance rows.
            StringBuilder templateSql = new StringBuilder();
            StringBuilder detailSql = new StringBuilder();
            // previousBalance holds column 9 of the first counted row, parsed as a double with
            // blank as 0.0, and is not updated afterwards, so later rows are compared with that
            // first value. Once a FormatPair command succeeds, balanceUpdated makes later rows
            // skip it.
            double previousBalance = 0.0;
            bool balanceUpdated = false;
            for (int i = 0; i < rows.Length; i++)
            {
                rowNumber++;
                detailSql.Clear();
                templateSql.Clear();
                // The prefix opens the value list with a quote; every appended value ends with
                // "','" so the next one starts inside quotes, and only the last column closes the
                // list with "')".
                detailSql.Append("insert into 往来明细明细账(单位标记,序号,会计科目编码,往来单位编码,子目编码,类型账户,期初贷方,期初借方,发票编号,发票金额,类别,是否为暂估,发生日期,科目余额方向,摘要,方向,单位,币别,年度,创建人,创建时间) values('");
                templateSql.Append("insert into 往来明细明细账当前模板(单位标记,序号,会计科目编码,往来单位编码,子目编码,类型账户,期初贷方,期初借方,发票编号,发票金额,类别,是否为暂估,发生日期,科目余额方向,摘要,方向,单位,币别,年度,创建人,创建时间) values('");
                // Column 4 decides the row's kind: "00" and "1" are skipped, "期初余额" marks an
                // opening-balance row, and anything else is a normal detail row. Columns 5, 8 and
                // 10 are kept for the opening-balance helpers.
                string code = rows[i][4].ToString();
                string column5Value = rows[i][5].ToString();
                string column8Value = rows[i][8].ToString();
                string column10Value = rows[i][10].ToString();
                if (code.Equals("00") || code.Equals("1"))
                {
                    // Undoes the increment so a skipped row leaves no gap: for rows whose column 4
                    // is "A", "00", "B", the two written rows get rowNumber 1 and 2.
                    rowNumber--;
                }
                else
                {
                    if (code.ToString().Equals("期初余额"))
                    {
                        // Records the opening-balance row through AddDiscount and then advances
                        // entryCounter, which SaveDiscountSchedule also receives below, so the
                        // value passed there is already one past this entry.
                        AddDiscount(errorMessages, logLines, sourceDates, rowNumber, column8Value, column10Value, entryCounter);
                        entryCounter++;
                    }
                    // && binds tighter than ||, so this reads (i == 0 and more than one row) or
                    // the first counted row. For example, if rows 0 and 1 carry skipped codes, row
                    // 2 gets rowNumber 1 and sets the baseline.
                    if (i == 0 && rows.Length > 1 || rowNumber.Equals(1))
                    {
                        previousBalance = (rows[i][9].ToString().Trim().Equals(string.Empty) ? 0.0 : Convert.ToDouble(rows[i][9]));
                    }
                    else if ((rows.Length == 1 && string.IsNullOrEmpty(rows[i][9].ToString())) || (i != 0 && !rows.Length.Equals(1) && previousBalance != (rows[i][9].ToString().Trim().Equals(string.Empty) ? 0.0 : Convert.ToDouble(rows[i][9])) && !balanceUpdated))
                    {
                        // Reached when a later row's column 9 differs from the baseline, or when
                        // the only row has an empty column 9. For example, a baseline of 100.0 and
                        // a later row holding 80 runs the FormatPair statement, after which
                        // balanceUpdated blocks repeats.
                        try
                        {
                            mCmd.CommandText = systemInfoProvider.FormatPair(tableName, subsidiaryCode);
                            mCmd.ExecuteNonQuery();
                            balanceUpdated = true;
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            string errorText = tableName + ";" + subsidiaryCode + ";" + ex.Message;
                            MessageBox.Show(errorText);
                            InvoiceLogWriter.WriteLog(errorText);
                        }
                    }
                    // Maps source columns by position onto the INSERT value lists, so
                    // sourceTable's column order has to line up with the column lists of the two
                    // prefixes.
                    for (int j = 0; j < sourceTable.Columns.Count; j++)
                    {
                        if (j == 2)
                        {
                            // Column 2 is followed by the running rowNumber; column 3 is never
                            // copied, so the number takes its place in the value list.
                            templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + rowNumber + "','");
                            detailSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + rowNumber + "','");
                        }
                        else if (j != 3)
                        {
                            if (j == 4)
                            {
                                templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                                detailSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                            }
                            else if (j == 12 && code.Equals("期初余额"))
                            {
                                // Opening-balance rows get the literal 是 in the template instead
                                // of column 12. detailSql gets nothing here, and it is never
                                // executed for these rows.
                                templateSql.Append("是','");
                            }
                            else if (j == 14)
                            {
                                // Column 14 becomes a direction code: "1" for 借方余额 and "2" for any
                                // other text, blank included. It is followed by
                                // recordDate.ToLongDateString(), whose format depends on the
                                // current culture.
                                string direction = (rows[i][j].ToString().Trim().Equals("借方余额") ? "1" : "2");
                                templateSql.Append(direction + "','" + recordDate.ToLongDateString() + "','");
                                detailSql.Append(direction + "','" + recordDate.ToLongDateString() + "','");
                            }
                            else if (j == 15)
                            {
                                // Column 15 is followed by the year argument, so columns 2, 14 and
                                // 15 each add one extra value to the list.
                                templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + year.ToString() + "','");
                                detailSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + year.ToString() + "','");
                            }
                            else
                            {
                                // Only the last column closes the statement; every other column
                                // leaves a trailing "','" and moves on to the next j.
                                if (j != sourceTable.Columns.Count - 1)
                                {
                                    templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                                    detailSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                                    continue;
                                }
                                templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "')");
                                detailSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "')");
                            }
                        }
                    }
                    // The template insert runs for every counted row, opening-balance rows
                    // included.
                    try
                    {
                        mCmd.CommandText = templateSql.ToString();
                        mCmd.ExecuteNonQuery();
                        if (isReTestUseINI)
                        {
                            InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账当前模板插入一条记录,currentGetTableRowIndex = {0}", rowNumber.ToString()));
                        }
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        string message = string.Format("插入往来明细明细账当前模板出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                        InvoiceLogWriter.WriteLog(message);
                        MessageBox.Show(message);
                    }
                    // Normal rows go to 往来明细明细账. Opening-balance rows skip that table and go to
                    // SaveDiscountSchedule instead, with columns 5, 8 and 10, the position i and
                    // the current rowNumber.
                    if (!code.Equals("期初余额"))
                    {
                        try
                        {
                            mCmd.CommandText = detailSql.ToString();
                            mCmd.ExecuteNonQuery();
                            if (isReTestUseINI)
                            {
                                InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账插入一条记录,currentGetTableRowIndex = {0}", rowNumber.ToString()));
                            }
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            string message = string.Format("插入往来明细明细账出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                            InvoiceLogWriter.WriteLog(message);
                            MessageBox.Show(message);
                        }
                    }
                    else
                    {
                        SaveDiscountSchedule(column5Value, column8Value, column10Value, startIndex, rowNumber, entryCounter, i, errorMessages, logLines, sourceDates, mCmd, tableName, subsidiaryCode, isReTestUseINI);
                    }
                }
            }
            // False if any delete, FormatPair statement or insert failed, although every row after
            // the failure was still attempted.
            return success;
        }
        #endregion
        #region 子目账户

        /// <summary>
        /// 插入信息到原始表和账户表中的子目表中   子目账户
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ImportRowsWithTaxCode(InvoiceLogWriter systemInfoProvider, SQLiteCommand mCmd, DataTable sourceTable, DataRow[] rows, string sheetName, string tableName, string subsidiaryCode, DateTime recordDate, int year, bool useTaxCode, bool isReTestUseINI)
        {
            // Follows the same delete-then-insert flow as ImportRowsDetailed. The second statement
            // per row targets 原始数据暂存表, and the trailing values include a tax code.
            bool success = true;
            int startIndex = 0;
            int rowNumber = 0;
            // taxCode defaults to InvoiceLogWriter.DatabaseFolder; when useTaxCode is set it is
            // replaced by element 0 of StartForm.DataImportTaxCode.
            string taxCode = InvoiceLogWriter.DatabaseFolder;
            if (useTaxCode)
            {
                taxCode = FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0];
            }
            try
            {
                // Same two deletes as ImportRowsDetailed, both run before any row is inserted.
                mCmd.CommandText = string.Format("delete  from  {0} where [单位标记]='{1}'", tableName, subsidiaryCode);
                mCmd.ExecuteNonQuery();
                if (isReTestUseINI)
                {
                    InvoiceLogWriter.WriteLog(string.Format("已将原始表单位标记中有{0}的数据全部删除", rowNumber.ToString()));
                }
            }
            catch (Exception ex)
            {
                success = false;
                string message = string.Format("删除原始表中的数据出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                InvoiceLogWriter.WriteLog(message);
                MessageBox.Show(message);
            }
            try
            {
                mCmd.CommandText = string.Format("delete  from  往来明细明细账 where [单位标记]='{0}' and 类型账户='{1}'", tableName, subsidiaryCode);
                mCmd.ExecuteNonQuery();
                if (isReTestUseINI)
                {
                    InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账单位标记中有{0}的数据全部删除", rowNumber.ToString()));
                }
            }
            catch (Exception ex)
            {
                success = false;
                string message = string.Format("删除类型账户中的数据出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                InvoiceLogWriter.WriteLog(message);
                MessageBox.Show(message);
            }
            // stagingSql collects values for 原始数据暂存表 and templateSql for the template table; both
            // are rebuilt from scratch on every row.
            StringBuilder stagingSql = new StringBuilder();
            StringBuilder templateSql = new StringBuilder();
            double previousBalance = 0.0;
            bool balanceUpdated = false;
            for (int i = 0; i < rows.Length; i++)
            {
                rowNumber++;
                stagingSql.Clear();
                templateSql.Clear();
                stagingSql.Append("insert into [原始数据暂存表]([单位标记],[币别],[子目编码],[科目余额（借）],[科目余额（贷）],[期初贷方],[期初借方],[期末借方],[期末贷方],[年度],[日期],[当前标记]) values('");
                templateSql.Append("insert into 往来明细明细账当前模板(单位标记,序号,会计科目编码,往来单位编码,子目编码,类型账户,期初贷方,期初借方,发票编号,发票金额,类别,是否为暂估,发生日期,科目余额方向,摘要,方向,单位,币别,年度,创建人,创建时间) values('");
                string code = rows[i][4].ToString();
                string column5Value = rows[i][5].ToString();
                string column8Value = rows[i][8].ToString();
                string column10Value = rows[i][10].ToString();
                // Rows coded "00" or "1" are skipped and their number is reused, exactly as in
                // ImportRowsDetailed.
                if (code.Equals("00") || code.Equals("1"))
                {
                    rowNumber--;
                }
                else
                {
                    if (code.ToString().Equals("期初余额"))
                    {
                        AddDiscount(errorMessages, logLines, sourceDates, rowNumber, column8Value, column10Value, entryCounter);
                        entryCounter++;
                    }
                    // Same baseline capture on column 9 and same one-time FormatPair statement as
                    // ImportRowsDetailed.
                    if (i == 0 && rows.Length > 1 || rowNumber.Equals(1))
                    {
                        previousBalance = (rows[i][9].ToString().Trim().Equals(string.Empty) ? 0.0 : Convert.ToDouble(rows[i][9]));
                    }
                    else if ((rows.Length == 1 && string.IsNullOrEmpty(rows[i][9].ToString())) || (i != 0 && !rows.Length.Equals(1) && previousBalance != (rows[i][9].ToString().Trim().Equals(string.Empty) ? 0.0 : Convert.ToDouble(rows[i][9])) && !balanceUpdated))
                    {
                        try
                        {
                            mCmd.CommandText = systemInfoProvider.FormatPair(tableName, subsidiaryCode);
                            mCmd.ExecuteNonQuery();
                            balanceUpdated = true;
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            string errorText = tableName + ";" + subsidiaryCode + ";" + ex.Message;
                            MessageBox.Show(errorText);
                            InvoiceLogWriter.WriteLog(errorText);
                        }
                    }
                    for (int j = 0; j < sourceTable.Columns.Count; j++)
                    {
                        if (j == 2)
                        {
                            templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + rowNumber + "','");
                            // Both statements get column 2 followed by the running rowNumber;
                            // column 3 is dropped.
                            stagingSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + rowNumber + "','");
                        }
                        else if (j != 3)
                        {
                            if (j == 4)
                            {
                                // Column 4, the row-kind code, goes only into the template
                                // statement, so the staging value list is one value shorter here.
                                templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                            }
                            else if (j == 12 && code.Equals("期初余额"))
                            {
                                // Opening-balance rows get 是 for column 12 in the template only;
                                // the staging statement gets nothing, and it is never executed for
                                // these rows.
                                templateSql.Append("是','");
                            }
                            else if (j != sourceTable.Columns.Count - 1)
                            {
                                templateSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                                stagingSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                            }
                            else
                            {
                                // Unlike ImportRowsDetailed, the direction comes from the last
                                // column rather than column 14. This column closes both
                                // statements, so a last cell of 借方余额 ends the list as '1','<long
                                // date>','<taxCode>','<year>').
                                string direction = (rows[i][j].ToString().Trim().Equals("借方余额") ? "1" : "2");
                                templateSql.AppendFormat("{0}','{1}','{2}','{3}')", direction, recordDate.ToLongDateString(), taxCode, year.ToString());
                                stagingSql.AppendFormat("{0}','{1}','{2}','{3}')", direction, recordDate.ToLongDateString(), taxCode, year.ToString());
                            }
                        }
                    }
                    // The template insert runs for every counted row.
                    try
                    {
                        mCmd.CommandText = templateSql.ToString();
                        mCmd.ExecuteNonQuery();
                        if (isReTestUseINI)
                        {
                            InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账当前模板插入一条记录,currentGetTableRowIndex = {0}", rowNumber.ToString()));
                        }
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        string message = string.Format("插入往来明细明细账当前模板出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                        InvoiceLogWriter.WriteLog(message);
                        MessageBox.Show(message);
                    }
                    // Non-opening rows are written to 原始数据暂存表; opening-balance rows go to
                    // SaveDiscountSchedule with startIndex 0.
                    if (!code.Equals("期初余额"))
                    {
                        try
                        {
                            mCmd.CommandText = stagingSql.ToString();
                            mCmd.ExecuteNonQuery();
                            if (isReTestUseINI)
                            {
                                InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账插入一条记录,currentGetTableRowIndex = {0}", rowNumber.ToString()));
                            }
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            string message = string.Format("插入往来明细明细账出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", tableName, subsidiaryCode, rowNumber.ToString(), ex.Message);
                            InvoiceLogWriter.WriteLog(message);
                            MessageBox.Show(message);
                        }
                    }
                    else
                    {
                        SaveDiscountSchedule(column5Value, column8Value, column10Value, startIndex, rowNumber, entryCounter, i, errorMessages, logLines, sourceDates, mCmd, tableName, subsidiaryCode, isReTestUseINI);
                    }
                }
            }
            // The result records any failed statement, but ImportFilteredRows does not use it.
            return success;
        }
        #endregion
        /// <summary>
        /// 插入信息到原始表和账户表中的同一个表中
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ImportGroupedRows(InvoiceLogWriter systemInfoProvider, SQLiteCommand mCmd, DataTable sourceTable, DataRow[] rows, string sheetName, string subsidiaryCode, string type_name, DateTime recordDate, bool isReTestUseINI)
        {
            // Copies each selected row into 往来明细账草稿箱 with a positional INSERT that has no column
            // list, so the value order has to follow that table's column order.
            bool result = true;
            // Starts at -1 so the first row is numbered 0; this method skips no rows.
            int rowNumber = -1;
            StringBuilder insertSql = new StringBuilder();
            // Holds column 7 of the first row; it is set only when there is more than one row.
            string firstGroupValue = string.Empty;
            for (int i = 0; i < rows.Length; i++)
            {
                rowNumber++;
                insertSql.Clear();
                insertSql.Append("INSERT INTO 往来明细账草稿箱 VALUES('");
                // groupUpdated is declared inside the loop, so it is false at every check below.
                // The FormatPair statement can therefore run for each later row whose column 7
                // differs from the first row's.
                bool groupUpdated = false;
                if (i == 0 && rows.Length > 1)
                {
                    firstGroupValue = rows[i][7].ToString();
                }
                else if ((rows.Length == 1 && string.IsNullOrEmpty(rows[i][7].ToString())) || (i != 0 && !rows.Length.Equals(1) && firstGroupValue != rows[i][7].ToString() && !groupUpdated))
                {
                    try
                    {
                        // Here FormatPair receives subsidiaryCode and type_name; with a single row
                        // it runs only when column 7 is empty.
                        mCmd.CommandText = systemInfoProvider.FormatPair(subsidiaryCode, type_name);
                        mCmd.ExecuteNonQuery();
                        groupUpdated = true;
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        string errorText = subsidiaryCode + ";" + type_name + ";" + ex.Message;
                        MessageBox.Show(errorText);
                        InvoiceLogWriter.WriteLog(errorText);
                    }
                }
                for (int j = 0; j < sourceTable.Columns.Count; j++)
                {
                    if (j == 2)
                    {
                        // Column 2 is replaced by a key built as "C" + sheetName + "A" +
                        // subsidiaryCode, followed by type_name and rowNumber. For example,
                        // sheetName S, subsidiaryCode U, type_name T and row 0 give 'CSAU','T','0.
                        insertSql.Append(string.Concat("C" + sheetName, "A", subsidiaryCode, "','", type_name, "','", rowNumber));
                    }
                    else
                    {
                        // Columns 0 and 1 are not copied at all.
                        if (j == 0 || j == 1)
                        {
                            continue;
                        }
                        if (j == sourceTable.Columns.Count - 1)
                        {
                            // The last column is followed by recordDate's long date string with a
                            // trailing Q, which closes the statement.
                            insertSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','" + recordDate.ToLongDateString() + "Q')");
                        }
                        else
                        {
                            insertSql.Append(CleanCode(rows[i][j].ToString().Trim()) + "','");
                        }
                    }
                }
                // Each row is inserted on its own; a failure is logged and shown, and the next row
                // is still tried.
                try
                {
                    mCmd.CommandText = insertSql.ToString();
                    mCmd.ExecuteNonQuery();
                    if (isReTestUseINI)
                    {
                        InvoiceLogWriter.WriteLog(string.Format("已将往来明细明细账插入一条记录,currentGetTableRowIndex = {0}", rowNumber));
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    string message = string.Format("插入往来明细明细账出错 tableName={0},subsidiaryCode={1},currentI={2},异常信息:{3}", subsidiaryCode, type_name, rowNumber, ex.Message);
                    InvoiceLogWriter.WriteLog(message);
                    MessageBox.Show(message);
                }
            }
            return result;
        }

        /// <summary>
        /// Selects the rows of type_name whose [表名称], [单位标记] and [子目编码] equal rows, tableName and
        /// subsidiaryCode, ordered by [子目编码], and passes them to one of four workers. The
        /// 往来明细账草稿箱(列z) sheet goes to ReplaceRowsWithTaxCode or ReplaceInvoiceRows, and any other
        /// sheet goes to ImportRowsWithTaxCode or ImportRowsDetailed. In each pair, isReTestUseINI
        /// selects the second method. logDetails is passed on as the worker's last argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ImportFilteredRows(InvoiceLogWriter systemInfoProvider, FormerYearsInvoiceManagement.DealINI iniInfoProviders, SQLiteCommand mCmd, DataTable type_name, string rows, string tableName, string subsidiaryCode, double rate, DateTime recordDate, int year, bool useTaxCode, bool logDetails, bool isReTestUseINI)
        {
            bool result = true;
            // The filter values are written straight into the Select expression text.
            DataRow[] selectedRows = type_name.Select($"[表名称]='{rows}' and [单位标记]='{tableName}' and [子目编码]='{subsidiaryCode}'", "[子目编码]");
            // ToLower only changes the Latin letter, so both (列z) and (列Z) match.
            if (rows.ToLower().Equals("往来明细账草稿箱(列z)"))
            {
                if (!isReTestUseINI)
                {
                    ReplaceRowsWithTaxCode(mCmd, type_name, selectedRows, rows, tableName, subsidiaryCode, rate, recordDate, year, useTaxCode, logDetails);
                }
                else
                {
                    ReplaceInvoiceRows(mCmd, type_name, selectedRows, rows, tableName, subsidiaryCode, rate, recordDate, year, useTaxCode, logDetails);
                }
            }
            else if (!isReTestUseINI)
            {
                ImportRowsWithTaxCode(systemInfoProvider, mCmd, type_name, selectedRows, rows, tableName, subsidiaryCode, recordDate, year, useTaxCode, logDetails);
            }
            else
            {
                ImportRowsDetailed(systemInfoProvider, mCmd, type_name, selectedRows, rows, tableName, subsidiaryCode, recordDate, year, useTaxCode, logDetails);
            }
            // Always returns true; the chosen worker's result is discarded.
            return result;
        }

        /// <summary>
        /// Chooses the source table and worker by sheet name. The 往来明细账草稿箱(列z) sheet reads
        /// myTableList[7] and goes to InsertIndexedRows; any other sheet reads myTableList[6] and
        /// goes to ImportGroupedRows. Rows are filtered on [子目编码] equal to type_name, and the index
        /// used must exist in myTableList or the list access throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ImportTableByType(InvoiceLogWriter systemInfoProvider, FormerYearsInvoiceManagement.DealINI iniInfoProviders, SQLiteCommand mCmd, List<DataTable> myTableList, string rows, string tableName, string subsidiaryCode, string type_name, DateTime recordDate, bool logDetails)
        {
            bool result = true;
            DataRow[] selectedRows;
            if (!rows.Trim().ToLower().Equals("往来明细账草稿箱(列z)"))
            {
                selectedRows = myTableList[6].Select($"[子目编码]='{type_name}'", "[子目编码]");
            }
            else
            {
                selectedRows = myTableList[7].Select($"[子目编码]='{type_name}'", "[子目编码]");
            }
            // ImportGroupedRows receives rows as sheetName, tableName as subsidiaryCode and
            // subsidiaryCode as type_name, so its built key uses these caller values.
            if (rows.ToLower().Equals("往来明细账草稿箱(列z)"))
            {
                InsertIndexedRows(mCmd, myTableList[7], selectedRows, rows, tableName, subsidiaryCode, recordDate, logDetails);
            }
            else
            {
                ImportGroupedRows(systemInfoProvider, mCmd, myTableList[6], selectedRows, rows, tableName, subsidiaryCode, recordDate, logDetails);
            }
            // Always returns true, whatever the worker returned.
            return result;
        }
    }
}
