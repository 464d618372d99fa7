/*
 * Exports one invoice kind (11) from the invoice object into a password-protected SQLite database,
 * month by month, inside one transaction. It works out a start and end date from the settings
 * summary and the INI file, falling back to the invoice's CardTime when a value matches a table
 * string. When not reading from a file, it first runs period queries and a cleanup script. It then
 * walks every year and month in range, moves the invoice cursor to each position, skips
 * out-of-range invoices, and inserts a header row plus one row per detail line. Static counters on
 * InvoiceLogWriter carry totals, progress, pending and failed rows.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using InvoiceExport2;
using ResourceStrings;
using FormerYearsInvoiceManagement;
using RepInterFace;

namespace InvoiceExport
{
    internal partial class DataSyncer
    {
        /// <summary>
        /// Returns false if the tax-code check fails, if any header or detail insert fails, or if
        /// an exception escapes to the outer handler, which rolls everything back; otherwise
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportInvoices(SBInvoice invoice, bool checkMode, bool fromFile, string filePath)
        {
            bool success = true;
            bool skipCheck = false;
            InvoiceLogWriter invoiceLogWriter = new InvoiceLogWriter();
            DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
            // In file mode the invoice reads from the given XML path, and a failed tax-code check
            // returns before any database work starts.
            if (fromFile)
            {
                invoice.XMLFilePath = filePath;
                if (!this.CheckTaxCode(invoice, filePath, skipCheck))
                {
                    return false;
                }
            }
            // The password is set before Open so the connection can read the protected database;
            // this new connection is always closed here, so Open always runs.
            SQLiteConnection connection = new SQLiteConnection(StringTable.GetString(28926) + ConstDefinition.dbName);
            connection.SetPassword(ConstDefinition.dbPassword);
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            // One transaction and one reused command carry every statement, so an escaping
            // exception rolls back all rows of this export.
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    try
                    {
                        string startDate = invoiceLogWriter.ReadSettingsSummary();
                        string endDate = InvoiceLogWriter.BuildIniPath(dealINI);
                        // Dates are handled as strings whose first four characters are the year,
                        // characters 4-5 the month and 6-7 the day, e.g. "20230415" gives 2023, 4,
                        // 15; a non-numeric prefix throws and is caught by the outer handler.
                        short startYear = Convert.ToInt16(startDate.Substring(0, 4));
                        short endYear = Convert.ToInt16(endDate.Substring(0, 4));
                        if (endDate.Equals(StringTable.GetString(29034)))
                        {
                            endDate = invoice.CardTime;
                            endYear = Convert.ToInt16(invoice.CardTime.Substring(0, 4));
                        }
                        if (startDate.Equals(StringTable.GetString(28984)))
                        {
                            startDate = invoice.CardTime.Substring(0, 4) + StringTable.GetString(43104);
                            startYear = Convert.ToInt16(invoice.CardTime.Substring(0, 4));
                        }
                        short invoiceKind = 11;
                        string periodEnd = invoiceLogWriter.FormatExpiryDate(endYear, Convert.ToInt16(endDate.Substring(4, 2)), Convert.ToInt16(endDate.Substring(6, 2)), true);
                        // array[0] becomes the lower date bound in the skip test below, and
                        // array[1] goes to the cleanup script.
                        string[] array = InvoiceLogWriter.SplitDateRange(startDate, periodEnd);
                        if (!fromFile)
                        {
                            InvoiceLogWriter.RunPeriodQueries(invoiceKind, command, startDate, periodEnd, invoice.CardTime);
                            InvoiceLogWriter.RunCleanupScript(invoiceKind, connection, command, array[1]);
                        }
                        // The total is set and progress reset before the loop, so ProgressCount
                        // counts from zero against the summed invoice count.
                        InvoiceLogWriter.SetTotalCount(this.SumInvoiceCounts(invoice, startDate, endDate, invoiceLogWriter, checkMode, fromFile, filePath, invoiceKind));
                        InvoiceLogWriter.ProgressCount = 0.0;
                        InvoiceLogWriter.PageSize = invoiceKind;
                        invoice.InvKind = invoiceKind;
                        // If startYear is greater than endYear, no months are processed and the
                        // empty transaction is still committed.
                        for (short year = startYear; year <= endYear; year += 1)
                        {
                            invoice.Year = year;
                            for (short month = 1; month <= 12; month += 1)
                            {
                                invoice.Month = month;
                                InvoiceLogWriter.CurrentMonth = month;
                                // Year and Month are assigned before Count is read, so the
                                // position range used below comes from the invoice object in that
                                // state.
                                int count = invoice.Count;
                                // File mode processes all twelve months of each year; otherwise
                                // months before the start month in the start year and after the
                                // end month in the end year are skipped, e.g. start "20221105" and
                                // end "20230215" give 2022-11, 2022-12, 2023-01 and 2023-02.
                                if (fromFile || (year != startYear || month >= Convert.ToInt16(startDate.Substring(4, 2))) && (year != endYear || month <= Convert.ToInt16(endDate.Substring(4, 2))))
                                {
                                    // The typed log is written for every month in range, including
                                    // months with no invoices.
                                    this.WriteTypedLog(year, month, fromFile, 11, count);
                                    if (count != 0)
                                    {
                                        this.WriteResultLog(month, year, checkMode, fromFile, filePath);
                                        for (int i = 1; i <= count; i++)
                                        {
                                            string insertSql = "";
                                            invoice.MoveToPos(i);
                                            // pendingRowCount is raised for each visited invoice
                                            // and lowered again when the invoice is skipped or its
                                            // header insert fails, so it ends as the number of
                                            // inserted headers; ProgressCount is not lowered.
                                            InvoiceLogWriter.pendingRowCount += 1L;
                                            InvoiceLogWriter.ProgressCount = InvoiceLogWriter.ProgressCount + 1.0;
                                            InvoiceLogWriter.WriteLog(StringTable.GetString(33266) + invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo);
                                            // In database mode an invoice is skipped when it is in
                                            // the card-time month and year, earlier than array[0],
                                            // and its Zfbz matches a table string; or when its
                                            // month number differs from the card-time month and it
                                            // is earlier than array[0]; or when it is later than
                                            // periodEnd.
                                            if (!fromFile && ((invoice.InvDate.Month == Convert.ToInt32(invoice.CardTime.Substring(4, 2)) && invoice.InvDate.Year == Convert.ToInt32(invoice.CardTime.Substring(0, 4)) && invoice.InvDate < Convert.ToDateTime(array[0]) && invoice.Zfbz.ToString() == StringTable.GetString(1106)) || ((invoice.InvDate.Month != Convert.ToInt32(invoice.CardTime.Substring(4, 2)) && invoice.InvDate < Convert.ToDateTime(array[0])) || invoice.InvDate > Convert.ToDateTime(periodEnd))))
                                            {
                                                InvoiceLogWriter.pendingRowCount -= 1L;
                                                InvoiceLogWriter.WriteLog(StringTable.GetString(30298));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // A failure while building or running the header
                                                    // insert is caught here, counted, and followed by
                                                    // continue, so that invoice's details are not
                                                    // inserted but the transaction still goes on and
                                                    // later commits.
                                                    insertSql = this.BuildInvoiceText(invoice, invoiceKind, year.ToString(), month, i, checkMode, fromFile, dealINI, filePath);
                                                    command.CommandText = insertSql;
                                                    command.ExecuteNonQuery();
                                                    // When the INI setting equals either of two table
                                                    // values, an extra log line records the successful
                                                    // insert.
                                                    if (dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23050) || dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23058))
                                                    {
                                                        InvoiceLogWriter.WriteLog(StringTable.GetString(30312));
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    success = false;
                                                    InvoiceLogWriter.failureCount += 1L;
                                                    InvoiceLogWriter.pendingRowCount -= 1L;
                                                    string errorMessage = StringTable.GetString(30326) + invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo + StringTable.GetString(22874) + ex.Message;
                                                    MessageBox.Show(errorMessage);
                                                    InvoiceLogWriter.WriteLog(errorMessage + StringTable.GetString(26470) + insertSql);
                                                    continue;
                                                }
                                                int detailCount = invoice.DetailCount;
                                                // Detail positions are 1-based, and GetDetails(j)
                                                // loads detail j into ItemName and ItemPrice before
                                                // they are read.
                                                for (int j = 1; j <= detailCount; j++)
                                                {
                                                    invoice.GetDetails(j);
                                                    string lineNo = j.ToString();
                                                    string itemTaxCode = "";
                                                    string itemName = invoice.ItemName;
                                                    string itemKind = "";
                                                    // TaxRate is treated as a percentage: 13 gives
                                                    // "0.13", and a price of 200 gives a tax of 26. Both
                                                    // strings use the current culture's number format.
                                                    string taxRate = (Convert.ToDouble(this.TaxRate) / 100.0).ToString();
                                                    string price = invoice.ItemPrice.ToString();
                                                    string tax = (invoice.ItemPrice * (Convert.ToDouble(this.TaxRate) / 100.0)).ToString();
                                                    if (itemTaxCode != StringTable.GetString(30352))
                                                    {
                                                        invoice.Wares_Price.ToString();
                                                    }
                                                    try
                                                    {
                                                        // A failed detail insert only marks the export as
                                                        // failed; the header and the other detail lines of
                                                        // the invoice stay in the transaction and no counter
                                                        // changes.
                                                        command.CommandText = invoiceLogWriter.BuildInvoiceRecordText(StringTable.GetString(30598), invoice.TypeCode, invoice.InvNo, lineNo, itemTaxCode, itemName, price, taxRate, tax, itemKind, invoice.InvDate, i, j);
                                                        command.ExecuteNonQuery();
                                                        if (dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23050) || dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23058))
                                                        {
                                                            InvoiceLogWriter.WriteLog(StringTable.GetString(33274));
                                                        }
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        success = false;
                                                        string errorMessage = StringTable.GetString(33296) + invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo + StringTable.GetString(22874) + ex2.Message;
                                                        MessageBox.Show(errorMessage);
                                                        InvoiceLogWriter.WriteLog(errorMessage);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Commit is reached whenever no exception escapes the inner handlers, so
                        // rows written before or after a caught insert failure are kept.
                        transaction.Commit();
                    }
                    catch (Exception ex3)
                    {
                        success = false;
                        // The message names the invoice at the cursor's current position, which
                        // may not be the one that caused the exception.
                        string errorMessage = invoice.TypeCode + StringTable.GetString(22874) + invoice.InvNo + StringTable.GetString(22874) + ex3.Message;
                        MessageBox.Show(errorMessage);
                        InvoiceLogWriter.WriteLog(errorMessage);
                        // After the rollback, the pending and failure counters are reset to zero
                        // to match the empty result; ProgressCount keeps its value.
                        InvoiceLogWriter.pendingRowCount = 0L;
                        InvoiceLogWriter.failureCount = 0L;
                        transaction.Rollback();
                    }
                }
            }
            // The connection is closed after the transaction and command are disposed, whether the
            // export committed or rolled back.
            if (connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
            return success;
        }
    }
}
