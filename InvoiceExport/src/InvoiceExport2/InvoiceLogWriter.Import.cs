/*
 * Drives invoice import and export, writes progress and results to a shared log, and records run
 * dates in an INI file. ProcessInvoice and ImportInvoices reset the static pendingRowCount and
 * failureCount counters, show a ProgressWindow, and chain three DataSyncer export steps;
 * WriteInvoiceData chains three DealDataOld writes the same way. ExecuteInvoiceCommand and
 * FinishTransaction work on a caller-supplied SQLite command and transaction, and adjust those
 * counters on failure or commit. ValidateTaxCode, backed by RunOleDbQuery, can stop ProcessInvoice
 * before any export starts. Text shown or logged comes from the string table.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FormerYearsInvoiceManagement;
using InvoiceExport;
using RepInterFace;
using ResourceStrings;

namespace InvoiceExport2
{
	internal partial class InvoiceLogWriter
	{
		/// <summary>
		/// Runs one SQL update built from the four strings through SqliteHelper against
		/// ConstDefinition.dbName. The log text always starts with a timestamp. current and total
		/// only appear in the messages, as in item 3 of 10. A false result and a thrown exception
		/// both show a message box and return false; success is only logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SaveInvoiceUpdate(string firstValue, string secondValue, string typeCode, string invoiceNumber, int current, int total)
		{
			bool result = false;
			string text = "";
			text = text + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
			string sql = StringTable.P2jajGuC7a(26146) + firstValue + StringTable.P2jajGuC7a(25500) + secondValue + StringTable.P2jajGuC7a(25550) + typeCode + StringTable.P2jajGuC7a(25598) + invoiceNumber + StringTable.P2jajGuC7a(3966);
			try
			{
				if (!SqliteHelper.update(sql, ConstDefinition.dbName))
				{
					text = text + StringTable.P2jajGuC7a(25638) + current + StringTable.P2jajGuC7a(22862) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(23642) + total + StringTable.P2jajGuC7a(26268);
					System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(25638) + current + StringTable.P2jajGuC7a(22862) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(23642) + total + StringTable.P2jajGuC7a(26268));
					result = false;
				}
				else
				{
					text = text + StringTable.P2jajGuC7a(25638) + current + StringTable.P2jajGuC7a(22862) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(23642) + total + StringTable.P2jajGuC7a(26220);
					result = true;
				}
			}
			catch (Exception ex)
			{
				text = text + StringTable.P2jajGuC7a(25638) + current + StringTable.P2jajGuC7a(22862) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(23642) + total + StringTable.P2jajGuC7a(26316) + ex.Message;
				System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(25638) + current + StringTable.P2jajGuC7a(22862) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(23642) + total + StringTable.P2jajGuC7a(26316) + ex.Message);
				result = false;
			}
			// Runs on every path, including failure, so each attempt leaves one flushed log entry.
			InvoiceLogWriter.LogWriter.Write(text);
			InvoiceLogWriter.LogWriter.Flush();
			return result;
		}

		/// <summary>
		/// Maps the codes 0, 2, 11 and 12 to their table strings. Any other code, such as 5, falls
		/// through every test and returns the empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetTypeDescription(short typeCode)
		{
			string result = "";
			if (typeCode == 0)
			{
				result = StringTable.P2jajGuC7a(26368);
			}
			if (typeCode == 2)
			{
				result = StringTable.P2jajGuC7a(26380);
			}
			if (typeCode == 11)
			{
				result = StringTable.P2jajGuC7a(26392);
			}
			if (typeCode == 12)
			{
				result = StringTable.P2jajGuC7a(26404);
			}
			return result;
		}

		/// <summary>
		/// Executes sql on the caller's command and returns whether it succeeded. The caller owns
		/// the command and its connection; this method neither disposes nor commits.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ExecuteInvoiceCommand(SBInvoice invoice, string sql, SQLiteCommand command, DealINI ini)
		{
			bool flag = true;
			try
			{
				command.CommandText = sql;
				command.ExecuteNonQuery();
				// The same INI key is tested against two accepted values in ProcessInvoice, where
				// it turns on verbose export.
				if (ini.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23050) || ini.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23058))
				{
					WriteLog(StringTable.P2jajGuC7a(26418));
				}
			}
			catch (Exception ex)
			{
				// A failed row counts as a failure and is taken off the pending count, so the two
				// counters together still account for the row. The failing SQL goes to the log but
				// not to the message box.
				flag = false;
				InvoiceLogWriter.failureCount += 1L;
				InvoiceLogWriter.pendingRowCount -= 1L;
				string text3 = StringTable.P2jajGuC7a(26444) + invoice.TypeCode + StringTable.P2jajGuC7a(22874) + invoice.InvNo + StringTable.P2jajGuC7a(22874) + ex.Message;
				MessageBox.Show(text3);
				WriteLog(text3 + StringTable.P2jajGuC7a(26470) + sql);
			}
			return flag;
		}

		/// <summary>
		/// Decrements pendingRowCount and commits. If the commit throws, the rollback runs and both
		/// counters and ProgressCount go back to zero, because the batch they tracked no longer
		/// exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FinishTransaction(SQLiteTransaction transaction, SQLiteConnection connection, SQLiteCommand command, string typeCode, string invoiceNumber)
		{
			try
			{
				InvoiceLogWriter.pendingRowCount -= 1L;
				ProgressCount = 0.0;
				transaction.Commit();
			}
			catch (Exception ex)
			{
				string text3 = typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(22874) + ex.Message;
				MessageBox.Show(text3);
				WriteLog(text3);
				ProgressCount = 0.0;
				InvoiceLogWriter.failureCount = 0L;
				InvoiceLogWriter.pendingRowCount = 0L;
				transaction.Rollback();
			}
			// Cleanup runs whether the commit succeeded or rolled back. The command and connection
			// cannot be reused after this call.
			command.Dispose();
			if (connection.State != ConnectionState.Closed)
			{
				connection.Close();
			}
			WriteLog(StringTable.P2jajGuC7a(26478) + typeCode + StringTable.P2jajGuC7a(22874) + invoiceNumber + StringTable.P2jajGuC7a(26500));
		}

		/// <summary>
		/// Resets both counters, then runs three DealDataOld writes joined with &amp;&amp;. If the
		/// special common invoice write returns false, the freight and motor vehicle writes never
		/// run. The progress window is closed on both the success and the exception path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool WriteInvoiceData(SBInvoice invoice, bool firstOption, bool secondOption, string dataPath)
		{
			bool flag = true;
			DealDataOld dealDataOld = new DealDataOld();
			ProgressWindow progressWindow = new ProgressWindow();
			InvoiceLogWriter.pendingRowCount = 0L;
			InvoiceLogWriter.failureCount = 0L;
			progressWindow.Show();
			try
			{
				if (dealDataOld.WriteSpecialCommonInvoiceData(invoice, firstOption, secondOption, dataPath) && dealDataOld.WriteFreightInvoiceData(invoice, firstOption, secondOption, dataPath) && dealDataOld.WriteMotorVehicleInvoiceData(invoice, firstOption, secondOption, dataPath))
				{
					flag = true;
				}
				else
				{
					flag = false;
				}
				progressWindow.Close();
			}
			catch (Exception ex)
			{
				flag = false;
				progressWindow.Close();
				MessageBox.Show(ex.Message);
			}
			return flag;
		}

		/// <summary>
		/// Chooses between two paths. Without useComInvoice, DataSyncer.ImportInvoices does the
		/// work with verbose and overwrite. With it, a COM SBInvoice is created and passed through
		/// three chained exports. Either way an exception becomes false plus a message box.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ImportInvoices(bool mode, bool useComInvoice, bool verbose, bool overwrite, string dataPath)
		{
			bool flag = true;
			DataSyncer dataSyncer = new DataSyncer();
			ProgressWindow progressWindow = new ProgressWindow();
			new DealINI(ConstDefinition.configdateINIDirectory);
			InvoiceLogWriter.pendingRowCount = 0L;
			InvoiceLogWriter.failureCount = 0L;
			progressWindow.Show();
			// Lets the progress window paint before the long-running work blocks the UI thread.
			Application.DoEvents();
			if (!useComInvoice)
			{
				try
				{
					if (dataSyncer.ImportInvoices(verbose, overwrite, dataPath))
					{
						flag = true;
					}
					else
					{
						flag = false;
					}
					progressWindow.Close();
				}
				catch (Exception ex)
				{
					flag = false;
					progressWindow.Close();
					MessageBox.Show(ex.Message);
				}
			}
			else
			{
				try
				{
					WriteLog(StringTable.P2jajGuC7a(26506));
					// The COM class is looked up by a CLSID kept in the string table. An
					// unregistered class throws here and is reported by the catch below.
					SBInvoice sBInvoice = (SBInvoice)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringTable.P2jajGuC7a(374))));
					if (dataSyncer.ExportInvoice(sBInvoice, verbose, dataPath) && dataSyncer.Export(sBInvoice, verbose, dataPath) && dataSyncer.ExportInvoices(sBInvoice, verbose, dataPath))
					{
						flag = true;
					}
					else
					{
						flag = false;
					}
					// DisconnectKP is only reached when no export threw.
					sBInvoice.DisconnectKP();
					progressWindow.Close();
				}
				catch (Exception ex2)
				{
					flag = false;
					progressWindow.Close();
					MessageBox.Show(ex2.Message);
				}
			}
			return flag;
		}

		/// <summary>
		/// Opens a fresh OleDb connection, fills a DataSet with sql, and returns its first table. A
		/// new connection starts Closed, so in practice the first branch opens it. Any failure
		/// shows a message and returns null, including a command that produces no result set, where
		/// Tables[0] throws. Callers must check for null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private DataTable RunOleDbQuery(string sql, string connectionString)
		{
			DataTable result;
			try
			{
				using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
				{
					if (oleDbConnection.State == ConnectionState.Closed)
					{
						oleDbConnection.Open();
					}
					else if (oleDbConnection.State == ConnectionState.Broken || oleDbConnection.State == ConnectionState.Open)
					{
						oleDbConnection.Close();
						oleDbConnection.Open();
					}
					OleDbCommand selectCommand = new OleDbCommand(sql, oleDbConnection);
					OleDbDataAdapter oleDbDataAdapter = new OleDbDataAdapter(selectCommand);
					DataSet dataSet = new DataSet();
					oleDbDataAdapter.Fill(dataSet);
					result = dataSet.Tables[0];
				}
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(26544) + ex.Message);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Returns true without any check when skipCheck is set, or when the INI setting does not
		/// equal the table value. Otherwise it queries a database under dataPath and compares
		/// column 1 of the first row with invoice.TaxCode. A null table, zero rows or an empty
		/// value fails with one message; a different code fails with another.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ValidateTaxCode(SBInvoice invoice, string dataPath, bool skipCheck)
		{
			bool result = true;
			if (!skipCheck)
			{
				DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
				// The connection string is put together from table strings around dataPath, so the
				// database location follows the caller's path.
				string text = StringTable.P2jajGuC7a(26562) + dataPath + StringTable.P2jajGuC7a(26656);
				text += StringTable.P2jajGuC7a(26726);
				if (dealINI.INIReadValue(StringTable.P2jajGuC7a(5164), StringTable.P2jajGuC7a(5186)) == StringTable.P2jajGuC7a(1106))
				{
					string cmdText = StringTable.P2jajGuC7a(26800);
					DataTable dataTable = RunOleDbQuery(cmdText, text);
					bool hasRow = dataTable != null && dataTable.Rows.Count > 0;
					if (hasRow)
					{
						dataTable.Rows[0][0].ToString();
					}
					string text2 = hasRow ? dataTable.Rows[0][1].ToString() : string.Empty;
					if (text2.Equals(string.Empty))
					{
						System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(26932));
						result = false;
					}
					else if (text2 != invoice.TaxCode)
					{
						System.Windows.MessageBox.Show(StringTable.P2jajGuC7a(26982));
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns -1 when the tax code check fails and no export is tried, 0 when all three
		/// DataSyncer exports succeed, 1 when one returns false, and -2 when one throws. Because
		/// the &amp;&amp; chain stops at the first false, later exports are skipped in the 1 case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int ProcessInvoice(SBInvoice invoice, bool firstOption, bool secondOption, string dataPath)
		{
			int result = 0;
			bool flag = false;
			bool flag2 = false;
			// flag is always false here, so the tax code check always runs.
			if (!this.ValidateTaxCode(invoice, dataPath, flag))
			{
				result = -1;
			}
			else
			{
				DataSyncer dataSyncer = new DataSyncer();
				ProgressWindow progressWindow = new ProgressWindow();
				DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
				if (dealINI.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23050) || dealINI.INIReadValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282)) == StringTable.P2jajGuC7a(23058))
				{
					flag2 = true;
				}
				InvoiceLogWriter.pendingRowCount = 0L;
				InvoiceLogWriter.failureCount = 0L;
				progressWindow.Show();
				Application.DoEvents();
				try
				{
					WriteLog(StringTable.P2jajGuC7a(26506));
					if (dataSyncer.ExportInvoice(invoice, flag2, dataPath) && dataSyncer.Export(invoice, flag2, dataPath) && dataSyncer.ExportInvoices(invoice, flag2, dataPath))
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					invoice.DisconnectKP();
					progressWindow.Close();
				}
				catch (Exception ex)
				{
					result = -2;
					progressWindow.Close();
					MessageBox.Show(ex.Message);
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the current date parts to the INI file, reads two of them back, and stores a
		/// month difference computed as year*12+month minus start year*12+start month. Example: a
		/// stored start of 2023 and 11 with a current 2024 and 2 gives 24290 minus 24287, so 3.
		/// Convert throws on a non-numeric INI value, and nothing here catches it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RecordRunDate(string mode)
		{
			if (mode == StringTable.P2jajGuC7a(2544))
			{
				DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
				// In this branch each value is sliced by position from one formatted timestamp:
				// characters 0–3, then 4–5, then 6–7.
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684), DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(0, 4));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766), DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(4, 2));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836), DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(6, 2));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4716), DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(0, 4));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4788), DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(4, 2));
				int startMonth = Convert.ToInt32(dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4716)));
				int startDay = Convert.ToInt32(dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4788)));
				int num = Convert.ToInt16(DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(0, 4));
				int num2 = Convert.ToInt16(DateTime.Now.ToString(StringTable.P2jajGuC7a(22792)).Substring(4, 2));
				// startMonth and startDay hold the values just written from slices 0–3 and 4–5. So
				// unless those reads differ from the fresh clock slices, the result is 0.
				int num3 = num * 12 + num2 - (startMonth * 12 + startDay);
				string value = num3.ToString();
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4962), StringTable.P2jajGuC7a(4974), value);
				return;
			}
			// For any other mode the numeric DateTime fields are written unpadded, and the hour,
			// minute and second are recorded as well.
			DealINI dealINI2 = new DealINI(ConstDefinition.configdateINIDirectory);
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684), DateTime.Now.Year.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766), DateTime.Now.Month.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836), DateTime.Now.Day.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4716), DateTime.Now.Year.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4788), DateTime.Now.Month.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874), DateTime.Now.Hour.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902), DateTime.Now.Minute.ToString());
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926), DateTime.Now.Second.ToString());
			int startYear = Convert.ToInt32(dealINI2.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4716)));
			int startMonth2 = Convert.ToInt32(dealINI2.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4788)));
			int num4 = Convert.ToInt16(DateTime.Now.Year.ToString());
			int num5 = Convert.ToInt16(DateTime.Now.Month.ToString());
			// The start values were written moments earlier from the same clock, so this gives 0
			// unless the month changes between the writes and the reads.
			string value2 = (num4 * 12 + num5 - (startYear * 12 + startMonth2)).ToString();
			dealINI2.INIWriteValue(StringTable.P2jajGuC7a(4962), StringTable.P2jajGuC7a(4974), value2);
		}
	}
}
