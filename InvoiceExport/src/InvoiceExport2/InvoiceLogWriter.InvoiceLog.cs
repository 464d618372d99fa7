/*
 * Inserts invoice-related rows through SqliteHelper.add against ConstDefinition.dbName, building
 * each SQL statement by joining StringTable.P2jajGuC7a fragments with caller values passed through
 * EscapeSql. Each method that runs a statement follows the same pattern: it starts a log text with
 * a timestamp header, runs the statement, appends a success, failure or exception message, shows
 * that message in a MessageBox when the insert did not succeed, and finally hands the text to
 * LogWriter.Write and LogWriter.Flush. BuildInvoiceRecordText differs: it only returns statement
 * text, which a caller may later run through AddRecord, and it logs the raw fields through
 * WriteLog when an INI setting allows.
 */
using System;
using System.Windows;
using FormerYearsInvoiceManagement;
using System.Windows.Forms;
using ResourceStrings;

namespace InvoiceExport2
{
	partial class InvoiceLogWriter
	{
		/// <summary>
		/// Inserts one row built from fourteen text fields and a formatted date. It returns true
		/// only when SqliteHelper.add reports success; a false result from add and any exception
		/// thrown by add both return false after a message box. applicationNo and month appear only
		/// in the log and message text, never in the SQL.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AppendInvoiceLog(string kind,string applicant,string account,string field4,string field5,string field6,string field7,string field8,string field9,string field10,string field11,string field12,string field13,string field14,DateTime date,int applicationNo,int month)
        {
            bool result = false;
            string logText = "";
            // The header is the current time in the current culture's default format, between two
            // fixed fragments; every outcome message below is appended after it.
            logText = logText + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);

