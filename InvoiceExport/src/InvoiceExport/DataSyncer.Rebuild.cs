/*
 * Rebuilds invoice rows in an encrypted SQLite database and supplies the date, schema and query
 * helpers used around that work. RebuildInvoices works out a start and end date, then walks the
 * invoice source year by year and month by month inside one transaction, skipping rows outside the
 * date window and executing the SQL built for each remaining row. A failing row is shown, logged
 * and counted, and the loop goes on; any other exception resets the counters and rolls the whole
 * transaction back. The remaining methods append date clauses to SQL, compute a four-part date
 * window, define invoice and detail DataTable schemas whose column names come from the string
 * resource table, and load invoices or details by date, showing any query error and returning the
 * fallback table. Progress, pending and failure counters are static members of InvoiceLogWriter,
 * so every caller sees the same values.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using RepInterFace;
using FormerYearsInvoiceManagement;
using InvoiceExport2;
using ResourceStrings;
using System.Runtime.CompilerServices;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        /// <summary>
        /// Returns true only if no row failed and no other exception occurred. A failed row still
        /// leaves the rows that succeeded to be committed. With fromFile the invoice is pointed at
        /// filePath and checked by CheckTaxCode first, and a failed check returns false before any
        /// connection is opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RebuildInvoices(SBInvoice invoice, bool isExport, bool fromFile, string filePath)
        {
            bool success = true;
            bool checkOnly = false;
            InvoiceLogWriter logWriter = new InvoiceExport2.InvoiceLogWriter();
            DealINI ini = new FormerYearsInvoiceManagement.DealINI(ConstDefinition.configdateINIDirectory);
            if (fromFile)
            {
                invoice.XMLFilePath = filePath;
                if (!CheckTaxCode(invoice, filePath, checkOnly))
                    return false;
            }
            // The connection string is a resource-table prefix followed by the database name.
            // System.Data.SQLite needs the password set before Open so that the encrypted file can
            // be read.
            SQLiteConnection connection = new SQLiteConnection(StringTable.GetString(28926) + ConstDefinition.dbName);
            connection.SetPassword(ConstDefinition.dbPassword);
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            // All period queries, cleanup and row inserts run under this one transaction, so the
            // outer catch can undo every row written by this call.
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    string startDate = "";
                    string endDate = "";
                    short startYear = 0, endYear = 0;
                    short invKind = 0;
                    string expiryDate = "";
                    string[] dateRange = new string[2];
                    short year = 0;
                    try
                    {
                        // The start date comes from the log writer's settings and the end date
                        // from the INI file. Characters 0–4 are read as the year, 4–6 as the month
                        // and 6–8 as the day.
                        startDate = logWriter.ReadSettingsSummary();
                        endDate = InvoiceLogWriter.BuildIniPath(ini);
                        // The years are parsed before the checks below, so even the special marker
                        // values must begin with four digits, or Convert throws into the outer
                        // catch and the transaction rolls back.
                        startYear = Convert.ToInt16(startDate.Substring(0, 4));
                        endYear = Convert.ToInt16(endDate.Substring(0, 4));
                        // When the end date equals this resource value, the card time becomes the
                        // end date and supplies the end year.
                        if (endDate.Equals(StringTable.GetString(29034)))
                        {
                            endDate = invoice.CardTime;
                            endYear = Convert.ToInt16(invoice.CardTime.Substring(0, 4));
                        }
                        if (startDate.Equals(StringTable.GetString(28984)))
                        {
                            // The start becomes the card year plus a resource suffix. The month
                            // filter later reads startDate.Substring(4, 2), so the suffix has to
                            // supply two month digits.
                            startDate = invoice.CardTime.Substring(0, 4) + StringTable.GetString(43104);
                            startYear = Convert.ToInt16(invoice.CardTime.Substring(0, 4));
                        }
                        // The fixed kind 12 is passed to the period queries and cleanup, used as
                        // PageSize and stored on the invoice.
                        invKind = 12;
                        // The expiry date is built from the end year together with the end date's
                        // month and day digits, and it is the upper bound in the per-row skip
                        // test.
                        expiryDate = logWriter.FormatExpiryDate(endYear, Convert.ToInt16(endDate.Substring(4, 2)), Convert.ToInt16(endDate.Substring(6, 2)), true);
                        // dateRange[0] is the lower bound in the skip test and dateRange[1] is
                        // handed to the cleanup script.
                        dateRange = InvoiceLogWriter.SplitDateRange(startDate, expiryDate);
                        // Period queries and cleanup run only for a database source, and they run
                        // before any row is written. A file source goes straight to the row loop.
                        if (!fromFile)
                        {
                            InvoiceLogWriter.RunPeriodQueries(invKind,
                                                      command,
                                                      startDate,
                                                      expiryDate,
                                                      invoice.CardTime);
                            InvoiceLogWriter.RunCleanupScript(invKind,
                                                         connection,
                                                         command,
                                                         dateRange[1]);
                        }
                        // TotalCount drives the progress display. It is summed over the same range
                        // before the loop starts, and ProgressCount restarts from zero.
                        InvoiceLogWriter.TotalCount = SumInvoiceCounts(invoice, startDate, endDate, logWriter, isExport, fromFile, filePath, invKind);
                        InvoiceLogWriter.ProgressCount = 0;
                        InvoiceLogWriter.PageSize = invKind;
                        invoice.InvKind = invKind;
                        // Both loops cover whole years and all twelve months. Months outside the
                        // window are filtered inside the loop, not by the loop bounds.
                        for (year = startYear; year <= endYear; year++)
                        {
                            invoice.Year = year;
                            short month = 0;
                            for (month = 1; month <= 12; month++)
                            {
                                invoice.Month = month;
                                InvoiceLogWriter.CurrentMonth = month;
                                // Count is read after Year and Month are set on the invoice, so it
                                // is the number of rows for this month.
                                int count = invoice.Count;
                                // Example: with start 20230315 and end 20240220, months 1–2 of
                                // 2023 and months 3–12 of 2024 are skipped. A file source bypasses
                                // this test, so every month of every year in the range is
                                // processed.
                                if (fromFile ||
                                    ((!(year == startYear && month < Convert.ToInt16(startDate.Substring(4, 2))) &&
                                     !(year == endYear && month > Convert.ToInt16(endDate.Substring(4, 2))))))
                                {
                                    WriteTypedLog(year, month, fromFile, invKind, count);
                                    if (count != 0)
                                    {
                                        WriteResultLog(month, year, isExport, fromFile, filePath);
                                        int index = 0;
                                        // Row positions are 1-based. MoveToPos makes the row at
                                        // that position current, and the TypeCode, InvNo and
                                        // InvDate read below belong to it.
                                        for (index = 1; index <= count; index++)
                                        {
                                            string sql = "";
                                            invoice.MoveToPos(index);
                                            // The pending counter goes up before the row is tried
                                            // and down again when the row is skipped or fails, so
                                            // it ends up counting the rows actually written.
                                            InvoiceLogWriter.pendingRowCount++;
                                            _ = ProgressWindow.StopTransmission;
                                            InvoiceLogWriter.ProgressCount = InvoiceLogWriter.ProgressCount + 1;
                                            InvoiceLogWriter.WriteLog(StringTable.GetString(36082) + invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo);
                                            // For a database source a row is skipped when any of
                                            // three cases holds. First, it falls in the card
                                            // time's month and year, is earlier than dateRange[0],
                                            // and its Zfbz matches a resource value. Second, its
                                            // month differs from the card month and it is earlier
                                            // than dateRange[0]. Third, it is later than the
                                            // expiry date.
                                            if (!fromFile && ((invoice.InvDate.Month == Convert.ToInt32(invoice.CardTime.Substring(4, 2)) &&
                                               invoice.InvDate.Year == Convert.ToInt32(invoice.CardTime.Substring(0, 4)) &&
                                               invoice.InvDate < Convert.ToDateTime(dateRange[0]) &&
                                               invoice.Zfbz.ToString() == StringTable.GetString(1106)) ||
                                               (invoice.InvDate.Month != Convert.ToInt32(invoice.CardTime.Substring(4, 2)) &&
                                    invoice.InvDate < Convert.ToDateTime(dateRange[0])) ||
                                     invoice.InvDate > Convert.ToDateTime(expiryDate)))
                                            {
                                                InvoiceLogWriter.pendingRowCount--;
                                                InvoiceLogWriter.WriteLog(StringTable.GetString(30298));
                                                continue;
                                            }
                                            try
                                            {
                                                // BuildInvoiceText turns the current row into a
                                                // statement, which runs on the transaction's
                                                // command. Sql is kept in an outer variable so the
                                                // catch can log the failing text.
                                                sql = BuildInvoiceText(invoice, invKind, year.ToString(), month, index, isExport, fromFile, ini, filePath);

                                                command.CommandText = sql;
                                                command.ExecuteNonQuery();
                                                // This only writes an extra log line when the INI
                                                // setting equals either of two resource values. It
                                                // does not change what was written.
                                                if (ini.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23050) ||
                                                    ini.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23058))
                                                {
                                                    InvoiceLogWriter.WriteLog(StringTable.GetString(30312));
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A row failure does not stop the run. It marks the
                                                // result false, counts the failure, shows a message
                                                // box and logs the message with the SQL, then
                                                // continues with the next row.
                                                success = false;
                                                InvoiceLogWriter.failureCount++;
                                                InvoiceLogWriter.pendingRowCount--;
                                                string message = StringTable.GetString(30326) +
                                                    invoice.TypeCode +
                                                    StringTable.GetString(22874) +
                                                    invoice.InvNo +
                                                    StringTable.GetString(22874) +
                                                    ex.Message;
                                                MessageBox.Show(message);
                                                InvoiceLogWriter.WriteLog(message + StringTable.GetString(26470) + sql);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Commit is reached even when some rows failed inside the per-row catch,
                        // so the rows that succeeded are kept.
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception outside the per-row catch ends the whole run. The message
                        // names whichever invoice row was current, both counters are reset to
                        // zero, and every statement in the transaction is rolled back.
                        success = false;
                        string message = invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo + StringTable.GetString(22874) + ex.Message;
                        MessageBox.Show(message);
                        InvoiceLogWriter.WriteLog(message);
                        InvoiceLogWriter.pendingRowCount = 0L;
                        InvoiceLogWriter.failureCount = 0L;
                        transaction.Rollback();
                    }
                    command.Dispose();
                }
            }

            // The connection is closed whether the run committed or rolled back.
            if (connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
            return success;
        }

        /// <summary>
        /// Picks a date clause from the resource table by testing sql for keywords after
        /// upper-casing it, so the match ignores case. If sql contains neither of the first two
        /// keywords, the appended clause gets both dates plus limit and offset, and a third keyword
        /// chooses which of two templates is used. Otherwise only the two dates are appended, with
        /// the first keyword taking priority over the second. Example: sql containing only the
        /// second keyword receives the template from resource 44826 filled with dateRange[0] and
        /// dateRange[1].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string AppendDateFilter(string sql, string[] dateRange, string columnName, string tableName, int limit, int offset)
        {
            if (!sql.ToUpper().Contains(StringTable.GetString(44320)) && !sql.ToUpper().Contains(StringTable.GetString(44338)))
            {
                if (sql.ToUpper().Contains(StringTable.GetString(44360)))
                {
                    sql += string.Format(StringTable.GetString(44374), dateRange[0], dateRange[1],
                        limit.ToString(), offset.ToString());
                }
                else
                {
                    sql += string.Format(StringTable.GetString(44512), dateRange[0], dateRange[1],
                           limit.ToString(), offset.ToString());
                }
            }
            else if (sql.ToUpper().Contains(StringTable.GetString(44320)))
            {
                sql += string.Format(StringTable.GetString(44654), dateRange[0], dateRange[1]);
            }
            else
            {
                sql += string.Format(StringTable.GetString(44826), dateRange[0], dateRange[1]);
            }

            return sql;
        }

        /// <summary>
        /// Returns four strings: [0] the formatted start date, [1] the end date moved forward one
        /// day, [2] the start year and [3] the end year. When useIniEnd is false, the end is seeded
        /// with the marker value, which the next check can replace with today's date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] BuildDateRange(InvoiceLogWriter logWriter, DealINI ini, bool useIniEnd, bool fromFile, string filePath)
        {
            string[] dates = new string[4];
            dates[0] = logWriter.ReadSettingsSummary();
            if (useIniEnd)
            {
                dates[1] = InvoiceLogWriter.BuildIniPath(ini);
            }
            else
            {
                dates[1] = StringTable.GetString(29034);
            }
            // The year entries are taken from the raw strings here, before either date is
            // reformatted below.
            dates[2] = dates[0].Substring(0, 4);
            dates[3] = dates[1].Substring(0, 4);
            // Only the first eight characters are compared, so both date strings must be at least
            // eight characters long or Substring throws.
            if (dates[1].Substring(0, 8).Equals(StringTable.GetString(29034)))
            {
                dates[1] = DateTime.Now.ToString(StringTable.GetString(22792));
                dates[3] = DateTime.Now.Year.ToString();
            }
            if (dates[0].Substring(0, 8).Equals(StringTable.GetString(28984)))
            {
                InvoiceLogWriter.WriteLog(StringTable.GetString(29004));
                // When no start is configured, the start is filled from a resource template using
                // last year's number, and the log records which branch was taken.
                dates[0] = string.Format(StringTable.GetString(45002), (DateTime.Now.Year - 1).ToString());
                dates[2] = DateTime.Now.Year.ToString();
            }
            else
            {
                InvoiceLogWriter.WriteLog(StringTable.GetString(29016) + dates[0]);
            }
            // The start is split into its year, month and day digits and rewritten through a
            // resource template.
            dates[0] = string.Format(StringTable.GetString(45038), dates[0].Substring(0, 4), dates[0].Substring(4, 2), dates[0].Substring(6, 2));
            // The end date is parsed with the current time of day, moved one day forward and
            // formatted again. Example: an end of 20240131 becomes the first of February 2024,
            // because AddDays rolls over the month boundary.
            dates[1] = Convert.ToDateTime(string.Format(
                StringTable.GetString(45064), dates[1].Substring(0, 4),
                dates[1].Substring(4, 2), dates[1].Substring(6, 2), DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second)).AddDays(1).ToString(
                StringTable.GetString(22752));

            return dates;
        }

        /// <summary>
        /// Builds an empty invoice table with 27 columns of string, long, int, DateTime, double and
        /// bool types. Two more string columns are added only when withSign is exactly 1, and any
        /// other value gives the base columns. No primary key is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable CreateInvoiceTable(int withSign)
        {
            DataTable table = new DataTable(StringTable.GetString(45114));
            table.Columns.Add(StringTable.GetString(45136), typeof(string));
            table.Columns.Add(StringTable.GetString(45156), typeof(string));
            table.Columns.Add(StringTable.GetString(45184), typeof(long));
            table.Columns.Add(StringTable.GetString(45204), typeof(int));
            table.Columns.Add(StringTable.GetString(45238), typeof(string));
            table.Columns.Add(StringTable.GetString(45268), typeof(string));
            table.Columns.Add(StringTable.GetString(45304), typeof(string));
            table.Columns.Add(StringTable.GetString(45340), typeof(string));
            table.Columns.Add(StringTable.GetString(45384), typeof(string));
            table.Columns.Add(StringTable.GetString(45410), typeof(string));
            table.Columns.Add(StringTable.GetString(45442), typeof(string));
            table.Columns.Add(StringTable.GetString(45474), typeof(string));
            table.Columns.Add(StringTable.GetString(45514), typeof(string));
            table.Columns.Add(StringTable.GetString(45548), typeof(string));
            table.Columns.Add(StringTable.GetString(45576), typeof(DateTime));
            table.Columns.Add(StringTable.GetString(45596), typeof(double));
            table.Columns.Add(StringTable.GetString(45618), typeof(double));
            table.Columns.Add(StringTable.GetString(45638), typeof(double));
            table.Columns.Add(StringTable.GetString(45660), typeof(string));
            table.Columns.Add(StringTable.GetString(45678), typeof(string));
            table.Columns.Add(StringTable.GetString(45702), typeof(string));
            table.Columns.Add(StringTable.GetString(45738), typeof(string));
            table.Columns.Add(StringTable.GetString(45766), typeof(bool));
            table.Columns.Add(StringTable.GetString(45792), typeof(bool));
            table.Columns.Add(StringTable.GetString(45818), typeof(bool));
            table.Columns.Add(StringTable.GetString(45840), typeof(string));
            table.Columns.Add(StringTable.GetString(45864), typeof(string));
            if (withSign == 1)
            {
                table.Columns.Add(StringTable.GetString(45884), typeof(string));
                table.Columns.Add(StringTable.GetString(45908), typeof(string));
            }

            return table;
        }

        /// <summary>
        /// Both dates are parsed and reformatted as short dates in the current culture before being
        /// placed in the SQL template. A date that cannot be parsed throws before the try block. A
        /// query error shows a message box and returns the empty named table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable QueryInvoicesByDate(string sysFlag, string startDate, string endDate, string source)
        {
            string startText = Convert.ToDateTime(startDate).ToShortDateString();
            string endText = Convert.ToDateTime(endDate).ToShortDateString();
            DataTable table = new DataTable(StringTable.GetString(45944));
            string sql = string.Format(StringTable.GetString(45970), sysFlag, startText, endText);
            try
            {
                table = ExecuteQuery(sql, source, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return table;
        }

        /// <summary>
        /// Because pageSize is set to totalCount, pageCount works out to 1 for any nonzero count
        /// (250 gives 250 / 250 = 1), so the query runs once. A zero count returns the passed table
        /// unchanged. Rows are appended to the caller's table through Load. Only the start date is
        /// reformatted, and endDate goes into the SQL as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable LoadInvoicePage(DataTable table, string sysFlag, string invoiceType, string startDate, string endDate, string uploadFlag, string source, int totalCount, int pageSize, SQLiteConnection connection, SQLiteCommand command, int mode)
        {
            int pageCount = 0;
            pageSize = totalCount;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                pageCount = totalCount % pageSize == 0 ? totalCount / pageSize : totalCount / pageSize + 1;
            }
            if (!totalCount.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    string sql = "";
                    if (mode == 0)
                    {
                        sql = string.Format(StringTable.GetString(46054),
                            sysFlag, Convert.ToDateTime(startDate).ToShortDateString(), endDate, uploadFlag);
                    }
                    else if (mode == 1)
                    {
                        sql = string.Format(StringTable.GetString(46054),
                            sysFlag, Convert.ToDateTime(startDate).ToShortDateString(), endDate, uploadFlag);
                    }
                    try
                    {
                        if (page == 0)
                        {
                            // The command argument is replaced by a new command bound to the given
                            // connection, and its reader feeds the load. A query error shows a
                            // message box and leaves whatever the table already held.
                            command = new SQLiteCommand(sql, connection);
                            table.Load(command.ExecuteReader());
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// Builds an empty detail table with 32 columns. Several of them reuse the invoice table's
        /// resource names, including the first four key columns and the date and amount columns.
        /// One more string column is added only when withSign is exactly 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable CreateDetailTable(int withSign)
        {
            DataTable table = new DataTable(StringTable.GetString(46346));
            table.Columns.Add(StringTable.GetString(45136), typeof(string));
            table.Columns.Add(StringTable.GetString(45156), typeof(string));
            table.Columns.Add(StringTable.GetString(45184), typeof(long));
            table.Columns.Add(StringTable.GetString(45204), typeof(int));
            table.Columns.Add(StringTable.GetString(46366), typeof(string));
            table.Columns.Add(StringTable.GetString(46392), typeof(string));
            table.Columns.Add(StringTable.GetString(46424), typeof(string));
            table.Columns.Add(StringTable.GetString(46444), typeof(string));
            table.Columns.Add(StringTable.GetString(46470), typeof(string));
            table.Columns.Add(StringTable.GetString(46498), typeof(string));
            table.Columns.Add(StringTable.GetString(46532), typeof(string));
            table.Columns.Add(StringTable.GetString(46560), typeof(string));
            table.Columns.Add(StringTable.GetString(46594), typeof(string));
            table.Columns.Add(StringTable.GetString(46618), typeof(string));
            table.Columns.Add(StringTable.GetString(46642), typeof(string));
            table.Columns.Add(StringTable.GetString(46670), typeof(string));
            table.Columns.Add(StringTable.GetString(46706), typeof(string));
            table.Columns.Add(StringTable.GetString(46738), typeof(string));
            table.Columns.Add(StringTable.GetString(46778), typeof(string));
            table.Columns.Add(StringTable.GetString(45514), typeof(string));
            table.Columns.Add(StringTable.GetString(45548), typeof(string));
            table.Columns.Add(StringTable.GetString(45660), typeof(string));
            table.Columns.Add(StringTable.GetString(45576), typeof(DateTime));
            table.Columns.Add(StringTable.GetString(45596), typeof(double));
            table.Columns.Add(StringTable.GetString(45618), typeof(double));
            table.Columns.Add(StringTable.GetString(45638), typeof(double));
            table.Columns.Add(StringTable.GetString(45678), typeof(string));
            table.Columns.Add(StringTable.GetString(45702), typeof(string));
            table.Columns.Add(StringTable.GetString(45738), typeof(string));
            table.Columns.Add(StringTable.GetString(45766), typeof(bool));
            table.Columns.Add(StringTable.GetString(45792), typeof(bool));
            table.Columns.Add(StringTable.GetString(45864), typeof(string));
            if (withSign == 1)
            {
                table.Columns.Add(StringTable.GetString(45908), typeof(string));
            }

            return table;
        }

        /// <summary>
        /// Uses the same SQL template as QueryInvoicesByDate and differs only in the name of the
        /// empty table returned after an error. Unparseable dates throw before the try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable QueryDetailsByDate(string sysFlag, string startDate, string endDate, string source)
        {
            string startText = Convert.ToDateTime(startDate).ToShortDateString();
            string endText = Convert.ToDateTime(endDate).ToShortDateString();
            DataTable table = new DataTable(StringTable.GetString(46804));
            string sql = string.Format(StringTable.GetString(45970),
                sysFlag, startText, endText);
            try
            {
                table = ExecuteQuery(sql, source, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return table;
        }

        /// <summary>
        /// The paging works out the same way as in LoadInvoicePage, so for a nonzero count the
        /// page-0 branch runs once and replaces the passed table with the mode-1 query result. If
        /// the count is zero or the query fails, the caller's table comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable LoadPagedDetails(DataTable table, string sysFlag, string invoiceType, string startDate, string endDate, string uploadFlag, string source, int totalCount, int pageSize, SQLiteConnection connection, SQLiteCommand command)
        {
            int pageCount = 0;
            pageSize = totalCount;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                pageCount = totalCount % pageSize == 0 ? totalCount / pageSize : totalCount / pageSize + 1;
            }
            if (!totalCount.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    string template = StringTable.GetString(46828);
                    string sql = string.Format(template,
                        sysFlag, Convert.ToDateTime(startDate).ToShortDateString(), endDate, uploadFlag);
                    try
                    {
                        if (page == 0)
                        {
                            table = ExecuteQuery(sql, source, 1);
                        }
                        else
                        {
                            table.Merge(ExecuteQuery(sql, source, 1));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }

            return table;
        }
    }
}
