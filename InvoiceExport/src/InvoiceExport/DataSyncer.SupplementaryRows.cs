/*
 * Writes the later-period rows for one order and product into SQLite, numbering rows within each
 * run of identical codes and stamping each with an entry date looked up in a supplementary table.
 * SyncChangedRows walks the matching later rows in order, keeps a run sequence number and the
 * date, and turns each row into a quoted value tuple built with SqlText, run through the caller's
 * command. A sales row may be held back as a pending tuple until enough following purchase rows
 * are written. Purchase rows call AddDiscount and advance the shared entryCounter field, and
 * SaveDiscountSchedule runs when a held or plain sales row is finished. Most failures set the
 * result to false and show a message box while the loop goes on.
 */
using System;

namespace InvoiceExport
{
    internal partial class DataSyncer
    {
        //补充单据信息（归于上一年度）并更新发票序列号
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SyncChangedRows(bool debug, string db_path, System.Data.SQLite.SQLiteConnection con,
            System.Data.SQLite.SQLiteTransaction tra, System.Data.SQLite.SQLiteCommand cmd, System.Data.DataTable dt_supplementary_copy,
            System.Data.DataTable dt_later_copy, string OrderCode, string ProductCode)
        {
            //返回执行状态
            bool bool_result = true;

            // str_insert_sql holds a row's value tuple and str_inverse its reversing tuple; both
            // are rebuilt for every row before they are executed.
            string str_insert_sql = "";
            string str_inverse = "";

            // Only later rows whose OrderCode and ProductCode columns equal the arguments are
            // processed; when none match, the loop never runs and the method returns true.
            System.Data.DataRow[] drs = dt_later_copy.Select("OrderCode='" + OrderCode + "' and ProductCode='" + ProductCode + "'");

            //后期单据信息
            string str_split_sql = "", str_OrderCode = "", str_invoice_type = "";
            // str_img_invoice_code and str_img_invoice_no remember the codes of the previous row;
            // both being empty marks the first pass of the loop.
            string str_bill_date = "", str_img_invoice_code = "", str_img_invoice_no = "";
            // int_PICI is the sequence number within a run of rows sharing the same codes; it
            // restarts at 1 whenever the codes change.
            int int_PICI = 0;
            // str_PYID keeps column 8 of the run's first row so later rows in the run can be
            // compared against it through str_PYID_now.
            string str_FYID = "", str_PYID = "", str_PYID_now = "", str_bill_num = "", str_in_or_out_qty = "";
            string str_invoice_code = "", str_invoice_no = "", str_invoice_amount = "", str_img_YFK = "", str_img_YSK = "";
            // These keep the held sales row's date, invoice number and amount, because the
            // purchase rows that follow overwrite the current values before SaveDiscountSchedule
            // is called.
            string str_bill_date_flag = "", str_invoice_no_flag = "", str_invoice_amount_flag = "";
            string str_mess = "";
            // bb_flag limits the BuildTableReference command to one successful run per run of
            // rows.
            bool bb_flag = false;
            //补录单据日期
            DateTime DT_SZ = new DateTime(1899, 12, 30);
            // split_flag is true while a sales row's tuple is held in str_split_sql waiting for
            // purchase rows.
            bool split_flag = false;
            // UB_before is the position of the first '.' in the bill date text; UB_total counts
            // the purchase rows still to be written before the held tuple runs. UB_before is also
            // passed on to SaveDiscountSchedule.
            int UB_before = 0, UB_total = 0;
            //数据库是否关闭
            if (con.State == System.Data.ConnectionState.Closed)
            {
                // The command is executed many times below, so the connection is opened first if
                // the caller left it closed.
                con.Open();
            }
            // Exceptions not caught by the inner blocks, such as a failed number parse of the bill
            // date, land in the outer catch and end the whole loop. Rows already executed stay
            // written.
            try
            {
                for (int i = 0; i < drs.Length; i++)
                {
                    // Column 0 goes to str_OrderCode. Columns 1 and 2 replace the OrderCode and
                    // ProductCode arguments, so every later lookup and command uses this row's
                    // values.
                    str_OrderCode = drs[i][0].ToString();
                    OrderCode = drs[i][1].ToString();
                    ProductCode = drs[i][2].ToString();
                    //首次进入循环
                    if (str_img_invoice_code == "" && str_img_invoice_no == "")
                    {
                        // On the first row the counter moves from 0 to 1.
                        int_PICI++;
                        try
                        {
                            // If no supplementary row matches, drs_copy[0] throws. The catch marks
                            // failure and DT_SZ keeps its previous value, which is 1899-12-30
                            // before any date is found.
                            System.Data.DataRow[] drs_copy = dt_supplementary_copy.Select("OrderCode='" + OrderCode + "' and ProductCode='" + ProductCode + "'");
                            //补录单据日期
                            if (!drs_copy[0][14].ToString().Equals(string.Empty))
                            {
                                // Text that Convert.ToDateTime cannot parse throws and is handled
                                // by the same catch.
                                DT_SZ = Convert.ToDateTime(drs_copy[0][14].ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            bool_result = false;
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    else if (str_img_invoice_code == OrderCode && str_img_invoice_no == ProductCode)
                    {
                        //同一单据同一商品 序列号递增
                        int_PICI = int_PICI + 1;
                    }
                    else
                    {
                        // The codes changed, so a new run starts at 1 and its entry date is looked
                        // up again.
                        int_PICI = 1;
                        try
                        {
                            System.Data.DataRow[] drs_copy = dt_supplementary_copy.Select("OrderCode='" + OrderCode + "' and ProductCode='" + ProductCode + "'");
                            //补录单据日期
                            if (!drs_copy[0][14].ToString().Equals(string.Empty))
                            {
                                DT_SZ = Convert.ToDateTime(drs_copy[0][14].ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            bool_result = false;
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }

                    if (debug)
                    {
                        // Traces each row's codes and its assigned sequence number.
                        InvoiceExport2.InvoiceLogWriter.WriteLog(str_OrderCode + "-" + OrderCode + "-" + ProductCode + "-" + int_PICI.ToString());
                    }

                    // Stored after numbering so the next row is compared with this one.
                    str_img_invoice_code = OrderCode;
                    str_img_invoice_no = ProductCode;

                    //发票类型
                    str_invoice_type = drs[i][3].ToString();
                    // Rows typed "业务员" skip everything below. They only update the sequence number
                    // and the remembered codes.
                    if (str_invoice_type != "业务员")
                    {
                        //后期表头单据日期
                        str_bill_date = CleanCode(drs[i][4].ToString());
                        // Columns 4 to 13 are read positionally, so the later table's column order
                        // must match these indexes.
                        str_img_YFK = drs[i][5].ToString();
                        str_img_YSK = CleanCode(drs[i][6].ToString());
                        //后期发票号码
                        str_FYID = drs[i][7].ToString();
                        str_PYID_now = drs[i][8].ToString();
                        // The first row of a run records its column 8 value and re-arms bb_flag
                        // for the new run.
                        if (int_PICI == 1)
                        {
                            str_PYID = drs[i][8].ToString();
                            bb_flag = false;
                        }
                        else
                        {
                            // The first later row in a run whose column 8 differs from the run's
                            // value triggers the BuildTableReference command. bb_flag is set only
                            // on success, so a failed command is tried again on the next differing
                            // row.
                            if (str_PYID != str_PYID_now && !bb_flag)
                            {
                                //更正前期单据中单据行标识
                                try
                                {
                                    cmd.CommandText = BuildTableReference(OrderCode, ProductCode);
                                    cmd.ExecuteNonQuery();
                                    bb_flag = true;
                                }
                                catch (Exception ex)
                                {
                                    bool_result = false;
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                }
                            }
                        }

                        // These values go into the tuples unchanged apart from quote escaping.
                        str_bill_num = drs[i][9].ToString();
                        str_in_or_out_qty = drs[i][10].ToString();
                        //后期发票代码和发票号码
                        str_invoice_code = drs[i][11].ToString();
                        str_invoice_no = drs[i][12].ToString();
                        //票折前后各单据金额
                        str_invoice_amount = drs[i][13].ToString();
                        if (str_invoice_type != "业务员")
                        {
                            // Only sales rows compute the countdown; other types keep the UB_total
                            // left by earlier rows.
                            if (str_invoice_type == "销售")
                            {
                                // IndexOf returns -1 when the text has no '.'.
                                UB_before = str_bill_date.IndexOf(".");

                                if (str_bill_date.IndexOf("元") > (-1))
                                {
                                    // The number between index 4 and the first '.' minus
                                    // entryCounter gives the count. Example: if those characters
                                    // read "5" and entryCounter is 2, UB_total is 3. With no '.'
                                    // or a '.' before index 4, Substring throws and the outer
                                    // catch ends the loop.
                                    UB_total = Convert.ToInt32(str_bill_date.Substring(4, UB_before - 4)) - entryCounter;
                                }
                                else
                                {
                                    // Without "元" the count is 1 - entryCounter, which is positive
                                    // only while entryCounter is 0 or below.
                                    UB_total = 1 - entryCounter;
                                }

                                // A positive count means this sales row is held until that many
                                // purchase rows have been written.
                                if (UB_total > 0)
                                {
                                    //存储添补行标识
                                    split_flag = true;

                                    // Copies taken now, because the purchase rows below replace
                                    // str_bill_date, str_invoice_no and str_invoice_amount.
                                    str_bill_date_flag = str_bill_date;
                                    str_invoice_no_flag = str_invoice_no;
                                    str_invoice_amount_flag = str_invoice_amount;

                                    // Builds the held tuple with sixteen values, using the run
                                    // sequence number int_PICI. Nothing is executed here.
                                    str_split_sql = "(";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_OrderCode) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(OrderCode) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(ProductCode) + "',";
                                    str_split_sql = str_split_sql + "'" + int_PICI.ToString() + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_invoice_type) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_bill_date) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_img_YFK) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_img_YSK) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_invoice_no) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_PYID_now) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_invoice_amount) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_bill_num) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_in_or_out_qty) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_invoice_code) + "',";
                                    str_split_sql = str_split_sql + "'" + SqlText(str_FYID) + "',";
                                    // The entry date is written as yyyy-MM-dd, as in every other
                                    // tuple.
                                    str_split_sql = str_split_sql + "'" + DT_SZ.ToString("yyyy-MM-dd") + "'),";
                                    if (debug)
                                    {
                                        InvoiceExport2.InvoiceLogWriter.WriteLog("(" + str_OrderCode + "," + OrderCode + "," + ProductCode + ","
                                            + int_PICI.ToString() + "," + str_invoice_type + "," + str_bill_date + "," + str_img_YFK + ","
                                            + str_img_YSK + "," + str_invoice_no + "," + str_PYID_now + "," + str_invoice_amount + ","
                                            + str_bill_num + "," + str_in_or_out_qty + "," + str_invoice_code + "," + str_FYID + ","
                                            + DT_SZ.ToString("yyyy-MM-dd"));
                                    }
                                    // Skips the purchase and execute blocks, so the held row is
                                    // not written on this pass.
                                    continue;
                                }
                            }

                            // Purchase rows count down the hold and advance the shared counter
                            // whether or not a sales row is held.
                            if (str_invoice_type == "购进")
                            {
                                if (UB_total > 0)
                                {
                                    // Guarded so the countdown stops at zero.
                                    UB_total--;
                                }
                                // AddDiscount receives entryCounter before the increment, together
                                // with the errorMessages, logLines and sourceDates fields that
                                // SaveDiscountSchedule also takes.
                                AddDiscount(errorMessages, logLines, sourceDates, int_PICI, str_invoice_no, str_invoice_amount, entryCounter);
                                // The increment comes before the tuple, so a held-period purchase
                                // row is numbered with the new counter value.
                                entryCounter++;
                                // While a sales row is held, purchase rows are written here and
                                // numbered by entryCounter instead of int_PICI.
                                if (split_flag)
                                {
                                    str_insert_sql = "(";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_OrderCode) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(OrderCode) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(ProductCode) + "',";
                                    // entryCounter, not int_PICI, fills the sequence position
                                    // here.
                                    str_insert_sql = str_insert_sql + "'" + entryCounter.ToString() + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_type) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_bill_date) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_img_YFK) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_img_YSK) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_no) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_PYID_now) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_amount) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_bill_num) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_in_or_out_qty) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_code) + "',";
                                    str_insert_sql = str_insert_sql + "'" + SqlText(str_FYID) + "',";
                                    str_insert_sql = str_insert_sql + "'" + DT_SZ.ToString("yyyy-MM-dd") + "'),";
                                    if (debug)
                                    {
                                        InvoiceExport2.InvoiceLogWriter.WriteLog("(" + str_OrderCode + "," + OrderCode + "," + ProductCode + ","
                                            + entryCounter.ToString() + "," + str_invoice_type + "," + str_bill_date + "," + str_img_YFK + ","
                                            + str_img_YSK + "," + str_invoice_no + "," + str_PYID_now + "," + str_invoice_amount + ","
                                            + str_bill_num + "," + str_in_or_out_qty + "," + str_invoice_code + "," + str_FYID + ","
                                            + DT_SZ.ToString("yyyy-MM-dd"));
                                    }
                                    //冲红单据
                                    str_inverse = "(";
                                    // The reversing tuple has fifteen values; unlike the row tuple
                                    // it leaves out the invoice type.
                                    str_inverse = str_inverse + "'" + SqlText(str_OrderCode) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(OrderCode) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(ProductCode) + "',";
                                    str_inverse = str_inverse + "'" + entryCounter.ToString() + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_bill_date) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_img_YFK) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_img_YSK) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_invoice_no) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_PYID_now) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_invoice_amount) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_bill_num) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_in_or_out_qty) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_invoice_code) + "',";
                                    str_inverse = str_inverse + "'" + SqlText(str_FYID) + "',";
                                    str_inverse = str_inverse + "'" + DT_SZ.ToString("yyyy-MM-dd") + "'),";
                                    if (debug)
                                    {
                                        InvoiceExport2.InvoiceLogWriter.WriteLog("冲销红字单据:\n(" + str_OrderCode + "," + OrderCode + "," + ProductCode + ","
                                            + entryCounter.ToString() + "," + str_bill_date + "," + str_img_YFK + ","
                                            + str_img_YSK + "," + str_invoice_no + "," + str_PYID_now + "," + str_invoice_amount + ","
                                            + str_bill_num + "," + str_in_or_out_qty + "," + str_invoice_code + "," + str_FYID + ","
                                            + DT_SZ.ToString("yyyy-MM-dd"));
                                    }
                                    //执行添补
                                    try
                                    {
                                        // The row tuple runs first and the reversing tuple second.
                                        // A failure in one is logged and shown but does not stop
                                        // the other.
                                        cmd.CommandText = str_insert_sql;
                                        cmd.ExecuteNonQuery();
                                        if (debug)
                                        {
                                            InvoiceExport2.InvoiceLogWriter.WriteLog("添补后期单据成功");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        bool_result = false;
                                        str_mess = "添补后期单据" + str_OrderCode + "-" + OrderCode + "-" + ProductCode + "-" + ex.Message;
                                        InvoiceExport2.InvoiceLogWriter.WriteLog(str_mess);
                                        System.Windows.Forms.MessageBox.Show(str_mess);
                                    }

                                    // In this branch the type is always "购进", so the reversing
                                    // tuple is executed as well.
                                    if (str_invoice_type != "销售")
                                    {
                                        try
                                        {
                                            cmd.CommandText = str_inverse;
                                            cmd.ExecuteNonQuery();
                                            if (debug)
                                            {
                                                InvoiceExport2.InvoiceLogWriter.WriteLog("添补后期冲销单据成功(2)");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            bool_result = false;
                                            str_mess = "添补后期冲销单据" + str_OrderCode + "-" + OrderCode + "-" + ProductCode + "-" + ex.Message;
                                            InvoiceExport2.InvoiceLogWriter.WriteLog(str_mess);
                                            System.Windows.Forms.MessageBox.Show(str_mess);
                                        }
                                    }
                                }
                                // When this purchase row brings the countdown to zero, the
                                // schedule is saved with the held sales row's values, the current
                                // int_PICI and entryCounter, and the loop index i.
                                if (split_flag && UB_total == 0)
                                {
                                    SaveDiscountSchedule(str_bill_date_flag,
               str_invoice_no_flag,
               str_invoice_amount_flag,
               UB_before,
               int_PICI,
               entryCounter,
               i,
               errorMessages,
               logLines,
               sourceDates,
               cmd,
               OrderCode,
               ProductCode,
               debug);
                                }
                            }

                            //执行添补
                            if (split_flag && str_split_sql != "" && UB_total == 0)
                            {
                                // The held sales tuple runs only once the countdown has reached
                                // zero, after the purchase rows it waited for.
                                try
                                {
                                    cmd.CommandText = str_split_sql;
                                    cmd.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    bool_result = false;
                                    System.Windows.Forms.MessageBox.Show(ex.Message);
                                }
                                // Cleared whether or not execution succeeded, so a failed held row
                                // is not tried again.
                                str_split_sql = "";
                                split_flag = false;
                            }
                            else if (!(split_flag && str_invoice_type == "购进"))
                            {
                                // The plain path covers every row except a purchase row written
                                // under a hold. That includes sales rows with no positive count,
                                // other types, and purchase rows when nothing is held.
                                str_insert_sql = "(";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_OrderCode) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(OrderCode) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(ProductCode) + "',";
                                // Plain rows use the run sequence number int_PICI.
                                str_insert_sql = str_insert_sql + "'" + int_PICI.ToString() + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_type) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_bill_date) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_img_YFK) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_img_YSK) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_no) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_PYID_now) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_amount) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_bill_num) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_in_or_out_qty) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_invoice_code) + "',";
                                str_insert_sql = str_insert_sql + "'" + SqlText(str_FYID) + "',";
                                str_insert_sql = str_insert_sql + "'" + DT_SZ.ToString("yyyy-MM-dd") + "'),";
                                if (debug)
                                {
                                    InvoiceExport2.InvoiceLogWriter.WriteLog("(" + str_OrderCode + "," + OrderCode + "," + ProductCode + ","
                                        + int_PICI.ToString() + "," + str_invoice_type + "," + str_bill_date + "," + str_img_YFK + ","
                                        + str_img_YSK + "," + str_invoice_no + "," + str_PYID_now + "," + str_invoice_amount + ","
                                        + str_bill_num + "," + str_in_or_out_qty + "," + str_invoice_code + "," + str_FYID + ","
                                        + DT_SZ.ToString("yyyy-MM-dd"));
                                }
                                //冲红单据
                                str_inverse = "(";
                                str_inverse = str_inverse + "'" + SqlText(str_OrderCode) + "',";
                                str_inverse = str_inverse + "'" + SqlText(OrderCode) + "',";
                                str_inverse = str_inverse + "'" + SqlText(ProductCode) + "',";
                                str_inverse = str_inverse + "'" + int_PICI.ToString() + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_bill_date) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_img_YFK) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_img_YSK) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_invoice_no) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_PYID_now) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_invoice_amount) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_bill_num) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_in_or_out_qty) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_invoice_code) + "',";
                                str_inverse = str_inverse + "'" + SqlText(str_FYID) + "',";
                                str_inverse = str_inverse + "'" + DT_SZ.ToString("yyyy-MM-dd") + "'),";
                                if (debug)
                                {
                                    InvoiceExport2.InvoiceLogWriter.WriteLog("冲销红字单据:\n(" + str_OrderCode + "," + OrderCode + "," + ProductCode + ","
                                        + int_PICI.ToString() + "," + str_bill_date + "," + str_img_YFK + ","
                                        + str_img_YSK + "," + str_invoice_no + "," + str_PYID_now + "," + str_invoice_amount + ","
                                        + str_bill_num + "," + str_in_or_out_qty + "," + str_invoice_code + "," + str_FYID + ","
                                        + DT_SZ.ToString("yyyy-MM-dd"));
                                }
                                //执行添补
                                try
                                {
                                    // Same order as in the hold path: row tuple first, then the
                                    // reversing tuple for non-sales rows.
                                    cmd.CommandText = str_insert_sql;
                                    cmd.ExecuteNonQuery();
                                    if (debug)
                                    {
                                        InvoiceExport2.InvoiceLogWriter.WriteLog("添补后期单据成功");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    bool_result = false;
                                    str_mess = "添补后期单据" + str_OrderCode + "-" + OrderCode + "-" + ProductCode + "-" + ex.Message;
                                    InvoiceExport2.InvoiceLogWriter.WriteLog(str_mess);
                                    System.Windows.Forms.MessageBox.Show(str_mess);
                                }

                                // Sales rows get no reversing tuple.
                                if (str_invoice_type != "销售")
                                {
                                    try
                                    {
                                        cmd.CommandText = str_inverse;
                                        cmd.ExecuteNonQuery();
                                        if (debug)
                                        {
                                            InvoiceExport2.InvoiceLogWriter.WriteLog("添补后期冲销单据成功(2)");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        bool_result = false;
                                        str_mess = "添补后期冲销单据" + str_OrderCode + "-" + OrderCode + "-" + ProductCode + "-" + ex.Message;
                                        InvoiceExport2.InvoiceLogWriter.WriteLog(str_mess);
                                        System.Windows.Forms.MessageBox.Show(str_mess);
                                    }
                                }
                                // A sales row that was not held saves its schedule at once with
                                // its own date, invoice number and amount.
                                if (str_invoice_type == "销售")
                                {
                                    SaveDiscountSchedule(str_bill_date,
               str_invoice_no,
               str_invoice_amount,
               UB_before,
               int_PICI,
               entryCounter,
               i,
               errorMessages,
               logLines,
               sourceDates,
               cmd,
               OrderCode,
               ProductCode,
               debug);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error that escaped the inner blocks stops processing of the remaining rows
                // and is shown and logged.
                bool_result = false;
                System.Windows.Forms.MessageBox.Show(ex.Message);
                InvoiceExport2.InvoiceLogWriter.WriteLog(ex.Message);
            }
            // True only if no lookup, parse or command failed along the way.
            return bool_result;
        }

        /// <summary>
        /// SqlText prepares a value for placement inside a single-quoted SQL literal in the tuples
        /// above.
        /// </summary>
        private static string SqlText(string value)
        {
            // Null becomes an empty string, and each quote is doubled, so "ab'c" becomes "ab''c"
            // and stays one literal.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
