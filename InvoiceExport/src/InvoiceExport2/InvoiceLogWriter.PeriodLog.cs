/*
 * Builds deletion-prompt texts for a date range and runs the matching deletes against the SQLite
 * database named by `ConstDefinition.dbName`. The three static `Build…` methods choose a prompt
 * from `mode`, `isFiltered`, `Global.IsNewVer` and how many tax codes
 * `StartForm.DataImportTaxCode` holds; they return an empty string when no branch applies. Each
 * instance `Save…`/`Replace…` method builds a single DELETE over `dateRange[0]..dateRange[1]` and
 * passes it to `SqliteHelper.delete`. It then appends one line to the shared `LogWriter` and
 * flushes it, whether the delete worked or not. `FormatDateParts` turns year/month/day parts into
 * a `yyyy-MM-dd` string of the kind these ranges hold.
 */
namespace InvoiceExport2
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    internal partial class InvoiceLogWriter
    {
        /// <summary>
        /// Returns the prompt text for the tax-control table. `dateRange` needs at least two
        /// elements, or indexing throws. Only the mode 4 branches parse its values with
        /// `Convert.ToDateTime`, so text that cannot be parsed throws there and nowhere else.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildPeriodMessage(short mode, string[] dateRange, string taxCode, string companyName, string remark, bool isFiltered, short kind)
        {
            string sMessage = string.Empty;
            // When `isFiltered` is false, mode 0 and mode 4 get their own texts, and every other
            // mode falls through to the fixed four-category text.
            if (!isFiltered)
            {
                if (mode == 0)
                {
                    // Mode 0 puts the raw range strings into the text, without parsing or
                    // reformatting them.
                    return string.Format("将删除“{0}-{1}”下查询日期范围内的税控信息！", dateRange[0], dateRange[1]);
                }
                if (mode == 4)
                {
                    // The old-version form names `taxCode` and `DatabaseFolder` as the entries to
                    // keep, and it ignores `DataImportTaxCode`.
                    if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                    {
                        // The end date is shown one day earlier than passed. For example, an end
                        // of `2021-01-01` displays as 2020-12-31 in the current culture's short
                        // date form.
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属于“{2}”或“{3}”的税控信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, DatabaseFolder);
                    }
                    // With two or more authorised codes, only the first two are put into the text,
                    // after `taxCode`.
                    if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                    {
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”或“{3}”或“{4}”的税控信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                    }
                    if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                    {
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”或“{3}”的税控信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                    }
                    // This is reached in new-version mode 4 when `DataImportTaxCode` is empty, so
                    // the caller gets an empty string.
                    return sMessage;
                }
                return string.Format("将删除“{0}-{1}”下的冻结、作废、红冲、锁死4类税控信息！", dateRange[0], dateRange[1]);
            }
            // When `isFiltered` is true, only mode 4 yields text. Here the end date is shown
            // exactly as passed, and `taxCode` appears only in the old-version form.
            if (mode == 4)
            {
                if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                {
                    return string.Format("将删除“{0}-{1}”下不属于“{2}”的税控信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], taxCode);
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                {
                    return string.Format("将删除“{0}-{1}”下不属于授权企业“{2}”或“{3}”的税控信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                {
                    return string.Format("将删除“{0}-{1}”下不属于授权企业“{2}”的税控信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                }
            }
            // This covers filtered calls with a mode other than 4, and new-version mode 4 with no
            // authorised codes.
            return sMessage;
        }

        /// <summary>
        /// Deletes rows from `InvoiceLockList` whose `QueryTime` lies within the inclusive range.
        /// It returns true only if `SqliteHelper.delete` does not throw. Only that call sits inside
        /// the try, so a `dateRange` with fewer than two elements throws to the caller without
        /// writing a log line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveYearLogEntry(short mode, string[] dateRange, short kind)
        {
            bool result = false;
            string sql = "";
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            // Mode 0 limits the delete to rows with a nonzero `BatchID`, and every other mode
            // limits it to rows with a nonzero `BillListId`. Both modes filter on `QueryTime`.
            if (mode == 0)
            {
                // Both bounds are quoted into the SQL text, with each single quote doubled and
                // null treated as empty. For example, `O'1` becomes `'O''1'`.
                sql = "DELETE FROM InvoiceLockList WHERE BatchID<>0 AND QueryTime>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND QueryTime<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            }
            else
            {
                sql = "DELETE FROM InvoiceLockList WHERE BillListId<>0 AND QueryTime>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND QueryTime<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            }
            string log = "";
            // Every log line starts with the current local time in the default `ToString` format.
            log = log + "RowID=" + DateTime.Now.ToString() + ",";
            try
            {
                FormerYearsInvoiceManagement.SqliteHelper.delete(sql, FormerYearsInvoiceManagement.ConstDefinition.dbName);
                // A success entry reads as table name, start date, `Success=True`, end date and a
                // closing semicolon.
                log = log + "InvoiceLockList{}," + startDate + "Success=True" + endDate + ";";
                result = true;
            }
            catch (Exception exception)
            {
                // A failure entry carries the exception message and has no closing semicolon. The
                // message box shown next blocks this call until the user dismisses it.
                log = log + "InvoiceLockList{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message;
                MessageBox.Show("税查询锁录表InvoiceLockList{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message);
                result = false;
            }
            // The entry is written and flushed on both paths, so each call leaves exactly one
            // record.
            LogWriter.Write(log);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Works the same way as `BuildPeriodMessage`, with the same branches and date handling,
        /// but uses texts for the segment table. When `isFiltered` is false and the mode is neither
        /// 0 nor 4, it returns the same four-category text as `BuildPeriodMessage`.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildPeriodNotice(short mode, string[] dateRange, string taxCode, string companyName, string remark, bool isFiltered, short kind)
        {
            string sMessage = string.Empty;
            if (!isFiltered)
            {
                if (mode == 0)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内段红信息！", dateRange[0], dateRange[1]);
                }
                if (mode == 4)
                {
                    if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                    {
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属于“{2}”或“{3}”的段红信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, DatabaseFolder);
                    }
                    if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                    {
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属授权企业“{2}”或“{3}”或“{4}”的段红信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                    }
                    if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                    {
                        return string.Format("将删除“{0}-{1}”下查询日期范围内不属授权企业“{2}”或“{3}”的段红信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                    }
                    return sMessage;
                }
                return string.Format("将删除“{0}-{1}”下的冻结、作废、红冲、锁死4类税控信息！", dateRange[0], dateRange[1]);
            }
            if (mode == 4)
            {
                if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                {
                    return string.Format("将删除“{0}-{1}”下不属于“{2}”的段红信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], taxCode);
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                {
                    return string.Format("将删除“{0}-{1}”下不属授权企业“{2}”或“{3}”的段红信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                {
                    return string.Format("将删除“{0}-{1}”下不属授权企业“{2}”的段红信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                }
            }
            return sMessage;
        }

        /// <summary>
        /// Builds the prompt for the invoice-issue table. Unlike the other two builders, when
        /// `isFiltered` is false it does not check `mode` at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildPeriodSummary(short mode, string[] dateRange, string taxCode, string companyName, string remark, bool isFiltered, short kind)
        {
            string sMessage = string.Empty;
            // For any mode, the end date here is shown one day earlier. With new-version data and
            // no authorised codes, the result is empty.
            if (!isFiltered)
            {
                if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于“{2}”或“{3}”的发票领用信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, DatabaseFolder);
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”或“{3}”或“{4}”的发票领用信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”或“{3}”的发票领用信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), Convert.ToDateTime(dateRange[1]).AddDays(-1.0).ToShortDateString(), taxCode, FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                }
                return sMessage;
            }
            // Filtered calls produce text only in mode 4. The end date appears as passed, without
            // parsing.
            if (mode == 4)
            {
                if (!FormerYearsInvoiceManagement.Global.IsNewVer)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于“{2}”的发票领用信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], taxCode);
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count >= 2)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”或“{3}”的发票领用信息！", new object[] { Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[1] });
                }
                if (FormerYearsInvoiceManagement.StartForm.DataImportTaxCode.Count == 1)
                {
                    return string.Format("将删除“{0}-{1}”下查询日期范围内不属于授权企业“{2}”的发票领用信息！", Convert.ToDateTime(dateRange[0]).ToShortDateString(), dateRange[1], FormerYearsInvoiceManagement.StartForm.DataImportTaxCode[0]);
                }
            }
            return sMessage;
        }

        /// <summary>
        /// Deletes rows from `BillList` in the inclusive range and logs the outcome. It uses the
        /// same quoting, log format, message box and return rule as `SaveYearLogEntry`.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveMonthLogEntry(short mode, string[] dateRange, short kind)
        {
            bool result = false;
            string sql = "";
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            // Mode 0 matches on `QueryTime` for rows with a nonzero `BatchID`.
            if (mode == 0)
            {
                sql = "DELETE FROM BillList WHERE BatchID<>0 AND QueryTime>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND QueryTime<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            }
            else
            {
                // Every other mode matches on `InvoiceDate` for rows with a nonzero `Id`. The same
                // range can therefore select different rows depending on the mode.
                sql = "DELETE FROM BillList WHERE Id<>0 AND InvoiceDate>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND InvoiceDate<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            }
            string log = "";
            log = log + "RowID=" + DateTime.Now.ToString() + ",";
            try
            {
                FormerYearsInvoiceManagement.SqliteHelper.delete(sql, FormerYearsInvoiceManagement.ConstDefinition.dbName);
                log = log + "BillList{}," + startDate + "Success=True" + endDate + ";";
                result = true;
            }
            catch (Exception exception)
            {
                log = log + "BillList{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message;
                MessageBox.Show("BillList{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message);
                result = false;
            }
            LogWriter.Write(log);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Deletes every `InvoiceActionT` row whose `InvoiceDate` lies within the inclusive range,
        /// with no mode or id condition. It returns true when the delete does not throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReplaceTaxCodeRecord(string[] dateRange, short kind)
        {
            bool result = false;
            string sql = "";
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            // If both bounds are null or empty, the condition compares against `''`.
            sql = "DELETE FROM InvoiceActionT WHERE InvoiceDate>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND InvoiceDate<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            string log = "";
            log = log + "RowID=" + DateTime.Now.ToString() + ",";
            try
            {
                FormerYearsInvoiceManagement.SqliteHelper.delete(sql, FormerYearsInvoiceManagement.ConstDefinition.dbName);
                log = log + "InvoiceActionT{}," + startDate + "Success=True" + endDate + ";";
                result = true;
            }
            catch (Exception exception)
            {
                log = log + "InvoiceActionT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message;
                MessageBox.Show("InvoiceActionT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message);
                result = false;
            }
            LogWriter.Write(log);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Deletes every `PaperDrawerPlanT` row whose `InvoiceDate` lies within the inclusive
        /// range, using the same quoting, logging and failure message box as the other deletes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReplaceTaxRateRecord(string[] dateRange, short kind)
        {
            bool result = false;
            string sql = "";
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            sql = "DELETE FROM PaperDrawerPlanT WHERE InvoiceDate>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND InvoiceDate<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            string log = "";
            log = log + "RowID=" + DateTime.Now.ToString() + ",";
            try
            {
                FormerYearsInvoiceManagement.SqliteHelper.delete(sql, FormerYearsInvoiceManagement.ConstDefinition.dbName);
                log = log + "PaperDrawerPlanT{}," + startDate + "Success=True" + endDate + ";";
                result = true;
            }
            catch (Exception exception)
            {
                log = log + "PaperDrawerPlanT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message;
                MessageBox.Show("PaperDrawerPlanT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message);
                result = false;
            }
            LogWriter.Write(log);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Deletes every `RelatedT` row whose `InvoiceDate` lies within the inclusive range, and
        /// reports success the same way as the other deletes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReplaceTaxPeriodRecord(string[] dateRange, short kind)
        {
            bool result = false;
            string sql = "";
            string startDate = dateRange[0];
            string endDate = dateRange[1];
            sql = "DELETE FROM RelatedT WHERE InvoiceDate>='" + (startDate ?? string.Empty).Replace("'", "''") + "' AND InvoiceDate<='" + (endDate ?? string.Empty).Replace("'", "''") + "'";
            string log = "";
            log = log + "RowID=" + DateTime.Now.ToString() + ",";
            try
            {
                FormerYearsInvoiceManagement.SqliteHelper.delete(sql, FormerYearsInvoiceManagement.ConstDefinition.dbName);
                log = log + "RelatedT{}," + startDate + "Success=True" + endDate + ";";
                result = true;
            }
            catch (Exception exception)
            {
                log = log + "RelatedT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message;
                MessageBox.Show("RelatedT{}," + startDate + "Success=False" + endDate + "Result=" + exception.Message);
                result = false;
            }
            LogWriter.Write(log);
            LogWriter.Flush();
            return result;
        }

        /// <summary>
        /// Builds a date string from its parts, parses it with `Convert.ToDateTime` under the
        /// current culture, and formats it as `yyyy-MM-dd`. Parts that make an invalid date throw a
        /// `FormatException`, for example day 31 in month 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FormatDateParts(short year, short month, short day, bool isRangeStart)
        {
            string d = "";
            if (isRangeStart)
            {
                // For a range start, month 0 stands for January. Day 1 is written as `01`, but
                // parsing gives the same date either way.
                if (day == 1)
                {
                    if (month == 0)
                    {
                        d = year.ToString() + "-1-01";
                    }
                    else
                    {
                        d = year.ToString() + "-" + month.ToString() + "-01";
                    }
                }
                else if (month == 0)
                {
                    // For example, year 2021, month 0, day 15 gives `2021-01-15`.
                    d = year.ToString() + "-01-" + day.ToString();
                }
                else
                {
                    d = year.ToString() + "-" + month.ToString() + "-" + day.ToString();
                }
            }
            else
            {
                // For a range end, month 0 becomes December. For example, year 2021, month 0, day
                // 31 gives `2021-12-31`.
                if (month == 0)
                {
                    month = 12;
                }
                d = year.ToString() + "-" + month.ToString() + "-" + day.ToString();
            }
            // Parsing then reformatting pads single-digit parts. For example, `2021-3-01` comes
            // back as `2021-03-01`.
            return Convert.ToDateTime(d).ToString("yyyy-MM-dd");
        }
    }
}
