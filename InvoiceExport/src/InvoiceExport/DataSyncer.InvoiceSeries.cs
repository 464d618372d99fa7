/*
 * Rewrites stored amount and tax figures for a run of invoice detail rows according to a rule
 * string, and appends delimited records to a log file beside the application.
 * RecalculateInvoiceSeries parses a percentage out of the rule and picks a branch on a further
 * marker. It loads earlier rows through m_Invoice.GetDetails and issues three SQL commands per
 * affected row through one shared SQLiteCommand, whose text the InvoiceLogWriter builders rebuild
 * each time. A failed command is shown in a message box, logged and turns the result false without
 * stopping later commands.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using FormerYearsInvoiceManagement;
using RepInterFace;
using InvoiceExport2;

namespace InvoiceExport
{
	partial class DataSyncer
	{
		#region 无税金额调整
		/// <summary>
		/// Returns false without writing anything when the first marker is absent; otherwise it
		/// returns true unless any command threw. Rows are addressed backwards from j-1. The
		/// amounts m_Invoice holds on entry are captured before any GetDetails call and folded into
		/// the rewritten rows. After return, m_Invoice holds the last row loaded.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean RecalculateInvoiceSeries(SBInvoice m_Invoice, InvoiceLogWriter m_Log, SQLiteCommand insertCmd, DealINI INIDeal, string ZeroDeal, int Y, int j)
		{
			Boolean returnvalue = true;
			string dealvalue = "";
			string pp = "";
            string UpdAmountSum = "";
            string UpdTaxSum = "";

			// The K_ values sum the new amounts given to every row but the last in the
			// trailing-row loop; the PK_ values sum the original amounts of all rows visited.
			double K_Amount = 0;//最后一条的发票金额
			double K_Tax = 0;//最后一条的发票税额
			double PK_amount = 0;
			double PK_Tax = 0;
			// Saved now because GetDetails below replaces Wares_Amount and Wares_Tax with the
			// loaded row's values.
			double ior_amount = m_Invoice.Wares_Amount;
			double ior_Tax = m_Invoice.Wares_Tax;
			if (ZeroDeal.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(4338)) == -1)
			{
				return false;
			}
			//金额比例字符串
			int P_start = ZeroDeal.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(4338));
			int P_end = ZeroDeal.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(30454));
			// The percentage text runs from one character past the first marker up to the second
			// marker; if the second marker is missing, P_end is -1 and Substring throws.
			string PercentX = ZeroDeal.Substring(P_start + 1, P_end - P_start - 1);
			int i;
			for (i = 0; i < PercentX.Length; i++)
			{
				char ch = PercentX[i];
				if ((ch >= '0') && (ch < ':') || (ch == '.'))
				{
					dealvalue += ch;
				}
			}
			// Example: 12.5 becomes dbl 0.125, and dealvalue "0.125" is what each notice command
			// receives; the amount math below uses doubDealValue / 100 directly.
			double doubDealValue = Convert.ToDouble(dealvalue);
            double dbl = doubDealValue / 100;
			dealvalue = dbl.ToString();

            //后n条
			if (ZeroDeal.IndexOf(ResourceStrings.StringTable.P2jajGuC7a(30462)) > -1)
			{
				// The row count is the text from position 4 up to the first marker. It is parsed
				// again on every loop test, so non-numeric text throws FormatException on the
				// first check.
				pp = ZeroDeal.Substring(4, P_start - 4);

				// Walks rows j-1, j-2 … j-n, cutting every row but the last by the percentage; the
				// last row absorbs the difference so the total is kept. Example with n=2 and 10
				// percent, where the entry amount is 100, row j-1 is 200 and row j-2 is 300: row
				// j-1 gets 180 (K=180) and row j-2 gets 200+300+100-180 = 420. The two new
				// amounts, 180+420, equal 600, the sum of the three originals. Tax follows the
				// same path.
				for (i = 1; i <= int.Parse(pp); i++)
				{
					int iAddOne = j - i;
					string WTCode = iAddOne.ToString();
					m_Invoice.GetDetails(iAddOne);

					PK_amount += m_Invoice.Wares_Amount;
					PK_Tax += m_Invoice.Wares_Tax;
					//最后一条
					if (i == int.Parse(pp))
					{
                        UpdAmountSum = (PK_amount + ior_amount - K_Amount).ToString();
                        UpdTaxSum = (PK_Tax + ior_Tax - K_Tax).ToString();
					}
					else
					{
                        //更新发票金额和税额
                        UpdAmountSum = (m_Invoice.Wares_Amount - m_Invoice.Wares_Amount * (doubDealValue / 100)).ToString();
                        UpdTaxSum = (m_Invoice.Wares_Tax - m_Invoice.Wares_Tax * (doubDealValue / 100)).ToString();
                        // Parsing back the formatted string keeps the K_ sums equal to the values
                        // actually written.
                        K_Amount += Convert.ToDouble(UpdAmountSum);
                        K_Tax += Convert.ToDouble(UpdTaxSum);
					}
                    //update wtsummerry
                    try
                    {
                        // WTCode and the last argument both carry the row index j-i. Each row gets
                        // three commands in order (notice, amount, tax), each reusing insertCmd
                        // with new text.
                        insertCmd.CommandText = m_Log.BuildDealNotice(INIDeal, dealvalue, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - i);
					    insertCmd.ExecuteNonQuery();
                        // Success is logged only when the INI value read under these keys equals
                        // one of two configured strings; otherwise it stays silent.
                        if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                        {
                            InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30470));
                        }
                    }
					catch (Exception ex11)
					{
                        // A failure does not stop the loop: the remaining commands and rows still
                        // run, and only the return value records it. MessageBox.Show blocks until
                        // the user closes it.
                        returnvalue = false;
						string msg = ResourceStrings.StringTable.P2jajGuC7a(30490) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex11.Message;
						MessageBox.Show(msg);
						InvoiceLogWriter.WriteLog(msg);
					}
                    try
                    {
                        //update wtDetails amount
                        insertCmd.CommandText = m_Log.BuildDealAlert(INIDeal, UpdAmountSum, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - i);
                        insertCmd.ExecuteNonQuery();
                        if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                        {
                            InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30510));
                        }
                    }
                    catch (Exception ex12)
                    {
                        returnvalue = false;
                        string msg = ResourceStrings.StringTable.P2jajGuC7a(30532) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex12.Message;
						MessageBox.Show(msg);
						InvoiceLogWriter.WriteLog(msg);
					}
                    try
                    {
                        //update wtDetails taxamount
                        insertCmd.CommandText = m_Log.BuildDealReport(INIDeal, UpdTaxSum, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - i);
                        insertCmd.ExecuteNonQuery();
                        if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                        {
                            InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30554));
                        }
                    }
                    catch (Exception ex13)
                    {
                        returnvalue = false;
                        string msg = ResourceStrings.StringTable.P2jajGuC7a(30576) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex13.Message;
                        MessageBox.Show(msg);
                        InvoiceLogWriter.WriteLog(msg);
                    }
				}
			}
			else
			{
				// Without the trailing-count marker, only row j-1 is rewritten, and it takes the
				// entry amounts plus its own, e.g. 100 + 200 = 300, through the same three
				// commands.
				pp = ResourceStrings.StringTable.P2jajGuC7a(5262);
				
				string WTCode = (j - 1).ToString();
                double ior_AmountSum=0;
                double ior_TaxSum=0;
                ior_AmountSum = m_Invoice.Wares_Amount;
                ior_TaxSum = m_Invoice.Wares_Tax;
				// Loaded only after the entry amounts are saved, since this call replaces them.
				m_Invoice.GetDetails(Convert.ToInt32(WTCode));

                //更新发票金额和税额
				UpdAmountSum = (ior_AmountSum + m_Invoice.Wares_Amount).ToString();
				UpdTaxSum = (ior_TaxSum + m_Invoice.Wares_Tax).ToString();
                //update wtsummerry
                try
                {
					insertCmd.CommandText = m_Log.BuildDealNotice(INIDeal, dealvalue, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - 1);
					insertCmd.ExecuteNonQuery();
                    if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                    {
                        InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30470));
                    }
                }
				catch (Exception ex11)
				{
                    returnvalue = false;
					string msg = ResourceStrings.StringTable.P2jajGuC7a(30490) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex11.Message;
					MessageBox.Show(msg);
					InvoiceLogWriter.WriteLog(msg);
				}
                try
                {
                    //update wtDetails amount
                    insertCmd.CommandText = m_Log.BuildDealAlert(INIDeal, UpdAmountSum, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - 1);
                    insertCmd.ExecuteNonQuery();
                    if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                    {
                        InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30510));
                    }
                }
                catch (Exception ex12)
                {
                    returnvalue = false;
                    string msg = ResourceStrings.StringTable.P2jajGuC7a(30532) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex12.Message;
					MessageBox.Show(msg);
					InvoiceLogWriter.WriteLog(msg);
				}
                try
                {
                    //update wtDetails taxamount
                    insertCmd.CommandText = m_Log.BuildDealReport(INIDeal, UpdTaxSum, WTCode, m_Invoice.TypeCode, m_Invoice.InvNo, Y, j - 1);
                    insertCmd.ExecuteNonQuery();
                    if (INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || INIDeal.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
                    {
                        InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(30554));
                    }
                }
                catch (Exception ex13)
                {
                    returnvalue = false;
                    string msg = ResourceStrings.StringTable.P2jajGuC7a(43136) + m_Invoice.TypeCode + ResourceStrings.StringTable.P2jajGuC7a(22874) + m_Invoice.InvNo + ResourceStrings.StringTable.P2jajGuC7a(22874) + ex13.Message;
                    MessageBox.Show(msg);
                    InvoiceLogWriter.WriteLog(msg);
                }
			}
			return returnvalue;
		}
		#endregion


		/// <summary>
		/// Appends one line to a file in the application base directory holding project, program,
		/// invoice number, type code, error message and time in that order. Each field is followed
		/// by the same separator, so the line also ends with one. FileMode.Append creates the file
		/// if it is missing, and FileShare.ReadWrite lets other open handles read and write it
		/// meanwhile.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AppendLogEntry(string invoiceNum, string typeCode, string errorMsg, string addDateTime, string programName, string project_Name)
		{
			string LogDebug = AppDomain.CurrentDomain.BaseDirectory + ResourceStrings.StringTable.P2jajGuC7a(43156);
			FileStream sw = new FileStream(LogDebug, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
			StreamWriter sr = new StreamWriter(sw);
			sr.WriteLine(project_Name + ResourceStrings.StringTable.P2jajGuC7a(26470) + programName + ResourceStrings.StringTable.P2jajGuC7a(26470) + invoiceNum + ResourceStrings.StringTable.P2jajGuC7a(26470) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(26470) + errorMsg + ResourceStrings.StringTable.P2jajGuC7a(26470) + addDateTime + ResourceStrings.StringTable.P2jajGuC7a(26470));
			// Closing the writer flushes the buffered line to the file.
			sr.Close();
			sw.Close();
		}
	}
}
