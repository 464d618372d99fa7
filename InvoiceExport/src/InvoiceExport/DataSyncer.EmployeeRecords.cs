/*
 * Writes the detail rows of dtEmp that match an employee number and work month into a SQLite
 * database, inside one transaction on the caller's connection. Rows are numbered within each run
 * of equal employee and month, and each run takes a creation date from dtEmpInvoice. A processed
 * row is written as a main statement and, for some types, a companion statement. One row type can
 * open a countdown that holds its statement back until rows of another type bring the count to
 * zero; those rows go to AddDiscount and are numbered by the shared entryCounter field, and
 * SaveDiscountSchedule and the held statement run when the count reaches zero. With returnNumber
 * set, every statement is mirrored to InvoiceLogWriter. A failed statement is reported and skipped
 * while the rest still commit, but an exception escaping the loop rolls everything back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using InvoiceExport2;

namespace InvoiceExport
{
    partial class DataSyncer
    {
        #region Private Methods
        
        /// <summary>
        /// Returns true only when no lookup or statement failed. The dtEmp rows matching empNo and
        /// workMonth drive the loop, and dtEmpInvoice supplies each group's creation date from its
        /// column 14. The attribute keeps the JIT from inlining the method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SyncRecords(bool returnNumber, string sender, SQLiteConnection sqConn, DataTable dtEmpInvoice, DataTable dtEmp, string empNo, string workMonth)
        {
            // Starts true and is only ever set to false, once by each catch that runs below.
            bool success = true;
            // Hold the two statements built for a row: a main one and a companion that leaves out
            // the row type. Both are rebuilt before each use, so no text carries over from an
            // earlier row.
            string cmdAddText = "";
            string cmdAddTextEx = "";
            // The filter text is assembled from two string-table pieces around empNo and
            // workMonth. The same expression is reused against dtEmpInvoice below, so both tables
            // must have the columns it names. With no matching rows the loop does nothing, an
            // empty transaction is committed and the method returns true.
            DataRow[] drEligibleLeaveEmpInvoiceArrayOld = dtEmp.Select(
                ResourceStrings.StringTable.P2jajGuC7a(27932) + empNo + ResourceStrings.StringTable.P2jajGuC7a(27968) + workMonth);
            // Holds the statement built for a row that opens the countdown. It stays non-empty and
            // pending until the count reaches zero, then runs and is cleared.
            string cmdAddText_LeaveApply = "";
            // Reused for each log line that mirrors a statement; these lines are written only when
            // returnNumber is true.
            string cmdWriteInformationFirst = "";
            BuildConnectionString(true, sender, 0);
            // The previous row's employee number and work month; the first variable receives
            // empNo, not the code. Both being empty means no row has been seen yet.
            string strEmpCodeOld = "";
            string strWorkMonthOld = "";
            string strEmpCode = "";
            // The row's position within its employee/month group, starting at 1. It becomes the
            // number field of the regular statements and of the deferred one.
            int intInvoiceDetailCount = 0;

            // Per-row values from columns 4 to 13. Each processed row overwrites all of them
            // before any statement is built, so values from one row never reach the next row's
            // statements.
            string strInvoiceDetailDataType = "";
            string strInvoiceDetailStartTime = "";
            string strInvoiceDetailEndTime = "";
            string strInvoiceDetailDate = "";
            string strInvoiceDetailRestDate = "";
            string strInvoiceDetailNightDate = "";
            string strInvoiceDetailWorkLocation = "";
            string strInvoiceDetailLocReason = "";
            string strInvoiceDetailChangeReason = "";
            string strInvoiceDetailRemarks = "";
            // Copies of the opening row's start time, change reason and remarks.
            // SaveDiscountSchedule needs them when the countdown ends on a later row, and by then
            // the per-row variables hold that later row's values.
            string strSavedStartTime = "";
            string strSavedChangeReason = "";
            string strSavedRemarks = "";
            // Column 8 of the group's first row, and whether the BuildTableReference command has
            // succeeded for this group. Together they run that command on the first later row
            // whose column 8 differs, and stop once it has succeeded.
            string strInvoiceMonthlyOldValue = "";
            bool bolInvoiceMonthlyIsWritten = false;
            // Fallback creation date used in the statements until a dtEmpInvoice lookup succeeds.
            // A lookup that fails later keeps whatever date the previous group left.
            DateTime dateInvoiceDetailCreatedDate = new DateTime(1899, 12, 30);
            // True while a countdown is open; intExistMonth is how many more counting rows it
            // waits for. Neither value is reset when a new group starts, so a countdown can carry
            // on into the next employee or month.
            bool bolExistMonth = false;
            int intExistMonth = 0;
            // Index of the string-table marker inside the start time. It is set only by
            // countdown-type rows, and the last value found is what is passed to
            // SaveDiscountSchedule.
            int intFoundStringPosition = 0;
            // Opens the connection only when it is closed. The method never closes it, so the
            // caller still owns it after return.
            if (sqConn.State == System.Data.ConnectionState.Closed)
                sqConn.Open();
            // Every statement below runs on this connection while the transaction is open. Commit
            // applies them together, and Rollback discards them together.
            using (SQLiteTransaction mytransaction = sqConn.BeginTransaction())
            {
                using (SQLiteCommand mycommand = sqConn.CreateCommand())
                {
                    // Failed lookups and failed statements are caught inside the loop and only
                    // reported. Exceptions from parsing, column indexing, CleanCode, AddDiscount
                    // or SaveDiscountSchedule reach the outer catch, which rolls everything back.
                    try
                    {
                        // Rows are handled in the order Select returned them. The grouping below
                        // needs rows of one employee and month to be next to each other, because
                        // any change of either value restarts the position at 1.
                        for (int j = 0; j < drEligibleLeaveEmpInvoiceArrayOld.Length; j++)
                        {
                            // Columns 0 to 2 give the code, number and month. The empNo and
                            // workMonth parameters are overwritten with the row's values, so
                            // everything after this uses the row and not the arguments.
                            strEmpCode = drEligibleLeaveEmpInvoiceArrayOld[j][0].ToString();
                            empNo = drEligibleLeaveEmpInvoiceArrayOld[j][1].ToString();
                            workMonth = drEligibleLeaveEmpInvoiceArrayOld[j][2].ToString();
                            // Empty previous values mark the first row. Example: rows (A, 01), (A,
                            // 01), (B, 01) get positions 1, 2, 1, and the date lookup runs only
                            // for the first and third rows.
                            if (strEmpCodeOld == "" && strWorkMonthOld == "")
                            {
                                // The counter starts at 0, so the first row gets position 1.
                                intInvoiceDetailCount = intInvoiceDetailCount + 1;
                                try
                                {
                                    // Looks up the group's invoice row with the same filter. With
                                    // no match, indexing [0] throws, the catch reports it and the
                                    // previous date stays in use.
                                    DataRow[] drArrayInvoice = dtEmpInvoice.Select(
                                        ResourceStrings.StringTable.P2jajGuC7a(27932) + empNo + ResourceStrings.StringTable.P2jajGuC7a(27968) + workMonth);
                                    // Column 14 is read as text and converted, so an empty or
                                    // unparsable value also ends in the catch.
                                    dateInvoiceDetailCreatedDate = Convert.ToDateTime(drArrayInvoice[0][14].ToString());
                                }
                                catch (Exception ex)
                                {
                                    // Marks the run as failed but keeps going; this row is still
                                    // written, using the earlier date.
                                    success = false;
                                    MessageBox.Show(ex.Message);
                                }
                            }
                            else if (strEmpCodeOld == empNo && strWorkMonthOld == workMonth)
                            {
                                // Same employee and month as the previous row: only the position
                                // advances, and no date lookup is made.
                                intInvoiceDetailCount = intInvoiceDetailCount + 1;
                            }
                            else
                            {
                                // A different employee or month starts a new group at position 1
                                // and fetches that group's date.
                                intInvoiceDetailCount = 1;
                                try
                                {
                                    DataRow[] drArrayMonthlyInfo = dtEmpInvoice.Select(
                                        ResourceStrings.StringTable.P2jajGuC7a(27932) + empNo + ResourceStrings.StringTable.P2jajGuC7a(27968) + workMonth);
                                    dateInvoiceDetailCreatedDate = Convert.ToDateTime(drArrayMonthlyInfo[0][14].ToString());
                                }
                                catch (Exception ex)
                                {
                                    success = false;
                                    MessageBox.Show(ex.Message);
                                }
                            }

                            // With returnNumber set, each row's code, number, month and position
                            // are logged before any statement is built.
                            if (returnNumber)
                            {
                                InvoiceLogWriter.WriteLog(strEmpCode + ResourceStrings.StringTable.P2jajGuC7a(42056) + empNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + workMonth + ResourceStrings.StringTable.P2jajGuC7a(22874) + intInvoiceDetailCount);
                            }
                            // Kept for the next row's group test. This happens even for rows that
                            // the type test below skips.
                            strEmpCodeOld = empNo;
                            strWorkMonthOld = workMonth;
                            // Column 3 is the row type that picks the path. A row equal to the
                            // string-table value tested here produces no statement and no call,
                            // although it has already advanced the position counter.
                            string strInvoiceDetailDataTypeNoCompare = drEligibleLeaveEmpInvoiceArrayOld[j][3].ToString();
                            if (strInvoiceDetailDataTypeNoCompare != ResourceStrings.StringTable.P2jajGuC7a(30340))
                            {
                                // Start time and rest value pass through CleanCode; the other
                                // columns are used exactly as read.
                                strInvoiceDetailStartTime = CleanCode(drEligibleLeaveEmpInvoiceArrayOld[j][4].ToString());
                                strInvoiceDetailEndTime = drEligibleLeaveEmpInvoiceArrayOld[j][5].ToString();
                                strInvoiceDetailRestDate = CleanCode(drEligibleLeaveEmpInvoiceArrayOld[j][6].ToString());
                                strInvoiceDetailNightDate = drEligibleLeaveEmpInvoiceArrayOld[j][7].ToString();
                                strInvoiceDetailDate = drEligibleLeaveEmpInvoiceArrayOld[j][8].ToString();
                                // The group's first row records its column 8 value and clears the
                                // written flag, so each group gets its own run of the
                                // BuildTableReference command.
                                if (intInvoiceDetailCount == 1)
                                {
                                    strInvoiceMonthlyOldValue = drEligibleLeaveEmpInvoiceArrayOld[j][8].ToString();
                                    bolInvoiceMonthlyIsWritten = false;
                                }
                                else if (strInvoiceMonthlyOldValue != strInvoiceDetailDate && bolInvoiceMonthlyIsWritten == false)
                                {
                                    try
                                    {
                                        // The command text comes from BuildTableReference for the
                                        // current employee and month and runs in the same
                                        // transaction. Example: positions 1, 2, 3 with column 8
                                        // values X, X, Y run it once, on position 3.
                                        mycommand.CommandText = BuildTableReference(empNo, workMonth);
                                        mycommand.ExecuteNonQuery();
                                        // Set only after success, so a failed run is tried again
                                        // on the next differing row of the same group.
                                        bolInvoiceMonthlyIsWritten = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        success = false;
                                        MessageBox.Show(ex.Message);
                                    }
                                }
                                // Columns 9 to 13 complete the set of values that every statement
                                // below carries.
                                strInvoiceDetailDataType = drEligibleLeaveEmpInvoiceArrayOld[j][9].ToString();
                                strInvoiceDetailWorkLocation = drEligibleLeaveEmpInvoiceArrayOld[j][10].ToString();
                                strInvoiceDetailLocReason = drEligibleLeaveEmpInvoiceArrayOld[j][11].ToString();
                                strInvoiceDetailChangeReason = drEligibleLeaveEmpInvoiceArrayOld[j][12].ToString();
                                strInvoiceDetailRemarks = drEligibleLeaveEmpInvoiceArrayOld[j][13].ToString();
                                if (strInvoiceDetailDataTypeNoCompare != ResourceStrings.StringTable.P2jajGuC7a(30340))
                                {
                                    // Rows of this type can open a countdown. Its length is read
                                    // from the start time and reduced by entryCounter, a field
                                    // that is not reset here, so its value carries over between
                                    // rows and between calls.
                                    if (strInvoiceDetailDataTypeNoCompare == ResourceStrings.StringTable.P2jajGuC7a(30352))
                                    {
                                        // Found before the second test, so it is -1 whenever this
                                        // marker is absent from the start time.
                                        intFoundStringPosition = strInvoiceDetailStartTime.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(4338));
                                        if (strInvoiceDetailStartTime.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(30462)) > -1)
                                        {
                                            // Reads the digits from index 4 up to the marker.
                                            // Example: marker at index 6, characters 4 and 5
                                            // reading 03, and entryCounter 1 give 3 - 1 = 2. A
                                            // missing marker, one before index 4, or non-numeric
                                            // text throws outside any inner catch and rolls back
                                            // the whole transaction.
                                            intExistMonth = System.Convert.ToInt32(strInvoiceDetailStartTime.Substring(4, intFoundStringPosition - 4)) - entryCounter;
                                        }
                                        else
                                        {
                                            // Without the second marker the length is taken as 1,
                                            // so a countdown opens only while entryCounter is 0 or
                                            // below.
                                            intExistMonth = 1 - entryCounter;
                                        }
                                        // A positive result opens the countdown, and this row is
                                        // held back instead of being written now.
                                        if (intExistMonth > 0)
                                        {
                                            bolExistMonth = true;
                                            // These copies survive later rows, whose values
                                            // replace the per-row variables before
                                            // SaveDiscountSchedule runs.
                                            strSavedStartTime = strInvoiceDetailStartTime;
                                            strSavedChangeReason = strInvoiceDetailChangeReason;
                                            strSavedRemarks = strInvoiceDetailRemarks;
                                            // The deferred statement uses the group position as
                                            // its number and the same 16 values, in the same
                                            // order, as the regular main statement further down.
                                            // It runs only when the count reaches zero.
                                            cmdAddText_LeaveApply = ResourceStrings.StringTable.P2jajGuC7a(23122);
                                            cmdAddText_LeaveApply =
                                                cmdAddText_LeaveApply +
                                            ResourceStrings.StringTable.P2jajGuC7a(3966)
                                             + strEmpCode
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + empNo
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + workMonth
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + intInvoiceDetailCount
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailStartTime
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailEndTime
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRestDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailChangeReason
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRemarks
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataType
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailWorkLocation
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailLocReason
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailNightDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23602);
                                            // The log line repeats the statement's values in
                                            // order, but with its own prefix and separator from
                                            // the string table.
                                            if (returnNumber)
                                            {
                                                cmdWriteInformationFirst =
                                                ResourceStrings.StringTable.P2jajGuC7a(23066) +
                                                    strEmpCode
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + empNo
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + workMonth
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + intInvoiceDetailCount
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailStartTime
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailEndTime
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRestDate
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailChangeReason
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDate
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRemarks
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataType
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailWorkLocation
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailLocReason
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailNightDate
                                                    + ResourceStrings.StringTable.P2jajGuC7a(23114) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752));
                                                InvoiceLogWriter.WriteLog(cmdWriteInformationFirst);
                                            }
                                            // Ends handling for this row, so neither the regular
                                            // statements nor SaveDiscountSchedule run for the row
                                            // that opened the countdown.
                                            continue;
                                        }
                                    }
                                    // Rows of this type count down an open countdown. Each is
                                    // passed to AddDiscount whether or not a countdown is open.
                                    if (strInvoiceDetailDataTypeNoCompare == ResourceStrings.StringTable.P2jajGuC7a(30346))
                                    {
                                        // The guard means a positive count is never taken below
                                        // zero; zero is the value the later checks wait for.
                                        if (intExistMonth > 0)
                                        {
                                            intExistMonth = intExistMonth - 1;
                                        }
                                        // AddDiscount receives the current entryCounter, and the
                                        // field is raised right after. The next such row, and the
                                        // next call of this method, therefore see a value one
                                        // higher.
                                        AddDiscount(
                                            errorMessages,
                                            logLines,
                                            sourceDates,
                                            intInvoiceDetailCount,
                                            strInvoiceDetailChangeReason,
                                            strInvoiceDetailRemarks, entryCounter); entryCounter = entryCounter + 1;
                                        // While a countdown is open, the row is also written with
                                        // entryCounter as its number. entryCounter has already
                                        // been raised, so these statements carry the new value and
                                        // not the group position.
                                        if (bolExistMonth == true)
                                        {
                                            cmdAddText = ResourceStrings.StringTable.P2jajGuC7a(23122);
                                            cmdAddText = cmdAddText +
                                            ResourceStrings.StringTable.P2jajGuC7a(3966)
                                              + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + entryCounter + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailStartTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23602);
                                            if (returnNumber)
                                            {
                                                cmdWriteInformationFirst =
                                            ResourceStrings.StringTable.P2jajGuC7a(23066)
                                              + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + entryCounter + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailStartTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752));
                                                InvoiceLogWriter.WriteLog(cmdWriteInformationFirst);
                                            }
                                            // The companion statement carries the same values
                                            // except the row type from column 3 (15 in all), under
                                            // its own leading text from the string table.
                                            cmdAddTextEx =
                                     ResourceStrings.StringTable.P2jajGuC7a(42534)
                                              + ResourceStrings.StringTable.P2jajGuC7a(3966)
                                             + strEmpCode
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + empNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + workMonth
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + entryCounter
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailStartTime + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailEndTime
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRestDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailChangeReason
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRemarks
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataType
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailWorkLocation
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailLocReason
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailNightDate
                                             + ResourceStrings.StringTable.P2jajGuC7a(23592) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23602);

                                            // Mirrors the companion statement in the log, with the
                                            // log prefix and separator.
                                            if (returnNumber)
                                            {
                                                cmdWriteInformationFirst =
                                            ResourceStrings.StringTable.P2jajGuC7a(23764)
                                              + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + entryCounter + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailStartTime + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752));
                                                InvoiceLogWriter.WriteLog(cmdWriteInformationFirst);
                                            }
                                            // Each statement has its own catch, so a failure of
                                            // the main statement does not stop the companion from
                                            // being tried.
                                            try
                                            {
                                                mycommand.CommandText = cmdAddText;
                                                mycommand.ExecuteNonQuery();
                                                if (returnNumber)
                                                {
                                                    InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30358));
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // The error text names the code, number and month,
                                                // so the failing row can be found in the log as well
                                                // as in the message box.
                                                success = false;
                                                string strSK_Error = ResourceStrings.StringTable.P2jajGuC7a(30380)
                                                 + strEmpCode +
                                                 ResourceStrings.StringTable.P2jajGuC7a(22874) + empNo +
                                                 ResourceStrings.StringTable.P2jajGuC7a(22874) + workMonth +
                                                 ResourceStrings.StringTable.P2jajGuC7a(22874) + ex.Message;
                                                InvoiceLogWriter.WriteLog(strSK_Error);
                                                MessageBox.Show(strSK_Error);
                                            }
                                            // The companion runs only for rows whose type differs
                                            // from the countdown-opening type.
                                            if (strInvoiceDetailDataTypeNoCompare != ResourceStrings.StringTable.P2jajGuC7a(30352))
                                            {
                                                try
                                                {
                                                    mycommand.CommandText = cmdAddTextEx;
                                                    mycommand.ExecuteNonQuery();
                                                    if (returnNumber)
                                                    {
                                                        InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30402));
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    success = false;
                                                    string strExSK_Error = ResourceStrings.StringTable.P2jajGuC7a(30428)
                                                     + strEmpCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + empNo
                                                     + ResourceStrings.StringTable.P2jajGuC7a(22874) + workMonth
                                                     + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex.Message;
                                                    InvoiceLogWriter.WriteLog(strExSK_Error);
                                                    MessageBox.Show(strExSK_Error);
                                                }
                                            }

                                        }
                                        // When a countdown is open and the count stands at zero,
                                        // SaveDiscountSchedule receives the values saved from the
                                        // opening row, the current positions, the loop index and
                                        // the shared command. This happens before the deferred
                                        // statement runs below.
                                        if (bolExistMonth == true && intExistMonth == 0)
                                        {
                                            SaveDiscountSchedule(
                                                strSavedStartTime,
                                                strSavedChangeReason,
                                                strSavedRemarks,
                                                intFoundStringPosition,
                                                intInvoiceDetailCount,
                                                entryCounter,
                                                j,
                                                errorMessages,
                                                logLines,
                                                sourceDates,
                                                mycommand,
                                                empNo,
                                                workMonth,
                                                returnNumber);
                                        }
                                    }
                                    // This check runs for every processed row type. When the count
                                    // is zero, the deferred statement from the opening row runs,
                                    // the countdown closes, and continue skips this row's regular
                                    // statements. A failure is reported, but the countdown still
                                    // closes.
                                    if (bolExistMonth == true && cmdAddText_LeaveApply != "" && intExistMonth == 0)
                                    {
                                        try
                                        {
                                            mycommand.CommandText = cmdAddText_LeaveApply;
                                            mycommand.ExecuteNonQuery();
                                        }
                                        catch (Exception ex)
                                        {
                                            success = false;
                                            MessageBox.Show(ex.Message);
                                        }
                                        // Clearing both values lets a later opening row start a
                                        // fresh countdown.
                                        cmdAddText_LeaveApply = "";
                                        bolExistMonth = false;
                                        continue;
                                    }
                                    // Regular path: the row is written with its group position as
                                    // its number. Rows outside an open countdown reach this point.
                                    // So do counting rows whose count is still above zero, and
                                    // those are written twice: once numbered by entryCounter
                                    // above, and once here.
                                    cmdAddText =
                                        ResourceStrings.StringTable.P2jajGuC7a(23122)
                                         + ResourceStrings.StringTable.P2jajGuC7a(3966)
                                         + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23592) + intInvoiceDetailCount + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailStartTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23592) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23602);

                                    // Logs the regular main statement with the same values and
                                    // order.
                                    if (returnNumber)
                                    {
                                        cmdWriteInformationFirst =
                                            ResourceStrings.StringTable.P2jajGuC7a(23066)
                                         + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + intInvoiceDetailCount + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataTypeNoCompare + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailStartTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752));
                                        InvoiceLogWriter.WriteLog(cmdWriteInformationFirst);
                                    }
                                    // The companion statement without the row type, numbered by
                                    // group position like the main statement above.
                                    cmdAddTextEx =
                                    ResourceStrings.StringTable.P2jajGuC7a(42534)
                                     + ResourceStrings.StringTable.P2jajGuC7a(3966)
                                     + strEmpCode +
                                     ResourceStrings.StringTable.P2jajGuC7a(23592) + empNo +
                                     ResourceStrings.StringTable.P2jajGuC7a(23592) + workMonth +
                                     ResourceStrings.StringTable.P2jajGuC7a(23592) + intInvoiceDetailCount + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailStartTime + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailEndTime
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRestDate
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailChangeReason
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDate
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailRemarks
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailDataType
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailWorkLocation
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailLocReason
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + strInvoiceDetailNightDate
                                     + ResourceStrings.StringTable.P2jajGuC7a(23592) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23602);
                                    // Logs the companion before it is executed, so the log holds
                                    // it even if execution fails.
                                    if (returnNumber)
                                    {
                                        cmdWriteInformationFirst =
                                            ResourceStrings.StringTable.P2jajGuC7a(23764)
                                         + strEmpCode +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + empNo +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + workMonth +
                                         ResourceStrings.StringTable.P2jajGuC7a(23114) + intInvoiceDetailCount + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailStartTime + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailEndTime
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRestDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailChangeReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailRemarks
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailDataType
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailWorkLocation
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailLocReason
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + strInvoiceDetailNightDate
                                         + ResourceStrings.StringTable.P2jajGuC7a(23114) + dateInvoiceDetailCreatedDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752));
                                        InvoiceLogWriter.WriteLog(cmdWriteInformationFirst);
                                    }
                                    // The main statement runs first. If it fails, the failure is
                                    // reported and the companion is still attempted.
                                    try
                                    {
                                        mycommand.CommandText = cmdAddText;
                                        mycommand.ExecuteNonQuery();
                                        if (returnNumber)
                                        {
                                            InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30358));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Reported the same way as in the countdown branch: a log
                                        // line and a message box, then processing goes on.
                                        success = false;
                                        string strSK_Error =
                                            ResourceStrings.StringTable.P2jajGuC7a(30380)
                            + strEmpCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + empNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + workMonth + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex.Message;
                                        InvoiceLogWriter.WriteLog(strSK_Error);
                                        MessageBox.Show(strSK_Error);
                                    }
                                    // The companion is not executed for rows of the
                                    // countdown-opening type, even though it was built and logged
                                    // above.
                                    if (strInvoiceDetailDataTypeNoCompare != ResourceStrings.StringTable.P2jajGuC7a(30352))
                                    {
                                        try
                                        {
                                            mycommand.CommandText = cmdAddTextEx;
                                            mycommand.ExecuteNonQuery();
                                            if (returnNumber)
                                            {
                                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30402));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            success = false;
                                            string strExSK_Error = ResourceStrings.StringTable.P2jajGuC7a(30428)
                            + strEmpCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + empNo
                            + ResourceStrings.StringTable.P2jajGuC7a(22874) + workMonth
                            + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex.Message;
                                            InvoiceLogWriter.WriteLog(strExSK_Error);
                                            MessageBox.Show(strExSK_Error);
                                            continue;
                                        }
                                    }
                                    // Countdown-type rows that did not open a countdown go to
                                    // SaveDiscountSchedule with their own values, right after they
                                    // are written.
                                    if (strInvoiceDetailDataTypeNoCompare == ResourceStrings.StringTable.P2jajGuC7a(30352))
                                    {
                                        SaveDiscountSchedule(
                                            strInvoiceDetailStartTime,
                                            strInvoiceDetailChangeReason,
                                            strInvoiceDetailRemarks,
                                            intFoundStringPosition,
                                            intInvoiceDetailCount,
                                            entryCounter,
                                            j,
                                            errorMessages,
                                            logLines,
                                            sourceDates,
                                            mycommand,
                                            empNo,
                                            workMonth,
                                            returnNumber);
                                    }
                                }
                            }
                        }
                        // Reached only if no exception escaped the loop. Statements that failed
                        // inside their own catch are simply missing, and the rest are committed
                        // even though success is then false.
                        mytransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // An escaping exception sets the result to false, is shown and logged, and
                        // discards every statement of this call, including those that had
                        // succeeded.
                        success = false;
                        MessageBox.Show(ex.Message);
                        InvoiceLogWriter.WriteLog(ex.Message);
                        mytransaction.Rollback();
                    }
                    mycommand.Dispose();
                }
            }
            // True only when no catch in the method ran. The caller has to check it, because some
            // writes may have been committed even when it is false.
            return success;
        }

        #endregion Private Methods
    }
}
