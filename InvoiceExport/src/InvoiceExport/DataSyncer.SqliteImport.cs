/*
 * Imports invoice rows into a password-protected SQLite database inside one transaction.
 * ImportInvoices gets a date range and a record count, opens the connection and transaction, then
 * loads a list of DataTables through a legacy or a new-version loader chosen by Global.IsNewVer.
 * It walks tables 0 to 2 row by row. For each row it reads type, code and number from columns 0 to
 * 2 and derives a sign flag, an amount and a bill date with GetFlag, GetAmount and GetDate, then
 * inserts the row and passes group 0 and 1 rows on to ImportFilteredRows along with table 3.
 * Static counters on InvoiceLogWriter track progress and failures, and a stop flag on
 * ProgressWindow ends the run early through FinishTransaction.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Windows.Forms;
using InvoiceExport2;


namespace InvoiceExport
{
    partial class DataSyncer
    {
        //提示异常
        private Int32 WriteValidationMessage(string checkValue, string tableName, string invoiceType, string invoiceCode, string invoiceNumber, SQLiteConnection connection, SQLiteCommand command)
        {
            // Returned as is: no branch assigns it, so callers receive 1 for every checkValue.
            Int32 result = 1;
            string message = string.Empty;
            //异常，检验不正确
            if (checkValue.Trim().Equals(string.Empty))
            {
                // A blank or whitespace-only checkValue trims to an empty string, so this first
                // template is filled with type, code and number.
                message = string.Format(ResourceStrings.StringTable.GetString(66948), invoiceType, invoiceCode, invoiceNumber);
            }
            else if (checkValue.Trim().Length > 1 && !checkValue.Contains(ResourceStrings.StringTable.GetString(67168)))
            {
                // More than one non-space character and no occurrence of the marker resource text:
                // two texts are built in parallel, one starting from type and code, the other from
                // number and code, and each then gets one fragment per character of checkValue.
                StringBuilder firstPart = new StringBuilder();
                StringBuilder secondPart = new StringBuilder();
                firstPart.Append(string.Format(ResourceStrings.StringTable.GetString(66824), invoiceType, invoiceCode));
                secondPart.Append(string.Format(ResourceStrings.StringTable.GetString(67176), invoiceNumber, invoiceCode));
                for (int index = 0; index < checkValue.Trim().Length; index++)
                {
                    // Position picks the template. The first character uses the same template in
                    // both texts, the last uses a different template in each, and every middle one
                    // uses a shared template. For "ABC", A gets the first-position template, B the
                    // middle one and C the last-position pair; for a two-character value only the
                    // first and last branches run.
                    if (index.Equals(0))
                    {
                        firstPart.Append(string.Format(ResourceStrings.StringTable.GetString(67274), checkValue.Substring(index, 1)));
                        secondPart.Append(string.Format(ResourceStrings.StringTable.GetString(67274), checkValue.Substring(index, 1)));
                    }
                    else if (index.Equals(checkValue.Trim().Length - 1))
                    {
                        firstPart.Append(string.Format(ResourceStrings.StringTable.GetString(67314), checkValue.Substring(index, 1)));
                        secondPart.Append(string.Format(ResourceStrings.StringTable.GetString(67352), checkValue.Substring(index, 1)));
                    }
                    else
                    {
                        firstPart.Append(string.Format(ResourceStrings.StringTable.GetString(67392), checkValue.Substring(index, 1)));
                        secondPart.Append(string.Format(ResourceStrings.StringTable.GetString(67392), checkValue.Substring(index, 1)));
                    }
                }
                // The two built texts become the two arguments of an outer template.
                message = string.Format(ResourceStrings.StringTable.GetString(67428), firstPart.ToString(), secondPart.ToString());
            }
            else if (checkValue.Trim().Length > 1 && checkValue.Contains(ResourceStrings.StringTable.GetString(67168)))
            {
                // More than one character and the marker text present: a fixed template with type,
                // code and number, without per-character detail.
                message = string.Format(ResourceStrings.StringTable.GetString(67444), invoiceType, invoiceCode, invoiceNumber);
            }
            else
            {
                // The only case left is exactly one character after trimming; the untrimmed
                // checkValue is passed first, then type, code and number.
                message = string.Format(ResourceStrings.StringTable.GetString(68414), checkValue, invoiceType, invoiceCode, invoiceNumber);
            }
            return result;
        }


        /// <summary>
        /// 取金额
        /// </summary>
        private Double GetAmount(DataTable table, Int32 rowIndex, string invoiceType)
        {
            // The amount column depends on the invoice type: 23 for the type equal to resource
            // string 30598, 31 for the one equal to 33318, and 15 for any other. Equals is
            // case-sensitive, and ImportInvoices passes the type lower-cased and trimmed.
            Int32 column = 0;
            if (invoiceType.Equals(ResourceStrings.StringTable.GetString(30598)))
            {
                column = 23;
            }
            else if (invoiceType.Equals(ResourceStrings.StringTable.GetString(33318)))
            {
                column = 31;
            }
            else
            {
                column = 15;
            }
            Double amount = Convert.ToDouble(table.Rows[rowIndex][column]);
            return amount;
        }


        /// <summary>
        /// 取正负
        /// </summary>
        private Int32 GetFlag(DataTable table, Int32 rowIndex, string invoiceType)
        {
            // The flag column is chosen the same way as in GetAmount: 29, 35 or 22.
            Int32 column = 0;
            if (invoiceType.Equals(ResourceStrings.StringTable.GetString(30598)))
            {
                column = 29;
            }
            else if (invoiceType.Equals(ResourceStrings.StringTable.GetString(33318)))
            {
                column = 35;
            }
            else
            {
                column = 22;
            }
            // 0 comes back both for the first recognised text and for any unrecognised text, so
            // only the second resource text yields 1.
            Int32 flag = 0;
            // A DBNull cell converts to an empty string here, so it falls through to the default
            // 0.
            if (table.Rows[rowIndex][column].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42424)))
            {
                flag = 0;
            }
            else if (table.Rows[rowIndex][column].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42438)))
            {
                flag = 1;
            }
            return flag;
        }


        //取账单时间--审核凭证的时间
        private DateTime GetDate(DataTable table, Int32 rowIndex, string invoiceType, Int16 detailFlag)
        {
            // The column depends on detailFlag and type. With detailFlag 0 the default is 14,
            // replaced by 22 or 30 for the two special types. With any other detailFlag it is 18
            // for the type equal to resource string 30598 and 8 for every other type. Example:
            // detailFlag 0 with the type equal to resource 33318 ends at 30.
            Int32 column = 0;
            if (detailFlag.Equals(0))
            {
                column = 14;
                if (invoiceType.Equals(ResourceStrings.StringTable.GetString(30598)))
                {
                    column = 22;
                }
                if (invoiceType.Equals(ResourceStrings.StringTable.GetString(33318)))
                {
                    column = 30;
                }
            }
            else
            {
                if (invoiceType.Equals(ResourceStrings.StringTable.GetString(30598)))
                {
                    column = 18;
                }
                else
                {
                    column = 8;
                }
            }
            // A blank cell maps to 31 December 1899 instead of throwing; other text goes through
            // Convert.ToDateTime with the current culture and throws if it cannot be parsed.
            DateTime date = table.Rows[rowIndex][column].ToString().Trim().Equals(string.Empty) ? new DateTime(1899, 12, 31) : Convert.ToDateTime(table.Rows[rowIndex][column].ToString().Trim());
            return date;
        }


        /// <summary>
        /// Opens a separate connection to dbPath, using a connection-string prefix from the
        /// resource table, and runs sql as a non-query. It returns the affected-row count, so it
        /// does not share the transaction used by ImportInvoices.
        /// </summary>
        private int ExecuteSqliteCommand(string sql, string dbPath, string password)
        {
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.GetString(28926) + dbPath);
            // System.Data.SQLite needs SetPassword before Open, because the key is applied when
            // the file is opened.
            connection.SetPassword(password);
            connection.Open();
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            int affected = command.ExecuteNonQuery();
            connection.Close();
            return affected;
        }


        //主入口函数
        public bool ImportInvoices(bool logSql, bool isFullImport, string taxCode)
        {
            // Stays true unless the catch block runs; an early stop also returns true.
            bool result = true;
            // Every import sets the shared static SqliteHelper password from the resource table
            // before anything else runs.
            FormerYearsInvoiceManagement.SqliteHelper.Password = ResourceStrings.StringTable.GetString(3944);
            InvoiceLogWriter logWriter = new InvoiceLogWriter();
            FormerYearsInvoiceManagement.DealINI ini = new FormerYearsInvoiceManagement.DealINI(FormerYearsInvoiceManagement.ConstDefinition.configdateINIDirectory);
            // GetDateRange returns at least two strings, used as the start and end of the range;
            // isFullImport and taxCode are passed through to it.
            string[] dateRange = GetDateRange(logWriter, ini, logSql, isFullImport, taxCode);
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            // The current year and month go into a resource template, which is parsed with
            // Convert.ToDateTime and turned into short-date text for the period queries and both
            // report loaders.
            string monthStart = Convert.ToDateTime(string.Format(ResourceStrings.StringTable.GetString(68704), DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString())).ToShortDateString();
            // The count for this tax code and range reaches the report loaders as totalCount.
            int recordCount = QueryCount(taxCode, startDate, endDate);
            int totalCount = recordCount;
            // Lets the window process pending messages before the long import; it is called again
            // after every row so progress and the stop request keep updating.
            Application.DoEvents();
            string invoiceCode = string.Empty;
            string invoiceNumber = string.Empty;
            // The main import connection uses ConstDefinition.dbName and dbPassword, with the
            // password set before Open.
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.GetString(28926) + FormerYearsInvoiceManagement.ConstDefinition.dbName);
            connection.SetPassword(FormerYearsInvoiceManagement.ConstDefinition.dbPassword);
            // A newly created connection starts Closed, so Open runs here on every call.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            // Statements on this command run within the open transaction. A failure then rolls
            // back the work done on it, and the helpers below receive the same command.
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            using (SQLiteCommand command = connection.CreateCommand())
            {
                try
                {
                    // && binds tighter than ||, so period queries run for the legacy version, or
                    // for the new version only when StartForm.DataImportTaxCode is non-null and
                    // has at least one entry.
                    if (!FormerYearsInvoiceManagement.Global.IsNewVer || FormerYearsInvoiceManagement.Global.IsNewVer && FormerYearsInvoiceManagement.StartForm.DataImportTaxCode != null && FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count != 0)
                    {
                        logWriter.RunAllPeriodQueries(command, startDate, endDate, monthStart, isFullImport);
                    }
                    // Tables 0 to 2 are walked below and table 3 is handed along with group 0 and
                    // 1 rows, so the loaders need to return at least four tables whenever those
                    // groups hold rows.
                    List<DataTable> tables = null;
                    if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                    {
                        tables = LoadLegacyYearReport(startDate, endDate, monthStart, taxCode, totalCount);
                    }
                    else
                    {
                        tables = LoadNewVersionYearReport(startDate, endDate, monthStart, taxCode, totalCount);
                    }
                    // Groups 0, 1 and 2 are visited in turn. The inner bound of 1 makes subIndex 0
                    // on every pass, so each group reads tables[groupIndex] and both guards below
                    // hold.
                    for (Int16 groupIndex = 0; groupIndex < 3; groupIndex++)
                    {
                        for (Int16 subIndex = 0; subIndex < 1; subIndex++)
                        {
                            if (!groupIndex.Equals(2) || subIndex <= 0)
                            {
                                if (subIndex >= 4 || subIndex <= 0)
                                {
                                    // Page settings get the group's row count before any of its
                                    // rows are processed.
                                    ApplyPageSettings(tables[groupIndex + subIndex].Rows.Count, groupIndex);
                                    for (Int32 row = 0; row < tables[groupIndex + subIndex].Rows.Count; row++)
                                    {
                                        // The type is normalised to lower case and trimmed once
                                        // here; GetFlag, GetAmount, GetDate and the insert helpers
                                        // compare against it with exact, case-sensitive Equals.
                                        string invoiceType = tables[groupIndex + subIndex].Rows[row][0].ToString().ToLower().Trim();
                                        invoiceCode = tables[groupIndex + subIndex].Rows[row][1].ToString().Trim();
                                        invoiceNumber = tables[groupIndex + subIndex].Rows[row][2].ToString().Trim();
                                        string detailCode = string.Empty;
                                        // billDate and amount keep these defaults unless a branch
                                        // below sets them.
                                        DateTime billDate = default(DateTime);
                                        Double amount = 0;
                                        Int32 flag = GetFlag(tables[groupIndex + subIndex], row, invoiceType);
                                        // Only group 1 reads an amount, so group 0 rows pass 0 to
                                        // ImportFilteredRows.
                                        if (groupIndex.Equals(1))
                                        {
                                            amount = GetAmount(tables[groupIndex + subIndex], row, invoiceType);
                                        }
                                        // A non-zero subIndex outside group 2 reads a detail code
                                        // from column 12, or from 22 for the type equal to
                                        // resource 30598, and a date with subIndex as detailFlag.
                                        // Otherwise the header date is read through detailFlag 0.
                                        if (!subIndex.Equals(0) && !groupIndex.Equals(2))
                                        {
                                            if (!invoiceType.Trim().ToLower().Equals(ResourceStrings.StringTable.GetString(30598)))
                                            {
                                                detailCode = tables[groupIndex + subIndex].Rows[row][12].ToString().Trim();
                                            }
                                            else
                                            {
                                                detailCode = tables[groupIndex + subIndex].Rows[row][22].ToString().Trim();
                                            }
                                            billDate = GetDate(tables[groupIndex + subIndex], row, invoiceType, subIndex);
                                        }
                                        else
                                        {
                                            billDate = GetDate(tables[groupIndex], row, invoiceType, 0);
                                        }
                                        // Raised before the insert; InsertNewVersionRecord lowers
                                        // it again on failure, so it counts rows that were
                                        // attempted and not reported as failed.
                                        InvoiceLogWriter.pendingRowCount++;
                                        // The stop request is checked per row, after the pending
                                        // count rises and before the insert. FinishTransaction
                                        // gets the current code and number, then the method
                                        // returns true at once, skipping Commit and the connection
                                        // Close below, while the using blocks dispose the
                                        // transaction and command.
                                        if (FormerYearsInvoiceManagement.ProgressWindow.StopTransmission)
                                        {
                                            logWriter.FinishTransaction(transaction, connection, command, invoiceCode, invoiceNumber);
                                            return true;
                                        }
                                        // Advanced once per processed row for the progress
                                        // display.
                                        InvoiceLogWriter.ProgressCount = InvoiceLogWriter.ProgressCount + 1;
                                        Application.DoEvents();
                                        // Legacy rows go to ExecuteRowInsert, new-version rows to
                                        // InsertNewVersionRecord. Its bool result is not checked,
                                        // so a failed row does not stop the loop.
                                        if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                                        {
                                            ExecuteRowInsert(command, tables[groupIndex + subIndex], row, invoiceType, invoiceCode, invoiceNumber, billDate, subIndex, logSql);
                                        }
                                        else
                                        {
                                            InsertNewVersionRecord(command, tables[groupIndex + subIndex], row, invoiceType, invoiceCode, invoiceNumber, billDate, subIndex, logSql);
                                        }
                                        // Group 2 rows get no follow-up import. Group 0 and 1 rows
                                        // with subIndex 0 send table 3 to ImportFilteredRows along
                                        // with the row's keys, amount, date and flag.
                                        if (!groupIndex.Equals(2))
                                        {
                                            if (subIndex.Equals(0))
                                            {
                                                ImportFilteredRows(logWriter, ini, command, tables[3], invoiceType, invoiceCode, invoiceNumber, amount, billDate, flag, isFullImport, logSql, FormerYearsInvoiceManagement.Global.IsNewVer);
                                            }
                                            else
                                            {
                                                ImportTableByType(logWriter, ini, command, tables, invoiceType, invoiceCode, invoiceNumber, detailCode, billDate, logSql);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Reached only after every group finished without an exception propagating.
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Any exception from loading or processing lands here. The message is shown
                    // and logged, both static counters are reset to 0, and the work done on this
                    // transaction is rolled back.
                    result = false;
                    MessageBox.Show(ex.Message);
                    InvoiceLogWriter.WriteLog(ex.Message);
                    InvoiceLogWriter.pendingRowCount = 0;
                    InvoiceLogWriter.failureCount = 0;
                    transaction.Rollback();
                }
                command.Dispose();
            }
            // Runs after normal completion and after a failure; the early-stop return leaves
            // before this point.
            if (connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Runs one statement on the caller's command, built from a resource template filled with
        /// code and number. Types equal to resources 23610 or 27926 share one template, 30598 has
        /// its own, and every other type gets a third.
        /// </summary>
        private void ExecuteTableUpdate(SQLiteCommand command, string invoiceType, string invoiceCode, string invoiceNumber)
        {
            string dbFolderPath = string.Format(ResourceStrings.StringTable.GetString(68728), AppDomain.CurrentDomain.BaseDirectory, InvoiceLogWriter.DatabaseFolder);
            if (invoiceType.ToLower().Equals(ResourceStrings.StringTable.GetString(23610)) || invoiceType.ToLower().Equals(ResourceStrings.StringTable.GetString(27926)))
            {
                command.CommandText = string.Format(ResourceStrings.StringTable.GetString(68814), invoiceCode, invoiceNumber);
            }
            else if (invoiceType.ToLower().Equals(ResourceStrings.StringTable.GetString(30598)))
            {
                command.CommandText = string.Format(ResourceStrings.StringTable.GetString(68960), invoiceCode, invoiceNumber);
            }
            else
            {
                command.CommandText = string.Format(ResourceStrings.StringTable.GetString(69110), invoiceCode, invoiceNumber);
            }
            // A failure is shown in a message box and swallowed, so the caller never sees the
            // exception.
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        //insert语句
        /// <summary>
        /// 拼接insert语句并执行
        /// </summary>
        private bool InsertNewVersionRecord(SQLiteCommand command, DataTable table, Int32 rowIndex, string invoiceType, string invoiceCode, string invoiceNumber, DateTime billDate, Int16 detailFlag, bool logSql)
        {
            // Set to false only when execution throws. Exceptions while building the text, such as
            // bad Base64, are not caught here and propagate to the caller.
            bool result = true;
            // The text is a resource prefix chosen by type and detailFlag, followed by one
            // formatted fragment per column of the row.
            StringBuilder sql = new StringBuilder();
            // Four types share this layout. In the header form, columns 22 to 24 carry flag texts,
            // 13 is written empty, 14 takes billDate and 18 is Base64-decoded.
            if (invoiceType.Equals(ResourceStrings.StringTable.GetString(23610)) || invoiceType.Equals(ResourceStrings.StringTable.GetString(27926)) || invoiceType.Equals(ResourceStrings.StringTable.GetString(69294)) || invoiceType.Equals(ResourceStrings.StringTable.GetString(69300)))
            {
                // detailFlag 0 selects the header layout; any other value selects the detail
                // layout below.
                if (detailFlag.Equals(0))
                {
                    sql.Append(ResourceStrings.StringTable.GetString(69306));
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // The two recognised flag texts are replaced by fixed resource values; any
                        // other text is cleaned and copied.
                        if (col == 22 || col == 23 || col == 24)
                        {
                            if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42424)))
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(1106)));
                            }
                            else if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42438)))
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(5262)));
                            }
                            else
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                            }
                        }
                        else if (col == 13)
                        {
                            // Column 13 is written empty whatever the cell holds.
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), string.Empty));
                        }
                        else if (col == 14)
                        {
                            // The caller's billDate replaces the cell value, in the culture's
                            // short-date form.
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), billDate.ToShortDateString()));
                        }
                        else if (col == 18)
                        {
                            // The cell holds Base64 text. It is decoded to bytes, turned into a
                            // string with Encoding.Default and cleaned; invalid Base64 throws
                            // FormatException outside the try below.
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))));
                        }
                        else
                        {
                            // Every column but the last uses the separator template; the last one
                            // uses a different closing template.
                            if (col != table.Columns.Count - 1)
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                            else
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70194), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));

                        }
                    }
                }
                else
                {
                    // In the detail layout the second-to-last column gets its own template and the
                    // last column is skipped. Example: 10 columns give columns 0 to 7 in the
                    // common template, column 8 in the special one, and column 9 is dropped.
                    sql.Append(ResourceStrings.StringTable.GetString(70208));
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        if (col == table.Columns.Count - 2)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70610), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                        else
                        {
                            if (col != table.Columns.Count - 1)
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                    }
                }
            }
            else if (invoiceType.Equals(ResourceStrings.StringTable.GetString(30598)))
            {
                // For the type equal to resource 30598, the header form has flags in 29 and 30,
                // Base64 in 13 and 21, column 20 empty and billDate in 22.
                if (detailFlag.Equals(0))
                {
                    sql.Append(ResourceStrings.StringTable.GetString(70634));
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        if (col == 29 || col == 30)
                        {
                            if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42424)))
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(1106)));
                            }
                            else if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42438)))
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(5262)));
                            }
                            else
                            {
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                            }
                        }
                        else if (col == 13)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))));
                        }
                        else if (col == 20)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), string.Empty));
                        }
                        else if (col == 21)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))));
                        }
                        else if (col == 22)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), billDate.ToShortDateString()));
                        }
                        else
                        {
                            if (col != table.Columns.Count - 1)
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                            else
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70194), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                    }
                }
                else
                {
                    // The detail form follows the same rule as above: the second-to-last column is
                    // special and the last is skipped.
                    sql.Append(ResourceStrings.StringTable.GetString(71602));
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        if (col == table.Columns.Count - 2)
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70610), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                        else
                        {
                            if (col != table.Columns.Count - 1)
                                sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                    }
                }
            }
            else
            {
                // Every other type has one layout only, and detailFlag is not read. Flags are in
                // 35 and 36, column 28 is empty, 29 is Base64-decoded and billDate is in 30.
                sql.Append(ResourceStrings.StringTable.GetString(72298));
                for (int col = 0; col < table.Columns.Count; col++)
                {
                    if (col == 35 || col == 36)
                    {
                        if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42424)))
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(1106)));
                        }
                        else if (table.Rows[rowIndex][col].ToString().Trim().Equals(ResourceStrings.StringTable.GetString(42438)))
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), ResourceStrings.StringTable.GetString(5262)));
                        }
                        else
                        {
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        }
                    }
                    else if (col == 28)
                    {
                        sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), string.Empty));
                    }
                    else if (col == 29)
                    {
                        sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(Encoding.Default.GetString(Convert.FromBase64String(table.Rows[rowIndex][col].ToString())))));
                    }
                    else if (col == 30)
                    {
                        sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), billDate.ToShortDateString()));
                    }
                    else
                    {
                        if (col != table.Columns.Count - 1)
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70176), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                        else
                            sql.Append(string.Format(ResourceStrings.StringTable.GetString(70194), CleanCode(table.Rows[rowIndex][col].ToString().Trim())));
                    }
                }
            }
            // Type, code and number are logged before every attempt; the full text only when
            // logSql is set.
            InvoiceLogWriter.WriteLog(string.Format(ResourceStrings.StringTable.GetString(73538), invoiceType, invoiceCode, invoiceNumber));
            if (logSql)
            {
                InvoiceLogWriter.WriteLog(sql.ToString());
            }
            try
            {
                // Executed on the caller's command, so the insert runs within whatever transaction
                // is open on that connection.
                command.CommandText = sql.ToString();
                command.ExecuteNonQuery();
                if (logSql)
                {
                    // A success entry follows the logged SQL only when logSql is set.
                    InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30312));
                }
            }
            catch (Exception ex)
            {
                // On failure the row moves from the pending count to the failure count, and it is
                // logged with the SQL text and shown to the user. The exception is not rethrown,
                // so the caller carries on.
                result = false;
                InvoiceLogWriter.failureCount++;
                InvoiceLogWriter.pendingRowCount--;
                InvoiceLogWriter.WriteLog(string.Format(ResourceStrings.StringTable.GetString(73568), invoiceCode, invoiceNumber, ex.Message, ResourceStrings.StringTable.GetString(26470), sql));
                MessageBox.Show(string.Format(ResourceStrings.StringTable.GetString(73616), invoiceCode, invoiceNumber, ex.Message));
            }
            return result;
        }
    }
}
