/*
 * Builds DataTables for invoice report exports by running SQL text, made from string-table
 * templates, against a password-protected SQLite database. The two year-report methods open one
 * connection and ask WriteValidationMessage for a row total for each of four sections. They pass
 * each total to that section's loader and collect the four results in a fixed order. The paged
 * loaders turn a total and a page size into a page count, run one query per page through
 * ExecuteQuery, and merge later pages into the first page's table. The schema builders supply
 * empty typed tables, which are returned as they are when a total is zero or the first page fails.
 * Query failures are shown in a message box instead of being thrown, so callers get whatever rows
 * did load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using InvoiceExport;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        /// <summary>
        /// Builds an empty detail table with 38 columns for any version, plus four more when
        /// version is 1, for 42 in all. Columns added without a type default to string. The typed
        /// ones are long at ordinal 2, int at 3, DateTime at 30, double at 31 to 33, and bool at 35
        /// and 36. Inserting or reordering columns shifts these ordinals for any code that reads
        /// the columns by index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable CreateDetailSchema(int version)
        {
            DataTable table = new DataTable(ResourceStrings.StringTable.Get(47030));
            table.Columns.Add(ResourceStrings.StringTable.Get(45136));
            table.Columns.Add(ResourceStrings.StringTable.Get(45156));
            table.Columns.Add(ResourceStrings.StringTable.Get(45184), typeof(long));
            table.Columns.Add(ResourceStrings.StringTable.Get(45204), typeof(int));
            table.Columns.Add(ResourceStrings.StringTable.Get(45238));
            table.Columns.Add(ResourceStrings.StringTable.Get(45268));
            table.Columns.Add(ResourceStrings.StringTable.Get(45384));
            table.Columns.Add(ResourceStrings.StringTable.Get(45410));
            table.Columns.Add(ResourceStrings.StringTable.Get(47050));
            table.Columns.Add(ResourceStrings.StringTable.Get(47060));
            table.Columns.Add(ResourceStrings.StringTable.Get(45340));
            table.Columns.Add(ResourceStrings.StringTable.Get(45304));
            table.Columns.Add(ResourceStrings.StringTable.Get(47098));
            table.Columns.Add(ResourceStrings.StringTable.Get(47128));
            table.Columns.Add(ResourceStrings.StringTable.Get(47156));
            table.Columns.Add(ResourceStrings.StringTable.Get(47180));
            table.Columns.Add(ResourceStrings.StringTable.Get(47198));
            table.Columns.Add(ResourceStrings.StringTable.Get(47218));
            table.Columns.Add(ResourceStrings.StringTable.Get(47250));
            table.Columns.Add(ResourceStrings.StringTable.Get(47300));
            table.Columns.Add(ResourceStrings.StringTable.Get(47322));
            table.Columns.Add(ResourceStrings.StringTable.Get(47364));
            table.Columns.Add(ResourceStrings.StringTable.Get(46706));
            table.Columns.Add(ResourceStrings.StringTable.Get(46738));
            table.Columns.Add(ResourceStrings.StringTable.Get(47400));
            table.Columns.Add(ResourceStrings.StringTable.Get(47422));
            table.Columns.Add(ResourceStrings.StringTable.Get(46778));
            table.Columns.Add(ResourceStrings.StringTable.Get(45514));
            table.Columns.Add(ResourceStrings.StringTable.Get(45548));
            table.Columns.Add(ResourceStrings.StringTable.Get(45660));
            table.Columns.Add(ResourceStrings.StringTable.Get(45576), typeof(DateTime));
            table.Columns.Add(ResourceStrings.StringTable.Get(45596), typeof(double));
            table.Columns.Add(ResourceStrings.StringTable.Get(45618), typeof(double));
            table.Columns.Add(ResourceStrings.StringTable.Get(45638), typeof(double));
            table.Columns.Add(ResourceStrings.StringTable.Get(45678));
            table.Columns.Add(ResourceStrings.StringTable.Get(45766), typeof(bool));
            table.Columns.Add(ResourceStrings.StringTable.Get(45792), typeof(bool));
            table.Columns.Add(ResourceStrings.StringTable.Get(45864));
            // Only version 1 appends the extra columns, and they go after all the shared ones, so
            // the shared ordinals are the same in both layouts.
            if (version == 1)
            {
                table.Columns.Add(ResourceStrings.StringTable.Get(45908));
                table.Columns.Add(ResourceStrings.StringTable.Get(47450));
                table.Columns.Add(ResourceStrings.StringTable.Get(47484));
                table.Columns.Add(ResourceStrings.StringTable.Get(47504));
            }
            return table;
        }
        
        /// <summary>
        /// Loads rows of one source for a single report date. pageSize is overwritten with total
        /// before use. For total 250, pageSize becomes 250 and 250 % 250 is 0, so there is one
        /// page. When total is 0 the incoming table is returned unchanged; for the report methods
        /// that is the empty schema from CreateDetailSchema.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadPagedByDate(DataTable table, string source, string date, string firstKey, string secondKey, string dbPath, int total, int pageSize, SQLiteConnection connection, SQLiteCommand command)
        {
            int pageCount = 0;
            pageSize = total;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                // Because pageSize equals total at this point, any nonzero total divides evenly
                // and this yields exactly 1.
                pageCount = total % pageSize == 0 ? total / pageSize : (total / pageSize) + 1;
            }
            if (!total.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    string queryFormat = ResourceStrings.StringTable.Get(47528);
                    // The date text is parsed with Convert.ToDateTime and turned back into a
                    // current-culture short date, so the query carries the machine's date format
                    // with no time part. A date that cannot be parsed throws before the try block
                    // and reaches the caller.
                    string query = String.Format(queryFormat, source, Convert.ToDateTime(date).ToShortDateString(), firstKey, secondKey);
                    try
                    {
                        // The first page replaces the passed table with the query's own table, so
                        // the returned columns are those the query produces.
                        if (page == 0)
                        {
                            table = ExecuteQuery(query, dbPath, 2);
                        }
                        else
                        {
                            table.Merge(ExecuteQuery(query, dbPath, 2));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed query is shown and swallowed. The method then returns whatever
                        // the table already held, which can be the empty schema that was passed
                        // in.
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Builds an empty summary table with 15 columns, or 21 for version 1. The typed columns
        /// are long at ordinals 2 and 3, int at 4 and bool at 14, and version 1 adds another int at
        /// 18. The paged loaders start from this table, so its layout is what callers see when
        /// nothing loads.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable CreateSummarySchema(int version)
        {
            var table = new DataTable(ResourceStrings.StringTable.Get(47732));
            table.Columns.Add(ResourceStrings.StringTable.Get(47764));
            table.Columns.Add(ResourceStrings.StringTable.Get(47790));
            table.Columns.Add(ResourceStrings.StringTable.Get(47824), typeof(long));
            table.Columns.Add(ResourceStrings.StringTable.Get(47850), typeof(long));
            table.Columns.Add(ResourceStrings.StringTable.Get(47874), typeof(int));
            table.Columns.Add(ResourceStrings.StringTable.Get(47910));
            table.Columns.Add(ResourceStrings.StringTable.Get(47932));
            table.Columns.Add(ResourceStrings.StringTable.Get(47960));
            table.Columns.Add(ResourceStrings.StringTable.Get(47982));
            table.Columns.Add(ResourceStrings.StringTable.Get(48016));
            table.Columns.Add(ResourceStrings.StringTable.Get(48044));
            table.Columns.Add(ResourceStrings.StringTable.Get(48076));
            table.Columns.Add(ResourceStrings.StringTable.Get(48098));
            table.Columns.Add(ResourceStrings.StringTable.Get(48124));
            table.Columns.Add(ResourceStrings.StringTable.Get(48156), typeof(bool));
            // Version 1 columns are appended after the shared ones, which leaves the first 15
            // ordinals identical across versions.
            if (version == 1)
            {
                table.Columns.Add(ResourceStrings.StringTable.Get(45410));
                table.Columns.Add(ResourceStrings.StringTable.Get(48178));
                table.Columns.Add(ResourceStrings.StringTable.Get(48200));
                table.Columns.Add(ResourceStrings.StringTable.Get(48244), typeof(int));
                table.Columns.Add(ResourceStrings.StringTable.Get(48276));
                table.Columns.Add(ResourceStrings.StringTable.Get(48314));
            }
            return table;
        }

        /// <summary>
        /// Runs one query over a date range in one source and returns its first result table. Both
        /// dates become current-culture short dates before they are formatted into the template. If
        /// the query throws, the error is shown and an empty, column-less table with a fixed name
        /// is returned. Date parsing happens before the try block, so a bad date throws to the
        /// caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadStartEndRecords(string source, string startDate, string endDate, string dbPath)
        {
            string startText = Convert.ToDateTime(startDate).ToShortDateString(), endText = Convert.ToDateTime(endDate).ToShortDateString();
            DataTable result = new DataTable(ResourceStrings.StringTable.Get(48332));
            string query = string.Format(ResourceStrings.StringTable.Get(48358), source, startText, endText);
            try
            {
                result = ExecuteQuery(query, dbPath, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as LoadStartEndRecords, including the empty named table on
        /// failure, but uses its own table name and query template.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadDateSpanRecords(string source, string startDate, string endDate, string dbPath)
        {
            string startText = Convert.ToDateTime(startDate).ToShortDateString();
            string endText = Convert.ToDateTime(endDate).ToShortDateString();
            DataTable result = new DataTable(ResourceStrings.StringTable.Get(48584));
            string query = string.Format(ResourceStrings.StringTable.Get(48608), source, startText, endText);
            try
            {
                result = ExecuteQuery(query, dbPath, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Fetches rows from two sources page by page, with one query per page covering both. The
        /// page count is total divided by pageSize, rounded up. Total 250 with pageSize 100 gives 3
        /// pages at offsets 0, 100 and 200. A pageSize of 0 forces a single page at offset 0 with
        /// the size text "0". A total of 0 skips the loop and returns the empty schema.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadPagedRecords(string firstSource, string secondSource, string filter, string firstKey, string secondKey, string dbPath, int total, int pageSize, int version)
        {
            int pageCount = 0;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                pageCount = total % pageSize == 0 ? total / pageSize : (total / pageSize) + 1;
            }
            DataTable result = CreateSummarySchema(version);
            if (!total.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    // One condition, holding the filter, both keys, the offset page * pageSize and
                    // the page size, is applied to both sources, so each page covers the same
                    // window in each.
                    string condition = string.Format(ResourceStrings.StringTable.Get(48838), filter, firstKey, secondKey, (page * pageSize).ToString(), pageSize.ToString());
                    string firstQuery = string.Format(ResourceStrings.StringTable.Get(48944), firstSource, condition, ResourceStrings.StringTable.Get(49000));
                    string secondQuery = string.Format(ResourceStrings.StringTable.Get(48944), secondSource, condition, ResourceStrings.StringTable.Get(49000));
                    // The two per-source queries are joined through one more template, so each
                    // page takes a single ExecuteQuery call.
                    string query = string.Format(ResourceStrings.StringTable.Get(49050), firstQuery, secondQuery);
                    try
                    {
                        // Page 0 replaces the schema table with the query's table. Later pages are
                        // added with Merge, which appends rows when no primary key is set. If page
                        // 0 fails, the later pages merge into the empty schema table instead.
                        if (page == 0)
                        {
                            result = ExecuteQuery(query, dbPath, 3);
                        }
                        else
                        {
                            result.Merge(ExecuteQuery(query, dbPath, 3));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed page is reported and skipped, and the loop goes on. The result
                        // can then lack that page's rows while no error reaches the caller.
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Single-source form of LoadPagedRecords, with the same page arithmetic, first-page
        /// replacement and merging but its own condition template. The query template and its
        /// trailing argument are shared with LoadPagedRecords, so changing either affects both
        /// methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadPagedSummary(string filter, string source, string firstKey, string secondKey, string dbPath, int total, int pageSize, int version)
        {
            int pageCount = 0;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                pageCount = total % pageSize == 0 ? total / pageSize : (total / pageSize) + 1;
            }
            DataTable result = CreateSummarySchema(version);
            if (!total.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    string condition = string.Format(ResourceStrings.StringTable.Get(49130), filter, firstKey, secondKey, (page * pageSize).ToString(), pageSize.ToString());
                    string query = string.Format(ResourceStrings.StringTable.Get(48944), source, condition, ResourceStrings.StringTable.Get(49000));
                    try
                    {
                        if (page == 0)
                        {
                            result = ExecuteQuery(query, dbPath, 3);
                        }
                        else
                        {
                            result.Merge(ExecuteQuery(query, dbPath, 3));
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads rows from two sources for one report date into a table made by
        /// CreateSummarySchema. As in LoadPagedByDate, pageSize is set to total, so a nonzero total
        /// gives one page, and only page 0 runs a query. Unlike the other loaders, it fills the
        /// schema table directly on the caller's connection. The adapter matches result columns to
        /// the existing ones by name and adds any it does not find, so the table is kept rather
        /// than replaced.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable LoadVersionedRecords(DataTable invoiceTable, DataTable detailTable, DataTable summaryTable, string firstSource, string secondSource, string filter, string date, string firstKey, string secondKey, string dbPath, int total, int pageSize, SQLiteConnection connection, SQLiteCommand command, int version)
        {
            int pageCount = 0;
            pageSize = total;
            if (pageSize.Equals(0))
            {
                pageCount = 1;
            }
            else
            {
                pageCount = total % pageSize == 0 ? total / pageSize : (total / pageSize) + 1;
            }
            DataTable result = CreateSummarySchema(version);
            if (!total.Equals(0))
            {
                for (int page = 0; page < pageCount; page++)
                {
                    string firstQuery = string.Empty, secondQuery = string.Empty;
                    string conditionFormat = ResourceStrings.StringTable.Get(49274);
                    // The condition holds the filter, the short-date text and both keys. It is
                    // built once per page and shared by both source queries.
                    string condition = string.Format(conditionFormat, filter, Convert.ToDateTime(date).ToShortDateString(), firstKey, secondKey);
                    // The global IsNewVer flag chooses the templates. The new layout has a
                    // separate template for each source; the old layout uses one template for
                    // both.
                    if (FormerYearsInvoiceManagement.Global.IsNewVer)
                    {
                        firstQuery = string.Format(ResourceStrings.StringTable.Get(49446), firstSource, condition);
                        secondQuery = string.Format(ResourceStrings.StringTable.Get(49628), secondSource, condition);
                    }
                    else
                    {
                        firstQuery = string.Format(ResourceStrings.StringTable.Get(49818), firstSource, condition);
                        secondQuery = string.Format(ResourceStrings.StringTable.Get(49818), secondSource, condition);
                    }
                    // Both source queries are joined into a single statement, so rows from the two
                    // sources come back in one result set.
                    string query = string.Format(ResourceStrings.StringTable.Get(49886), firstQuery, secondQuery);
                    try
                    {
                        if (page == 0)
                        {
                            // Assigning the new command only changes the parameter, so the
                            // caller's command object is left as it was. The query runs on the
                            // connection that the report methods opened before the call.
                            command = new SQLiteCommand(query, connection);
                            SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                            adapter.Fill(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the error is shown, and result is returned as it stands,
                        // which may be just the empty schema.
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Assembles the current-year report from version 1 layouts. Each section's total comes
        /// from WriteValidationMessage, which is evaluated as an argument just before its loader
        /// runs. The order is invoices, details, date rows, then versioned rows. Callers can rely
        /// on a table's position in the list. If any step throws, the catch ends the sequence and
        /// the list holds only the tables already added.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<DataTable> LoadCurrentYearReport(string reportDate, string firstKey, string secondKey, string dbPath, int pageSize)
        {
            List<DataTable> tables = new List<DataTable>();
            string invoiceSource = ResourceStrings.StringTable.Get(49924), invoiceFilter = ResourceStrings.StringTable.Get(51486), detailSource = ResourceStrings.StringTable.Get(52130), detailFilter = ResourceStrings.StringTable.Get(53720), summarySource = ResourceStrings.StringTable.Get(54886), firstVersionSource = ResourceStrings.StringTable.Get(56936), secondVersionSource = ResourceStrings.StringTable.Get(58314);
            string versionFilter = ResourceStrings.StringTable.Get(59772);
            DataTable invoiceTable = CreateInvoiceTable(1);
            DataTable detailTable = CreateDetailTable(1);
            DataTable summaryTable = CreateDetailSchema(1);
            // The connection string is a string-table prefix followed by the database path.
            // SetPassword is called before Open so the key applies when the database is opened.
            // Failures here occur outside the try and reach the caller.
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.Get(28926) + dbPath);
            connection.SetPassword(ResourceStrings.StringTable.Get(3944));
            // A newly built connection is closed, so this branch always opens it. The using block
            // that follows only handles disposal.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            // The connection and the command are disposed when the block ends, including after an
            // error that the inner catch handled.
            using (connection)
            using (SQLiteCommand command = connection.CreateCommand())
            {
                try
                {
                // Version 1 goes to the invoice loader and to LoadVersionedRecords, matching the
                // version 1 tables built above.
                tables.Add(LoadPagedInvoices(invoiceTable, invoiceSource, invoiceFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(59898),dbPath,reportDate,firstKey,secondKey,connection,command), pageSize,connection,command,1));
                tables.Add(LoadPagedDetails(detailTable, detailSource, detailFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(30598), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command));
                tables.Add(LoadPagedByDate(summaryTable, summarySource, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(33318), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command));
                tables.Add(LoadVersionedRecords(invoiceTable, detailTable, summaryTable, firstVersionSource, secondVersionSource, versionFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(59910), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command,1));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return tables;
        }

        /// <summary>
        /// Runs the same four-step sequence as LoadCurrentYearReport with version 0 layouts and
        /// other source strings. The filters and the names passed to WriteValidationMessage are the
        /// same in both methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<DataTable> LoadLegacyYearReport(string reportDate, string firstKey, string secondKey, string dbPath, int pageSize)
        {
            List<DataTable> tables = new List<DataTable>();
            string invoiceSource = ResourceStrings.StringTable.Get(59928), invoiceFilter = ResourceStrings.StringTable.Get(51486), detailSource = ResourceStrings.StringTable.Get(61374), detailFilter = ResourceStrings.StringTable.Get(53720), summarySource = ResourceStrings.StringTable.Get(62900), firstVersionSource = ResourceStrings.StringTable.Get(64728), secondVersionSource = ResourceStrings.StringTable.Get(65730);
            string versionFilter = ResourceStrings.StringTable.Get(59772);
            DataTable invoiceTable = CreateInvoiceTable(0);
            DataTable detailTable = CreateDetailTable(0);
            DataTable summaryTable = CreateDetailSchema(0);
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.Get(28926) + dbPath);
            connection.SetPassword(ResourceStrings.StringTable.Get(3944));
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            using (connection)
            using (SQLiteCommand command = connection.CreateCommand())
            {
                try
                {
                    tables.Add(LoadPagedInvoices(invoiceTable, invoiceSource, invoiceFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(59898), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command,0));
                    tables.Add(LoadPagedDetails(detailTable, detailSource, detailFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(30598), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command));
                    tables.Add(LoadPagedByDate(summaryTable, summarySource, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(33318), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command));
                    tables.Add(LoadVersionedRecords(invoiceTable, detailTable, summaryTable, firstVersionSource, secondVersionSource, versionFilter, reportDate, firstKey, secondKey, dbPath, WriteValidationMessage(ResourceStrings.StringTable.Get(59910), dbPath, reportDate, firstKey, secondKey, connection, command), pageSize, connection, command,0));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return tables;
        }

        
        /// <summary>
        /// Runs one query on its own freshly opened connection, separate from any connection the
        /// caller holds, and returns the first table of the filled DataSet. Each paged loader calls
        /// it once per page, so a three-page load opens and closes three connections.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable ExecuteQuery(string query, string dbPath, int version)
        {
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.Get(28926) + dbPath);
            connection.SetPassword(ResourceStrings.StringTable.Get(3944));
            connection.Open();
            SQLiteCommand command = new SQLiteCommand(query, connection);
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
            DataSet dataSet = new DataSet();
            // Filling a DataSet lets the adapter create a table shaped by the query's result
            // columns; only that first table is handed back.
            adapter.Fill(dataSet);
            connection.Close();
            return dataSet.Tables[0];
        }
        /// <summary>
        /// Retypes three adjacent columns to a type that is looked up by name from the string
        /// table. The ordinals depend on version: 15 to 17 for 0, 23 to 25 for 1, 29 to 31 for 2,
        /// and 8 to 10 for any other value. The table must have at least that many columns, or the
        /// indexer throws. DataColumn.DataType can only be changed while the column holds no data,
        /// so this has to run before rows are loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable SetColumnTypes(DataTable table, int version)
        {
            if (version.Equals(0))
            {
                table.Columns[15].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[16].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[17].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
            }
            else if (version.Equals(1))
            {
                table.Columns[23].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[24].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[25].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
            }
            else if (version.Equals(2))
            {
                table.Columns[29].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[30].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[31].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
            }
            else
            {
                table.Columns[8].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[9].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
                table.Columns[10].DataType = Type.GetType(ResourceStrings.StringTable.Get(66794));
            }
            return table;
        }

        /// <summary>
        /// Sets the static progress fields of InvoiceLogWriter: the completion target becomes
        /// total, the running count goes back to 0, and the page size is stored. Because the fields
        /// are static, this reset is seen by every reader of them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyPageSettings(int total, short pageSize)
        {
            InvoiceExport2.InvoiceLogWriter.progress_complete = total;
            InvoiceExport2.InvoiceLogWriter.ProgressCount = 0;
            InvoiceExport2.InvoiceLogWriter.PageSize = pageSize;
        }

        /// <summary>
        /// Formats a count query from source and condition, runs it through SqliteHelper.query, and
        /// converts the first cell of the first row to int. Convert.ToInt32 throws on a DBNull cell
        /// or on a value outside int range, and a result with no rows fails at Rows[0].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int QueryCount(string dbPath, string source, string condition)
        {
            string query = string.Format(ResourceStrings.StringTable.Get(66824), source, condition);
            int count = Convert.ToInt32(FormerYearsInvoiceManagement.SqliteHelper.query(query, dbPath).Rows[0][0]);
            return count;
        }
    }
}
