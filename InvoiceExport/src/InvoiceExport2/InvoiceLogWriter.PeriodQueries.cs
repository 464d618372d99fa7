/*
 * Builds statement text for invoice period exports against a SQLite database and runs it, mostly
 * on a caller-supplied SQLiteCommand. The static Build* methods pick a template from
 * ResourceStrings.StringTable based on invoice kind, the useGoodsServiceListDate flag,
 * Global.IsNewVer and how many entries StartForm.DataImportTaxCode holds, then fill it with
 * string.Format. RunAllPeriodQueries and RunPeriodQueries assign each built text to the command
 * and execute it in its own try block, so a failure shows a message box and the later statements
 * still run. RunCleanupScript works per batch: it reads ids into a DataTable and runs statements
 * for each row and for the batch as a whole. SplitDateRange and TryDeleteAndLog handle date
 * formatting, and deleting a time range with a log entry.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using FormerYearsInvoiceManagement;
using System.Data.SQLite;



namespace InvoiceExport2
{
    internal partial class InvoiceLogWriter
    {
        /// <summary>
        /// Runs at most one branch, chosen by invoiceKind (0, 2, 11 or 12); any other value does
        /// nothing. Kinds 0, 2 and 11 replace the command argument with a new SQLiteCommand on
        /// connection, so the caller's command object is used only by kind 12. Fill runs outside
        /// any try block, so a failing select propagates to the caller, while each per-row and
        /// batch statement reports its own error in a message box and the loop continues.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCleanupScript(short invoiceKind, SQLiteConnection connection, SQLiteCommand command, string batchNumber)
        {
            // Takes characters 0–3 and 5–6 of batchNumber and joins them with table pieces; for
            // "ABCDEFG" this uses "ABCD" and "FG". batchNumber must have at least 7 characters, or
            // Substring throws before anything runs.
            string text = batchNumber.Substring(0, 4) + ResourceStrings.StringTable.GetString(0x168A) + batchNumber.Substring(5, 2) + ResourceStrings.StringTable.GetString(0x1834);
            // The full batch number goes into every batch-level statement next to the shortened
            // form in text.
            string text2 = batchNumber;

            string text3 = string.Empty;
            // One table serves whichever branch runs, because invoiceKind can match only one of
            // the conditions below.
            DataTable dataTable = new DataTable();
            if (invoiceKind == 0)
            {
                // Select text for kind 0, built from the shortened batch value and the full batch
                // number; the rows it returns drive the loop below.
                text3 = ResourceStrings.StringTable.GetString(0x183E) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                    text2 + ResourceStrings.StringTable.GetString(0xF7E);
                // The command is rebound to the select text on the given connection; the loop
                // below then reuses the same object by overwriting CommandText.
                command = new SQLiteCommand(text3, connection);
                SQLiteDataAdapter sQLiteDataAdapter = new SQLiteDataAdapter(command);
                sQLiteDataAdapter.Fill(dataTable);
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    try
                    {
                        // Only the first column of each row is used, converted with ToString and
                        // placed between two table pieces.
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1924) + dataTable.Rows[i][0].ToString() +
                            ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    // Second per-row statement for the same id; it runs even when the first one
                    // failed, since each has its own catch.
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x19A8) + dataTable.Rows[i][0].ToString() +
                            ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex2)
                    {
                        MessageBox.Show(ex2.Message);
                    }
                }
                // For kind 0 the batch-level statement runs even when the select returned no rows,
                // unlike kinds 2 and 11.
                try
                {
                    command.CommandText = ResourceStrings.StringTable.GetString(0x1A3E) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                        text2 + ResourceStrings.StringTable.GetString(0xF7E);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex3)
                {
                    MessageBox.Show(ex3.Message);
                }
            }
            if (invoiceKind == 2)
            {
                // Kind 2 follows the same select-then-two-statements-per-row pattern as kind 0,
                // with its own templates.
                text3 = ResourceStrings.StringTable.GetString(0x1AEA) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                    text2 + ResourceStrings.StringTable.GetString(0xF7E);
                command = new SQLiteCommand(text3, connection);
                SQLiteDataAdapter sQLiteDataAdapter2 = new SQLiteDataAdapter(command);
                sQLiteDataAdapter2.Fill(dataTable);
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1BA8) + dataTable.Rows[j][0].ToString() +
                            ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex4)
                    {
                        MessageBox.Show(ex4.Message);
                    }
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1C2C) + dataTable.Rows[j][0].ToString() +
                            ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex5)
                    {
                        MessageBox.Show(ex5.Message);
                    }
                }
                // A zero-row select skips the batch-level statement for this kind.
                if (dataTable.Rows.Count != 0)
                {
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1CC2) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                            text2 + ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex6)
                    {
                        MessageBox.Show(ex6.Message);
                    }
                }
            }
            // Kind 11 runs a single statement per row instead of two.
            if (invoiceKind == 11)
            {
                text3 = ResourceStrings.StringTable.GetString(0x1D6E) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                    text2 + ResourceStrings.StringTable.GetString(0xF7E);
                command = new SQLiteCommand(text3, connection);
                SQLiteDataAdapter sQLiteDataAdapter3 = new SQLiteDataAdapter(command);
                sQLiteDataAdapter3.Fill(dataTable);
                for (int k = 0; k < dataTable.Rows.Count; k++)
                {
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1E0A) + dataTable.Rows[k][0].ToString() +
                            ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex7)
                    {
                        MessageBox.Show(ex7.Message);
                    }
                }
                // The batch-level statement runs only when at least one row came back.
                if (dataTable.Rows.Count != 0)
                {
                    try
                    {
                        command.CommandText = ResourceStrings.StringTable.GetString(0x1E6C) + text + ResourceStrings.StringTable.GetString(0x18FC) +
                            text2 + ResourceStrings.StringTable.GetString(0xF7E);
                        command.ExecuteNonQuery();
                    }
                    catch (Exception ex8)
                    {
                        MessageBox.Show(ex8.Message);
                    }
                }
            }
            // Kind 12 runs no select and executes directly on the command argument, which must be
            // non-null and ready to run here.
            if (invoiceKind == 12)
            {
                try
                {
                    command.CommandText = ResourceStrings.StringTable.GetString(0x1EF6) + text + ResourceStrings.StringTable.GetString(0x18FC) + text2 +
                        ResourceStrings.StringTable.GetString(0xF7E);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex9)
                {
                    MessageBox.Show(ex9.Message);
                }
            }
        }

        /// <summary>
        /// Runs six statements in a fixed order, all with builder kind 4 and the same time pair and
        /// batch number. invoiceKind (0) goes in as the trailing short argument of each builder
        /// that takes one. BuildTotalQuery has no such parameter, so it is called without it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunAllPeriodQueries(SQLiteCommand command, string startTime, string endTime, string batchNumber, bool useGoodsServiceListDate)
        {
            // Packs the two bounds into the string[] shape that every builder reads as sTime[0]
            // and sTime[1].
            string[] array = new string[2] { startTime, endTime };
            short invoiceKind = 0;
            try
            {
                // The year and month arguments are passed empty because this path identifies data
                // by batchNumber.
                command.CommandText = BuildInvoiceQuery(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate, invoiceKind);
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            try
            {
                command.CommandText = BuildPeriodNotice(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate, invoiceKind);
                command.ExecuteNonQuery();
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message);
            }
            try
            {
                command.CommandText = BuildPeriodMessage(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate, invoiceKind);
                command.ExecuteNonQuery();
            }
            catch (Exception ex3)
            {
                MessageBox.Show(ex3.Message);
            }
            try
            {
                command.CommandText = BuildLedgerQuery(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate, invoiceKind);
                command.ExecuteNonQuery();
            }
            catch (Exception ex4)
            {
                MessageBox.Show(ex4.Message);
            }
            try
            {
                command.CommandText = BuildPeriodSummary(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate, invoiceKind);
                command.ExecuteNonQuery();
            }
            catch (Exception ex5)
            {
                MessageBox.Show(ex5.Message);
            }
            try
            {
                // Runs last; a failure in any earlier statement does not stop it, because each
                // call is wrapped on its own.
                command.CommandText = BuildTotalQuery(4, array, batchNumber, string.Empty, string.Empty, useGoodsServiceListDate);
                command.ExecuteNonQuery();
            }
            catch (Exception ex6)
            {
                MessageBox.Show(ex6.Message);
            }
        }

        /// <summary>
        /// Maps invoiceKind to builder kinds: 0 → 0, 1 → 2, 2 → 11, 3 → 12; other values run
        /// nothing. The batchNumber argument to every builder is array[0], the start time, and
        /// useGoodsServiceListDate is always false here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunPeriodQueries(short invoiceKind, SQLiteCommand command, string startTime, string endTime, string batchNumber)
        {
            string[] array = new string[2] { startTime, endTime };
            // Year is characters 0–3 and month is characters 4–5 of batchNumber, so it needs at
            // least 6 characters; for "ABCDEF" these are "ABCD" and "EF".
            string text = batchNumber.Substring(0, 4);
            string text2 = batchNumber.Substring(4, 2);
            if (invoiceKind == 0)
            {
                try
                {
                    // With the flag false and kind 0, BuildInvoiceQuery formats its template from
                    // the raw start time, end time and, in the batch slot, the start time again.
                    command.CommandText = BuildInvoiceQuery(0, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                try
                {
                    command.CommandText = BuildPeriodMessage(0, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex3)
                {
                    MessageBox.Show(ex3.Message);
                }
                try
                {
                    command.CommandText = BuildPeriodNotice(0, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex5)
                {
                    MessageBox.Show(ex5.Message);
                }
            }
            if (invoiceKind == 1)
            {
                try
                {
                    // Kind 2 falls into BuildInvoiceQuery's final else branch, which also uses the
                    // raw times without date conversion.
                    command.CommandText = BuildInvoiceQuery(2, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex7)
                {
                    MessageBox.Show(ex7.Message);
                }
                try
                {
                    command.CommandText = BuildPeriodMessage(2, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex9)
                {
                    MessageBox.Show(ex9.Message);
                }
                try
                {
                    command.CommandText = BuildPeriodNotice(2, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex11)
                {
                    MessageBox.Show(ex11.Message);
                }
            }
            if (invoiceKind == 2)
            {
                try
                {
                    // With the flag false, BuildLedgerQuery ignores the kind value 11, and the
                    // template depends only on Global.IsNewVer and the tax code count.
                    command.CommandText = BuildLedgerQuery(11, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex13)
                {
                    MessageBox.Show(ex13.Message);
                }
                try
                {
                    command.CommandText = BuildPeriodSummary(11, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex14)
                {
                    MessageBox.Show(ex14.Message);
                }
            }
            if (invoiceKind == 3)
            {
                try
                {
                    // BuildTotalQuery likewise ignores kind 12 when the flag is false.
                    command.CommandText = BuildTotalQuery(12, array, array[0], text, text2, false);
                    command.ExecuteNonQuery();
                }
                catch (Exception ex15)
                {
                    MessageBox.Show(ex15.Message);
                }
            }
        }

        /// <summary>
        /// Normalizes each bound on its own. A value that already contains the separator from the
        /// table is kept unchanged. Otherwise it is read as an eight-character compact value and
        /// split 4/2/2 with the separator inserted, so "ABCDEFGH" becomes "ABCD", "EF" and "GH"
        /// joined by the separator. A compact value shorter than 8 characters throws, and
        /// characters after the eighth are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] SplitDateRange(string startTime, string endTime)
        {
            string[] array = new string[2];
            if (startTime.IndexOf(ResourceStrings.StringTable.GetString(0x168A)) == -1)
            {
                array[0] = startTime.Substring(0, 4) + ResourceStrings.StringTable.GetString(0x168A) + startTime.Substring(4, 2) + ResourceStrings.StringTable.GetString(0x168A) +
                    startTime.Substring(6, 2);
            }
            else
            {
                array[0] = startTime;
            }
            if (endTime.IndexOf(ResourceStrings.StringTable.GetString(0x168A)) == -1)
            {
                array[1] = endTime.Substring(0, 4) + ResourceStrings.StringTable.GetString(0x168A) + endTime.Substring(4, 2) + ResourceStrings.StringTable.GetString(0x168A) + endTime.Substring(6, 2);
            }
            else
            {
                array[1] = endTime;
            }
            return array;
        }

        /// <summary>
        /// Returns an empty string when no branch applies: when the flag is true and invoiceKind is
        /// not 4, or when invoiceKind is 4 under Global.IsNewVer and StartForm.DataImportTaxCode is
        /// empty. The cgYear, cgMonth and offsetBaojie parameters are not read by this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildInvoiceQuery(short invoiceKind, string[] sTime, string batchNumber, string cgYear, string cgMonth, bool useGoodsServiceListDate, short offsetBaojie = 0)
        {
            string text = string.Empty;
            if (!useGoodsServiceListDate)
            {
                if (invoiceKind == 0)
                {
                    // Kind 0 places the raw sTime values into the template as given, with no
                    // parsing.
                    text = string.Format(ResourceStrings.StringTable.GetString(0x1F80), sTime[0], sTime[1], batchNumber);
                }
                else if (invoiceKind == 4)
                {
                    if (!Global.IsNewVer)
                    {
                        // The bounds are parsed with Convert.ToDateTime and written with
                        // ToShortDateString, so the output follows the current culture. The end
                        // moves back one day, so an end that parses to day 10 is written as day 9.
                        // The old-version template also receives DatabaseFolder as its fourth
                        // argument.
                        text = string.Format(ResourceStrings.StringTable.GetString(0x20D0), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                            batchNumber, DatabaseFolder);
                    }
                    else if (StartForm.DataImportTaxCode.Count >= 2)
                    {
                        // Only the first two tax codes are used; any further entries are ignored.
                        text = string.Format(ResourceStrings.StringTable.GetString(0x223E), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                            batchNumber, StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                    }
                    else if (StartForm.DataImportTaxCode.Count == 1)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x241C), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                            batchNumber, StartForm.DataImportTaxCode[0]);
                    }
                }
                else
                {
                    // Any kind other than 0 and 4 uses raw times and the batch number, like kind 0
                    // but with a different template.
                    text = string.Format(ResourceStrings.StringTable.GetString(0x2592), sTime[0], sTime[1], batchNumber);
                }
            }
            else
            {
                // With the goods/service list date flag set, only kind 4 produces text. The times
                // stay raw, and under Global.IsNewVer the tax codes replace the batch number in
                // the template.
                if (invoiceKind == 4)
                {
                    if (!Global.IsNewVer)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x26E2), sTime[0], sTime[1], batchNumber);
                    }
                    else if (StartForm.DataImportTaxCode.Count >= 2)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x27A8), sTime[0], sTime[1], StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                    }
                    else if (StartForm.DataImportTaxCode.Count == 1)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x28A4), sTime[0], sTime[1], StartForm.DataImportTaxCode[0]);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// invoiceKind matters only when useGoodsServiceListDate is true. With the flag false, the
        /// template depends solely on Global.IsNewVer and the tax code count, using the same
        /// culture-formatted dates with the end moved back one day as BuildInvoiceQuery.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildLedgerQuery(short invoiceKind, string[] sTime, string batchNumber, string cgYear, string cgMonth, bool useGoodsServiceListDate, short offsetBaojie = 0)
        {
            string text = string.Empty;
            if (!useGoodsServiceListDate)
            {
                if (!Global.IsNewVer)
                {
                    text = string.Format(ResourceStrings.StringTable.GetString(0x296E), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, DatabaseFolder);
                }
                else if (StartForm.DataImportTaxCode.Count >= 2)
                {
                    text = string.Format(ResourceStrings.StringTable.GetString(0x2AE4), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                }
                else if (StartForm.DataImportTaxCode.Count == 1)
                {
                    // With exactly one tax code, the single-code template is chosen. With none
                    // under Global.IsNewVer, the result stays empty.
                    text = string.Format(ResourceStrings.StringTable.GetString(0x2CCE), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, StartForm.DataImportTaxCode[0]);
                }
            }
            else
            {
                // With the flag set, any kind other than 4 returns an empty string.
                if (invoiceKind == 4)
                {
                    if (!Global.IsNewVer)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x2E50), sTime[0], sTime[1], batchNumber);
                    }
                    else if (StartForm.DataImportTaxCode.Count >= 2)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x2F1A), sTime[0], sTime[1], StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                    }
                    else if (StartForm.DataImportTaxCode.Count == 1)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x301E), sTime[0], sTime[1], StartForm.DataImportTaxCode[0]);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Uses the same branch structure as BuildLedgerQuery, but takes no trailing short
        /// argument. Results are empty under the same conditions: the flag set with a kind other
        /// than 4, or Global.IsNewVer with no tax codes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildTotalQuery(short invoiceKind, string[] sTime, string batchNumber, string cgYear, string cgMonth, bool useGoodsServiceListDate)
        {
            string text = string.Empty;
            if (!useGoodsServiceListDate)
            {
                if (!Global.IsNewVer)
                {
                    text = string.Format(ResourceStrings.StringTable.GetString(0x30EE), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, DatabaseFolder);
                }
                else if (StartForm.DataImportTaxCode.Count >= 2)
                {
                    text = string.Format(ResourceStrings.StringTable.GetString(0x3260), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                }
                else if (StartForm.DataImportTaxCode.Count == 1)
                {
                    text = string.Format(ResourceStrings.StringTable.GetString(0x3442), Convert.ToDateTime(sTime[0]).ToShortDateString(), Convert.ToDateTime(sTime[1]).AddDays(-1.0).ToShortDateString(),
                        batchNumber, StartForm.DataImportTaxCode[0]);
                }
            }
            else
            {
                if (invoiceKind == 4)
                {
                    if (!Global.IsNewVer)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x35C0), sTime[0], sTime[1], StartForm.DataImportTaxCode);
                    }
                    else if (StartForm.DataImportTaxCode.Count >= 2)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x3688), sTime[0], sTime[1], StartForm.DataImportTaxCode[0], StartForm.DataImportTaxCode[1]);
                    }
                    else if (StartForm.DataImportTaxCode.Count == 1)
                    {
                        text = string.Format(ResourceStrings.StringTable.GetString(0x3788), sTime[0], sTime[1], StartForm.DataImportTaxCode[0]);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Deletes rows in the time range through SqliteHelper.delete on ConstDefinition.dbName and
        /// returns true only if that call does not throw. time must hold at least two entries, read
        /// as start and end. Kind 0 selects one statement prefix and every other kind another;
        /// offsetBaojie is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryDeleteAndLog(short invoiceKind, string[] time, short offsetBaojie = 0)
        {
            bool result = false;
            string text = "";
            string text2 = time[0];
            string text3 = time[1];
            if (invoiceKind == 0)
            {
                text = ResourceStrings.StringTable.GetString(0x3856) + text2 + ResourceStrings.StringTable.GetString(0x38D6) +
                        text3 + ResourceStrings.StringTable.GetString(0xF7E);
            }
            else
            {
                text = ResourceStrings.StringTable.GetString(0x3900) + text2 + ResourceStrings.StringTable.GetString(0x38D6) +
                    text3 + ResourceStrings.StringTable.GetString(0xF7E);
            }
            string text4 = "";
            // The log entry starts with the current local time in the default ToString format,
            // wrapped in table pieces.
            text4 = text4 + ResourceStrings.StringTable.GetString(0xF92) + DateTime.Now.ToString() + ResourceStrings.StringTable.GetString(0xF9C);
            try
            {
                // Success appends the range and a success suffix to the log text; any exception
                // instead appends the range, a failure suffix and the exception message.
                SqliteHelper.delete(text, ConstDefinition.dbName);
                string text5 = text4;
                text4 = text5 + ResourceStrings.StringTable.GetString(0x3980) + text2 + ResourceStrings.StringTable.GetString(0x39AC) + text3 +
                    ResourceStrings.StringTable.GetString(0x39B2);
                result = true;
            }
            catch (Exception ex)
            {
                string text5 = text4;
                text4 = text5 + ResourceStrings.StringTable.GetString(0x3980) + text2 + ResourceStrings.StringTable.GetString(0x39AC) + text3 +
                    ResourceStrings.StringTable.GetString(0x39C4) + ex.Message;
                // This failure is shown with the WPF System.Windows.MessageBox, while the other
                // methods in this class use the Windows Forms one.
                System.Windows.MessageBox.Show(ResourceStrings.StringTable.GetString(0x3980) + text2 + ResourceStrings.StringTable.GetString(0x39AC) + text3 +
                    ResourceStrings.StringTable.GetString(0x39C4) + ex.Message);
                result = false;
            }
            // The log entry is written and flushed on both success and failure, so each call
            // leaves exactly one entry.
            LogWriter.Write(text4);
            LogWriter.Flush();
            return result;
        }
    }
}
