/*
 * Copies invoice rows fetched through sqlAdo into the exInfoA5 table of a password-protected
 * SQLite file, all inside one transaction. ExportInvoices is the entry point: it checks
 * HasActivationRecord, runs ExportInvoiceRows and then deletes a folder under the application's
 * base directory. ExportInvoiceRows walks the fetched rows in order. For each row it removes a
 * matching exInfoA5 entry, decrypts four amount fields through the invoice service, maps two flag
 * columns and inserts 36 parameterised values. Progress, pending and failure counters live on the
 * static InvoiceLogWriter, and ProgressWindow.StopTransmission is checked before each row.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using FormerYearsInvoiceManagement;
using InvoiceExport2;

namespace InvoiceExport
{
    internal partial class DataSyncer
    {
        /// <summary>
        /// Returns false if any row fails. A row whose insert throws is logged, counted in
        /// failureCount and skipped, and the loop goes on; rows already written stay in the
        /// transaction, which is committed at the end. Anything thrown outside the per-row insert
        /// try rolls back the whole transaction and resets pendingRowCount and failureCount to 0.
        /// Examples are a non-numeric tax code in Convert.ToInt32 or an unparsable date. With no
        /// fetched rows the loop is skipped, an empty transaction is committed and true is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ExportInvoiceRows(RepInterFace.SBInvoice invoiceService, bool showDetails, string option){
			string insertSql = "";
			bool success=true;
			string selectSql = @"select  UA.invoiceNum, UA.invoiceYear, UA.taxCode
					,UA.city, UA.taxCode7, UA.taxCode24, UA.ifTicketedWithTaxCode,UA.ifChargebackWithTaxCode
					,UA.taxExternalActorCode
					,UA.actorName,UA.key1,UA.key2,UA.key3,UA.remark
					,UA.sum7,UA.sum24,UA.sumIn7,UA.sumIn24,UA.sumWithoutTaxCode,UA.sum3 
					,UA.invoiceEmissionDate, UA.invoiceBackwardDate
					,UA.invoiceDataRemark,UA.approval,UA.carryOver,UA.fontEnabled
					,UA.userFlagYesNo1,UA.userFlagYesNo2,UA.userValue1,UA.userValue2,UA.invoiceTransferTime,UA.invoiceTransferDate,UA.invoiceTransferUser
					,UA.writeOff,UA.adjustFlag
					from  UploadStringA UA (nolock)";
			// The clause built here is passed to sqlAdo together with selectSql, so it decides
			// which UploadStringA rows are exported.
			string whereClause = BuildConnectionString(true,option,0);
			string invoiceYear = @"select COUNT(*) from UploadStringA UA (nolock)";
			string invoiceNum="";
			string taxCode="";
			DateTime invoiceDate=new DateTime(1899,12,30);

			string transferDate="";
			string transferTime="";
			string transferUser="";
			string writeOff="";
			string adjustFlag="";
			string column3="";
			string column25="";
			// Never assigned after this. It fills slot 26 of the values array with an empty
			// string, so the inserted row keeps exInfoA5's column count while column 26 of the
			// fetched row is not read.
			string emptyField="";
			string column32="";
			string fontEnabled="";
			string approval="";
			string sum7="";
			string sum24="";
			string column6="";
			string column7="";
			string column8="";
			string column9="";
			string column10="";
			string sumIn7="";
			string column12="";
			string column13="";
			string column14="";
			string column15="";
			string column16="";
			string column17="";
			string column18="";
			string column19="";
			string sum3="";
			string column21="";
			string column22="";
			string column23="";
			string column24="";
			DataTable dt = sqlAdo(selectSql, whereClause);
            // The progress maximum is the row count, and each row adds exactly 1 to ProgressCount,
            // so progress reaches the maximum after the last row.
            InvoiceLogWriter.SetProgressMaximum(dt.Rows.Count);
            InvoiceLogWriter.ProgressCount = 0d;
            InvoiceLogWriter.PageSize = 2;
            InvoiceLogWriter.WriteLog(@"本次共发起传输" + dt.Rows.Count.ToString() + "张发票");


            // Everything below runs on this one connection, opened with the configured password,
            // and on one transaction.
            System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + ConstDefinition.dbName);
            conn.SetPassword(ConstDefinition.dbPassword);
            //打开一个连接            
            if (conn.State == ConnectionState.Closed) { conn.Open(); };
            // One transaction covers every row, so a failure caught by the outer handler undoes
            // all deletes and inserts of this run, not just the current invoice.
            using (System.Data.SQLite.SQLiteTransaction tr = conn.BeginTransaction())
            {
                using (System.Data.SQLite.SQLiteCommand sqliteCmd = conn.CreateCommand())
                {
                    try
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Incremented for every row before the stop check, which is why the
                            // stop branch decrements it again.
                            InvoiceLogWriter.pendingRowCount++;

                            // Stopping keeps what was already written. Rows before index i are
                            // committed, the current row is not touched, and the method returns
                            // early. The return leaves the using blocks, so the transaction and
                            // command are disposed after the commit or rollback.
                            if (ProgressWindow.StopTransmission)
                            {
								try{
                                InvoiceLogWriter.pendingRowCount--;
                                tr.Commit();
								}catch (Exception E ) {
									string Msg = dt.Rows[i][1] + "-" + dt.Rows[i][2] + "-" + E.Message;
									success = false;
                                    MessageBox.Show(Msg);
                                    InvoiceLogWriter.WriteLog(Msg);
                                    InvoiceLogWriter.pendingRowCount = 0;
                                    InvoiceLogWriter.failureCount = 0;
                                    tr.Rollback();

                                };
                                sqliteCmd.Dispose();
                                if (conn.State != ConnectionState.Closed) { conn.Close(); }        //关闭连接
                                InvoiceLogWriter.WriteLog("用户中断发票："+dt.Rows[i][1].ToString()+"-"+dt.Rows[i][2].ToString()+" 传输！");
                                return success;
                            }
                            InvoiceLogWriter.ProgressCount = InvoiceLogWriter.ProgressCount + 1d;
                            // Lets the UI process pending messages between rows; any change to
                            // StopTransmission takes effect at the top of the next iteration.
                            Application.DoEvents();
                            invoiceYear = dt.Rows[i][0].ToString();
                            invoiceNum = dt.Rows[i][1].ToString();
                            taxCode = dt.Rows[i][2].ToString();
                            InvoiceLogWriter.WriteLog(invoiceYear+"年 -- "+invoiceNum + "-" + taxCode);
                            // The existing exInfoA5 entry is deleted only when RecordExists
                            // reports a match under the extra condition that taxExternalActorCode
                            // is not 9999, with null treated as empty. sqliteCmdn is the same
                            // object as sqliteCmd, so the delete overwrites that command's text
                            // and parameters, and the insert below must reset both.
                            if (RecordExists(dt, invoiceNum, taxCode, @" and isnull(UA.taxExternalActorCode,'')<>'9999'", conn, sqliteCmd) )
                            {
                                SQLiteCommand sqliteCmdn= sqliteCmd;
                                sqliteCmdn.CommandText= @"delete from exInfoA5 where invoiceNum=@invoiceNum and taxCode=@taxCode";
                                sqliteCmdn.Parameters.Clear();
                                sqliteCmdn.Parameters.AddWithValue("@invoiceNum", invoiceNum);
                                sqliteCmdn.Parameters.AddWithValue("@taxCode", taxCode);
                                sqliteCmd.ExecuteNonQuery();
                            }

                            column3 = dt.Rows[i][3].ToString();
                            // Each of the four amount fields is decrypted through the invoice
                            // service, identified by invoice number, tax code parsed as an int and
                            // a field label, and then passed through CleanCode. A tax code such as
                            // "12A" makes Convert.ToInt32 throw, which reaches the outer catch and
                            // rolls back everything.
                            sum7 = CleanCode(DecryptInvoiceData(invoiceService, invoiceNum, Convert.ToInt32(taxCode), dt.Rows[i][4].ToString(), "sum7", option));
                            sum24 = CleanCode(DecryptInvoiceData(invoiceService, invoiceNum, Convert.ToInt32(taxCode), dt.Rows[i][5].ToString(), "sum24", option));
                            column6 = dt.Rows[i][6].ToString();
                            column7 = dt.Rows[i][7].ToString();
                            column8 = dt.Rows[i][8].ToString();
                            column9 = dt.Rows[i][9].ToString();
                            column10 = dt.Rows[i][10].ToString();
                            sumIn7 = CleanCode(DecryptInvoiceData(invoiceService, invoiceNum, Convert.ToInt32(taxCode), dt.Rows[i][11].ToString(), "sumIn7", option));
                            column12 = dt.Rows[i][12].ToString();
                            column13 = dt.Rows[i][13].ToString();
                            column14 = dt.Rows[i][14].ToString();
                            column15 = dt.Rows[i][15].ToString();
                            column16 = dt.Rows[i][16].ToString();
                            column17 = dt.Rows[i][17].ToString();
                            column18 = dt.Rows[i][18].ToString();
                            column19 = dt.Rows[i][19].ToString();
                            sum3 = CleanCode(DecryptInvoiceData(invoiceService, invoiceNum, Convert.ToInt32(taxCode), dt.Rows[i][20].ToString(), "sum3", option));
                            column21 = dt.Rows[i][21].ToString();
                            column22 = dt.Rows[i][22].ToString();
                            column23 = dt.Rows[i][23].ToString();
                            column24 = dt.Rows[i][24].ToString();
                            column25 = dt.Rows[i][25].ToString();
                            // Parsed only so it can be written back below as yyyy/MM/dd with a
                            // zero-padded month and day; a value that is not a date throws into
                            // the outer catch.
                            invoiceDate = System.Convert.ToDateTime(dt.Rows[i][27].ToString());
                            transferDate = dt.Rows[i][28].ToString();
                            transferTime = dt.Rows[i][29].ToString();
                            transferUser = dt.Rows[i][30].ToString();
                            writeOff = CleanCode(dt.Rows[i][31].ToString());
                            column32 = dt.Rows[i][32].ToString();
                            // The code s becomes 否 (no) and p becomes 是 (yes); any other value,
                            // including empty, is kept unchanged. Column 34 below gets the same
                            // mapping.
                            if (dt.Rows[i][33].ToString()== "s")
                            {
                                adjustFlag = "否";
                            }
                            else if (dt.Rows[i][33].ToString() == "p")
                            {
                                adjustFlag = "是";
                            }
                            else
                            {
                                adjustFlag = dt.Rows[i][33].ToString();
                            }
                            if (dt.Rows[i][34].ToString() == "s")
                            {
                                fontEnabled = "否";
                            }
                            else if (dt.Rows[i][34].ToString() == "p")
                            {
                                fontEnabled = "是";
                            }
                            else
                            {
                                fontEnabled = dt.Rows[i][34].ToString();
                            }
                            // Read by column name rather than by position, so it follows wherever
                            // sqlAdo places the approval column.
                            approval = dt.Rows[i]["approval"].ToString();

                            // The order here must match the column order of exInfoA5, because the
                            // insert names no columns. There are 36 values, so placeholders @p0
                            // through @p35 are generated.
                            string[] values = new string[] {
                                invoiceYear, invoiceNum, taxCode, column3, sum7, sum24, column6, column7, column8, column9,
                                column10, sumIn7, column12, column13, column14, column15, column16, column17, column18, column19,
                                sum3, column21, column22, column23, column24, column25, emptyField, writeOff,
                                invoiceDate.ToString("yyyy/MM/dd"), transferDate, transferTime, transferUser,
                                column32, adjustFlag, fontEnabled, approval };
                            string[] placeholders = new string[values.Length];
                            for (int p = 0; p < values.Length; p++)
                            {
                                placeholders[p] = "@p" + p;
                            }
                            // insert or replace also overwrites any row that collides on a unique
                            // key of exInfoA5, in addition to the explicit delete above.
                            insertSql = @"insert or replace into exInfoA5 values(" + string.Join(",", placeholders) + ")";
                            if (showDetails) {
                                // Logs the raw values joined by commas, not the parameterised
                                // statement that is actually run.
                                InvoiceLogWriter.WriteLog(@"insert or replace into exInfoA5 values(" + string.Join(",", values));
                            }
                            
                            try
                            {
                                sqliteCmd.CommandText = insertSql;
                                // Cleared because the same command still holds the delete's
                                // parameters or the previous row's values.
                                sqliteCmd.Parameters.Clear();
                                for (int p = 0; p < values.Length; p++)
                                {
                                    sqliteCmd.Parameters.AddWithValue(placeholders[p], values[p]);
                                }
                                sqliteCmd.ExecuteNonQuery();
								if (showDetails) {
                                InvoiceLogWriter.WriteLog("exInfoA5 成功  ");

								}
                            }
                            catch (Exception E)
                            {
                                success = false;

                                // A failed row is counted and taken off the pending count, but the
                                // loop continues and the transaction is still committed with the
                                // other rows.
                                InvoiceLogWriter.failureCount++;
                                InvoiceLogWriter.pendingRowCount--;

                                string Msg = "传输失败：" + invoiceNum + "-" + taxCode + "-" + E.Message;
                                MessageBox.Show(Msg);
                                InvoiceLogWriter.WriteLog(Msg+"\n"+insertSql);
                            }
                        }
                        //对事务进行提交
                        tr.Commit();
                    }
                    catch (Exception E)
                    {
                        // Reached when anything outside the per-row insert try throws, including
                        // the final commit. All work of this run is rolled back and both counters
                        // are reset to 0.
                        success = false;
                        string Msg = invoiceNum + "-" + taxCode + "-" + E.Message;
                        MessageBox.Show(Msg);
                        InvoiceLogWriter.WriteLog(Msg);
                        InvoiceLogWriter.pendingRowCount = 0;
                        InvoiceLogWriter.failureCount = 0;
                        tr.Rollback();
                    }
                    sqliteCmd.Dispose();
                }
            }
                // Closes the connection on both the commit and rollback paths; only the stop
                // branch returns earlier, and it closes the connection itself.
                if (conn.State != ConnectionState.Closed) { conn.Close(); }
                return success;
			}
			
        /// <summary>
        /// When HasActivationRecord returns false, this returns true without exporting anything or
        /// touching the folder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportInvoices(RepInterFace.SBInvoice invoiceService,bool showDetails,string  option) {
			bool result = true;
			if(!HasActivationRecord(true,option)){
				return result;
			}
			result = ExportInvoiceRows(invoiceService,showDetails ,option);
			// The two folder names are joined with no separator between them, so DeleteIfExists
			// receives a single folder under the base directory whose path ends in a backslash.
			// The deletion runs whatever ExportInvoiceRows returned.
			string exportDir = System.AppDomain.CurrentDomain.BaseDirectory + @"传输表结构导出";
			DeleteIfExists(exportDir + @"传输文件\");
			return result;	
		}
	}
}
