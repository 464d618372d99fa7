/*
 * Copies invoices read through three source queries into a password-protected SQLite database
 * inside one transaction, reporting progress and errors through InvoiceLogWriter. ImportInvoices
 * loads the main, detail and list tables, then for each main row runs three keyed statements when
 * RecordExists finds its code and number, builds an INSERT from the row's 27 columns, and hands
 * the row to SyncRowChanges or SyncRecords depending on column 24. A failed INSERT only marks that
 * row, while any other exception rolls back the whole run. EscapeSqlText doubles quotes for the
 * concatenated SQL, and QueryOleDbTable fills a DataTable from an OLE DB connection.
 */
namespace InvoiceExport {
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SQLite;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using global::RepInterFace;
    using global::FormerYearsInvoiceManagement;

    internal partial class DataSyncer {
        /// <summary>
        /// Imports every row of the main source table and returns false if any row or the final
        /// commit failed. The user can stop it between rows through
        /// ProgressWindow.StopTransmission, in which case rows already written are committed and
        /// the method returns early.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ImportInvoices(global::RepInterFace.SBInvoice invoice, bool writeDetailLog, string sourcePath) {
            // Starts true and is cleared by every failure path, so false does not mean nothing was
            // saved: rows whose INSERT worked are still committed at the end.
            bool success = true;
            string sql = "";
            string mainQuery = ResourceStrings.StringTable.GetString(39478);
            string detailQuery = ResourceStrings.StringTable.GetString(40756);
            string listQuery = ResourceStrings.StringTable.GetString(41374);
            string mainConnection = BuildConnectionString(true, sourcePath, 0);
            string detailConnection = BuildConnectionString(true, sourcePath, 0);
            string listConnection = BuildConnectionString(true, sourcePath, 0);
            string field0 = "";
            string invoiceCode = "";
            string invoiceNumber = "";
            string field4 = "";
            string field5 = "";
            string field6 = "";
            string field7 = "";
            string field8 = "";
            string field9 = "";
            string field10 = "";
            string field11 = "";
            // Placeholder only; every row overwrites it from column 14 before it reaches the SQL
            // or the log.
            DateTime invoiceDate = new DateTime(1899, 12, 30);
            string field15 = "";
            string field16 = "";
            string field17 = "";
            string field18 = "";
            string field22 = "";
            string field20 = "";
            string field21 = "";
            string field24 = "";
            string field25 = "";
            string field3 = "";
            string field12 = "";
            string field13 = "";
            string field19 = "";
            string field23 = "";
            string field26 = "";
            // Resets the run counters. pendingRowCount then counts rows taken into the transaction
            // and goes down again for a row that is skipped or fails.
            global::InvoiceExport2.InvoiceLogWriter.pendingRowCount = 0L;
            // All three source queries are read in full before the SQLite connection is opened,
            // and the total count and the progress figures are based on the main table's row count
            // alone.
            DataTable mainTable = QueryTable(mainQuery, mainConnection);
            DataTable detailTable = QueryTable(detailQuery, detailConnection);
            DataTable listTable = QueryTable(listQuery, listConnection);
            global::InvoiceExport2.InvoiceLogWriter.SetTotalCount(mainTable.Rows.Count);
            global::InvoiceExport2.InvoiceLogWriter.ProgressCount = 0d;
            global::InvoiceExport2.InvoiceLogWriter.PageSize = 0;
            global::InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(41996) + mainTable.Rows.Count.ToString() + ResourceStrings.StringTable.GetString(42008));
            // The connection string is entry 28926 followed by dbName. With System.Data.SQLite the
            // password has to be set before Open, which is why SetPassword comes first.
            SQLiteConnection connection = new SQLiteConnection(ResourceStrings.StringTable.GetString(28926) + global::FormerYearsInvoiceManagement.ConstDefinition.dbName);
            connection.SetPassword(global::FormerYearsInvoiceManagement.ConstDefinition.dbPassword);
            if (connection.State == ConnectionState.Closed) {
                connection.Open();
            }
            // A single transaction spans the whole import, so any rollback below discards every
            // row written since this point, not just the row that failed.
            SQLiteTransaction transaction = connection.BeginTransaction();
            try {
                SQLiteCommand command = connection.CreateCommand();
                try {
                    try {
                        // Row i supplies the invoice code in column 1 and the number in column 2.
                        // With an empty main table the loop is skipped and an empty transaction is
                        // committed, returning true.
                        for (int i = 0; i < mainTable.Rows.Count; i++) {
                            global::InvoiceExport2.InvoiceLogWriter.pendingRowCount++;
                            // Checked before each row. The count taken for this row is given back
                            // because the row is never processed, and the rows done so far are
                            // committed rather than discarded.
                            if (global::FormerYearsInvoiceManagement.ProgressWindow.StopTransmission) {
                                try {
                                    global::InvoiceExport2.InvoiceLogWriter.pendingRowCount--;
                                    transaction.Commit();
                                } catch (Exception commitError) {
                                    // If the commit fails, the message names row i, which is the
                                    // row that was about to be processed, not one that was
                                    // written. Counters are zeroed and the transaction is rolled
                                    // back.
                                    string message = mainTable.Rows[i][1] + ResourceStrings.StringTable.GetString(22874) + mainTable.Rows[i][2] + ResourceStrings.StringTable.GetString(22874) + commitError.Message;
                                    success = false;
                                    System.Windows.Forms.MessageBox.Show(message);
                                    global::InvoiceExport2.InvoiceLogWriter.WriteLog(message);
                                    global::InvoiceExport2.InvoiceLogWriter.pendingRowCount = 0L;
                                    global::InvoiceExport2.InvoiceLogWriter.failureCount = 0L;
                                    transaction.Rollback();
                                }
                                // The stop path closes the connection itself before returning. The
                                // enclosing finally blocks still dispose the command and the
                                // transaction on this early return.
                                command.Dispose();
                                if (connection.State != ConnectionState.Closed) {
                                    connection.Close();
                                }
                                global::InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(42030) + mainTable.Rows[i][1] + ResourceStrings.StringTable.GetString(22874) + mainTable.Rows[i][2] + ResourceStrings.StringTable.GetString(26500));
                                return success;
                            }
                            global::InvoiceExport2.InvoiceLogWriter.ProgressCount = global::InvoiceExport2.InvoiceLogWriter.ProgressCount + 1d;
                            // DoEvents pumps the window message queue so the progress display can
                            // update and a stop request can set StopTransmission between rows. UI
                            // handlers can therefore run in the middle of this loop.
                            System.Windows.Forms.Application.DoEvents();
                            field0 = mainTable.Rows[i][0].ToString();
                            invoiceCode = mainTable.Rows[i][1].ToString();
                            invoiceNumber = mainTable.Rows[i][2].ToString();
                            global::InvoiceExport2.InvoiceLogWriter.WriteLog(field0 + ResourceStrings.StringTable.GetString(42056) + invoiceCode + ResourceStrings.StringTable.GetString(22874) + invoiceNumber);
                            // RecordExists is given the same command object, so its CommandText is
                            // replaced by the statements that follow.
                            if (RecordExists(mainTable, invoiceCode, invoiceNumber, ResourceStrings.StringTable.GetString(28958), connection, command) == true) {
                                // Each of the three statements is a string-table prefix, the
                                // escaped code, separator 25598, the escaped number and suffix
                                // 3966. They run inside the same transaction before the new INSERT
                                // for this code and number.
                                command.CommandText = ResourceStrings.StringTable.GetString(42062) + EscapeSqlText(invoiceCode) + ResourceStrings.StringTable.GetString(25598) + EscapeSqlText(invoiceNumber) + ResourceStrings.StringTable.GetString(3966);
                                command.ExecuteNonQuery();
                                command.CommandText = ResourceStrings.StringTable.GetString(42158) + EscapeSqlText(invoiceCode) + ResourceStrings.StringTable.GetString(25598) + EscapeSqlText(invoiceNumber) + ResourceStrings.StringTable.GetString(3966);
                                command.ExecuteNonQuery();
                                command.CommandText = ResourceStrings.StringTable.GetString(42262) + EscapeSqlText(invoiceCode) + ResourceStrings.StringTable.GetString(25598) + EscapeSqlText(invoiceNumber) + ResourceStrings.StringTable.GetString(3966);
                                command.ExecuteNonQuery();
                            }
                            field3 = mainTable.Rows[i][3].ToString();
                            // Columns 4 to 7 pass through DecryptInvoiceData and then CleanCode.
                            // Convert.ToInt32 throws on a number that is not an integer or is out
                            // of range, and that exception reaches the outer catch, rolling back
                            // all rows imported so far.
                            field4 = CleanCode(DecryptInvoiceData(invoice, invoiceCode, Convert.ToInt32(invoiceNumber), mainTable.Rows[i][4].ToString(), ResourceStrings.StringTable.GetString(42384), sourcePath));
                            field5 = CleanCode(DecryptInvoiceData(invoice, invoiceCode, Convert.ToInt32(invoiceNumber), mainTable.Rows[i][5].ToString(), ResourceStrings.StringTable.GetString(42396), sourcePath));
                            field6 = CleanCode(DecryptInvoiceData(invoice, invoiceCode, Convert.ToInt32(invoiceNumber), mainTable.Rows[i][6].ToString(), ResourceStrings.StringTable.GetString(42408), sourcePath));
                            field7 = CleanCode(DecryptInvoiceData(invoice, invoiceCode, Convert.ToInt32(invoiceNumber), mainTable.Rows[i][7].ToString(), ResourceStrings.StringTable.GetString(39192), sourcePath));
                            field8 = mainTable.Rows[i][8].ToString();
                            field9 = mainTable.Rows[i][9].ToString();
                            field10 = mainTable.Rows[i][10].ToString();
                            field11 = mainTable.Rows[i][11].ToString();
                            field12 = mainTable.Rows[i][12].ToString();
                            field13 = mainTable.Rows[i][13].ToString();
                            // The date is parsed from the column's text. Empty text, for example
                            // from DBNull, or unparseable text throws and takes the same rollback
                            // path.
                            invoiceDate = Convert.ToDateTime(mainTable.Rows[i][14].ToString());
                            field15 = mainTable.Rows[i][15].ToString();
                            field16 = mainTable.Rows[i][16].ToString();
                            field17 = mainTable.Rows[i][17].ToString();
                            field18 = CleanCode(mainTable.Rows[i][18].ToString());
                            field19 = mainTable.Rows[i][19].ToString();
                            field20 = mainTable.Rows[i][20].ToString();
                            field21 = mainTable.Rows[i][21].ToString();
                            // Columns 22 to 24 are translated in the same way: a value equal to
                            // entry 42424 becomes entry 1106, one equal to 42438 becomes entry
                            // 5262, and anything else is kept unchanged.
                            if (mainTable.Rows[i][22].ToString() == ResourceStrings.StringTable.GetString(42424)) {
                                field22 = ResourceStrings.StringTable.GetString(1106);
                            } else if (mainTable.Rows[i][22].ToString() == ResourceStrings.StringTable.GetString(42438)) {
                                field22 = ResourceStrings.StringTable.GetString(5262);
                            } else {
                                field22 = mainTable.Rows[i][22].ToString();
                            }
                            if (mainTable.Rows[i][23].ToString() == ResourceStrings.StringTable.GetString(42424)) {
                                field23 = ResourceStrings.StringTable.GetString(1106);
                            } else if (mainTable.Rows[i][23].ToString() == ResourceStrings.StringTable.GetString(42438)) {
                                field23 = ResourceStrings.StringTable.GetString(5262);
                            } else {
                                field23 = mainTable.Rows[i][23].ToString();
                            }
                            if (mainTable.Rows[i][24].ToString() == ResourceStrings.StringTable.GetString(42424)) {
                                field24 = ResourceStrings.StringTable.GetString(1106);
                            } else if (mainTable.Rows[i][24].ToString() == ResourceStrings.StringTable.GetString(42438)) {
                                field24 = ResourceStrings.StringTable.GetString(5262);
                            } else {
                                field24 = mainTable.Rows[i][24].ToString();
                            }
                            field25 = mainTable.Rows[i][25].ToString();
                            field26 = mainTable.Rows[i][26].ToString();
                            // The INSERT is built by concatenation. After prefixes 36362 and 3966,
                            // field0 to field26 follow in numeric order, joined by entry 23592 and
                            // closed by 23602, so that order must match the target columns. Every
                            // text value goes through EscapeSqlText, while the date is formatted
                            // with entry 22752 and is not escaped.
                            sql = ResourceStrings.StringTable.GetString(36362) + ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(field0) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(invoiceCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(invoiceNumber) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field3) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field4) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field5) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field6) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field7) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field8) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field9) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field10) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field11) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field12) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field13) + ResourceStrings.StringTable.GetString(23592) + invoiceDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field15) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field16) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field17) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field18) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field19) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field20) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field21) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field22) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field23) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field24) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field25) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(field26) + ResourceStrings.StringTable.GetString(23602);
                            if (writeDetailLog == true) {
                                // The optional detail log repeats the same 27 values in the same
                                // order, joined by entry 23114.
                                global::InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(28802) + field0 + ResourceStrings.StringTable.GetString(23114) + invoiceCode + ResourceStrings.StringTable.GetString(23114) + invoiceNumber + ResourceStrings.StringTable.GetString(23114) + field3 + ResourceStrings.StringTable.GetString(23114) + field4 + ResourceStrings.StringTable.GetString(23114) + field5 + ResourceStrings.StringTable.GetString(23114) + field6 + ResourceStrings.StringTable.GetString(23114) + field7 + ResourceStrings.StringTable.GetString(23114) + field8 + ResourceStrings.StringTable.GetString(23114) + field9 + ResourceStrings.StringTable.GetString(23114) + field10 + ResourceStrings.StringTable.GetString(23114) + field11 + ResourceStrings.StringTable.GetString(23114) + field12 + ResourceStrings.StringTable.GetString(23114) + field13 + ResourceStrings.StringTable.GetString(23114) + invoiceDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23114) + field15 + ResourceStrings.StringTable.GetString(23114) + field16 + ResourceStrings.StringTable.GetString(23114) + field17 + ResourceStrings.StringTable.GetString(23114) + field18 + ResourceStrings.StringTable.GetString(23114) + field19 + ResourceStrings.StringTable.GetString(23114) + field20 + ResourceStrings.StringTable.GetString(23114) + field21 + ResourceStrings.StringTable.GetString(23114) + field22 + ResourceStrings.StringTable.GetString(23114) + field23 + ResourceStrings.StringTable.GetString(23114) + field24 + ResourceStrings.StringTable.GetString(23114) + field25 + ResourceStrings.StringTable.GetString(23114) + field26);
                            }
                            // Only a failure of this INSERT is contained per row. Failures
                            // anywhere else in the iteration go to the outer catch.
                            try {
                                command.CommandText = sql;
                                command.ExecuteNonQuery();
                                if (writeDetailLog == true) {
                                    global::InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30312));
                                }
                            } catch (Exception insertError) {
                                // The row is counted as a failure and its pending count is given
                                // back. A modal message box pauses the loop until the user
                                // dismisses it, and the failing SQL is logged. Execution then
                                // continues with this row's sync step and the next row.
                                success = false;
                                global::InvoiceExport2.InvoiceLogWriter.failureCount++;
                                global::InvoiceExport2.InvoiceLogWriter.pendingRowCount--;
                                string errorMessage = ResourceStrings.StringTable.GetString(30326) + invoiceCode + ResourceStrings.StringTable.GetString(22874) + invoiceNumber + ResourceStrings.StringTable.GetString(22874) + insertError.Message;
                                System.Windows.Forms.MessageBox.Show(errorMessage);
                                global::InvoiceExport2.InvoiceLogWriter.WriteLog(errorMessage + ResourceStrings.StringTable.GetString(26470) + sql);
                            }
                            // Tests the raw text of column 24, not the translated field24, against
                            // entry 42424. A match sends the row to SyncRowChanges together with
                            // detailTable and field15, and any other value sends it to SyncRecords
                            // with listTable. Both receive the open connection rather than the
                            // command, and any exception they throw rolls back the whole run.
                            if (mainTable.Rows[i][24].ToString() == ResourceStrings.StringTable.GetString(42424)) {
                                SyncRowChanges(ResourceStrings.StringTable.GetString(42450), writeDetailLog, sourcePath, connection, mainTable, detailTable, invoiceCode, invoiceNumber, field15);
                            } else {
                                SyncRecords(writeDetailLog, sourcePath, connection, mainTable, listTable, invoiceCode, invoiceNumber);
                            }
                        }
                        // Reached only after every row has been handled. It also runs when some
                        // INSERTs failed, so the rows that succeeded are kept while success stays
                        // false.
                        transaction.Commit();
                    } catch (Exception ex) {
                        // Any exception not caught per row ends up here. The message uses the code
                        // and number of the last row read, both counters are zeroed and all work
                        // since BeginTransaction is rolled back. Execution then falls through to
                        // cleanup and returns false.
                        success = false;
                        string failMessage = invoiceCode + ResourceStrings.StringTable.GetString(22874) + invoiceNumber + ResourceStrings.StringTable.GetString(22874) + ex.Message;
                        System.Windows.Forms.MessageBox.Show(failMessage);
                        global::InvoiceExport2.InvoiceLogWriter.WriteLog(failMessage);
                        global::InvoiceExport2.InvoiceLogWriter.pendingRowCount = 0L;
                        global::InvoiceExport2.InvoiceLogWriter.failureCount = 0L;
                        transaction.Rollback();
                    }
                    command.Dispose();
                } finally {
                    if (command != null) command.Dispose();
                }
            } finally {
                // Runs on both normal completion and the stop path's early return.
                if (transaction != null) transaction.Dispose();
            }
            // Closes the connection after commit or rollback. The stop path closes it separately
            // because it returns before reaching this point.
            if (connection.State != ConnectionState.Closed) {
                connection.Close();
            }
            return success;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal; for
        /// example A'B becomes A''B. A null input returns null, which concatenation then treats as
        /// empty text.
        /// </summary>
        private static string EscapeSqlText(string value) {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns entry 25132, then source, then suffix 3966, the same suffix that closes the
        /// keyed statements in ImportInvoices.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildTableReference(string tableName, string source) {
            string reference = ResourceStrings.StringTable.GetString(25132) + source + ResourceStrings.StringTable.GetString(3966);
            return reference;
        }

        /// <summary>
        /// Runs a query on an OLE DB connection and returns its first result table, or null after
        /// showing a message box if anything fails. Callers must therefore check for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable QueryOleDbTable(string sql, OleDbConnection connection) {
            try {
                // A closed connection is opened, and a broken or already open one is closed and
                // reopened so each fill starts from a fresh open. Other states, such as Connecting
                // or Executing, are used as they are.
                if (connection.State == ConnectionState.Closed) {
                    connection.Open();
                } else if (connection.State == ConnectionState.Broken || connection.State == ConnectionState.Open) {
                    connection.Close();
                    connection.Open();
                }
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataAdapter adapter = new OleDbDataAdapter(command);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                // The connection is closed again after the fill, so each call leaves it closed
                // whether it succeeds or fails.
                connection.Close();
                // If the SQL produces no result set, the DataSet has no tables and this index
                // throws, which the catch turns into a null result.
                return dataSet.Tables[0];
            } catch (Exception ex) {
                // Any failure in opening, filling or indexing ends here, and the caller receives
                // null instead of an exception.
                connection.Close();
                MessageBox.Show(ResourceStrings.StringTable.GetString(26544) + ex.Message);
                return null;
            }
        }
    }
}
