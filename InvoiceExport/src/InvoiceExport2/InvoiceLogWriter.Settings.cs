/*
 * Sets up INI-based settings under the application base directory and reads values back from them.
 * InitializeConfiguration builds two folder paths and creates them if they are absent. It stores
 * the two INI file paths in ConstDefinition's static fields, then either writes a first-run file
 * or patches the keys of the existing date file. ValidateRegistrationAndPrompt,
 * ReadSettingsSummary and ReadSettingsValues open the file at the path InitializeConfiguration
 * stores, and each returns false, empty or unfilled results when that file does not exist. Two
 * helpers reorder fixed-layout date strings, and LogInvoiceResult writes an invoice return code to
 * LogWriter.
 */
using FormerYearsInvoiceManagement;
using Microsoft.Win32;
using ResourceStrings;
using RepInterFace;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace InvoiceExport2
{
	internal partial class InvoiceLogWriter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitializeConfiguration(string directoryName, short code)
		{
			// When directoryName contains this marker, the method returns before creating folders
			// or setting the static paths, so those paths keep whatever values they held before.
			if (directoryName.IndexOf(StringTable.P2jajGuC7a(5530)) > -1)
			{
				return;
			}
			// The path is built by plain concatenation rather than Path.Combine, so the table
			// strings must supply their own separators.
			string configFolder = AppDomain.CurrentDomain.BaseDirectory + StringTable.P2jajGuC7a(4390) + directoryName + StringTable.P2jajGuC7a(5536);
			string secondFolder = AppDomain.CurrentDomain.BaseDirectory + StringTable.P2jajGuC7a(5542);
			// Directory.CreateDirectory also creates any missing parent folders; the Exists checks
			// only skip a call that is not needed.
			if (!Directory.Exists(configFolder))
			{
				Directory.CreateDirectory(configFolder);
			}
			if (!Directory.Exists(secondFolder))
			{
				Directory.CreateDirectory(secondFolder);
			}
			string configFileName = StringTable.P2jajGuC7a(5626);
			string dateFileName = StringTable.P2jajGuC7a(5650);
			// The static paths are set before either file is written, so later readers see them
			// even if the writes below fail.
			ConstDefinition.configINIDirectory = configFolder + configFileName;
			ConstDefinition.configdateINIDirectory = configFolder + dateFileName;
			DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
			// On first run the helper writes the file. A false return or an exception only shows a
			// message box, and execution carries on to the date file.
			if (!File.Exists(configFolder + configFileName))
			{
				try
				{
					if (!WriteInitialSettings(configFolder + configFileName))
					{
						MessageBox.Show(StringTable.P2jajGuC7a(5682));
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			if (!File.Exists(configFolder + dateFileName))
			{
				try
				{
					// A missing date file is written fresh from code and directoryName; the else
					// branch instead patches an existing file in place.
					if (!WriteSettingsFile(configFolder + dateFileName, code, directoryName))
					{
						MessageBox.Show(StringTable.P2jajGuC7a(5716));
					}
				}
				catch (Exception ex2)
				{
					MessageBox.Show(ex2.Message);
				}
			}
			else
			{
				// This is a cascade over three keys in one section. The first empty key found is
				// reset, and so is every key after it, even one that held a value; for example, an
				// empty second key also rewrites the third.
				if (string.IsNullOrEmpty(dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874))))
				{
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874), StringTable.P2jajGuC7a(4894));
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902), StringTable.P2jajGuC7a(4894));
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926), StringTable.P2jajGuC7a(4894));
				}
				else if (string.IsNullOrEmpty(dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902))))
				{
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902), StringTable.P2jajGuC7a(4894));
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926), StringTable.P2jajGuC7a(4894));
				}
				else if (string.IsNullOrEmpty(dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926))))
				{
					dealINI.INIWriteValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926), StringTable.P2jajGuC7a(4894));
				}
				// These writes run on every call against an existing file. They overwrite three
				// fixed values and copy three values from other sections into one section, so that
				// section mirrors those values after each call.
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4592), StringTable.P2jajGuC7a(4646), StringTable.P2jajGuC7a(4950));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4592), StringTable.P2jajGuC7a(4610), StringTable.P2jajGuC7a(1106));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(4592), StringTable.P2jajGuC7a(4630), StringTable.P2jajGuC7a(1106));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5282), StringTable.P2jajGuC7a(1106));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5308), dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684)));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5328), dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766)));
				dealINI.INIWriteValue(StringTable.P2jajGuC7a(5268), StringTable.P2jajGuC7a(5350), dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string TrimDateZeros(string value)
		{
			// The method reads the year from characters 0–3 and the month from 5–6. An input
			// shorter than the positions it slices throws ArgumentOutOfRangeException.
			string year = value.Substring(0, 4);
			string month = value.Substring(5, 2);
			string day = "";
			// If the two-character month slice contains the marker, the month is one character
			// long, so the day starts one position earlier, at index 7 instead of 8.
			if (month.IndexOf(StringTable.P2jajGuC7a(5758)) > -1)
			{
				month = month.Substring(0, 1);
				day = value.Substring(7, 2);
			}
			else
			{
				day = value.Substring(8, 2);
			}
			// The same marker test trims the day slice to its first character, which handles a
			// one-character day at the end of the input.
			if (day.IndexOf(StringTable.P2jajGuC7a(5764)) > -1)
			{
				day = day.Substring(0, 1);
			}
			// The parts are rejoined with one fixed separator, so the output layout depends only
			// on that string and not on the input's separators.
			value = year + StringTable.P2jajGuC7a(5770) + month + StringTable.P2jajGuC7a(5770) + day;
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ToMonthDayYear(string value)
		{
			// Unlike TrimDateZeros, this method uses fixed positions with no one-character
			// handling, so the value needs at least 10 characters. The joining string here is the
			// same one TrimDateZeros uses as its marker.
			string year = value.Substring(0, 4);
			string month = value.Substring(5, 2);
			string day = value.Substring(8, 2);
			value = month + StringTable.P2jajGuC7a(5758) + day + StringTable.P2jajGuC7a(5758) + year;
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ValidateRegistrationAndPrompt()
		{
			bool result = false;
			string value = "";
			string text = "";
			string text2 = "";
			Registry.LocalMachine.OpenSubKey(StringTable.P2jajGuC7a(5776));
			DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
			if (File.Exists(ConstDefinition.configdateINIDirectory))
			{
				text = dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684));
				text2 = dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766));
				dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836));
				dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4716));
				dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4788));
				// The result is true only when both values match: the first key must equal one
				// fixed string, and the second must equal the string that ReadSettingsValues uses
				// as a padding prefix.
				if (text == StringTable.P2jajGuC7a(4704) && text2 == StringTable.P2jajGuC7a(1106))
				{
					value = value + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
					value += StringTable.P2jajGuC7a(5822);
					FormFirst formFirst = new FormFirst();
					// ShowDialog blocks until the form closes, and result is set to true however
					// the dialog was closed.
					formFirst.ShowDialog();
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string LogInvoiceResult(SBInvoice invoice)
		{
			string text = "";
			string text2 = "";
			// Any code other than 1 logs a timestamped header with the code. Codes 0 and 1001–1005
			// also add a specific message, while any other code leaves text3 empty, so only the
			// generic lines are written.
			if (invoice.RetCode != 1)
			{
				string text3 = "";
				if (invoice.RetCode == 0)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(5878);
				}
				if (invoice.RetCode == 1001)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(5908);
				}
				if (invoice.RetCode == 1002)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(5946);
				}
				if (invoice.RetCode == 1003)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(5982);
				}
				if (invoice.RetCode == 1004)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(6018);
				}
				if (invoice.RetCode == 1005)
				{
					text3 = StringTable.P2jajGuC7a(5864) + invoice.RetCode.ToString() + StringTable.P2jajGuC7a(6054);
				}
				// DateTime.Now is read separately for each line, so timestamps within one entry
				// can differ slightly.
				text2 = text2 + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
				text2 = text2 + StringTable.P2jajGuC7a(6098) + invoice.RetCode.ToString();
				text2 = text2 + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
				text2 += text3;
			}
			// Code 1 is logged with its own message and a final timestamp; it never reaches the
			// failure branch above.
			if (invoice.RetCode == 1)
			{
				text2 = text2 + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
				text2 += StringTable.P2jajGuC7a(6110);
				text2 = text2 + StringTable.P2jajGuC7a(3986) + DateTime.Now.ToString() + StringTable.P2jajGuC7a(3996);
				text2 = text2 + StringTable.P2jajGuC7a(6122) + DateTime.Now.ToString();
			}
			// The entry is written and flushed at once. The caller gets only the code as text, for
			// example "1003", not the message.
			LogWriter.Write(text2);
			LogWriter.Flush();
			text = invoice.RetCode.ToString();
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadSettingsSummary()
		{
			// Every string starts empty, so a missing date file yields an empty summary.
			string text = string.Empty;
			string text2 = string.Empty;
			string text3 = string.Empty;
			string text4 = string.Empty;
			string text5 = string.Empty;
			string text6 = string.Empty;
			DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
			if (File.Exists(ConstDefinition.configdateINIDirectory))
			{
				// Each of the five values is passed through the padding format when it is exactly
				// one character long and is used as-is otherwise. INIReadValue is called again for
				// each use within the expression.
				text2 = ((dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766)).Length == 1) ? string.Format(StringTable.P2jajGuC7a(6144), dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766))) : dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766)));
				text3 = ((dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836)).Length == 1) ? string.Format(StringTable.P2jajGuC7a(6144), dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836))) : dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836)));
				text4 = ((dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874)).Length == 1) ? string.Format(StringTable.P2jajGuC7a(6144), dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874))) : dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4874)));
				text5 = ((dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902)).Length == 1) ? string.Format(StringTable.P2jajGuC7a(6144), dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902))) : dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4902)));
				text6 = ((dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926)).Length == 1) ? string.Format(StringTable.P2jajGuC7a(6144), dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926))) : dealINI.INIReadValue(StringTable.P2jajGuC7a(4854), StringTable.P2jajGuC7a(4926)));
				// The six arguments fill placeholders {0}–{5} of the format. The first value is
				// used without the one-character padding, and a placeholder beyond {5} would make
				// string.Format throw FormatException.
				string format = StringTable.P2jajGuC7a(6156);
				object[] array = new object[6];
				array[0] = dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684));
				array[1] = text2;
				array[2] = text3;
				array[3] = text4;
				array[4] = text5;
				array[5] = text6;
				text = string.Format(format, array);
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string[] ReadSettingsValues()
		{
			// When the date file is missing, the returned array still has four elements, all null.
			string[] array = new string[4];
			DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
			if (File.Exists(ConstDefinition.configdateINIDirectory))
			{
				array[0] = dealINI.INIReadValue(StringTable.P2jajGuC7a(4664), StringTable.P2jajGuC7a(4684));
				// A one-character value gets the prefix string prepended, so a single "7" becomes
				// the prefix followed by "7"; longer values are kept unchanged.
				if (dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766)).Length == 1)
				{
					array[1] = StringTable.P2jajGuC7a(1106) + dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766));
				}
				else
				{
					array[1] = dealINI.INIReadValue(StringTable.P2jajGuC7a(4744), StringTable.P2jajGuC7a(4766));
				}
				if (dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836)).Length == 1)
				{
					array[2] = StringTable.P2jajGuC7a(1106) + dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836));
				}
				else
				{
					array[2] = dealINI.INIReadValue(StringTable.P2jajGuC7a(4818), StringTable.P2jajGuC7a(4836));
				}
				// The last element joins the first three with no separator, so if they are "A",
				// "B" and "C" it becomes "ABC".
				array[3] = array[0] + array[1] + array[2];
			}
			return array;
		}
	}
}
