/*
 * Copies invoice header rows from a source database into a password-protected local SQLite cache,
 * one statement per row, all inside a single cache transaction. Export is the entry point: it
 * skips all work when HasRegistrationRecord reports no record, otherwise it calls
 * WriteInvoiceRows. WriteInvoiceRows reads the header and list tables, decrypts and cleans several
 * fields, builds the row statement, then hands each invoice to SyncRowChanges on the same open
 * connection. Progress and counters are kept in shared static InvoiceLogWriter fields. A stop flag
 * on ProgressWindow, polled once per row, ends the run early and keeps the rows already written.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FormerYearsInvoiceManagement;
using InvoiceExport2;
using ResourceStrings;

namespace InvoiceExport { 
	internal partial class DataSyncer
	{
        /// <summary>
        /// 输出金税接口
        /// </summary>
        /// <param name="debugMode">调试模式</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        bool WriteInvoiceRows(RepInterFace.SBInvoice invoice, bool debugMode, string dataSource)
        {
            // Starts true and is only ever set to false, so a single failed row makes the whole
            // call report failure even though later rows still run.
            bool bSuccess = true;
            string SQL = "";

            // Both queries come from the string table; the header result is read by column
            // position below, so its column order must match those indexes.
            string sqlGoldTaxHead = StringTable.Get(31744);
            string sqlGoldTaxList = StringTable.Get(43266);

            // Both connection strings are built from the same arguments, so header and list are
            // read from the same source.
            string SQLTaxPrice = BuildConnectionString(true, dataSource, 0);
            string SQLTaxMode = BuildConnectionString(true, dataSource, 0);

            string GPS_PrikFp_Dm = StringTable.Get(30598);
            string FP_Dm = "";
            string FP_Hm = "";

            // Overwritten from column 21 for every row before it is used; this start value is the
            // OLE Automation zero date.
            DateTime Kprq = new DateTime(1899, 12, 30);

            string FP_Date = "";
            string GF_Mc = "";
            string GF_Sbh = "";
            string GF_Cz_Dh = "";
            string GF_Yh_Zh = "";
            string GF_Address = "";
            string GF_WazLx = "";

            string FP_Fp_Lx_Dm = "";
            string XF_Cz_Dh = "";
            string XF_Yh_Zh = "";
            string XF_Mc = "";
            string FP_Hcbz = "";
            string FP_Kp_Zt = "";

            string KPFS = "";
            string IsXPFP = "";
            string sKPLX = "";
            string Fpzt = "";
            string PCHM = "";
            string Czy = "";
            string Jhr = "";
            string Skr = "";
            string FP_Beizhu = "";
            string Drawer = "";
            string Payee = "";
            string Checker = "";
            string SQD_BZ = "";
            string Qdbs = "";
            string Kcce = "";

            // Both tables are loaded in full before the cache is touched; dtList is only passed on
            // to SyncRowChanges.
            DataTable dtHead = QueryTable(sqlGoldTaxHead, SQLTaxPrice);
            DataTable dtList = QueryTable(sqlGoldTaxList, SQLTaxMode);

            // PageSize 1 and ProgressCount 0 let the logger advance once per header row, out of
            // the total set here.
            InvoiceLogWriter.SetTotalCount(dtHead.Rows.Count);
            InvoiceLogWriter.ProgressCount = 0d;
            InvoiceLogWriter.PageSize = 1;
            InvoiceLogWriter.WriteLog(StringTable.Get(41996) + dtHead.Rows.Count.ToString() + StringTable.Get(43918));

            // The cache is opened with a password before any command runs, and the transaction
            // spans every row, so a rollback discards the whole run.
            SQLiteConnection connCache = new SQLiteConnection(StringTable.Get(28926) + ConstDefinition.dbName);
            connCache.SetPassword(ConstDefinition.dbPassword);

            if (connCache.State == ConnectionState.Closed) { connCache.Open(); }

            SQLiteTransaction Transaction = connCache.BeginTransaction();

            using (Transaction)
            {
                using (SQLiteCommand Command = connCache.CreateCommand())
                {
                    try
                    {

                        // pendingRowCount is raised at the start of each row and lowered again
                        // when that row is skipped by a stop or its insert fails.
                        for (int i = 0; i < dtHead.Rows.Count; i++)
                        {
                            InvoiceLogWriter.pendingRowCount++;
                            // Checked before any work on row i, so a stop leaves row i and later
                            // rows untouched. With three rows and a stop seen at the third,
                            // pendingRowCount goes up to 3, drops back to 2, and the first two
                            // rows are committed.
                            if (FormerYearsInvoiceManagement.ProgressWindow.StopTransmission == true)
                            {
                                try
                                {
                                    InvoiceLogWriter.pendingRowCount--;
                                    Transaction.Commit();
                                }
                                catch (Exception ex)
                                {
                                    // If the commit on stop fails, every row is rolled back and
                                    // both counters are reset to zero, as in the outer catch.
                                    string sMessage = dtHead.Rows[i][1].ToString() + StringTable.Get(22874) + dtHead.Rows[i][2].ToString() + StringTable.Get(22874) + ex.Message;
                                    bSuccess = false;
                                    MessageBox.Show(sMessage);
                                    InvoiceLogWriter.WriteLog(sMessage);
                                    InvoiceLogWriter.pendingRowCount = 0;
                                    InvoiceLogWriter.failureCount = 0;
                                    Transaction.Rollback();
                                }
                                // On stop the method closes the connection itself and returns,
                                // without reaching the commit and close at the end.
                                Command.Dispose();
                                if (connCache.State != ConnectionState.Closed)
                                {
                                    connCache.Close();
                                }
                                InvoiceLogWriter.WriteLog(StringTable.Get(42030) + dtHead.Rows[i][1].ToString() + StringTable.Get(22874) + dtHead.Rows[i][2].ToString() + StringTable.Get(26500));
                                return bSuccess;
                            }

                            InvoiceLogWriter.ProgressCount = InvoiceLogWriter.ProgressCount + 1d;
                            // Pumps the Windows message queue so the progress window can repaint
                            // and the stop flag can change between rows.
                            Application.DoEvents();

                            // Columns 0 to 2 are the key: column 0 is logged with code and number,
                            // and code and number pick the cache record.
                            GPS_PrikFp_Dm = dtHead.Rows[i][0].ToString();
                            FP_Dm = dtHead.Rows[i][1].ToString();
                            FP_Hm = dtHead.Rows[i][2].ToString();
                            InvoiceLogWriter.WriteLog(GPS_PrikFp_Dm + StringTable.Get(42056) + FP_Dm + StringTable.Get(22874) + FP_Hm);

                            // When the cache already holds this code and number, two statements
                            // built from the escaped values run before the new row is written.
                            if (RecordExists(dtHead, FP_Dm, FP_Hm, StringTable.Get(43934), connCache, Command))
                            {
                                Command.CommandText = StringTable.Get(43964) + EscapeSqlText(FP_Dm) + StringTable.Get(25598) + EscapeSqlText(FP_Hm) + StringTable.Get(3966);
                                Command.ExecuteNonQuery();
                                Command.CommandText = StringTable.Get(44064) + EscapeSqlText(FP_Dm) + StringTable.Get(25598) + EscapeSqlText(FP_Hm) + StringTable.Get(3966);
                                Command.ExecuteNonQuery();
                            }

                            FP_Date = dtHead.Rows[i][3].ToString();
                            // Columns 4, 5, 6 and 16 go through DecryptInvoiceData and CleanCode.
                            // Convert.ToInt32 throws on a non-numeric number, which reaches the
                            // outer catch and rolls back the whole run.
                            SQD_BZ = CleanCode(DecryptInvoiceData(invoice, FP_Dm, Convert.ToInt32(FP_Hm), dtHead.Rows[i][4].ToString(), StringTable.Get(42384), dataSource));
                            GF_Mc = CleanCode(DecryptInvoiceData(invoice, FP_Dm, Convert.ToInt32(FP_Hm), dtHead.Rows[i][5].ToString(), StringTable.Get(42396), dataSource));
                            GF_Sbh = CleanCode(DecryptInvoiceData(invoice, FP_Dm, Convert.ToInt32(FP_Hm), dtHead.Rows[i][6].ToString(), StringTable.Get(42408), dataSource));
                            GF_Cz_Dh = dtHead.Rows[i][7].ToString();
                            GF_Yh_Zh = dtHead.Rows[i][8].ToString();
                            GF_Address = dtHead.Rows[i][9].ToString();
                            GF_WazLx = dtHead.Rows[i][10].ToString();
                            FP_Fp_Lx_Dm = dtHead.Rows[i][11].ToString();
                            XF_Cz_Dh = dtHead.Rows[i][12].ToString();
                            XF_Yh_Zh = dtHead.Rows[i][13].ToString();
                            XF_Mc = dtHead.Rows[i][14].ToString();
                            Drawer = dtHead.Rows[i][15].ToString();
                            Payee = CleanCode(DecryptInvoiceData(invoice, FP_Dm, Convert.ToInt32(FP_Hm), dtHead.Rows[i][16].ToString(), StringTable.Get(39192), dataSource));
                            Checker = dtHead.Rows[i][17].ToString();
                            Jhr = dtHead.Rows[i][18].ToString();
                            Skr = dtHead.Rows[i][19].ToString();
                            // Column 20 is not read. An unparsable date here also throws to the
                            // outer catch and rolls back every row.
                            Kprq = Convert.ToDateTime(dtHead.Rows[i][21].ToString());
                            FP_Hcbz = dtHead.Rows[i][22].ToString();
                            FP_Kp_Zt = dtHead.Rows[i][23].ToString();
                            Fpzt = dtHead.Rows[i][24].ToString();
                            // This remark field and the decrypted fields go into the statement
                            // after CleanCode only, while the other text fields go through
                            // EscapeSqlText.
                            FP_Beizhu = CleanCode(dtHead.Rows[i][25].ToString());
                            KPFS = dtHead.Rows[i][26].ToString();
                            Qdbs = dtHead.Rows[i][27].ToString();
                            Kcce = dtHead.Rows[i][28].ToString();
                            // Columns 29 and 30 follow the same rule: one listed value becomes its
                            // matching replacement, and any other value is kept as read.
                            if (dtHead.Rows[i][29].ToString() == StringTable.Get(42424))
                            {
                                IsXPFP = StringTable.Get(1106);
                            }
                            else if (dtHead.Rows[i][29].ToString() == StringTable.Get(42438))
                            {
                                IsXPFP = StringTable.Get(5262);
                            }
                            else
                            {
                                IsXPFP = dtHead.Rows[i][29].ToString();
                            }
                            if (dtHead.Rows[i][30].ToString() == StringTable.Get(42424))
                            {
                                sKPLX = StringTable.Get(1106);
                            }
                            else if (dtHead.Rows[i][30].ToString() == StringTable.Get(42438))
                            {
                                sKPLX = StringTable.Get(5262);
                            }
                            else
                            {
                                sKPLX = dtHead.Rows[i][30].ToString();
                            }
                            PCHM = dtHead.Rows[i][31].ToString();

                            // The column values are joined in a fixed order with the same
                            // separator, so the order must match the statement's column list. The
                            // date is formatted with the table's pattern, and Czy is added as
                            // read.
                            SQL = StringTable.Get(37174);
                            SQL = SQL + StringTable.Get(3966) + EscapeSqlText(GPS_PrikFp_Dm) + StringTable.Get(23592) + EscapeSqlText(FP_Dm) + StringTable.Get(23592) + EscapeSqlText(FP_Hm) + StringTable.Get(23592) + EscapeSqlText(FP_Date) + StringTable.Get(23592) + SQD_BZ + StringTable.Get(23592) + GF_Mc + StringTable.Get(23592) + GF_Sbh + StringTable.Get(23592) + EscapeSqlText(GF_Cz_Dh) + StringTable.Get(23592) + EscapeSqlText(GF_Yh_Zh) + StringTable.Get(23592) + EscapeSqlText(GF_Address) + StringTable.Get(23592) + EscapeSqlText(GF_WazLx) + StringTable.Get(23592) + EscapeSqlText(FP_Fp_Lx_Dm) + StringTable.Get(23592) + EscapeSqlText(XF_Cz_Dh) + StringTable.Get(23592) + EscapeSqlText(XF_Yh_Zh) + StringTable.Get(23592) + EscapeSqlText(XF_Mc) + StringTable.Get(23592) + EscapeSqlText(Drawer) + StringTable.Get(23592) + Payee + StringTable.Get(23592) + EscapeSqlText(Checker) + StringTable.Get(23592) + EscapeSqlText(Jhr) + StringTable.Get(23592) + EscapeSqlText(Skr) + StringTable.Get(23592) + EscapeSqlText(Czy) + StringTable.Get(23592) + FP_Beizhu + StringTable.Get(23592) + Kprq.ToString(StringTable.Get(22752)) + StringTable.Get(23592) + EscapeSqlText(FP_Hcbz) + StringTable.Get(23592) + EscapeSqlText(FP_Kp_Zt) + StringTable.Get(23592) + EscapeSqlText(Fpzt) + StringTable.Get(23592) + EscapeSqlText(KPFS) + StringTable.Get(23592) + EscapeSqlText(Qdbs) + StringTable.Get(23592) + EscapeSqlText(Kcce) + StringTable.Get(23592) + EscapeSqlText(IsXPFP) + StringTable.Get(23592) + EscapeSqlText(sKPLX) + StringTable.Get(23592) + EscapeSqlText(PCHM) + StringTable.Get(23602);

                            // In debug mode the whole row is written to the log before execution,
                            // which helps match a failure to its data.
                            if (debugMode == true)
                            {
                                InvoiceLogWriter.WriteLog(StringTable.Get(28802) + GPS_PrikFp_Dm + StringTable.Get(23114) + FP_Dm + StringTable.Get(23114) + FP_Hm + StringTable.Get(23114) + FP_Date + StringTable.Get(23114) + SQD_BZ + StringTable.Get(23114) + GF_Mc + StringTable.Get(23114) + GF_Sbh + StringTable.Get(23114) + GF_Cz_Dh + StringTable.Get(23114) + GF_Yh_Zh + StringTable.Get(23114) + GF_Address + StringTable.Get(23114) + GF_WazLx + StringTable.Get(23114) + FP_Fp_Lx_Dm + StringTable.Get(23114) + XF_Cz_Dh + StringTable.Get(23114) + XF_Yh_Zh + StringTable.Get(23114) + XF_Mc + StringTable.Get(23114) + Drawer + StringTable.Get(23114) + Payee + StringTable.Get(23114) + Checker + StringTable.Get(23114) + Jhr + StringTable.Get(23114) + Skr + StringTable.Get(23114) + Czy + StringTable.Get(23114) + FP_Beizhu + StringTable.Get(23114) + Kprq.ToString(StringTable.Get(22752)) + StringTable.Get(23114) + FP_Hcbz + StringTable.Get(23114) + FP_Kp_Zt + StringTable.Get(23114) + Fpzt + StringTable.Get(23114) + KPFS + StringTable.Get(23114) + Qdbs + StringTable.Get(23114) + Kcce + StringTable.Get(23114) + IsXPFP + StringTable.Get(23114) + sKPLX + StringTable.Get(23114) + PCHM);
                            }
                            // A failure on one row is caught here, so the loop goes on and the
                            // transaction stays open for the other rows.
                            try
                            {
                                Command.CommandText = SQL;
                                Command.ExecuteNonQuery();
                                if (debugMode == true)
                                {
                                    InvoiceLogWriter.WriteLog(StringTable.Get(30312));
                                }
                            }
                            catch (Exception ex)
                            {
                                // failureCount rises and pendingRowCount falls by one, so together
                                // they track rows written and rows that failed.
                                bSuccess = false;
                                InvoiceLogWriter.failureCount++;
                                InvoiceLogWriter.pendingRowCount--;
                                MessageBox.Show(StringTable.Get(30326) + FP_Dm + StringTable.Get(22874) + FP_Hm + StringTable.Get(22874) + ex.Message);
                                InvoiceLogWriter.WriteLog(StringTable.Get(30326) + FP_Dm + StringTable.Get(22874) + FP_Hm + StringTable.Get(22874) + ex.Message + StringTable.Get(26470) + SQL);
                            }
                            // Runs even when the insert above failed. It gets the same open
                            // connection plus both tables and the reversal flag, and any exception
                            // it throws goes to the outer catch.
                            SyncRowChanges(StringTable.Get(30598), debugMode, dataSource, connCache, dtHead, dtList, FP_Dm, FP_Hm, FP_Hcbz);
                        }
                        // Reached only when the loop ends without a stop or an uncaught exception,
                        // so all rows become visible together.
                        Transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any uncaught error rolls back every row of this run. Code and number
                        // name the invoice being read when the error occurred, or are empty if no
                        // row was read yet.
                        bSuccess = false;

                        string sMessage = FP_Dm + StringTable.Get(22874) + FP_Hm + StringTable.Get(22874) + ex.Message;
                        MessageBox.Show(sMessage);
                        InvoiceLogWriter.WriteLog(sMessage);
                        // Both counters are reset because no row written in this run survives the
                        // rollback.
                        InvoiceLogWriter.pendingRowCount = 0;
                        InvoiceLogWriter.failureCount = 0;
                        Transaction.Rollback();
                    }
                    Command.Dispose();
                }
            }
            // Closed here on the normal path and after a rollback. The early-stop path closes its
            // own connection and returns earlier.
            if (connCache.State != ConnectionState.Closed)
            {
                connCache.Close();
            }
            return bSuccess;
        }
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public bool Export( RepInterFace.SBInvoice invoice, bool debugMode, string dataSource )
		{
            bool bReturn = true;
            // With no registration record the export is skipped and true is returned, so the
            // caller sees the same result as a successful run.
            if (HasRegistrationRecord(true, dataSource) == false)
            {
                return true;
            }
            // The result is false if any row failed or the run was rolled back.
            bReturn = WriteInvoiceRows(invoice, debugMode, dataSource);
			return bReturn;
		}
	}
}
