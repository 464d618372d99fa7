/*
 * Works out begin and end date strings for an invoice period, runs SQL statements against SQLite
 * and logs the outcome, and builds a text record of date fields. BuildInvoiceDates chooses the
 * dates from the selected month, a start date in the config INI at
 * ConstDefinition.configdateINIDirectory, today's date and the invoice's CardTime. It sends each
 * end date through FormatExpiryDate and each begin date through FormatDateParts. SaveInvoiceRecord
 * and BuildInvoiceRecordText each produce their result on their own, writing through LogWriter and
 * WriteLog respectively.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;

using FormerYearsInvoiceManagement;

namespace InvoiceExport2
{
    internal partial class InvoiceLogWriter
    {
        /// <summary>
        /// Builds a "year-month-day" string from the parts, parses it with Convert.ToDateTime and
        /// returns it as yyyy-MM-dd. When MonthRemarkBool is true the result is the day after the
        /// given date, rolling into the next month or year at a month's last day. When it is false
        /// the result is the date itself. Parts that do not form a real date make
        /// Convert.ToDateTime throw, so callers pass a day count that fits the month.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string FormatExpiryDate(short yearwork, short monthwork, short daywork, bool MonthRemarkBool)
        {
            string timeyearmonthdayH = "";
            // The branches below test for a month's last day: 31 for months 1, 3, 5, 7, 8 and 10;
            // 30 for 4, 6, 9 and 11; Feb 29 when the year divides by 4, otherwise Feb 28. Each of
            // these yields the 1st of the next month, e.g. (2023, 4, 30) gives "2023-5-01", which
            // becomes "2023-05-01".
            if (MonthRemarkBool == true)
            {
                if ((monthwork == 1) && (daywork == 31) || daywork == 31 && (monthwork == 3) || daywork == 31 && monthwork == 5 || daywork == 31 && monthwork == 7 || daywork == 31 && monthwork == 8 || daywork == 31 && monthwork == 10)
                {
                    timeyearmonthdayH = yearwork.ToString() + "-" + (monthwork + 1).ToString() + "-01";
                }
                else if ((monthwork == 4) && (daywork == 30) || (daywork == 30) && (monthwork == 6) || (daywork == 30) && (monthwork == 9) || (daywork == 30) && (monthwork == 11))
                {
                    timeyearmonthdayH = yearwork.ToString() + "-" + (monthwork + 1).ToString() + "-01";
                }
                else if ((daywork == 29) && (monthwork == 2) && (yearwork % 4 == 0))
                {
                    timeyearmonthdayH = yearwork.ToString() + "-" + (monthwork + 1).ToString() + "-01";
                }
                else if ((daywork == 28) && (monthwork == 2) && (yearwork % 4 != 0))
                {
                    timeyearmonthdayH = yearwork.ToString() + "-" + (monthwork + 1).ToString() + "-01";
                }
                else if ((daywork == 31) && (monthwork == 12 || monthwork == 0))
                {
                    // Months 12 and 0 both count as December here, so day 31 rolls into the next
                    // year: (2024, 0, 31) gives "2025-01-01".
                    timeyearmonthdayH = (yearwork + 1).ToString() + "-01-01";
                }
                else
                {
                    // Any other day moves forward by one within the same month, e.g. (2023, 6, 15)
                    // gives "2023-6-16".
                    timeyearmonthdayH = yearwork.ToString() + "-" + monthwork.ToString() + "-" + (daywork + 1).ToString();
                }
            }
            else
            {
                if (monthwork == 0)
                {
                    // Month 0 is read as December, so (2024, 0, 31) with the flag false formats as
                    // "2024-12-31".
                    monthwork = 12;
                }
                timeyearmonthdayH = yearwork.ToString() + "-" + monthwork.ToString() + "-" + daywork.ToString();
            }
            // The parse and reformat pad single-digit parts, turning "2023-6-16" into
            // "2023-06-16".
            return Convert.ToDateTime(timeyearmonthdayH).ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Returns a two-element array with the begin date at index 0 and the end date at index 1.
        /// The flags pick the sources. Edit-read mode uses only the selected month, while new mode
        /// mixes the selected month with the INI start date, today and CardTime. When iseditchange
        /// is true, neither branch runs and both entries stay empty strings. Because end dates pass
        /// through FormatExpiryDate, MonthRemarkBool moves each end to the following day.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string[] BuildInvoiceDates(
            RepInterFace.SBInvoice RepInterFaceSBInvoiceinfo,
            short selTimeMonth,
            string iniYear,
            bool iseditbool,
            bool iseditchange,
            bool MonthRemarkBool,
            string EditChangeStr
            )
        {
            string[] BeginseldateEnddDateArr = new string[2];
            string begindateInputTime = "";
            string enddateInputTime = "";
            if (iseditbool && !iseditchange) //修改读取
            {
                // The begin date is the 1st of the selected month, and iniYear must parse as a
                // short.
                begindateInputTime = FormatDateParts(Convert.ToInt16(iniYear), selTimeMonth, 1, MonthRemarkBool);
                // Picks the selected month's length for the end date: months 0, 1, 3, 5, 7, 8, 10
                // and 12 get 31; February gets 29 in years divisible by 4, else 28; the rest get
                // 30. E.g. iniYear "2024" and month 2 give "2024-02-29", or "2024-03-01" with
                // MonthRemarkBool. The same ladder repeats in the later branches.
                if (
                    selTimeMonth == 0 || selTimeMonth == 1 ||
                    selTimeMonth == 3 || selTimeMonth == 5 ||
                    selTimeMonth == 7 || selTimeMonth == 8 ||
                    selTimeMonth == 10 || selTimeMonth == 12
                    )
                {
                    enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 31, MonthRemarkBool);
                }
                else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 == 0))
                {
                    enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 29, MonthRemarkBool);
                }
                else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 != 0))
                {
                    enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 28, MonthRemarkBool);
                }
                else
                {
                    enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 30, MonthRemarkBool);
                }
            }
            else if (!iseditbool && !iseditchange) //新增
            {
                string YearData = "";
                string monthData = "";
                string dayData = "";
                // The INI reader is created before the existence check. Values are read only when
                // the file exists; otherwise the range falls back to the whole selected month.
                DealINI Config_Data_iniini = new DealINI(ConstDefinition.configdateINIDirectory);
                if (File.Exists(ConstDefinition.configdateINIDirectory))
                {
                    // The stored start date comes from the Date section. Each part later goes
                    // through Convert.ToInt16, so it must be numeric text.
                    YearData = Config_Data_iniini.INIReadValue("Date", "YearData");
                    monthData = Config_Data_iniini.INIReadValue("Date", "monthData");
                    dayData = Config_Data_iniini.INIReadValue("Date", "dayData");
                    if (EditChangeStr == "1")
                    {
                        // Today's parts come from DateTime.Now formatted as yyyyMMddHHmm:
                        // characters 0–3 are the year, 4–5 the month and 6–7 the day. Only the
                        // month is compared here.
                        if (Convert.ToInt16(monthData) == Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(4, 2)))
                        {
                            monthData = Config_Data_iniini.INIReadValue("Date", "monthData");
                            // When the stored month is the current month, the range runs from the
                            // stored date to today.
                            begindateInputTime = FormatDateParts(Convert.ToInt16(YearData), Convert.ToInt16(monthData), Convert.ToInt16(dayData), MonthRemarkBool);
                            enddateInputTime = FormatExpiryDate(Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(0, 4)), Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(4, 2)), Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(6, 2)), MonthRemarkBool);
                        }
                        else
                        {
                            // Otherwise the range starts as the whole selected month, and the two
                            // checks below can narrow either end.
                            begindateInputTime = FormatDateParts(Convert.ToInt16(iniYear), selTimeMonth, 1, MonthRemarkBool);
                            if (
                            selTimeMonth == 0 || selTimeMonth == 1 ||
                            selTimeMonth == 3 || selTimeMonth == 5 ||
                            selTimeMonth == 7 || selTimeMonth == 8 ||
                            selTimeMonth == 10 || selTimeMonth == 12
                            )
                            {

                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 31, MonthRemarkBool);
                            }
                            else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 == 0))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 29, MonthRemarkBool);
                            }
                            else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 != 0))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 28, MonthRemarkBool);
                            }
                            else
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 30, MonthRemarkBool);
                            }
                            
                            // Matching only the month, not the year, against the stored month
                            // replaces the begin date with the stored date.
                            if (selTimeMonth == Convert.ToInt16(monthData))
                            {
                                begindateInputTime = FormatDateParts(Convert.ToInt16(YearData), Convert.ToInt16(monthData), Convert.ToInt16(dayData), MonthRemarkBool);
                            }
                            // When the selected month and iniYear are the current month and year,
                            // the end becomes today. E.g. on the 17th it ends on the 17th, or on
                            // the 18th with MonthRemarkBool.
                            if (selTimeMonth == Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(4, 2)) && Convert.ToInt16(iniYear) == Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(0, 4)))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(0, 4)), Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(4, 2)), Convert.ToInt16(System.DateTime.Now.ToString("yyyyMMddHHmm").Substring(6, 2)), MonthRemarkBool);
                            }

                        }
                    }
                    else
                    {
                        // CardTime is read as a yyyyMMdd prefix: characters 0–3 are the year, 4–5
                        // the month and 6–7 the day. A shorter string makes Substring throw. This
                        // branch needs the stored year and month to equal the card's.
                        if (Convert.ToInt16(monthData) == Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(4, 2)) && Convert.ToInt16(YearData) == Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(0, 4)))
                        {
                            YearData = Config_Data_iniini.INIReadValue("Date", "YearData");
                            monthData = Config_Data_iniini.INIReadValue("Date", "monthData");
                            dayData = Config_Data_iniini.INIReadValue("Date", "dayData");
                            // Two more values come from the Sepcile section: the OriginalDataBool
                            // flag and the DataEnd day number.
                            string OriginalDataBool = Config_Data_iniini.INIReadValue("Sepcile", "OriginalDataBool");
                            string originendday = Config_Data_iniini.INIReadValue("Sepcile", "DataEnd");
                            begindateInputTime = FormatDateParts(Convert.ToInt16(YearData), Convert.ToInt16(monthData), Convert.ToInt16(dayData), MonthRemarkBool);
                            // Any value other than exactly "true" keeps the card's year and month
                            // but takes the day from DataEnd. E.g. CardTime "20240515" with
                            // DataEnd "20" gives "2024-05-20" when MonthRemarkBool is false.
                            if (OriginalDataBool != "true")
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(0, 4)), Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(4, 2)), Convert.ToInt16(originendday), MonthRemarkBool);
                            }
                            else //否则读取原始值
                            {
                                // With "true" the card's own day is used, so "20240515" gives
                                // "2024-05-15".
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(0, 4)), Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(4, 2)), Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(6, 2)), MonthRemarkBool);
                            }
                        }
                        else //否则读取界面日期
                        {
                            // The begin date is the stored date when the selected month equals the
                            // stored month; otherwise it is the 1st of the selected month.
                            if (selTimeMonth == Convert.ToInt16(monthData))
                            {
                                begindateInputTime = FormatDateParts(Convert.ToInt16(YearData), Convert.ToInt16(monthData), Convert.ToInt16(dayData), MonthRemarkBool);
                            }
                            else
                            {
                                begindateInputTime = FormatDateParts(Convert.ToInt16(iniYear), selTimeMonth, 1, MonthRemarkBool);
                            }
                            
                            // The end date is the card's date when the selected month equals the
                            // card's month, without comparing years. Otherwise it is the selected
                            // month's last day from the ladder.
                            if (selTimeMonth == Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(4, 2)))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(0, 4)), Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(4, 2)), Convert.ToInt16(RepInterFaceSBInvoiceinfo.CardTime.Substring(6, 2)), MonthRemarkBool);
                            }
                            else if (
                                selTimeMonth == 0 || selTimeMonth == 1 ||
                                selTimeMonth == 3 || selTimeMonth == 5 ||
                                selTimeMonth == 7 || selTimeMonth == 8 ||
                                selTimeMonth == 10 || selTimeMonth == 12
                                )
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 31, MonthRemarkBool);
                            }
                            else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 == 0))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 29, MonthRemarkBool);
                            }
                            else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 != 0))
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 28, MonthRemarkBool);
                            }
                            else
                            {
                                enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 30, MonthRemarkBool);
                            }
                        }
                    }
                }
                else
                {
                    // Without a config file, the range covers the whole selected month.
                    begindateInputTime = FormatDateParts(Convert.ToInt16(iniYear), selTimeMonth, 1, MonthRemarkBool);
                    if (
                            selTimeMonth == 0 || selTimeMonth == 1 ||
                            selTimeMonth == 3 || selTimeMonth == 5 ||
                            selTimeMonth == 7 || selTimeMonth == 8 ||
                            selTimeMonth == 10 || selTimeMonth == 12
                            )
                    {
                        enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 31, MonthRemarkBool);
                    }
                    else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 == 0))
                    {
                        enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 29, MonthRemarkBool);
                    }
                    else if ((selTimeMonth == 2) && (Convert.ToInt32(iniYear) % 4 != 0))
                    {
                        enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 28, MonthRemarkBool);
                    }
                    else
                    {
                        enddateInputTime = FormatExpiryDate(Convert.ToInt16(iniYear), selTimeMonth, 30, MonthRemarkBool);
                    }

                }
            }
            // Any entry no branch assigned stays an empty string.
            BeginseldateEnddDateArr[0] = begindateInputTime;
            BeginseldateEnddDateArr[1] = enddateInputTime;
            return BeginseldateEnddDateArr;
        }

        /// <summary>
        /// Runs sql through SqliteHelper.add against ConstDefinition.dbName and returns "success",
        /// "fail" or "error". An sql of "0" returns "" at once, with nothing run or logged. Every
        /// other call writes one log entry: the time prefix, then wet under the affected-rows
        /// label, name and data, then the outcome. o picks between two arms that build the same
        /// text in every case.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SaveInvoiceRecord(string sql, RepInterFace.SBInvoice RepInterFaceSBInvoices, int o, string name, string data, int wet)
        {
            string sqlming = "";
            if (sql == "0")
            {
                return "";
            }
            StringBuilder SaveSqlinfostringBuilder = new StringBuilder("");
            // The prefix stamps the current local time, and every outcome appends to it.
            SaveSqlinfostringBuilder.Append("【记录时间】：" + DateTime.Now.ToString() + "【sql语句】：");
            string DataSaveSqlinfo = SaveSqlinfostringBuilder.ToString();
            try
            {
                // A false return from add counts as "fail", and an exception thrown from it lands
                // in the catch as "error".
                if (SqliteHelper.add(sql, ConstDefinition.dbName))
                {
                    if (o == 0) //o是检查类型
                    {
                        DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "【操作成功】";
                    }
                    else
                    {
                        DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "【操作成功】";
                    }
                    sqlming = "success";
                }
                else
                {
                    if (o == 0)
                    {
                        DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "，操作失败";
                        // MessageBox.Show is modal, so the log write below waits until the user
                        // closes the dialog.
                        MessageBox.Show("电脑类型：" + name + "，时间：" + data + "，操作失败");
                    }
                    else
                    {
                        DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "，操作失败";
                        MessageBox.Show("电脑类型：" + name + "，时间：" + data + "，操作失败");
                    }
                    sqlming = "fail";
                }
            }
            catch (Exception ex)
            {
                if (o == 0)
                {
                    // On an exception the entry ends after data with no outcome text, and
                    // ex.Message appears only in the dialog.
                    DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "，";
                    MessageBox.Show("电脑类型：" + name + "，时间：" + data + "，" + ex.Message);
                }
                else
                {
                    DataSaveSqlinfo = DataSaveSqlinfo + "【影响行数】：" + wet + "【电脑类型】：" + name + "，时间：" + data + "，";
                    MessageBox.Show("电脑类型：" + name + "，时间：" + data + "，" + ex.Message);
                }
                sqlming = "error";
            }
            // Writing and flushing after all branches gives one entry per call, whichever outcome
            // was reached.
            LogWriter.Write(DataSaveSqlinfo);
            LogWriter.Flush();
            return sqlming;
        }
        /// <summary>
        /// Joins the db, ini and gui date fields and the card time with hyphens into an
        /// "(UpdateDate:systemdb: …)" string and returns it. It can also log the same fields
        /// through WriteLog. Only systemdbremark passes through CleanText; systeminiremark is
        /// inserted as it is. The card time is formatted as yyyy-MM-dd.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string BuildInvoiceRecordText(
            DealINI Xml_Data_ini,
            string systemdbYear,
            string systemdbmonth,
            string systemdbquarter,
            string systemdbregion,
            string systemdbday,
            string systemdbremark,
            string systeminiYear,
            string systeminiMonth,
            string systeminiquarter,
            string systeminiregion,
            string systeminiday,
            string systeminiremark,
            string systemguiYear,
            string systemguimonth,
            string systemguiday,
            DateTime resoncardTime,
            int rcount,
            int uncount
            )
        {
            // Logging happens only when Message/DateBool is exactly "true" or "False". The
            // comparison is case-sensitive, so "True" or "false" skip it.
            if (Xml_Data_ini.INIReadValue("Message", "DateBool") == "true"
            || Xml_Data_ini.INIReadValue("Message", "DateBool") == "False")
            {
                WriteLog("修改后的表数据ID为：" + systemdbYear + "-" + systemdbmonth + "-" + systemdbquarter + "-" + systemdbregion + "-" + systemdbday + "-" + CleanText(systemdbremark) + "-" + systeminiYear + "-" + systeminiMonth + "-" + systeminiquarter + "-" + systeminiregion + "-" + systeminiday + "-" + systeminiremark + "-" + systemguiYear + "-" + systemguimonth + "-" + systemguiday + "-" + resoncardTime.ToString("yyyy-MM-dd"));
            }
            string NotInfofString = "(UpdateDate:";
            // The string is built and returned whether or not the log line was written, e.g.
            // ending in "-2024-05-31)" for a card time of 31 May 2024.
            string NotInfo = NotInfofString + "systemdb: " + systemdbYear + "-" + systemdbmonth + "-" + systemdbquarter + "-" + systemdbregion + "-" + systemdbday + "-" + CleanText(systemdbremark) + "-" + systeminiYear + "-" + systeminiMonth + "-" + systeminiquarter + "-" + systeminiregion + "-" + systeminiday + "-" + systeminiremark + "-" + systemguiYear + "-" + systemguimonth + "-" + systemguiday + "-" + resoncardTime.ToString("yyyy-MM-dd") + ")";
            return NotInfo;
        }
    }
}