            string sql = StringTable.P2jajGuC7a(23796);
            // Every value goes through EscapeSql so that an embedded single quote is doubled
            // rather than ending the literal early. The date is formatted with a format string
            // from the table, not the culture default.
            sql = sql + StringTable.P2jajGuC7a(3966) + EscapeSql(kind) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(applicant) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(account) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field4) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field5) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field6) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field7) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field8) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field9) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field10) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field11) + StringTable.P2jajGuC7a(23592) +
                        EscapeSql(field12) + StringTable.P2jajGuC7a(23592) +
                        EscapeSql(field13) + StringTable.P2jajGuC7a(23592) +
                        EscapeSql(field14) + StringTable.P2jajGuC7a(24238) +
                        date.ToString(StringTable.P2jajGuC7a(22752)) + StringTable.P2jajGuC7a(23602);

            try
            {
                // Two kinds of failure are told apart: a false return means the helper did not add
                // the row, while a thrown exception lands in the catch block and its message is
                // appended to the log.
                bool added = SqliteHelper.add(sql, ConstDefinition.dbName);

                if (added == true)
                {
                    // The kind value only chooses between two middle fragments of the message,
                    // 23626 or 23680; the rest of the text is identical in both branches.
                    if (kind == StringTable.P2jajGuC7a(23610))
                    {
                        logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23626) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24258);
                    }
                    else
                    {
                        logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23680) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24258);
                    }
                    result = true;


                }
                else
                {
                    if (kind == StringTable.P2jajGuC7a(23610))
                    {
                        logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23626) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24292);
                        // The message box shows the same text that goes to the log, minus the
                        // timestamp header, so the user sees the failure at once.
                        System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23626) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24292));

                    }
                    else
                    {
                        logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23680) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24292);
                        System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23680) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24292));
                    }
                    result = false;
                }

            }
            catch (Exception ex)
            {
                if (kind == StringTable.P2jajGuC7a(23610))
                {
                    logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23626) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24326) + ex.Message;

                    System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23626) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24326) + ex.Message);
                }
                else
                {
                    logText = logText + StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23680) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24326) + ex.Message;

                    System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(23616) + applicationNo + StringTable.P2jajGuC7a(23680) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24326) + ex.Message);
                }
                // The catch block covers only the database call and the outcome handling above;
                // the log is still written below because execution continues after it.
                result = false;
            }

            // Reached on success, on failure and after a caught exception alike, so each call
            // writes exactly one log entry and flushes it.
            LogWriter.Write(logText);
            LogWriter.Flush();
            return result;
        }

		/// <summary>
		/// Runs a statement the caller has already built, for example the text returned by
		/// BuildInvoiceRecordText, and reports the outcome as one of three table strings rather
		/// than a bool.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string AddRecord(string sql,string applicant,string account,int applicationNo)
        {
            string result = "";
            string logText = "";
            // A statement equal to this table string returns a fixed result at once, before the
            // timestamp is taken, so nothing is logged and the database is not touched.
            if (sql==StringTable.P2jajGuC7a(22812))
            {
                return StringTable.P2jajGuC7a(22828);
            }
            logText = logText + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);

            try
            {
                bool added = SqliteHelper.add(sql, ConstDefinition.dbName);

                if (added == true)
                {
                    logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(22880);
                    // The three results for success, a false return and an exception are separate
                    // table entries, so callers can compare the returned string to tell the cases
                    // apart.
                    result = StringTable.P2jajGuC7a(22918);
                }
                else
                {
                    logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(22936);
                    // Unlike the log line, the message box omits applicationNo and starts with a
                    // different fragment.
                    System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(24382) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(22936));
                    result = StringTable.P2jajGuC7a(22992);
                }
            }
            catch (Exception ex)
            {
                logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23004) + ex.Message;
                System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(24382) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23004) + ex.Message);
                result = StringTable.P2jajGuC7a(23028);
            }

            LogWriter.Write(logText);
            LogWriter.Flush();
            return result;
        }

		/// <summary>
		/// Builds, but does not run, an insert statement for ten text fields and a date. field6 is
		/// passed through CleanText both in the optional log line and in the SQL.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public  string BuildInvoiceRecordText(string kind,string applicant,string account,string field4,string field5,string field6,string field7,string field8,string field9,string field10,DateTime date,int applicationNo,int month)
        {
            DealINI dicINI = new DealINI(ConstDefinition.configdateINIDirectory);
            string sql = "";
            // The same INI section and key are read up to twice, and either of two table values
            // turns the diagnostic log on; any other value, including a missing one, skips it.
            if (dicINI.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23050) || dicINI.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23058))
            {
                // WriteLog receives the raw, unescaped values joined by one separator fragment,
                // with the date in the same format that AppendInvoiceLog uses.
                WriteLog(StringTable.P2jajGuC7a(24404) + kind +
                    StringTable.P2jajGuC7a(23114) + applicant +
                    StringTable.P2jajGuC7a(23114) + account +
                    StringTable.P2jajGuC7a(23114) + field4 +
                    StringTable.P2jajGuC7a(23114) + field5 +
                    StringTable.P2jajGuC7a(23114) + CleanText(field6) +
                    StringTable.P2jajGuC7a(23114) + field7 +
                    StringTable.P2jajGuC7a(23114) + field8 +
                      StringTable.P2jajGuC7a(23114) + field9 +
                         StringTable.P2jajGuC7a(23114) + field10 +
                         StringTable.P2jajGuC7a(23114) + date.ToString(StringTable.P2jajGuC7a(22752)));
            }
            sql = StringTable.P2jajGuC7a(24438);
            // CleanText runs before EscapeSql, so quotes are doubled in the cleaned text that
            // actually ends up in the statement.
            sql = sql + StringTable.P2jajGuC7a(3966) + EscapeSql(kind) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(applicant) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(account) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field4) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field5) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(CleanText(field6)) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field7) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field8) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field9) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field10) + StringTable.P2jajGuC7a(23592) +
                        date.ToString(StringTable.P2jajGuC7a(23610)) + StringTable.P2jajGuC7a(23602);
            // Nothing is logged here about an insert; the caller decides when and whether to run
            // the text.
            return sql;
        }

		/// <summary>
		/// Builds the same ten-field statement as BuildInvoiceRecordText, without CleanText on
		/// field6 and without the INI-controlled log, then runs it at once with the same success,
		/// failure and exception handling as AppendInvoiceLog.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InsertInvoiceRecord(string kind,string applicant,string account,string field4,string field5,string field6,string field7,string field8,string field9,string field10,DateTime date,int applicationNo,int month)
        {
            bool result = false;
            string logText = "";
            logText = logText + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
            string sql = "";
            sql = sql + StringTable.P2jajGuC7a(24438) +
                    StringTable.P2jajGuC7a(3966) + EscapeSql(kind) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(applicant) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(account) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field4) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field5) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field6) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field7) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field8) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field9) + StringTable.P2jajGuC7a(23592) +
                    EscapeSql(field10) + StringTable.P2jajGuC7a(23592) +
                        date.ToString(StringTable.P2jajGuC7a(23610)) + StringTable.P2jajGuC7a(23602);
            try
            {
                bool added = SqliteHelper.add(sql, ConstDefinition.dbName);

                if (added == true)
                {
                    logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24786);

                    result = true;
                }
                else
                {
                    // The failure text is built twice, once for the log and once for the message
                    // box, and the two must stay the same.
                    logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24822);
                    System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24822));

                    result = false;
                }

            }
            catch (Exception ex)
            {
                logText = logText + StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24858) + ex.Message;
                System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(24364) + applicationNo + StringTable.P2jajGuC7a(22862) + applicant + StringTable.P2jajGuC7a(22874) + account + StringTable.P2jajGuC7a(23642) + month + StringTable.P2jajGuC7a(24858) + ex.Message);

                result = false;
            }

            // As in the other methods, the single log write happens after the try and catch, so it
            // runs on every outcome that reaches this point.
            LogWriter.Write(logText);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Doubles each single quote, the standard way to place one inside a SQL string literal:
        /// the text it's becomes it''s, and the two quotes are read back as one.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                // A null value is returned unchanged; C# string concatenation treats null as
                // empty, so a null field adds no text to the statement.
                return value;
            }
            return value.Replace("'", "''");
        }
    }
}
