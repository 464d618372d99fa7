/*
 * Inserts invoice rows through SqliteHelper and builds matching insert statements. SaveInvoice
 * escapes each field and joins it with fixed pieces from StringTable into one statement. It runs
 * that statement against ConstDefinition.dbName and turns the outcome into a timestamped log line,
 * adding a message box when the insert fails or throws. BuildInsertStatement assembles a similar
 * statement from fourteen fields, may first log the raw fields depending on an INI value, and
 * returns the text without running it. Both methods format dates with table entry 22752.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using FormerYearsInvoiceManagement;
using ResourceStrings;

namespace InvoiceExport2 {
    internal partial class InvoiceLogWriter {
        /// <summary>
        /// Inserts one invoice and reports the result. It returns true only when SqliteHelper.add
        /// returns true, and false when add returns false or throws. The log entry is written and
        /// flushed after the try/catch, so each of those three outcomes leaves one entry. index and
        /// total feed only the log and message text, so with index 3 and total 10 the text reads
        /// entry 23616, "3", a label, the code, entry 22874, the number, entry 23642, "10", and an
        /// outcome piece. NoInlining keeps this method as its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveInvoice(RepInterFace.SBInvoice invoice, string invoiceType, string invoiceCode, string invoiceNumber, string value4, string value5, string value6, string value7, string value8, string value9, string value10, string value11, string value12, string value13, string value14, string value15, DateTime invoiceDate, int index, int total)
        {
            // Starts false so that only the successful insert branch turns it true.
            bool success = false;
            string logText = "";
            // Each log entry begins with the current local time in the culture's default format,
            // wrapped by entries 3986 and 3996; the outcome branches below append to this prefix
            // rather than replace it.
            logText = string.Concat(logText, StringTable.P2jajGuC7a(3986), DateTime.Now.ToString(), StringTable.P2jajGuC7a(3996));
            string sql;
            sql = StringTable.P2jajGuC7a(23122);
            string sqlHead = sql;
            // Thirty-four pieces are used: the head from entry 23122, an opening piece from 3966,
            // fifteen escaped values each followed by entry 23592, then the formatted date and the
            // closing piece 23602. All escaping and formatting happen before the try block, so an
            // exception from EscapeSql, CleanText or the date format reaches the caller with no
            // log entry written and no message box shown.
            string[] sqlParts = new string[34];
            sqlParts[0] = sqlHead;
            sqlParts[1] = StringTable.P2jajGuC7a(3966);
            sqlParts[2] = EscapeSql(invoiceType);
            sqlParts[3] = StringTable.P2jajGuC7a(23592);
            sqlParts[4] = EscapeSql(invoiceCode);
            sqlParts[5] = StringTable.P2jajGuC7a(23592);
            sqlParts[6] = EscapeSql(invoiceNumber);
            sqlParts[7] = StringTable.P2jajGuC7a(23592);
            sqlParts[8] = EscapeSql(value4);
            sqlParts[9] = StringTable.P2jajGuC7a(23592);
            sqlParts[10] = EscapeSql(value5);
            sqlParts[11] = StringTable.P2jajGuC7a(23592);
            // Only value6 passes through CleanText before escaping; the other fields are only
            // escaped.
            sqlParts[12] = EscapeSql(CleanText(value6));
            sqlParts[13] = StringTable.P2jajGuC7a(23592);
            sqlParts[14] = EscapeSql(value7);
            sqlParts[15] = StringTable.P2jajGuC7a(23592);
            sqlParts[16] = EscapeSql(value8);
            sqlParts[17] = StringTable.P2jajGuC7a(23592);
            sqlParts[18] = EscapeSql(value9);
            sqlParts[19] = StringTable.P2jajGuC7a(23592);
            sqlParts[20] = EscapeSql(value10);
            sqlParts[21] = StringTable.P2jajGuC7a(23592);
            sqlParts[22] = EscapeSql(value11);
            sqlParts[23] = StringTable.P2jajGuC7a(23592);
            sqlParts[24] = EscapeSql(value12);
            sqlParts[25] = StringTable.P2jajGuC7a(23592);
            sqlParts[26] = EscapeSql(value13);
            sqlParts[27] = StringTable.P2jajGuC7a(23592);
            sqlParts[28] = EscapeSql(value14);
            sqlParts[29] = StringTable.P2jajGuC7a(23592);
            sqlParts[30] = EscapeSql(value15);
            sqlParts[31] = StringTable.P2jajGuC7a(23592);
            // The date uses the pattern stored at entry 22752, the same one BuildInsertStatement
            // uses, and does not go through EscapeSql.
            sqlParts[32] = invoiceDate.ToString(StringTable.P2jajGuC7a(22752));
            sqlParts[33] = StringTable.P2jajGuC7a(23602);
            bool added;
            try {
                // The whole statement goes to SqliteHelper.add as one string. Its bool result
                // picks the success or failure branch, and an exception from it goes to the catch.
                added = SqliteHelper.add(string.Concat(sqlParts), ConstDefinition.dbName);
                if (added) {
                    // Comparing invoiceType with entry 23610 only picks the label piece: 23626 on
                    // a match, 23680 otherwise. The same choice is made in the failure and
                    // exception branches, and all other text is identical between the two sides.
                    if (invoiceType == StringTable.P2jajGuC7a(23610)) {
                        string previousLog = logText;
                        string[] logParts = new string[10];
                        logParts[0] = previousLog;
                        // Success text ends with entry 23648 and shows no message box, so a
                        // successful save needs no user interaction.
                        logParts[1] = StringTable.P2jajGuC7a(23616);
                        logParts[2] = index.ToString();
                        logParts[3] = StringTable.P2jajGuC7a(23626);
                        logParts[4] = invoiceCode;
                        logParts[5] = StringTable.P2jajGuC7a(22874);
                        logParts[6] = invoiceNumber;
                        logParts[7] = StringTable.P2jajGuC7a(23642);
                        logParts[8] = total.ToString();
                        logParts[9] = StringTable.P2jajGuC7a(23648);
                        logText = string.Concat(logParts);
                    } else {
                        string previousLog = logText;
                        string[] logParts = new string[10];
                        logParts[0] = previousLog;
                        logParts[1] = StringTable.P2jajGuC7a(23616);
                        logParts[2] = index.ToString();
                        logParts[3] = StringTable.P2jajGuC7a(23680);
                        logParts[4] = invoiceCode;
                        logParts[5] = StringTable.P2jajGuC7a(22874);
                        logParts[6] = invoiceNumber;
                        logParts[7] = StringTable.P2jajGuC7a(23642);
                        logParts[8] = total.ToString();
                        logParts[9] = StringTable.P2jajGuC7a(23648);
                        logText = string.Concat(logParts);
                    }
                    success = true;
                } else {
                    if (invoiceType == StringTable.P2jajGuC7a(23610)) {
                        string previousLog = logText;
                        string[] logParts = new string[10];
                        logParts[0] = previousLog;
                        logParts[1] = StringTable.P2jajGuC7a(23616);
                        logParts[2] = index.ToString();
                        logParts[3] = StringTable.P2jajGuC7a(23626);
                        logParts[4] = invoiceCode;
                        logParts[5] = StringTable.P2jajGuC7a(22874);
                        logParts[6] = invoiceNumber;
                        logParts[7] = StringTable.P2jajGuC7a(23642);
                        logParts[8] = total.ToString();
                        // Failure text ends with entry 23696 instead of 23648, so the log tells a
                        // rejected insert apart from a stored one.
                        logParts[9] = StringTable.P2jajGuC7a(23696);
                        logText = string.Concat(logParts);
                        // The message repeats the log text without the timestamp prefix, which is
                        // why it has nine pieces instead of ten.
                        string[] messageParts = new string[9];
                        messageParts[0] = StringTable.P2jajGuC7a(23616);
                        messageParts[1] = index.ToString();
                        messageParts[2] = StringTable.P2jajGuC7a(23626);
                        messageParts[3] = invoiceCode;
                        messageParts[4] = StringTable.P2jajGuC7a(22874);
                        messageParts[5] = invoiceNumber;
                        messageParts[6] = StringTable.P2jajGuC7a(23642);
                        messageParts[7] = total.ToString();
                        messageParts[8] = StringTable.P2jajGuC7a(23696);
                        // MessageBox.Show blocks until the user closes the box, so SaveInvoice
                        // does not return, and the log entry is not written, before then.
                        MessageBox.Show(string.Concat(messageParts));
                    } else {
                        string previousLog = logText;
                        string[] logParts = new string[10];
                        logParts[0] = previousLog;
                        logParts[1] = StringTable.P2jajGuC7a(23616);
                        logParts[2] = index.ToString();
                        logParts[3] = StringTable.P2jajGuC7a(23680);
                        logParts[4] = invoiceCode;
                        logParts[5] = StringTable.P2jajGuC7a(22874);
                        logParts[6] = invoiceNumber;
                        logParts[7] = StringTable.P2jajGuC7a(23642);
                        logParts[8] = total.ToString();
                        logParts[9] = StringTable.P2jajGuC7a(23696);
                        logText = string.Concat(logParts);
                        string[] messageParts = new string[9];
                        messageParts[0] = StringTable.P2jajGuC7a(23616);
                        messageParts[1] = index.ToString();
                        messageParts[2] = StringTable.P2jajGuC7a(23680);
                        messageParts[3] = invoiceCode;
                        messageParts[4] = StringTable.P2jajGuC7a(22874);
                        messageParts[5] = invoiceNumber;
                        messageParts[6] = StringTable.P2jajGuC7a(23642);
                        messageParts[7] = total.ToString();
                        messageParts[8] = StringTable.P2jajGuC7a(23696);
                        MessageBox.Show(string.Concat(messageParts));
                    }
                    success = false;
                }
            }
            catch (Exception ex) {
                // An exception from SqliteHelper.add lands here. The text ends with entry 23728
                // followed by ex.Message, so the log and the box carry the exception's message but
                // not its stack trace.
                if (invoiceType == StringTable.P2jajGuC7a(23610)) {
                    string previousLog = logText;
                    string[] logParts = new string[11];
                    logParts[0] = previousLog;
                    logParts[1] = StringTable.P2jajGuC7a(23616);
                    logParts[2] = index.ToString();
                    logParts[3] = StringTable.P2jajGuC7a(23626);
                    logParts[4] = invoiceCode;
                    logParts[5] = StringTable.P2jajGuC7a(22874);
                    logParts[6] = invoiceNumber;
                    logParts[7] = StringTable.P2jajGuC7a(23642);
                    logParts[8] = total.ToString();
                    logParts[9] = StringTable.P2jajGuC7a(23728);
                    // ex.Message comes last, making eleven log pieces instead of ten.
                    logParts[10] = ex.Message;
                    logText = string.Concat(logParts);
                    string[] messageParts = new string[10];
                    messageParts[0] = StringTable.P2jajGuC7a(23616);
                    messageParts[1] = index.ToString();
                    messageParts[2] = StringTable.P2jajGuC7a(23626);
                    messageParts[3] = invoiceCode;
                    messageParts[4] = StringTable.P2jajGuC7a(22874);
                    messageParts[5] = invoiceNumber;
                    messageParts[6] = StringTable.P2jajGuC7a(23642);
                    messageParts[7] = total.ToString();
                    messageParts[8] = StringTable.P2jajGuC7a(23728);
                    messageParts[9] = ex.Message;
                    MessageBox.Show(string.Concat(messageParts));
                } else {
                    string previousLog = logText;
                    string[] logParts = new string[11];
                    logParts[0] = previousLog;
                    logParts[1] = StringTable.P2jajGuC7a(23616);
                    logParts[2] = index.ToString();
                    logParts[3] = StringTable.P2jajGuC7a(23680);
                    logParts[4] = invoiceCode;
                    logParts[5] = StringTable.P2jajGuC7a(22874);
                    logParts[6] = invoiceNumber;
                    logParts[7] = StringTable.P2jajGuC7a(23642);
                    logParts[8] = total.ToString();
                    logParts[9] = StringTable.P2jajGuC7a(23728);
                    logParts[10] = ex.Message;
                    logText = string.Concat(logParts);
                    string[] messageParts = new string[10];
                    messageParts[0] = StringTable.P2jajGuC7a(23616);
                    messageParts[1] = index.ToString();
                    messageParts[2] = StringTable.P2jajGuC7a(23680);
                    messageParts[3] = invoiceCode;
                    messageParts[4] = StringTable.P2jajGuC7a(22874);
                    messageParts[5] = invoiceNumber;
                    messageParts[6] = StringTable.P2jajGuC7a(23642);
                    messageParts[7] = total.ToString();
                    messageParts[8] = StringTable.P2jajGuC7a(23728);
                    messageParts[9] = ex.Message;
                    MessageBox.Show(string.Concat(messageParts));
                }
                // This is reached only after the message box is closed, and the result is false
                // whatever the exception type.
                success = false;
            }
            // Write and Flush sit outside the try, so they run after all three outcomes. An
            // exception from either one reaches the caller after the insert has already succeeded
            // or failed.
            LogWriter.Write(logText);
            LogWriter.Flush();
            return success;
        }

        /// <summary>
        /// Builds, but does not run, an insert statement for fourteen fields plus a date. Unlike
        /// SaveInvoice it takes no value15, and its statement uses a different head (entry 23796)
        /// and a different piece (24238) between the last field and the date. When the INI value
        /// matches, the raw inputs are logged first through WriteLog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BuildInsertStatement(FormerYearsInvoiceManagement.DealINI ini, string invoiceType, string invoiceCode, string invoiceNumber, string value4, string value5, string value6, string value7, string value8, string value9, string value10, string value11, string value12, string value13, string value14, DateTime invoiceDate, int index, int total) {
            InvoiceLogWriter writer = new InvoiceLogWriter();
            string text;
            // The INI value is read with entries 5268 and 5282 on every call. The log below is
            // written only when it equals entry 23050 or 23058, and any other value skips logging.
            text = ini.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282));
            if (text == StringTable.P2jajGuC7a(23050) || text == StringTable.P2jajGuC7a(23058)) {
                string[] logParts;
                // Thirty pieces are used: entry 23764, then fourteen fields each followed by entry
                // 23114, then the date. These are the raw values, not escaped; only value5 goes
                // through CleanText. The log therefore shows the inputs as received rather than as
                // they appear in the SQL.
                logParts = new string[30];
                logParts[0] = StringTable.P2jajGuC7a(23764);
                logParts[1] = invoiceType;
                logParts[2] = StringTable.P2jajGuC7a(23114);
                logParts[3] = invoiceCode;
                logParts[4] = StringTable.P2jajGuC7a(23114);
                logParts[5] = invoiceNumber;
                logParts[6] = StringTable.P2jajGuC7a(23114);
                logParts[7] = value4;
                logParts[8] = StringTable.P2jajGuC7a(23114);
                logParts[9] = CleanText(value5);
                logParts[10] = StringTable.P2jajGuC7a(23114);
                logParts[11] = value6;
                logParts[12] = StringTable.P2jajGuC7a(23114);
                logParts[13] = value7;
                logParts[14] = StringTable.P2jajGuC7a(23114);
                logParts[15] = value8;
                logParts[16] = StringTable.P2jajGuC7a(23114);
                logParts[17] = value9;
                logParts[18] = StringTable.P2jajGuC7a(23114);
                logParts[19] = value10;
                logParts[20] = StringTable.P2jajGuC7a(23114);
                logParts[21] = value11;
                logParts[22] = StringTable.P2jajGuC7a(23114);
                logParts[23] = value12;
                logParts[24] = StringTable.P2jajGuC7a(23114);
                logParts[25] = value13;
                logParts[26] = StringTable.P2jajGuC7a(23114);
                logParts[27] = value14;
                logParts[28] = StringTable.P2jajGuC7a(23114);
                logParts[29] = invoiceDate.ToString(StringTable.P2jajGuC7a(22752));
                WriteLog(string.Concat(logParts));
            }
            // text is reused for the statement head because the INI value is no longer needed
            // after the check above.
            text = StringTable.P2jajGuC7a(23796);
            string head;
            head = text;
            string sql;
            string[] sqlParts;
            // Thirty-two pieces are used: the head, the opening piece 3966, fourteen escaped
            // fields with entry 23592 after the first thirteen and entry 24238 after value14, then
            // the date and the closing piece 23602. SaveInvoice needs 34 slots for the same layout
            // because it also has value15.
            sqlParts = new string[32];
            sqlParts[0] = head;
            sqlParts[1] = StringTable.P2jajGuC7a(3966);
            sqlParts[2] = EscapeSql(invoiceType);
            sqlParts[3] = StringTable.P2jajGuC7a(23592);
            sqlParts[4] = EscapeSql(invoiceCode);
            sqlParts[5] = StringTable.P2jajGuC7a(23592);
            sqlParts[6] = EscapeSql(invoiceNumber);
            sqlParts[7] = StringTable.P2jajGuC7a(23592);
            sqlParts[8] = EscapeSql(value4);
            sqlParts[9] = StringTable.P2jajGuC7a(23592);
            // Here value5, not value6 as in SaveInvoice, passes through CleanText before escaping,
            // matching the cleaned field in the log above.
            sqlParts[10] = EscapeSql(CleanText(value5));
            sqlParts[11] = StringTable.P2jajGuC7a(23592);
            sqlParts[12] = EscapeSql(value6);
            sqlParts[13] = StringTable.P2jajGuC7a(23592);
            sqlParts[14] = EscapeSql(value7);
            sqlParts[15] = StringTable.P2jajGuC7a(23592);
            sqlParts[16] = EscapeSql(value8);
            sqlParts[17] = StringTable.P2jajGuC7a(23592);
            sqlParts[18] = EscapeSql(value9);
            sqlParts[19] = StringTable.P2jajGuC7a(23592);
            sqlParts[20] = EscapeSql(value10);
            sqlParts[21] = StringTable.P2jajGuC7a(23592);
            sqlParts[22] = EscapeSql(value11);
            sqlParts[23] = StringTable.P2jajGuC7a(23592);
            sqlParts[24] = EscapeSql(value12);
            sqlParts[25] = StringTable.P2jajGuC7a(23592);
            sqlParts[26] = EscapeSql(value13);
            sqlParts[27] = StringTable.P2jajGuC7a(23592);
            sqlParts[28] = EscapeSql(value14);
            sqlParts[29] = StringTable.P2jajGuC7a(24238);
            // This is the same date pattern as the log line and as SaveInvoice, so the logged and
            // inserted dates read the same.
            sqlParts[30] = invoiceDate.ToString(StringTable.P2jajGuC7a(22752));
            sqlParts[31] = StringTable.P2jajGuC7a(23602);
            sql = string.Concat(sqlParts);
            // Only the text is returned; running it is left to the caller. Nothing here catches
            // exceptions from the INI read, WriteLog or escaping.
            return sql;
        }
    }
}
