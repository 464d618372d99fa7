/*
 * Copies invoices from an SBInvoice source into a password-protected SQLite database inside one
 * transaction. It walks invoice kinds 0 and 2, then each year and month in a date window, then
 * each invoice, then each invoice's detail lines. The window comes from the log writer's settings
 * summary and an INI-based end date, and either end can be replaced by the invoice's CardTime.
 * Progress, pending and failure counters are static fields on InvoiceLogWriter shared with the
 * progress UI, and a cancel flag on ProgressWindow commits the rows written so far and returns
 * early. A failing row is shown, logged and skipped without stopping the run, while any other
 * exception rolls the whole transaction back.
 */
using System;
namespace InvoiceExport {
	internal partial class DataSyncer {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool WriteInvoices(RepInterFace.SBInvoice invoice, bool checkMode, bool fromFile, string filePath) {
			bool success = true;
			bool strictCheck = false;
			// A null path becomes empty so later calls and the XMLFilePath assignment always get a
			// string.
			filePath = filePath ?? string.Empty;
			InvoiceExport2.InvoiceLogWriter logWriter = new InvoiceExport2.InvoiceLogWriter();
			FormerYearsInvoiceManagement.DealINI ini = new FormerYearsInvoiceManagement.DealINI(FormerYearsInvoiceManagement.ConstDefinition.configdateINIDirectory);
			// Only file imports set XMLFilePath and run the tax code check, and the path is
			// assigned before the check.
			if (fromFile) {
				invoice.XMLFilePath = filePath;
				if (this.CheckTaxCode(invoice,filePath,strictCheck)==false) {
					return false;
				}
			}
			// The fourth settings value is compared with the same resource string that later marks
			// a start date to be taken from CardTime.
			if (logWriter.ReadSettingsValues()[3]==ResourceStrings.StringTable.GetString(28984)) {
				InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(29004));
			}
			else {
				InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(29016)+logWriter.ReadSettingsValues()[3]);
			}
			// The password is set before Open. The connection sits outside the using blocks, so it
			// is closed by hand on both exit paths.
			System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(ResourceStrings.StringTable.GetString(28926)+FormerYearsInvoiceManagement.ConstDefinition.dbName);
			connection.SetPassword(FormerYearsInvoiceManagement.ConstDefinition.dbPassword);
			if (connection.State ==System.Data.ConnectionState.Closed) {
				connection.Open();
			}
			// All writes for every kind, year and month share this one transaction, which is
			// committed at the end or when the user cancels.
			using (System.Data.SQLite.SQLiteTransaction transaction=connection.BeginTransaction()) {
				using (System.Data.SQLite.SQLiteCommand command=connection.CreateCommand()) {
					try {
						string startDate;
						string endDate;
						startDate=logWriter.ReadSettingsSummary();
						endDate=InvoiceExport2.InvoiceLogWriter.BuildIniPath(ini);
						// Dates are read positionally: year from characters 0-3, month from 4-5,
						// day from 6-7. For example, "20230415" gives year 2023, month 4, day 15.
						System.Int16 startYear=System.Convert.ToInt16(startDate.Substring(0,4));
						System.Int16 endYear=System.Convert.ToInt16(endDate.Substring(0,4));
						// When the end date equals this resource string, CardTime supplies both
						// the end date and the end year.
						if (endDate.Equals(ResourceStrings.StringTable.GetString(29034))) {
							endDate=invoice.CardTime;
							endYear=System.Convert.ToInt16(invoice.CardTime.Substring(0,4));
						}
						// When the start date equals the resource string, the start becomes
						// CardTime's year plus a fixed suffix, and the start year follows.
						if (startDate.Equals(ResourceStrings.StringTable.GetString(28984))) {
							startDate=invoice.CardTime.Substring(0,4)+ResourceStrings.StringTable.GetString(43104);
							startYear=System.Convert.ToInt16(invoice.CardTime.Substring(0,4));
						}
						// expiryDate is the upper bound for the period queries and the skip test.
						// dateRange[0], split from start and expiry, is the lower bound.
						string expiryDate=logWriter.FormatExpiryDate(endYear,Convert.ToInt16(endDate.Substring(4,2)),Convert.ToInt16(endDate.Substring(6,2)),true);
						string[] dateRange=InvoiceExport2.InvoiceLogWriter.SplitDateRange(startDate,expiryDate);
						System.Int16 kind;
						// Kind runs 0, 1, 2 with 1 skipped, so there are exactly two passes, for
						// kinds 0 and 2.
						for (kind=0;kind<=2;kind+=1) {
							if (kind!=1) {
								// Period queries and the cleanup script run only for a live
								// source, not for a file import.
								if (fromFile==false) {
									InvoiceExport2.InvoiceLogWriter.RunPeriodQueries(kind,command,startDate,expiryDate,invoice.CardTime);
									InvoiceExport2.InvoiceLogWriter.RunCleanupScript(kind,connection,command,invoice.CardTime);
								}
								// The total is recomputed and progress reset to zero for each
								// kind, so the progress display restarts per pass.
								InvoiceExport2.InvoiceLogWriter.SetTotalCount(SumInvoiceCounts(invoice,startDate,endDate,logWriter,checkMode,fromFile,filePath,kind));
								InvoiceExport2.InvoiceLogWriter.ProgressCount=0.0;
								InvoiceExport2.InvoiceLogWriter.PageSize=kind;
								invoice.InvKind=kind;
								System.Int16 year;
								// Both year bounds are inclusive. All twelve months are visited,
								// and the filter below decides which ones are written.
								for (year=startYear;year<=endYear;year+=1) {
									invoice.Year=year;
									System.Int16 month;
									for (month=1;month<=12;month+=1) {
										invoice.Month=month;
										InvoiceExport2.InvoiceLogWriter.CurrentMonth=month;
										System.Int32 invoiceCount=invoice.Count;
										// File imports take every month. Otherwise months before
										// the start month in the start year and after the end
										// month in the end year are dropped. Example: start
										// 202303xx and end 202402xx keep months 3-12 of 2023 and
										// 1-2 of 2024.
										if ((fromFile==true)||((year!=startYear)||(month>=System.Convert.ToInt16(startDate.Substring(4,2))))&&((year!=endYear)||(month<=System.Convert.ToInt16(endDate.Substring(4,2))))) {
											// The typed log is written even for empty months, but
											// the result log only when the month has invoices.
											WriteTypedLog(year,month,fromFile,kind,invoiceCount);
											if (invoiceCount!=0) {
												WriteResultLog(month,year,checkMode,fromFile,filePath);
												System.Int32 index;
												// Invoice positions are 1-based, so MoveToPos runs
												// from 1 to Count.
												for (index=1;index<=invoiceCount;index+=1) {
													string invoiceSql=("");
													invoice.MoveToPos(index);
													// The pending count is raised before the invoice is
													// checked and lowered again on each path that writes
													// no header: cancel, skip and insert failure.
													InvoiceExport2.InvoiceLogWriter.pendingRowCount+=1L;

													//★在插入数据过程中按取消按钮
													if (FormerYearsInvoiceManagement.ProgressWindow.StopTransmission) {
														// On cancel, everything inserted so far is
														// committed. If the commit fails, the counters are
														// reset and the transaction rolled back, then the
														// method closes up and returns before the final
														// commit.
														try {
															InvoiceExport2.InvoiceLogWriter.pendingRowCount-=1L;
															transaction.Commit();
														}
														catch (System.Exception commitError) {
															string commitMessage=invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+commitError.Message;
															success=false;
															System.Windows.Forms.MessageBox.Show(commitMessage);
															InvoiceExport2.InvoiceLogWriter.WriteLog(commitMessage);
															InvoiceExport2.InvoiceLogWriter.pendingRowCount=0;
															InvoiceExport2.InvoiceLogWriter.failureCount=0;
															transaction.Rollback();
														}
														command.Dispose();
														if (connection.State != System.Data.ConnectionState.Closed) {
															connection.Close();
														}
														InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(26478)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(26500));
														return success;
													}
													InvoiceExport2.InvoiceLogWriter.ProgressCount=InvoiceExport2.InvoiceLogWriter.ProgressCount+1;
													// Lets the window handle input, including the cancel
													// button, between invoices.
													System.Windows.Forms.Application.DoEvents();
													//输出INSERT
													if (kind==0) {
														// Kind 0 and the other kind log the header with
														// different message prefixes.
														InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30282)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo);
													}
													else {
														InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30290)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo);
													}
													if (fromFile==false) {
														// For a live source, an invoice is skipped when it
														// falls on or after expiryDate. It is also skipped
														// when it is dated before dateRange[0] and its month
														// differs from CardTime's month. Finally, it is
														// skipped when it is in CardTime's month and year,
														// dated before dateRange[0], and its Zfbz matches
														// the resource string.
														if (((((invoice.InvDate.Month==System.Convert.ToInt32(invoice.CardTime.Substring(4,2)))&&(invoice.InvDate.Year==System.Convert.ToInt32(invoice.CardTime.Substring(0,4))))&&(invoice.InvDate<System.Convert.ToDateTime(dateRange[0])))&&(invoice.Zfbz.ToString().Equals(ResourceStrings.StringTable.GetString(1106))))||(((invoice.InvDate.Month!=System.Convert.ToInt32(invoice.CardTime.Substring(4,2)))&&(invoice.InvDate<System.Convert.ToDateTime(dateRange[0])))||(invoice.InvDate>=System.Convert.ToDateTime(expiryDate)))) {
															InvoiceExport2.InvoiceLogWriter.pendingRowCount-=1L;
															InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30298));
															continue;
														}
													}
													try {
														// The header row is built and executed first. If it
														// throws, the invoice is counted as a failure and
														// its detail lines are not written.
														invoiceSql=this.BuildInvoiceText(invoice,kind,year.ToString(),month,index,checkMode,fromFile,ini,filePath);
														command.CommandText=invoiceSql;
														command.ExecuteNonQuery();
														// After a successful insert, an extra log line is
														// written only when this INI key holds one of two
														// values. The same test repeats for each record type
														// below.
														if (((ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23050)))||(ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23058))))) {
															InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30312));
														}
													}
													catch (System.Exception insertError) {
														success=false;
														// failureCount rises only for header failures.
														// Mixed-rate and detail errors set success to false
														// but leave the counter unchanged.
														InvoiceExport2.InvoiceLogWriter.failureCount+=1L;

														InvoiceExport2.InvoiceLogWriter.pendingRowCount-=1L;

														string insertMessage=ResourceStrings.StringTable.GetString(30326)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+insertError.Message;
														System.Windows.Forms.MessageBox.Show(insertMessage);
														InvoiceExport2.InvoiceLogWriter.WriteLog(insertMessage+ResourceStrings.StringTable.GetString(26470)+invoiceSql);
														continue;
													}
													// Detail lines are also 1-based, loaded one at a
													// time by GetDetails.
													System.Int32 detailCount=invoice.DetailCount;
													string firstTaxRate=("");
													System.Boolean mixedRateWritten=false;
													System.Int32 detailIndex;
													for (detailIndex=1;detailIndex<=detailCount;detailIndex+=1) {
														invoice.GetDetails(detailIndex);
														string lineNo=detailIndex.ToString();
														string lineType=invoice.Wares_LineType.ToString();
														// Lines whose type matches this resource string are
														// skipped entirely.
														if (lineType.Equals(ResourceStrings.StringTable.GetString(30340))==false) {
															string wareName=this.CleanCode(invoice.Wares_WareName);
															string taxItem=invoice.Wares_TaxItem;
															string standard=CleanCode(invoice.Wares_Standard);
															string taxTag=invoice.Wares_TaxTag.ToString();
															// The stored rate is divided by 100, so a rate of 13
															// becomes 0.13.
															string taxRate=(Convert.ToDouble(invoice.Wares_TaxRate)/100).ToString();
															if (detailIndex==1) {
																firstTaxRate=(Convert.ToDouble(invoice.Wares_TaxRate)/100).ToString();
															}

															else if ((firstTaxRate.Equals(taxRate)==false)&&(mixedRateWritten==false)) {
																try {
																	command.CommandText=logWriter.FormatPair(invoice.TypeCode,invoice.InvNo);
																	command.ExecuteNonQuery();
																	mixedRateWritten=true;
																}
																catch (System.Exception rateError) {
																	success=false;
																	string rateMessage=invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+rateError.Message;
																	System.Windows.Forms.MessageBox.Show(rateMessage);
																	InvoiceExport2.InvoiceLogWriter.WriteLog(rateMessage);
																}
															}
															string unit=invoice.Wares_Unit;
															string quantity=invoice.Wares_Number.ToString();
															string price=("");
															string amount=invoice.Wares_Amount.ToString();
															string tax=invoice.Wares_Tax.ToString();
															// Lines of this type keep an empty price.
															if (lineType.Equals(ResourceStrings.StringTable.GetString(30352))==false) {
																price=invoice.Wares_Price.ToString();
															}
															string recordKind=("");
															// Kind 0 and the other kind write different record
															// kind strings into every detail record.
															if (kind==0) {
																recordKind=ResourceStrings.StringTable.GetString(23610);
															}
															else {
																recordKind=ResourceStrings.StringTable.GetString(27926);
															}
															try {
																// This record is written for every line that was not
																// skipped, and it is the only record that carries
																// the line type.
																command.CommandText=logWriter.BuildInvoiceRecordText(ini,recordKind,invoice.TypeCode,invoice.InvNo,lineNo,lineType,wareName,taxItem,standard,amount,taxRate,tax,unit,quantity,price,taxTag,invoice.InvDate,index,detailIndex);
																command.ExecuteNonQuery();
																if (((ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23050)))||(ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23058))))) {
																	InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30358));
																}
															}
															catch (System.Exception detailError) {
																success=false;
																string detailMessage=ResourceStrings.StringTable.GetString(30380)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+detailError.Message;
																System.Windows.Forms.MessageBox.Show(detailMessage);
																InvoiceExport2.InvoiceLogWriter.WriteLog(detailMessage);
															}
															// A second record goes only to lines not of this
															// type. Lines of this type go to
															// RecalculateInvoiceSeries instead.
															if (lineType.Equals(ResourceStrings.StringTable.GetString(30352))==false) {
																try {
																	command.CommandText=logWriter.BuildDetailRecordText(ini,recordKind,invoice.TypeCode,invoice.InvNo,lineNo,wareName,taxItem,standard,amount,taxRate,tax,unit,quantity,price,taxTag,invoice.InvDate,index,detailIndex);
																	command.ExecuteNonQuery();
																	if (((ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23050)))||(ini.INIReadValue(ResourceStrings.StringTable.GetString(5268),ResourceStrings.StringTable.GetString(5282)).Equals(ResourceStrings.StringTable.GetString(23058))))) {
																		InvoiceExport2.InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30402));
																	}
																}
																catch (System.Exception extraError) {
																	success=false;
																	string extraMessage=ResourceStrings.StringTable.GetString(30428)+invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+extraError.Message;
																	System.Windows.Forms.MessageBox.Show(extraMessage);
																	InvoiceExport2.InvoiceLogWriter.WriteLog(extraMessage);
																}
															}
															if (lineType.Equals(ResourceStrings.StringTable.GetString(30352))) {
																this.RecalculateInvoiceSeries(invoice,logWriter,command,ini,wareName,index,detailIndex);
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
						// The commit is reached only after both kinds have finished without an
						// unhandled exception.
						transaction.Commit();
					}
					catch (System.Exception error) {
						success=false;
						string message=invoice.TypeCode+ResourceStrings.StringTable.GetString(22874)+invoice.InvNo+ResourceStrings.StringTable.GetString(22874)+error.Message;
						System.Windows.Forms.MessageBox.Show(message);
						InvoiceExport2.InvoiceLogWriter.WriteLog(message);
						// Any unhandled exception resets the shared counters to zero and discards
						// every row of this run.
						InvoiceExport2.InvoiceLogWriter.pendingRowCount=0;
						InvoiceExport2.InvoiceLogWriter.failureCount=0;
						transaction.Rollback();
					}
					// The command is disposed here as well as when its using block ends.
					command.Dispose();
				}
			}
			// The connection is closed on the normal path. The cancel path closes it before
			// returning.
			if (connection.State != System.Data.ConnectionState.Closed) {
				connection.Close();
			}
			return success;
		}
	}
}
