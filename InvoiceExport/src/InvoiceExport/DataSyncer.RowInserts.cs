/*
 * Builds and runs SQLite INSERT and DELETE statements that copy DataTable rows into INVOICE_GETED,
 * INVOICE_GETED_OTHER, BAOXIAO_PIAOJU and EXPENSE_DISCARD_ITEM. Each method walks a row column by
 * column and, for each column, appends a literal, a placeholder from BindValue, or nothing. The
 * SQL text and the command's parameter collection are therefore built together and must stay in
 * step. Every method reuses a caller-supplied SQLiteCommand and clears its parameters before each
 * statement, so BindValue numbering restarts at @v0. When ExecuteNonQuery throws, the error is
 * caught for that statement, written through InvoiceLogWriter, shown in a MessageBox and reported
 * by a false return value instead of being rethrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using FormerYearsInvoiceManagement;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        /// <summary>
        /// Inserts one DataTable row into INVOICE_GETED when targetTable is 0, or
        /// INVOICE_GETED_OTHER otherwise, and picks the column layout from invoiceType; invoiceNo
        /// and invoiceState appear only in log and message text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ExecuteRowInsert(SQLiteCommand command, System.Data.DataTable table, int rowIndex, string invoiceType, string invoiceNo, string invoiceState, DateTime importDate, short targetTable, bool verboseLog)
        {
            // Stays true unless assigning or executing the statement throws inside the try block
            // below.
            bool success = true;
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Clearing first makes BindValue number this statement's placeholders from @v0;
            // leftover parameters would shift every name and remain bound to the command.
            command.Parameters.Clear();
            // The four listed type strings share one layout, 代开发票 has its own, and every other
            // string falls to the final branch.
            if (invoiceType.Equals("营改增普通发票") || invoiceType.Equals("营改增 增值税专用发票") || invoiceType.Equals("通行费电子票") || invoiceType.Equals("通行费纸质票"))
            {
                if (targetTable.Equals((short)0))
                {
                    sql.Append("INSERT INTO INVOICE_GETED (INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_RENZHENG,INVOICE_COMPNAME,INVOICE_COMPCODE,"
                                + "INVOICE_COMPADDRESS_PHONE,INVOICE_COMPADDRESS_BANK,EXTRA1,INVOICE_DAOWEI,EXTRA2,INVOICE_JIESUANFANGSHI,INVOICE_SUMMONEY_NOTAX,"
                                + "INVOICE_SUMMONEY_TAX,INVOICE_SUMMONEY_TAXSUM,INVOICE_CHAIXIAN,INVOICE_TAXSUM,INVOICE_TAXRATE,CREATE_USER,EXTRA3,EXTRA4,EXTRA5) "
                                + "VALUES (");
                    // One value is appended per table column, in column order, and SQLite pairs
                    // them positionally with the column list above; the last column closes the
                    // list with ")".
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // When these columns hold exactly 是 or 否 after trimming, they become the
                        // literals '1' and '0'; any other text is bound as an ordinary value.
                        if (col == 22 || col == 23 || col == 24)
                        {
                            if (table.Rows[rowIndex][col].ToString().Trim().Equals("是"))
                            {
                                // Written straight into the SQL text, so it uses no parameter and
                                // does not advance the @v numbering.
                                sql.Append(string.Format("'{0}',", "1"));
                            }
                            else if (table.Rows[rowIndex][col].ToString().Trim().Equals("否"))
                            {
                                sql.Append(string.Format("'{0}',", "0"));
                            }
                            else
                            {
                                sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                            }
                        }
                        else if (col == 13)
                        {
                            // Column 13's cell is ignored and an empty string literal fills its
                            // slot.
                            sql.Append(string.Format("'{0}',", string.Empty));
                        }
                        else if (col == 14)
                        {
                            // Column 14's slot gets the import date in the current culture's short
                            // date pattern instead of the cell.
                            sql.Append(BindValue(command, importDate.ToShortDateString()) + ",");
                        }
                        else if (col == 18)
                        {
                            // Column 18 is Base64: it is decoded to bytes and read with
                            // Encoding.Default before CleanCode. Invalid Base64 throws
                            // FormatException here, outside the try block, so it reaches the
                            // caller and no failure is counted.
                            sql.Append(BindValue(command, CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))) + ",");
                        }
                        else if (col != (table.Columns.Count - 1))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                        }
                        else
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ")");
                        }
                    }
                }
                else
                {
                    sql.Append("INSERT INTO INVOICE_GETED_OTHER (INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_RENZHENG,INVOICE_COMPNAME,INVOICE_COMPCODE,"
                                + "INVOICE_COMPADDRESS_PHONE,INVOICE_COMPADDRESS_BANK,EXTRA1,INVOICE_DAOWEI,INVOICE_ZHUOBAOTIME,INVOICE_SUMMONEY_NOTAX,"
                                + "INVOICE_SUMMONEY_TAX,INVOICE_SUMMONEY_TAXSUM,INVOICE_TAXRATE,INVOICE_TAXSUM,CREATE_USER,EXTRA2,EXTRA3,EXTRA4,EXTRA5) "
                                + "VALUES (");
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // The list is closed at the second-to-last column and the last column is
                        // never written. For example, a 22-column table yields values from columns
                        // 0–20, which fill the 21 listed names, and column 21 is dropped.
                        if (col == (table.Columns.Count - 2))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ")");
                        }
                        else if (col != (table.Columns.Count - 1))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                        }
                    }
                }
            }
            else if (invoiceType.Equals("代开发票"))
            {
                if (targetTable.Equals((short)0))
                {
                    sql.Append("INSERT INTO INVOICE_GETED (INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_RENZHENG,INVOICE_COMPNAME,INVOICE_COMPCODE,"
                                + "INVOICE_COMPADDRESS_PHONE,INVOICE_COMPADDRESS_BANK,EXTRA1,INVOICE_DAOWEI,EXTRA2,INVOICE_JIESUANFANGSHI,EXTRA3,EXTRA4,"
                                + "INVOICE_SUMMONEY_NOTAX,INVOICE_SUMMONEY_TAX,INVOICE_SUMMONEY_TAXSUM,INVOICE_CHAIXIAN,INVOICE_TAXSUM,INVOICE_TAXRATE,CREATE_USER,EXTRA5,EXTRA6,EXTRA7) "
                                + "VALUES (");
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // In this layout the 是/否 conversion applies to columns 29 and 30.
                        if (col == 29 || col == 30)
                        {
                            if (table.Rows[rowIndex][col].ToString().Trim().Equals("是"))
                            {
                                sql.Append(string.Format("'{0}',", "1"));
                            }
                            else if (table.Rows[rowIndex][col].ToString().Trim().Equals("否"))
                            {
                                sql.Append(string.Format("'{0}',", "0"));
                            }
                            else
                            {
                                sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                            }
                        }
                        else if (col == 13)
                        {
                            // Column 13 is Base64-decoded the same way, and it also throws on
                            // invalid input before the try block.
                            sql.Append(BindValue(command, CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))) + ",");
                        }
                        else if (col == 20)
                        {
                            // Column 20's cell is replaced by an empty string literal.
                            sql.Append(string.Format("'{0}',", string.Empty));
                        }
                        else if (col == 21)
                        {
                            // Column 21 is Base64-decoded like column 13.
                            sql.Append(BindValue(command, CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))) + ",");
                        }
                        else if (col == 22)
                        {
                            // Column 22's slot receives the import date instead of the cell.
                            sql.Append(BindValue(command, importDate.ToShortDateString()) + ",");
                        }
                        else if (col != (table.Columns.Count - 1))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                        }
                        else
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ")");
                        }
                    }
                }
                else
                {
                    sql.Append("INSERT INTO INVOICE_GETED_OTHER (INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_RENZHENG,INVOICE_COMPNAME,INVOICE_COMPCODE,"
                                + "INVOICE_COMPADDRESS_PHONE,INVOICE_COMPADDRESS_BANK,EXTRA1,INVOICE_DAOWEI,INVOICE_ZHUOBAOTIME,INVOICE_SUMMONEY_NOTAX,"
                                + "INVOICE_SUMMONEY_TAX,INVOICE_SUMMONEY_TAXSUM,INVOICE_TAXRATE,INVOICE_TAXSUM,CREATE_USER,EXTRA2,EXTRA3,EXTRA4,EXTRA5) "
                                + "VALUES (");
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // As in the other INVOICE_GETED_OTHER branch, ")" is added at the
                        // second-to-last column, so the last iteration appends nothing.
                        if (col == (table.Columns.Count - 2))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ")");
                        }
                        else if (col != (table.Columns.Count - 1))
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                        }
                    }
                }
            }
            else
            {
                // This fallback layout always writes INVOICE_GETED, whatever targetTable holds.
                sql.Append("INSERT INTO INVOICE_GETED (INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_RENZHENG,INVOICE_COMPNAME,INVOICE_COMPCODE,"
                            + "INVOICE_COMPADDRESS_PHONE,INVOICE_COMPADDRESS_BANK,EXTRA1,INVOICE_DAOWEI,INVOICE_ZHUOBAOTIME,INVOICE_SUMMONEY_NOTAX,"
                            + "INVOICE_SUMMONEY_TAX,INVOICE_SUMMONEY_TAXSUM,INVOICE_TAXRATE,INVOICE_TAXSUM,CREATE_USER,EXTRA2,EXTRA3,EXTRA4,EXTRA5) "
                            + "VALUES (");
                for (int col = 0; col < table.Columns.Count; col++)
                {
                    // Here the 是/否 conversion applies to columns 35 and 36.
                    if (col == 35 || col == 36)
                    {
                        if (table.Rows[rowIndex][col].ToString().Trim().Equals("是"))
                        {
                            sql.Append(string.Format("'{0}',", "1"));
                        }
                        else if (table.Rows[rowIndex][col].ToString().Trim().Equals("否"))
                        {
                            sql.Append(string.Format("'{0}',", "0"));
                        }
                        else
                        {
                            sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                        }
                    }
                    else if (col == 28)
                    {
                        // Column 28 becomes an empty string literal.
                        sql.Append(string.Format("'{0}',", string.Empty));
                    }
                    else if (col == 29)
                    {
                        // Column 29 is Base64-decoded, with the same exception behaviour as the
                        // other decoded columns.
                        sql.Append(BindValue(command, CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))) + ",");
                    }
                    else if (col == 30)
                    {
                        // Column 30's slot receives the import date.
                        sql.Append(BindValue(command, importDate.ToShortDateString()) + ",");
                    }
                    else if (col != (table.Columns.Count - 1))
                    {
                        sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ",");
                    }
                    else
                    {
                        sql.Append(BindValue(command, CleanCode(table.Rows[rowIndex][col].ToString().Trim())) + ")");
                    }
                }
            }
            // This summary is logged on every call, before execution and whatever verboseLog is.
            InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("导入发票插入语句组成：发票种类{0}，发票号码{1}，发票状态{2}。", invoiceType, invoiceNo, invoiceState));
            if (verboseLog)
            {
                // The logged SQL shows only @vN placeholders and literals, not the bound values.
                InvoiceExport2.InvoiceLogWriter.WriteLog(sql.ToString());
            }
            try
            {
                // CommandText is set only after every placeholder is bound, so the text and the
                // parameter collection match.
                command.CommandText = sql.ToString();
                command.ExecuteNonQuery();

                if (verboseLog)
                {
                    InvoiceExport2.InvoiceLogWriter.WriteLog("当前往SQLite中插入发票数据：执行成功。");
                }
            }
            catch (Exception ex)
            {
                success = false;
                // Only the failure path touches the shared counters, raising failureCount by one
                // and lowering pendingRowCount by one.
                InvoiceExport2.InvoiceLogWriter.failureCount++;
                InvoiceExport2.InvoiceLogWriter.pendingRowCount--;
                InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("当前往SQLite中插入发票数据：执行失败-----{0}||{1}发票，{2}--->详细信息：{3}。", invoiceNo, invoiceState, ex.Message, sql));
                // MessageBox.Show blocks until the user dismisses it, so each failing call waits
                // for the user before returning.
                MessageBox.Show(string.Format("当前往SQLite中插入发票数据：执行失败-----{0}||{1}发票，{2}。", invoiceNo, invoiceState, ex.Message));
            }
            return success;
        }
        /// <summary>
        /// Deletes all BAOXIAO_PIAOJU rows matching expenseType and expenseNo, then inserts one row
        /// per entry of rows, reading cells by position up to table's column count. Returns false
        /// if the delete or any insert failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReplaceInvoiceRows(SQLiteCommand command, System.Data.DataTable table, System.Data.DataRow[] rows, string category, string expenseType, string expenseNo, double amount, DateTime expenseDate, int expenseYear, bool useImportTaxCode, bool verboseLog)
        {
            bool success = true;
            // count numbers the inserted rows from 1 and is written into each statement as a
            // literal, which is why it is incremented before the row is built.
            int count = 0;
            #region 删除报销历史信息组装语句
            try
            {
                // The delete uses named parameters, which cannot clash with BindValue's @v names.
                command.CommandText = "DELETE FROM BAOXIAO_PIAOJU WHERE BAOXIAO_CODE=@baoxiaoCode AND BAOXIAO_NO=@baoxiaoNo";
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@baoxiaoCode", expenseType);
                command.Parameters.AddWithValue("@baoxiaoNo", expenseNo);
                command.ExecuteNonQuery();
                if (verboseLog)
                {
                    InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("报销单类型【{0}】。", count.ToString()));
                }
            }
            catch (Exception ex)
            {
                // A failed delete is reported but does not stop the inserts, so new rows can be
                // added alongside the old ones with the same keys.
                success = false;
                string msg = string.Format("当前从前往SQLite的BAOXIAO_PIAOJU表中执行删除操作：执行失败-----报销种类：{0}，报销单号{1}，第{2}次，异常信息{3}。", expenseType, expenseNo, count.ToString(), ex.Message);
                InvoiceExport2.InvoiceLogWriter.WriteLog(msg);
                MessageBox.Show(msg);
            }
            // Cleared again so the insert loop begins with an empty collection.
            command.Parameters.Clear();
            #endregion
            #region 下面针对报销表中新增加的发票重新组装语句，插入报销历史表中
            StringBuilder sb = new StringBuilder();
            // When rows is empty, only the delete runs.
            for (int rowIdx = 0; rowIdx < rows.Length; rowIdx++)
            {
                count++;

                // The builder and the parameters are reset per row, so text and @vN placeholders
                // from the previous row do not carry over.
                sb.Clear();
                command.Parameters.Clear();
                sb.Append("INSERT INTO BAOXIAO_PIAOJU (BAOXIAO_CODE,BAOXIAO_NO,INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_CHAIXIAN,INVOICE_TAXSUM,"
                            + "INVOICE_BLUE,INVOICE_RED,INVOICE_JINGBAN,INVOICE_FILINGNO,"
                            + "COMP_CODE,INVOICE_GETED_ID,BAOXIAO_DATE,BOADXIAO_YEAR,CREATE_USER,EXTRA1) "
                            + "VALUES (");
                // The loop bound comes from table, not from the row, so every entry in rows must
                // have at least that many columns or the indexer throws.
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (i == 2)
                    {
                        // Column 2's placeholder is followed by the count literal. For the third
                        // row, the text gains the placeholder and then ,'3',.
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + string.Format(",'{0}',", count.ToString()));
                    }
                    else if (i == 3 || i == 6)
                    {
                        //这个if条件预留给将来使用
                    }
                    else if (i == 7 || i == 11 || i == 12 || i == 13)
                    {
                        //这个if条件预留给将来使用
                    }
                    else if (i == 8 || i == 10)
                    {
                        if (amount < 0)
                        {
                            sb.Append(BindValue(command, (-1 * Convert.ToDouble(rows[rowIdx][i])).ToString()) + ",");
                        }
                        else
                        {
                            sb.Append(BindValue(command, rows[rowIdx][i].ToString()) + ",");
                        }

                    }
                    else if (i == 14)
                    {
                        // Column 14 is followed by expenseDate in the current culture's long date
                        // pattern.
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + "," + BindValue(command, expenseDate.ToLongDateString()) + ",");
                    }
                    else if (i == 15)
                    {
                        // Column 15 is followed by expenseYear as a literal.
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + string.Format(",'{0}',", (expenseYear).ToString()));
                    }
                    else if (i != (table.Columns.Count - 1))
                    {
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + ",");
                    }
                    else
                    {
                        // The last column closes the value list.
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + ")");
                    }
                }
                #region 执行语句
                // A failure on one row is logged and the loop continues with the next, so the
                // method can return false after some rows were inserted.
                try
                {
                    command.CommandText = sb.ToString();
                    command.ExecuteNonQuery();
                    if (verboseLog)
                    {
                        InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("当前往SQLite的BAOXIAO_PIAOJU表中插入操作：执行成功。第 = {0}次。", count.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    string msg = string.Format("当前往SQLite的BAOXIAO_PIAOJU表中插入操作：执行失败-----报销种类：{0}，报销单号{1}，第{2}次，异常信息{3}。", expenseType, expenseNo, count.ToString(), ex.Message);
                    InvoiceExport2.InvoiceLogWriter.WriteLog(msg);
                    MessageBox.Show(msg);
                }

                #endregion
            }
            #endregion

            return success;
        }
        /// <summary>
        /// Performs the same delete-then-insert on BAOXIAO_PIAOJU, but uses a different column
        /// order. It also appends the expense date, a tax code and the year after the last table
        /// column, instead of after columns 14 and 15.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReplaceRowsWithTaxCode(SQLiteCommand command, System.Data.DataTable table, System.Data.DataRow[] rows, string category, string expenseType, string expenseNo, double amount, DateTime expenseDate, int expenseYear, bool useImportTaxCode, bool verboseLog)
        {
            bool success = true;
            int count = 0;
            // taxCode defaults to InvoiceLogWriter.DatabaseFolder. When useImportTaxCode is true,
            // the first element of StartForm.DataImportTaxCode is used, and that collection must
            // then hold at least one entry.
            string taxCode = InvoiceExport2.InvoiceLogWriter.DatabaseFolder;
            if (useImportTaxCode)
            {
                taxCode = StartForm.DataImportTaxCode[0];
            }
            #region 删除报销历史信息组装语句
            try
            {
                // The delete keys and failure handling match the previous method; a failed delete
                // still lets the inserts run.
                command.CommandText = "DELETE FROM BAOXIAO_PIAOJU WHERE BAOXIAO_CODE=@baoxiaoCode AND BAOXIAO_NO=@baoxiaoNo";
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@baoxiaoCode", expenseType);
                command.Parameters.AddWithValue("@baoxiaoNo", expenseNo);
                command.ExecuteNonQuery();
                if (verboseLog)
                {
                    InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("报销单类型【{0}】。", count.ToString()));
                }
            }
            catch (Exception ex)
            {
                success = false;
                string msg = string.Format("当前从前往SQLite的BAOXIAO_PIAOJU表中执行删除操作：执行失败-----报销种类：{0}，报销单号{1}，第{2}次，异常信息{3}。", expenseType, expenseNo, count.ToString(), ex.Message);
                InvoiceExport2.InvoiceLogWriter.WriteLog(msg);
                MessageBox.Show(msg);
            }
            command.Parameters.Clear();
            #endregion
            #region 下面针对报销表中新增加的发票重新组装语句，插入报销历史表中
            StringBuilder sb = new StringBuilder();
            for (int rowIdx = 0; rowIdx < rows.Length; rowIdx++)
            {
                // count starts at 1 for the first row and is written after column 2's value, as
                // above.
                count++;

                sb.Clear();
                command.Parameters.Clear();
                sb.Append("INSERT INTO BAOXIAO_PIAOJU (BAOXIAO_CODE,BAOXIAO_NO,INVOICE_CODE,INVOICE_NO,INVOICE_DATE,INVOICE_CHAIXIAN,INVOICE_TAXSUM,INVOICE_BLUE,"
                        + "INVOICE_RED,INVOICE_JINGBAN,COMP_CODE,INVOICE_FILINGNO,INVOICE_GETED_ID,BAOXIAO_DATE,BOADXIAO_YEAR,CREATE_USER,EXTRA1) "
                        + "VALUES (");
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (i == 2)
                    {
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + string.Format(",'{0}',", count.ToString()));
                    }
                    else if (i == 3 || i == 6)
                    {
                        //这个if条件预留给将来使用
                    }
                    else if (i == 7 || i == 11 || i == 12 || i == 13)
                    {
                        //这个if条件预留给将来使用
                    }
                    else if (i == 8 || i == 10)
                    {
                        // Negation is applied only when amount is negative, using the same rule
                        // and the same conversion exceptions as the previous method.
                        if (amount < 0)
                        {
                            sb.Append(BindValue(command, (-1 * Convert.ToDouble(rows[rowIdx][i])).ToString()) + ",");
                        }
                        else
                        {
                            sb.Append(BindValue(command, rows[rowIdx][i].ToString()) + ",");
                        }
                    }
                    else if (i != (table.Columns.Count - 1))
                    {
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + ",");
                    }
                    else
                    {
                        // After the final cell come the long-format expense date and taxCode, both
                        // bound as parameters, then expenseYear as a literal and ")".
                        sb.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + "," + BindValue(command, expenseDate.ToLongDateString()) + ","
                                  + BindValue(command, taxCode) + string.Format(",'{0}')", expenseYear.ToString()));
                    }
                }
                #region 执行语句
                // Each row is executed separately, and one failing row does not stop the remaining
                // rows.
                try
                {
                    command.CommandText = sb.ToString();
                    command.ExecuteNonQuery();
                    if (verboseLog)
                    {
                        InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("当前往SQLite的BAOXIAO_PIAOJU表中插入操作：执行成功。第 = {0}次。", count.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    string msg = string.Format("当前往SQLite的BAOXIAO_PIAOJU表中插入操作：执行失败-----报销种类：{0}，报销单号{1}，第{2}次，异常信息{3}。", expenseType, expenseNo, count.ToString(), ex.Message);
                    InvoiceExport2.InvoiceLogWriter.WriteLog(msg);
                    MessageBox.Show(msg);
                }

                #endregion
            }
            #endregion

            return success;
        }
        /// <summary>
        /// Inserts one EXPENSE_DISCARD_ITEM row per entry of rows. invoiceCode, invoiceNo and
        /// discardCode are shared by all rows and bound as named parameters, while cell values go
        /// through BindValue. Returns false if any insert failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool InsertIndexedRows(SQLiteCommand command, System.Data.DataTable table, System.Data.DataRow[] rows, string invoiceCode, string invoiceNo, string discardCode, DateTime discardDate, bool verboseLog)
        {
            bool success = true;
            // index starts at -1 so the first row is numbered 0; this numbering is zero-based,
            // unlike count in the methods above.
            int index = -1;
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            for (int rowIdx = 0; rowIdx < rows.Length; rowIdx++)
            {
                index++;

                // The text and the parameters are reset per row so nothing carries over from the
                // previous statement.
                sql.Clear();
                command.Parameters.Clear();
                sql.Append("INSERT INTO EXPENSE_DISCARD_ITEM (INVOICE_CODE,INVOICE_NO,EXPENSE_DISCARD_CODE,EXPENSE_DISCARD_NO,EXPENSE_DISCARD_COUNT,CREATE_USER,"
                          + "EXTRA1,EXPENSE_DISCARD_PRICE,EXTRA2,EXPENSE_DISCARD_REASON,EXTRA3,EXPENSE_DISCARD_DATE) "
                          + "VALUES (");
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (i == 2)
                    {
                        // The three named placeholders and the index literal are emitted while
                        // handling column 2, ahead of that column's own value, so they fill the
                        // first four slots of the value list.
                        sql.Append(string.Format("@invoiceCode,@invoiceNo,@discardCode,'{0}',", index.ToString()) + BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + ",");
                    }
                    else if (i == 0 || i == 1 || i == 4 || i == 5 || i == 9 || i == 10 || i == 11)
                    {
                        //这个if条件预留给将来使用
                    }
                    else if (i == (table.Columns.Count - 1))
                    {
                        // The last column is followed by discardDate in long date format and ")".
                        // This test comes after the skip list, so the last column must not be one
                        // of the skipped indexes or the list is never closed.
                        sql.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + "," + BindValue(command, discardDate.ToLongDateString()) + ")");
                    }
                    else if (i == 6 || i == 8)
                    {
                        // Columns 6 and 8 are always negated, whatever their sign: "15" becomes
                        // "-15" and "-15" becomes "15". Non-numeric text throws FormatException
                        // here, outside the try block.
                        sql.Append(BindValue(command, (-1 * Convert.ToDouble(CleanCode(rows[rowIdx][i].ToString().Trim()))).ToString()) + ",");
                    }
                    else
                    {
                        sql.Append(BindValue(command, CleanCode(rows[rowIdx][i].ToString().Trim())) + ",");
                    }
                }
                try
                {
                    command.CommandText = sql.ToString();
                    // The named parameters are added after the loop; their names cannot collide
                    // with the @vN names already bound.
                    command.Parameters.AddWithValue("@invoiceCode", invoiceCode);
                    command.Parameters.AddWithValue("@invoiceNo", invoiceNo);
                    command.Parameters.AddWithValue("@discardCode", discardCode);
                    command.ExecuteNonQuery();
                    if (verboseLog)
                    {
                        InvoiceExport2.InvoiceLogWriter.WriteLog(string.Format("当前往SQLite的EXPENSE_DISCARD_ITEM表中插入操作：执行成功。第 = {0}次。", index.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    string msg = string.Format("当前往SQLite的EXPENSE_DISCARD_ITEM表中插入操作：执行失败-----报销种类：{0}，报销单号{1}，第{2}次，异常信息{3}。", invoiceNo, discardCode, index.ToString(), ex.Message);
                    InvoiceExport2.InvoiceLogWriter.WriteLog(msg);
                    MessageBox.Show(msg);
                }
                // Clearing after execution, as well as at the top of the loop, leaves the command
                // without parameters when the method returns.
                command.Parameters.Clear();
            }
            return success;
        }

        private static string BindValue(SQLiteCommand command, string value)
        {
            string name = "@v" + command.Parameters.Count.ToString();
            command.Parameters.AddWithValue(name, value);
            return name;
        }
    }
}
