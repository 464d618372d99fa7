/*
 * Writes the invoices held by an SBInvoice cursor into the database and logs each step to the
 * shared myStreamWriter. WriteSpecialCommonInvoiceData walks invoice kinds 0 and 2 and months 0 to
 * 12, skipping months by the first-entry and period rules, and for kind 0 first clears a month's
 * old rows. It then saves each invoice header, every detail row and, for lines not of the
 * Get(6530) type, a ware row. Lines of that type push a rate, amount and tax back onto earlier
 * detail rows through three update calls, one of which, UpdateDiscountTax, is shown here. The
 * cursor is shared state: InvKind and Month must be set before Count is read, MoveToPos before
 * header fields, and GetDetails before any Wares_ property.
 */
using System;
using System.Windows;
using RepInterFace;
using DBHelper;

namespace TransData
{
    public partial class DealData
    {
        #region 写数据
        /// <summary>
        /// 更新明细行税额，并向文件中写入结果
        /// </summary>
        /// <param name="taxValue">税额</param>
        /// <param name="lineNo">明细行号</param>
        /// <param name="typeCode">发票代码</param>
        /// <param name="invNo">发票号</param>
        /// <param name="invoiceIndex">当前发票位置</param>
        /// <param name="detailIndex">当前明细位置</param>
        /// <returns></returns>
        private bool UpdateDiscountTax(string taxValue, string lineNo, string typeCode, string invNo, int invoiceIndex, int detailIndex)
        {
            bool result = false;

            string line = "";
            // Each log entry starts with the current time, wrapped in fixed text, and the outcome
            // text is appended below.
            line = line + EncodedStrings.Get(366) + DateTime.Now.ToString() + EncodedStrings.Get(376);
            string sql;
            bool updated;
            // Every caller-supplied value goes through EscapeSqlValue before it is spliced between
            // the fixed SQL fragments, so a quote inside a value cannot end the literal early.
            sql = EncodedStrings.Get(6290) + EscapeSqlValue(taxValue) + EncodedStrings.Get(5882) + EscapeSqlValue(lineNo) + EncodedStrings.Get(5932) + EscapeSqlValue(typeCode) + EncodedStrings.Get(5980) + EscapeSqlValue(invNo) + EncodedStrings.Get(0);
            try
            {
                // A false return and a thrown exception end up the same way: a failure entry in
                // the log, a message box, and false to the caller, so no exception leaves this
                // method.
                updated = DataHelper.Update(sql, EncodedStrings.Get(2612));
                if (updated)
                {
                    result = true;
                    line = line + EncodedStrings.Get(6020) + invoiceIndex.ToString() + EncodedStrings.Get(4538) + typeCode + EncodedStrings.Get(2144) + invNo + EncodedStrings.Get(5170) + detailIndex.ToString() + EncodedStrings.Get(6364);
                }
                else
                {
                    // The failure text differs from the success text only in its last fragment, so
                    // the log and the message box show the same invoice position, code, number and
                    // detail position.
                    line = line + EncodedStrings.Get(6020) + invoiceIndex.ToString() + EncodedStrings.Get(4538) + typeCode + EncodedStrings.Get(2144) + invNo + EncodedStrings.Get(5170) + detailIndex.ToString() + EncodedStrings.Get(6412);
                    MessageBox.Show(EncodedStrings.Get(6020) + invoiceIndex.ToString() + EncodedStrings.Get(4538) + typeCode + EncodedStrings.Get(2144) + invNo + EncodedStrings.Get(5170) + detailIndex.ToString() + EncodedStrings.Get(6412));
                    result = false;
                }
            }
            catch
            {
                line = line + EncodedStrings.Get(6020) + invoiceIndex.ToString() + EncodedStrings.Get(4538) + typeCode + EncodedStrings.Get(2144) + invNo + EncodedStrings.Get(5170) + detailIndex.ToString() + EncodedStrings.Get(6412);
                MessageBox.Show(EncodedStrings.Get(6020) + invoiceIndex.ToString() + EncodedStrings.Get(4538) + typeCode + EncodedStrings.Get(2144) + invNo + EncodedStrings.Get(5170) + detailIndex.ToString() + EncodedStrings.Get(6412));
                result = false;
            }

            // The log line is written and flushed on every path, success or failure, before
            // returning.
            myStreamWriter.Write(line);
            myStreamWriter.Flush();

            return result;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null is passed through unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //正常发票数据解析
        public bool WriteSpecialCommonInvoiceData(SBInvoice mySBInvoice, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory)
        {
            bool result = false;
            string line = "";
            string monthKey = "";

            // For former-year runs output goes to the given directory, and a false result from
            // PrepareOutputFile stops the export before any invoice is read.
            if (isWriteFormerYears)
            {
                mySBInvoice.XMLFilePath = directory;
                if (!PrepareOutputFile(directory))
                {
                    return false;
                }
            }

            // k takes the values 0 and 2 only, because pass 1 is skipped by the check below.
            for (short k = 0; k <= 2; k++)//执行三次，分别为专用发票，货运发票和其他发票
            {
                if (k != 1)
                {
                    mySBInvoice.InvKind = k;
                    // m runs from 0 through 12 inclusive, so each kind gets thirteen passes, and
                    // Count must be read after Month is set.
                    for (short m = 0; m <= 12; m++)//执行12次，依次执行12个月的删选
                    {
                        mySBInvoice.Month = m;
                        int count = mySBInvoice.Count;//返回当前指针的所有

                        if (count == 0)//由于当map对象没有发票数据时，CurrentInvInfo()会错误，所以当没有数据时跳过
                        {
                            WriteEmptyMonth(m, isWriteFormerYears);
                            continue;
                        }

                        if (isFirstTimeEnterSystem)
                        {
                            // On first entry, months after the number formatted from the current
                            // time are skipped, while months at or before it are written.
                            if (m > Convert.ToInt16(DateTime.Now.ToString(EncodedStrings.Get(6460))))//从本月开始，该月份为本月
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (!isWriteFormerYears)//如果是历年数据，当前他月，跳过,如果期间数据大于系统月，跳过
                            {
                                // Outside first-entry and former-year runs, a month is skipped
                                // when the period's year part matches the current year and the
                                // month is before the period's next two characters. For example,
                                // with those characters 05, months 0 through 4 are skipped; months
                                // after the current-time number are skipped as well.
                                if ((GetPeriod().Substring(0, 4) == DateTime.Now.ToString("yyyy") && m < Convert.ToInt16(GetPeriod().Substring(4, 2)))
                                    || m > Convert.ToInt16(DateTime.Now.ToString(EncodedStrings.Get(6460))))
                                {
                                    continue;
                                }
                            }
                        }

                        // The key is computed once per month and shared by the month's delete
                        // condition and every header SQL built below.
                        monthKey = GetMonthKey(m, isFirstTimeEnterSystem, isWriteFormerYears, directory);

                        if (count != 0)//当指针下有发票数据时
                        {
                            if (!isWriteFormerYears)
                            {
                                if (k == 0)
                                {
                                    // The month's old records are deleted only for k 0 outside
                                    // former-year runs, before any row of the month is written. A
                                    // failure ends the export.
                                    if (!DeleteMonthData(GetMonthCondition(m, monthKey, isFirstTimeEnterSystem, isWriteFormerYears), m))
                                    {
                                        return false;
                                    }
                                }
                            }

                            // Invoice positions are 1-based: n runs from 1 to count and is handed
                            // to MoveToPos and to every log and update call.
                            for (int n = 1; n <= count; n++)//整理发票数据
                            {
                                line = "";
                                line = line + EncodedStrings.Get(366) + DateTime.Now.ToString() + EncodedStrings.Get(376);
                                if (k == 0)
                                {
                                    line = line + EncodedStrings.Get(6468) + n.ToString() + EncodedStrings.Get(6494);
                                }
                                else
                                {
                                    line = line + EncodedStrings.Get(6504) + n.ToString() + EncodedStrings.Get(6494);
                                }

                                myStreamWriter.Write(line);
                                myStreamWriter.Flush();

                                mySBInvoice.MoveToPos(n);

                                // The header SQL is built only after MoveToPos(n), so TypeCode and
                                // InvNo here belong to invoice n.
                                SaveInvoiceHeader(GetInvoiceHeaderSql(mySBInvoice, monthKey, m, n, isFirstTimeEnterSystem, isWriteFormerYears, directory), k, mySBInvoice.TypeCode, mySBInvoice.InvNo, n);

                                int detailCount = mySBInvoice.DetailCount;

                                for (int i = 1; i <= detailCount; i++)
                                {
                                    // GetDetails(i) loads detail i into the Wares_ properties;
                                    // every value read below comes from this line until GetDetails
                                    // is called again.
                                    mySBInvoice.GetDetails(i);

                                    string lineNo = i.ToString();
                                    string lineType = mySBInvoice.Wares_LineType.ToString();
                                    string wareName = mySBInvoice.Wares_WareName;
                                    string taxItem = mySBInvoice.Wares_TaxItem;
                                    string standard = mySBInvoice.Wares_Standard;
                                    string taxTag = mySBInvoice.Wares_TaxTag.ToString();
                                    // The stored rate is a percentage turned into a fraction, e.g.
                                    // 13 becomes 0.13.
                                    string taxRate = (Convert.ToDouble(mySBInvoice.Wares_TaxRate) / 100.0).ToString();
                                    string unit = mySBInvoice.Wares_Unit;
                                    string number = mySBInvoice.Wares_Number.ToString();
                                    string price = "";
                                    string amount = mySBInvoice.Wares_Amount.ToString();
                                    string tax = mySBInvoice.Wares_Tax.ToString();

                                    // Lines of the Get(6530) type keep an empty price and get no
                                    // ware row; every other line gets both.
                                    if (lineType != EncodedStrings.Get(6530))
                                    {
                                        price = mySBInvoice.Wares_Price.ToString();
                                    }

                                    string invType = "";

                                    if (k == 0)
                                    {
                                        invType = EncodedStrings.Get(3128);
                                    }
                                    else
                                    {
                                        invType = EncodedStrings.Get(3134);
                                    }

                                    // Each detail row is saved before any ware row or back-update,
                                    // and a failed save ends the whole export with false.
                                    if (!SaveInvoiceDetail(invType, mySBInvoice.TypeCode, mySBInvoice.InvNo, lineNo, lineType, wareName, taxItem, standard, amount, taxRate, tax, unit, number, price, taxTag, mySBInvoice.InvDate, n, i))
                                    {
                                        return false;
                                    }
                                    if (lineType != EncodedStrings.Get(6530))
                                    {
                                        if (!SaveInvoiceWare(invType, mySBInvoice.TypeCode, mySBInvoice.InvNo, lineNo, wareName, taxItem, standard, amount, taxRate, tax, unit, number, price, taxTag, mySBInvoice.InvDate, n, i))
                                        {
                                            return false;
                                        }
                                    }
                                    if (lineType == EncodedStrings.Get(6530))
                                    {
                                        string discountRate = "";
                                        string discountLines = "";
                                        string targetLineNo = "";
                                        string discountAmount = "";
                                        string discountTax = "";
                                        double sumAmount = 0.0;
                                        double splitAmount = 0.0;
                                        double sumTax = 0.0;
                                        double splitTax = 0.0;
                                        // The matched line's own amount and tax are kept here
                                        // because GetDetails on earlier lines below overwrites the
                                        // Wares_ properties.
                                        double wares_Amount = mySBInvoice.Wares_Amount;
                                        double wares_Tax = mySBInvoice.Wares_Tax;
                                        int rateStart = wareName.IndexOf(EncodedStrings.Get(6536));
                                        int rateEnd = wareName.IndexOf(EncodedStrings.Get(6542));

                                        // The rate is the text between the two marker positions in
                                        // the ware name. A missing marker makes Substring or Parse
                                        // throw, and nothing in this method catches it.
                                        discountRate = wareName.Substring(rateStart + 1, rateEnd - rateStart - 1);

                                        double rateValue = double.Parse(discountRate);
                                        // The parsed rate is also kept as a percentage in
                                        // rateValue for the amount math, while the fraction string
                                        // is what gets stored, e.g. 10 gives 0.1.
                                        discountRate = (rateValue / 100.0).ToString();
                                        
                                        if (wareName.IndexOf(EncodedStrings.Get(6550)) > -1)
                                        {
                                            // With the Get(6550) marker present, the characters
                                            // from index 4 up to the rate marker give the number
                                            // of preceding lines the entry covers.
                                            discountLines = wareName.Substring(4, rateStart - 4);

                                            for (int j = 1; j <= int.Parse(discountLines); j++)
                                            {
                                                // Targets walk backward from i-1, and after this
                                                // loop the cursor stays on the last target; the
                                                // outer loop's GetDetails(i+1) reloads the next
                                                // line.
                                                int targetIndex = i - j;
                                                targetLineNo = targetIndex.ToString();
                                                mySBInvoice.GetDetails(targetIndex);
                                                sumAmount += mySBInvoice.Wares_Amount;
                                                sumTax += mySBInvoice.Wares_Tax;
                                                // Every target but the last gets its own amount
                                                // reduced by the rate, and those shares add up in
                                                // splitAmount. The last gets the remainder, so the
                                                // shares sum to the goods total plus the matched
                                                // line's amount. Example with rate 10, line i-1 at
                                                // 100, line i-2 at 200 and a matched amount of -30:
                                                // j=1 gives 90, j=2 gives 300-30-90=180, and
                                                // 90+180=270.
                                                if (j == int.Parse(discountLines))
                                                {
                                                    discountAmount = (sumAmount + wares_Amount - splitAmount).ToString();
                                                    discountTax = (sumTax + wares_Tax - splitTax).ToString();
                                                }
                                                else
                                                {
                                                    discountAmount = (mySBInvoice.Wares_Amount - mySBInvoice.Wares_Amount * (rateValue / 100.0)).ToString();
                                                   discountTax = (mySBInvoice.Wares_Tax - mySBInvoice.Wares_Tax * (rateValue / 100.0)).ToString();
                                                    splitAmount += Convert.ToDouble(discountAmount);
                                                    splitTax += Convert.ToDouble(discountTax);
                                                }

                                                // The three updates short-circuit: if the rate
                                                // update fails, the amount and tax updates are not
                                                // run for that line, and the export returns false.
                                                if (!UpdateDiscountRate(discountRate, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - j) ||
                                                    !UpdateDiscountAmount(discountAmount, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - j) ||
                                                    !UpdateDiscountTax(discountTax, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - j))
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without the marker, only line i-1 is updated, and
                                            // Wares_Amount here is still the matched line's, since
                                            // no other detail was loaded.
                                            targetLineNo = (i - 1).ToString();
                                            // The amount is the matched amount divided by the rate
                                            // fraction, taken as absolute, plus the matched
                                            // amount. For example, with rate 10 and -10 the result
                                            // is 100 + (-10) = 90; tax follows the same formula.
                                            discountAmount = (Math.Abs(mySBInvoice.Wares_Amount / (rateValue / 100.0)) + mySBInvoice.Wares_Amount).ToString();
                                           discountTax = (Math.Abs(mySBInvoice.Wares_Tax / (rateValue / 100.0)) + mySBInvoice.Wares_Tax).ToString();

                                            if (!UpdateDiscountRate(discountRate, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - 1) ||
                                                !UpdateDiscountAmount(discountAmount, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - 1) ||
                                                !UpdateDiscountTax(discountTax, targetLineNo, mySBInvoice.TypeCode, mySBInvoice.InvNo, n, i - 1))
                                            {
                                                return false;
                                            }
                                        }
                                    }

                                }
                            }//for执行到某月的某张发票指针数据

                        }
                    }//本月12个月执行结束

                    // result becomes true once a kind's month loop ends without an early return,
                    // even when every month was skipped or empty.
                    result = true;
                }
            }//3次执行结束


            // Reaching this return means no save or update failed, since each of those failures
            // returns false at once.
            return result;
        }
        #endregion

    }
}
