/*
 * Writes discount data for invoice lines through a shared database command and drives one invoice
 * export. SaveDiscountSchedule derives a rate from the discount amount and the price stored at
 * index 0 of the discount lists. It then either spreads that rate over several earlier lines named
 * by the period text, or applies the amount to one line only. Each affected line gets three
 * commands in turn, carrying the rate, the new price and the new tax. ExportInvoice runs a
 * conversion on a path under the output folder, handles a data file in the application folder,
 * then hands off to ImportInvoices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text;
using ResourceStrings;
using InvoiceExport2;
namespace InvoiceExport
{
	internal partial class DataSyncer
	{
		/// <summary>
		/// Returns false if any command failed, but never stops early: each failure is shown in a
		/// message box and logged, and the remaining commands still run. Parsing of amountText,
		/// taxText and the list values sits outside any try, so non-numeric text throws out of the
		/// method. The three lists are read through GetDiscountPrice and GetDiscountTax and are
		/// emptied before a normal return, whether or not commands failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool SaveDiscountSchedule(string periodSpec, string amountText, string taxText, int markerIndex, int lineNumber, int itemIndex, int itemCount, List<string> discountNumber, List<string> discountPrice, List<string> discountTax, DbCommand command, string firstKey, string secondKey, bool writeLog)
		{
			bool success = true;
			// Counts calls on the instance; unlike entryCounter it is not reset at the end of this
			// method.
			this.callCount += 1;
			string discountRate = "";
			string periodCount = "";
			string lineNo = "";
			string priceValue = "";
			string taxValue = "";
			double discountedPriceSum = 0.0;
			double priceSum = 0.0;
			double discountedTaxSum = 0.0;
			double taxSum = 0.0;
			double amount = Convert.ToDouble(amountText);
			double taxAmount = Convert.ToDouble(taxText);
			double rate = 0.0;
			// The rate is the absolute discount amount divided by the first stored price; for an
			// amount of -10 and a first price of 100 the rate is 0.1. Because this is double
			// division, a zero first price gives infinity or NaN instead of throwing.
			rate = System.Math.Abs(amount) / Convert.ToDouble(this.GetDiscountPrice(discountNumber, discountPrice, discountTax, 0));
			discountRate = rate.ToString();
			// The spread branch is taken only when all four StringTable markers occur in
			// periodSpec; otherwise the amount goes against a single line.
			if (periodSpec.IndexOf(StringTable.GetString(30462)) > -1 && periodSpec.IndexOf(StringTable.GetString(42954)) > -1 && periodSpec.IndexOf(StringTable.GetString(4338)) > -1 && periodSpec.IndexOf(StringTable.GetString(30454)) > -1)
			{
				markerIndex = periodSpec.IndexOf(StringTable.GetString(4338));
				// The period count is the text from position 4 up to the first occurrence of the
				// marker found above; a marker before position 4 makes Substring throw, and
				// non-numeric text makes int.Parse throw.
				periodCount = periodSpec.Substring(4, markerIndex - 4);
				// Walks backwards: iteration i writes line lineNumber - i and reads the item just
				// below the previous one, so the items are touched in reverse order.
				for (int i = 1; i <= int.Parse(periodCount); i++)
				{
					// Once itemIndex reaches zero, the remaining iterations do nothing, so fewer
					// lines than the period count are written when there are too few items.
					// itemIndex is a value parameter, so the caller's copy is unchanged.
					if (itemIndex <= 0)
					{
						itemIndex = 0;
					}
					else
					{
						itemIndex--;
						lineNo = (lineNumber - i).ToString();
						// priceSum and taxSum collect the undiscounted totals of every touched
						// line, the last one included.
						priceSum += (Convert.ToDouble(this.GetDiscountPrice(discountNumber, discountPrice, discountTax, itemIndex)));
						taxSum += (Convert.ToDouble(this.GetDiscountTax(discountNumber, discountPrice, discountTax, itemIndex)));
						// Every line but the last is reduced by the rate, and the last line takes
						// the remainder, so the written prices add up to priceSum + amount. Take
						// prices 100 and 50 at indexes 0 and 1, itemIndex 2, two periods and an
						// amount of -10, which gives a rate of 0.1. Line one gets 50 - 5 = 45. The
						// last line gets 150 - 10 - 45 = 95, and 45 + 95 = 140.
						if (i != int.Parse(periodCount))
						{
							priceValue = (Convert.ToDouble(this.GetDiscountPrice(discountNumber, discountPrice, discountTax, itemIndex)) - Convert.ToDouble(this.GetDiscountPrice(discountNumber, discountPrice, discountTax, itemIndex)) * rate).ToString();
							taxValue = (Convert.ToDouble(this.GetDiscountTax(discountNumber, discountPrice, discountTax, itemIndex)) - Convert.ToDouble(this.GetDiscountTax(discountNumber, discountPrice, discountTax, itemIndex)) * rate).ToString();
							discountedPriceSum += Convert.ToDouble(priceValue);
							discountedTaxSum += Convert.ToDouble(taxValue);
						}
						else
						{
							// The remainder absorbs any rounding in the reduced lines and uses
							// amount with its sign, whereas the rate used its absolute value.
							priceValue = (priceSum + amount - discountedPriceSum).ToString();
							taxValue = (taxSum + taxAmount - discountedTaxSum).ToString();
						}
						// The three commands for a line run in a fixed order: rate, then price,
						// then tax. Each has its own try, so one failure does not skip the others.
						// When writeLog is set, the command text is logged before it runs, and a
						// second entry follows only on success.
						try
						{
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(25408) + discountRate + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
							}
							command.CommandText = StringTable.GetString(25408) + discountRate + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
							command.ExecuteNonQuery();
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(42972));
							}
						}
						catch (Exception ex)
						{
							// A failure is reported and logged even when writeLog is false.
							success = false;
							string text = 
							StringTable.GetString(42962) + lineNo + StringTable.GetString(42990) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex.Message;
							System.Windows.Forms.MessageBox.Show(text);
							InvoiceLogWriter.WriteLog(text);
						}
						try
						{
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(25858) + priceValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
							}
							command.CommandText = StringTable.GetString(25858) + priceValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
							command.ExecuteNonQuery();
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(43008));
							}
						}
						catch (Exception ex2)
						{
							success = false;
							string text2 = 
							StringTable.GetString(42962) + lineNo + StringTable.GetString(43028) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex2.Message;
							System.Windows.Forms.MessageBox.Show(text2);
							InvoiceLogWriter.WriteLog(text2);
						}
						try
						{
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(26146) + taxValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
							}
							command.CommandText = StringTable.GetString(26146) + taxValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
							command.ExecuteNonQuery();
							if (writeLog)
							{
								InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(43048));
							}
						}
						catch (Exception ex3)
						{
							success = false;
							string text3 = 
							StringTable.GetString(42962) + lineNo + StringTable.GetString(43068) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex3.Message;
							System.Windows.Forms.MessageBox.Show(text3);
							InvoiceLogWriter.WriteLog(text3);
						}
					}
				}
			}
			else
			{
				if (itemIndex <= 0)
				{
					itemIndex = 0;
				}
				itemIndex--;
				periodCount = StringTable.GetString(5262);
				// Only the line just before lineNumber is written here. It is reduced by the plain
				// absolute amounts rather than by the rate, although the rate command is still
				// sent.
				lineNo = (lineNumber - 1).ToString();
				// Uses the last entries of the price and tax lists; for a last price of 100 and an
				// amount of -10 the written price is 90.
				priceValue = (Convert.ToDouble(this.GetDiscountPrice(discountNumber, discountPrice, discountTax, discountPrice.Count - 1)) - System.Math.Abs(amount)).ToString();
				taxValue = (Convert.ToDouble(this.GetDiscountTax(discountNumber, discountPrice, discountTax, discountTax.Count - 1)) - System.Math.Abs(taxAmount)).ToString();
				try
				{
						if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(25408) + discountRate + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
					}
					command.CommandText = StringTable.GetString(25408) + discountRate + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
					command.ExecuteNonQuery();
						if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(42972));
					}
				}
				catch (Exception ex4)
				{
					success = false;
					string text4 = 
						StringTable.GetString(42962) + lineNo + StringTable.GetString(42990) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex4.Message;
					System.Windows.Forms.MessageBox.Show(text4);
					InvoiceLogWriter.WriteLog(text4);
				}
				try
				{
					if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(25858) + priceValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
					}
					command.CommandText = StringTable.GetString(25858) + priceValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
					command.ExecuteNonQuery();
					if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(43008));
					}
				}
				catch (Exception ex5)
				{
					success = false;
					string text5 = 
						StringTable.GetString(42962) + lineNo + StringTable.GetString(43028) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex5.Message;
					System.Windows.Forms.MessageBox.Show(text5);
					InvoiceLogWriter.WriteLog(text5);
				}
				try
				{
					if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(26146) + taxValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966));
					}
					command.CommandText = StringTable.GetString(26146) + taxValue + StringTable.GetString(25500) + lineNo + StringTable.GetString(25550) + firstKey + StringTable.GetString(25598) + secondKey + StringTable.GetString(3966);
					command.ExecuteNonQuery();
					if (writeLog)
					{
						InvoiceLogWriter.WriteLog(StringTable.GetString(42962) + lineNo + StringTable.GetString(43048));
					}
				}
				catch (Exception ex6)
				{
					success = false;
					string text6 = 
						StringTable.GetString(42962) + lineNo + StringTable.GetString(43068) + firstKey + StringTable.GetString(22874) + secondKey + StringTable.GetString(22874) + ex6.Message;
					System.Windows.Forms.MessageBox.Show(text6);
					InvoiceLogWriter.WriteLog(text6);
				}
			}
			// Clearing the caller's lists and resetting entryCounter prepares the shared state for
			// the next schedule. This also happens after failed commands, so the caller cannot
			// retry from the same lists.
			discountNumber.Clear();
			discountPrice.Clear();
			discountTax.Clear();
			this.entryCounter = 0;
			return success;
		}
		/// <summary>
		/// Returns ImportInvoices' result, or true if it throws. Exceptions from the conversion or
		/// the import are shown in a message box and swallowed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ExportInvoice(RepInterFace.SBInvoice invoice, bool flag, string outputDir)
		{
			bool result = true;
			string sourcePath = outputDir + StringTable.GetString(43088);
			string dataFile = AppDomain.CurrentDomain.BaseDirectory + StringTable.GetString(39244);
			string backupFile = AppDomain.CurrentDomain.BaseDirectory + StringTable.GetString(39278);
			try
			{
				// A conversion failure does not stop the export; the following steps still run.
				XXFP_HXM_TO_XML(sourcePath.ToCharArray());
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// The data file is passed to BackupFile before DeleteIfExists is called on it, so the
			// backup step sees the file before it is removed.
			this.BackupFile(dataFile, backupFile);
			this.DeleteIfExists(dataFile);
			try
			{
				// ImportInvoices receives the same flag and output folder as this method.
				result = this.ImportInvoices(invoice, flag, outputDir);
			}
			catch (Exception ex2)
			{
				MessageBox.Show(ex2.Message);
			}
			return result;
		}
	}
}
