/*
 * Writes the line rows of one customer document into the SQLite database inside a single
 * transaction, turning each matching row of lineTable into insert-style statements. Rows are
 * grouped by their customer code and document number columns to number item lines, and each group
 * is dated from the matching headerTable row. A row with one particular account code can be held
 * back as a deferred statement while a count of following discount rows is used up. Those discount
 * rows go to AddDiscount, and the held-back values go to SaveDiscountSchedule. A failed statement
 * is logged, shown in a message box and recorded in the returned flag, and the batch still
 * commits; only an exception escaping the loop rolls everything back.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using InvoiceExport2;


namespace InvoiceExport
{
    internal partial class DataSyncer
    {
        /// <summary>
        /// Returns false if any caught step failed. The customerCode and documentNo parameters
        /// select the rows and are then overwritten by each row's own columns. totalAmount is
        /// parsed as a double on every row, but only when syncType matches the negating type, so a
        /// value that cannot be parsed fails only in that mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SyncRowChanges(string syncType, bool logEnabled, string source, SQLiteConnection connection, DataTable headerTable, DataTable lineTable, string customerCode, string documentNo, string totalAmount)
        {
            // Starts true and is only ever set to false. A failed statement does not stop the
            // loop, so one call can show several error messages.
            bool success=true;

            // query and queryAllocation are rebuilt for each written row. queryUnpaid instead
            // carries one deferred statement across loop iterations until the pending discount
            // count reaches zero, and is then cleared.
            string query = "", queryUnpaid = "", queryAllocation = "";
            DataRow[] Invoices=null;
            // The filter prefix depends on syncType, but both forms append customerCode and
            // documentNo. An empty result skips the loop, and the method just commits an empty
            // transaction.
            if(syncType==ResourceStrings.StringTable.GetString(42450))
                Invoices=lineTable.Select(ResourceStrings.StringTable.GetString(27932)+customerCode+ResourceStrings.StringTable.GetString(27968)+documentNo);
            else
                Invoices=lineTable.Select(ResourceStrings.StringTable.GetString(42460)+customerCode+ResourceStrings.StringTable.GetString(27968)+documentNo);
            // These hold the current row's column values as text and are overwritten on every
            // iteration. The names ending in Temp keep values carried over from earlier rows.
            string InvoiceNo="";
            // Holds the previous row's column 1 value (it is assigned from customerCode). Together
            // with DocumentNoTemp, it marks where a new customer/document group begins.
            string InvoiceNoTemp="";
            string DocumentNoTemp="";
            string TAXAmount="";
            // The row's position within its group: 1 for the first row of a group, then one higher
            // for each following row of the same group.
            int ItemLineNo=0;
            string LineAccountCode="";
            string LineAccountName="";
            string TaxCode="";
            string InvoiceAmountDiscounted="";
            string LineAmount="";
            string currency="";
            string exchangerate="";
            string Discount="";
            string AmountExe="";
            string AmountInc="";
            string TaxInPrice="";
            // Snapshot of the held-back row's name, inclusive amount and tax in price. These are
            // handed to SaveDiscountSchedule once the discount rows it waits for have all been
            // seen.
            string LineAccountNameTemp="";
            string AmountIncTemp="";
            string TaxInPriceTemp="";
            // Lets the BuildTableReference statement run at most once per group after it succeeds.
            // It is reset on the first line of each group.
            bool updateAmt=false;
            // Date used until a header row has been read. If a header lookup fails, refDate keeps
            // the last date that was read, and the row is still written with it.
            DateTime refDate=new DateTime(1899,12,30);
            // True while a held-back row waits for its discount rows. It is cleared only after
            // queryUnpaid has been executed.
            bool taxcheck =false;
            // myP, taxR and entryCounter persist across the whole loop and are not reset when the
            // group changes. entryCounter counts the discount rows handled so far and is
            // subtracted from each parsed count, so earlier discount rows lower the number still
            // expected.
            int myP=0;
            int taxR=0;
            int entryCounter=0;
            // The connection is opened here when needed but is not closed by this method, so it
            // stays open for the caller.
            if (connection.State == ConnectionState.Closed)
                connection.Open();

            // One transaction and one reused command cover every statement in the loop. Each
            // statement replaces CommandText just before it executes.
            using (SQLiteTransaction dbtrans = connection.BeginTransaction())
            using (SQLiteCommand cmd = connection.CreateCommand())
            {
            // Only exceptions that escape the inner try blocks reach the outer catch and cause a
            // rollback. These include failed number conversions on totalAmount or on the amount
            // columns, and a failed Substring or Convert.ToInt32 on an account name.
            try
            {                  

                #region insert InvDocLines
                for (int i = 0; i < Invoices.Length; i++)
                {
                    InvoiceNo = Invoices[i][0].ToString();
                    customerCode = Invoices[i][1].ToString();
                    documentNo = Invoices[i][2].ToString();
                    // Both trackers are empty only before the first row has been handled, or while
                    // rows carry empty key values. So this branch numbers the first line (0
                    // becomes 1) and loads its header date.
                    if (InvoiceNoTemp == "" && DocumentNoTemp == "")
                    {
                        ItemLineNo++;
                        try
                        {
                            // The header row is found with the same customer/document filter form
                            // as the line rows. If no row matches, drInvoiceHeaderInfo[0] throws,
                            // and the local catch lets the row continue.
                            DataRow[] drInvoiceHeaderInfo = headerTable.Select(ResourceStrings.StringTable.GetString(27932) + customerCode + ResourceStrings.StringTable.GetString(27968) + documentNo);
                            if (syncType == ResourceStrings.StringTable.GetString(30598))
                            {
                                // The date column depends on syncType: column 21 for the negating
                                // type, column 14 otherwise. Convert.ToDateTime parses the cell's
                                // text using the current culture.
                                refDate = Convert.ToDateTime(drInvoiceHeaderInfo[0][21].ToString());
                            }
                            else
                            {
                                refDate = Convert.ToDateTime(drInvoiceHeaderInfo[0][14].ToString());
                            }       
                        }catch(Exception ex){
							// A failed header lookup marks the call as failed and shows the
							// message, but the row is still processed.
							success=false;
                            MessageBox.Show(ex.Message);
                        }

                    }
                    else if (InvoiceNoTemp == customerCode && DocumentNoTemp == documentNo)
                    {
                        ItemLineNo++;
                    }
                    else
                    {
                        // A different pair starts a new group. Numbering restarts at 1 and the
                        // header date is reloaded for the new pair.
                        ItemLineNo = 1;
                        try
                        {
                            DataRow[] drInvoiceHeaderInfo = headerTable.Select(ResourceStrings.StringTable.GetString(27932) + customerCode + ResourceStrings.StringTable.GetString(27968) + documentNo);
                            if (syncType == ResourceStrings.StringTable.GetString(30598))
                            {
                                refDate = Convert.ToDateTime(drInvoiceHeaderInfo[0][21].ToString());
                            }
                            else
                            {
                                refDate = Convert.ToDateTime(drInvoiceHeaderInfo[0][14].ToString());
                            } 
                            
                        }catch(Exception ex){
							success=false;
                            MessageBox.Show(ex.Message);
                        }
                    }
                    // Logs the row's identity and its computed line number before any statement is
                    // built.
                    if (logEnabled )
                    {
                        InvoiceLogWriter.WriteLog(InvoiceNo+ResourceStrings.StringTable.GetString(42056)+customerCode+ResourceStrings.StringTable.GetString(22874)+documentNo
                            +ResourceStrings.StringTable.GetString(22874)+ItemLineNo);
                    }
                    // The trackers are updated before the continue further down, so a held-back
                    // row still counts toward grouping.
                    InvoiceNoTemp = customerCode;
                    DocumentNoTemp = documentNo;
                    // Columns 3 to 13 of a line row supply the account code, name, tax code, tax
                    // amount, line amount, column 8, exchange rate, discount, exclusive amount,
                    // inclusive amount and tax in price.
                    LineAccountCode = Invoices[i][3].ToString();
                    LineAccountName = CleanCode(Invoices[i][4].ToString());
                    TaxCode = Invoices[i][5].ToString();
                    TAXAmount = CleanCode(Invoices[i][6].ToString());
                    LineAmount = Invoices[i][7].ToString();
                    InvoiceAmountDiscounted = Invoices[i][8].ToString();
                    // The first line of a group remembers its column 8 value, and later lines
                    // compare against it. For example, values 100, 100, 90 leave the first two
                    // lines alone, and the third runs the BuildTableReference statement.
                    if(ItemLineNo==1 ){
                        currency = Invoices[i][8].ToString();
                        updateAmt=false;
                    }
                    else if(currency!=InvoiceAmountDiscounted && !updateAmt)
                    {
                        try
                        {
                            // Executes the statement text BuildTableReference returns for this
                            // customer and document. updateAmt is set only after it succeeds, so
                            // after a failure the next differing row in the group tries again.
                            cmd.CommandText = BuildTableReference(customerCode,documentNo);
                            cmd.ExecuteNonQuery();
                            updateAmt=true;
                        }catch (Exception ex)
                        {
							success=false;
                            MessageBox.Show(ex.Message);  
                        }
                    }

                    exchangerate = Invoices[i][9].ToString();
                    Discount = Invoices[i][10].ToString();
                    AmountExe = Invoices[i][11].ToString();
                    double negatedAmount;
                    double negatedTax;
                    // In the negating sync type, a negative document total flips the sign of the
                    // inclusive amount and the tax in price. For example, totalAmount "-50" with
                    // column 12 = 20 and column 13 = 3 gives AmountInc "-20" and TaxInPrice "-3".
                    // LineAmount and the other columns keep their sign.
                    if (syncType == ResourceStrings.StringTable.GetString(30598) && Convert.ToDouble(totalAmount) < 0)
                    {
                        negatedAmount = -1*Convert.ToDouble(Invoices[i][12]);
                        AmountInc =negatedAmount.ToString();
                        negatedTax = -1 * Convert.ToDouble(Invoices[i][13]);
                        TaxInPrice = negatedTax.ToString();
                    }
                    else
                    {
                        AmountInc = Invoices[i][12].ToString();
                        TaxInPrice = Invoices[i][13].ToString();
                    }

                    // Rows with this account code may be held back. myP is the position of one
                    // marker in the name. The expected number of following discount rows is read
                    // from the name when a second marker is present, and is otherwise taken as 1.
                    if (LineAccountCode == ResourceStrings.StringTable.GetString(30352))
                    {
                        myP = LineAccountName.IndexOf(ResourceStrings.StringTable.GetString(4338));
                        if (LineAccountName.IndexOf(ResourceStrings.StringTable.GetString(30462)) > -1)
                        {
                            // Parses the characters from index 4 up to the marker as an integer,
                            // then subtracts the discount rows already counted. For example, myP =
                            // 6 with "12" at index 4 to 5 and entryCounter = 2 gives taxR = 10. If
                            // the first marker is missing or sits before index 4, Substring throws
                            // and the whole call rolls back.
                            taxR = Convert.ToInt32(LineAccountName.Substring(4, myP - 4)) - entryCounter;
                        }
                        else {
                            // Without the second marker, one discount row is expected, minus those
                            // already counted. A result of zero or less means nothing is held
                            // back.
                            taxR = 1 - entryCounter;
                        }
                        // A positive count holds the row back. Its values are saved and
                        // queryUnpaid is built with ItemLineNo as its line number, but nothing is
                        // executed for this row yet.
                        if (taxR > 0)
                        {
                            taxcheck = true;
                            LineAccountNameTemp = LineAccountName;
                            AmountIncTemp = AmountInc;
                            TaxInPriceTemp=TaxInPrice;
                            queryUnpaid = ResourceStrings.StringTable.GetString(23122);
                            queryUnpaid += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + ItemLineNo + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAccountCode) + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxCode) + ResourceStrings.StringTable.GetString(23592) + TAXAmount + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(exchangerate)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(Discount) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountExe) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount)
                                + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23602);
                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(23066) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + ItemLineNo
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountCode + ResourceStrings.StringTable.GetString(23114) + LineAccountName + ResourceStrings.StringTable.GetString(23114) + TaxCode + ResourceStrings.StringTable.GetString(23114) + TAXAmount
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice + ResourceStrings.StringTable.GetString(23114) + exchangerate
                                    + ResourceStrings.StringTable.GetString(23114) + Discount + ResourceStrings.StringTable.GetString(23114) + AmountExe + ResourceStrings.StringTable.GetString(23114) + LineAmount
                                    + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }
                            // Skips the discount branch and the normal write below for this row.
                            // queryUnpaid waits until taxR falls to zero.
                            continue;
                        }
                    }
                    // Each discount row lowers the pending taxR and is passed to AddDiscount with
                    // entryCounter before the increment. The incremented entryCounter then serves
                    // as the line number for the statements built in this branch.
                    if (LineAccountCode == ResourceStrings.StringTable.GetString(30346))
                    {
                        if (taxR > 0)
                            taxR--;
                        AddDiscount(errorMessages, logLines, sourceDates, ItemLineNo, AmountInc, TaxInPrice, entryCounter);
                        entryCounter++;
                        // While a row is held back, each discount row is written at once, using
                        // entryCounter rather than ItemLineNo as its line number, together with an
                        // allocation statement.
                        if (taxcheck)
                        {
                            query = ResourceStrings.StringTable.GetString(23122);
                            query += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + entryCounter + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAccountCode) + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxCode) + ResourceStrings.StringTable.GetString(23592) + TAXAmount + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(exchangerate)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(Discount) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountExe) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount)
                                + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23602);
                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(23066) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + entryCounter
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountCode + ResourceStrings.StringTable.GetString(23114) + LineAccountName + ResourceStrings.StringTable.GetString(23114) + TaxCode + ResourceStrings.StringTable.GetString(23114) + TAXAmount
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice + ResourceStrings.StringTable.GetString(23114) + exchangerate
                                    + ResourceStrings.StringTable.GetString(23114) + Discount + ResourceStrings.StringTable.GetString(23114) + AmountExe + ResourceStrings.StringTable.GetString(23114) + LineAmount
                                    + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }
                            // The allocation statement leaves out the account code but otherwise
                            // keeps the same value order as query.
                            queryAllocation = ResourceStrings.StringTable.GetString(42534);
                            queryAllocation += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + entryCounter + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxCode) + ResourceStrings.StringTable.GetString(23592) + TAXAmount + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(exchangerate)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(Discount) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountExe) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount)
                                + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23602);

                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(23764) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + entryCounter
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountName + ResourceStrings.StringTable.GetString(23114) + TaxCode + ResourceStrings.StringTable.GetString(23114) + TAXAmount
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice + ResourceStrings.StringTable.GetString(23114) + exchangerate
                                    + ResourceStrings.StringTable.GetString(23114) + Discount + ResourceStrings.StringTable.GetString(23114) + AmountExe + ResourceStrings.StringTable.GetString(23114) + LineAmount
                                    + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }

                            // Failures here are logged, shown and recorded in success, but they do
                            // not stop the loop or roll back the transaction.
                            try
                            {
                                cmd.CommandText = query;
                                cmd.ExecuteNonQuery();
                                if (logEnabled)
                                    InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30358));
                            }
                            catch (Exception ex)
                            {
								success=false;
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                    + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                                MessageBox.Show(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                    + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                            }
                            // The allocation statement runs only for rows whose code is not the
                            // one that can be held back.
                            if (LineAccountCode != ResourceStrings.StringTable.GetString(30352))
                            {
                                try
                                {
                                    cmd.CommandText = queryAllocation;
                                    cmd.ExecuteNonQuery();
                                    if (logEnabled)
                                        InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30358));
                                }
                                catch (Exception ex)
                                {
									success=false;
                                    InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                        + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                                    MessageBox.Show(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                        + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                                }
                            }
                        }
                        // Once the last expected discount row has been used up, the saved values
                        // of the held-back row go to SaveDiscountSchedule along with the current
                        // counters and the row index i.
                        if (taxcheck && taxR==0)
                        {
                            SaveDiscountSchedule(LineAccountNameTemp, AmountIncTemp, TaxInPriceTemp, myP, ItemLineNo, entryCounter, i, errorMessages, logLines, sourceDates, cmd, customerCode, documentNo, logEnabled);
                        }                       
                    }
                    // When taxR reaches zero, the deferred statement runs during the current row's
                    // iteration and the deferral state is cleared. For example, a count of 2 holds
                    // back the account row, the first discount row lowers taxR to 1, and the
                    // second lowers it to 0 and triggers this.
                    if (taxcheck &&queryUnpaid!=""&& taxR == 0)
                    {
                        try
                        {
                            cmd.CommandText = queryUnpaid;
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
							success=false;
                            MessageBox.Show(ex.Message);
                        }
                        queryUnpaid = "";
                        taxcheck = false;
                    }
                    else if (LineAccountName.IndexOf(ResourceStrings.StringTable.GetString(42946)) <= -1 && LineAccountCode != ResourceStrings.StringTable.GetString(30340))
                    {

                        // Compares column 0 against the same resource string used to test
                        // syncType. On a match, a shorter statement is built with a different date
                        // format; it has no tax code, tax amount, exchange rate, discount or
                        // exclusive amount.
                        if (InvoiceNo == ResourceStrings.StringTable.GetString(30598))
                        {
                            query = ResourceStrings.StringTable.GetString(24438);
                            query += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + ItemLineNo + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAccountCode) + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount) + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(23610)) + ResourceStrings.StringTable.GetString(23602);

                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(24404) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + ItemLineNo
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountCode + ResourceStrings.StringTable.GetString(23114) + LineAccountName
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice
                                    + ResourceStrings.StringTable.GetString(23114) + LineAmount + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }
                        }
                        else {
                            // The full statement stores ItemLineNo as the line number and refDate
                            // in the same format the other inserts use.
                            query = ResourceStrings.StringTable.GetString(23122);
                            query += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + ItemLineNo + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAccountCode) + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxCode) + ResourceStrings.StringTable.GetString(23592) + TAXAmount + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(exchangerate)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(Discount) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountExe) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount)
                                + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23602);

                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(23066) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + ItemLineNo
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountCode + ResourceStrings.StringTable.GetString(23114) + LineAccountName + ResourceStrings.StringTable.GetString(23114) + TaxCode + ResourceStrings.StringTable.GetString(23114) + TAXAmount
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice + ResourceStrings.StringTable.GetString(23114) + exchangerate
                                    + ResourceStrings.StringTable.GetString(23114) + Discount + ResourceStrings.StringTable.GetString(23114) + AmountExe + ResourceStrings.StringTable.GetString(23114) + LineAmount
                                    + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }
                            // The matching allocation row for a normally written line carries the
                            // same line number and values as the main statement, without the
                            // account code.
                            queryAllocation = ResourceStrings.StringTable.GetString(42534);
                            queryAllocation += ResourceStrings.StringTable.GetString(3966) + EscapeSqlText(InvoiceNo) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(customerCode) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(documentNo)
                                + ResourceStrings.StringTable.GetString(23592) + ItemLineNo + ResourceStrings.StringTable.GetString(23592) + LineAccountName
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxCode) + ResourceStrings.StringTable.GetString(23592) + TAXAmount + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountInc)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(InvoiceAmountDiscounted) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(TaxInPrice) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(exchangerate)
                                + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(Discount) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(AmountExe) + ResourceStrings.StringTable.GetString(23592) + EscapeSqlText(LineAmount)
                                + ResourceStrings.StringTable.GetString(23592) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)) + ResourceStrings.StringTable.GetString(23602);

                            if (logEnabled)
                            {
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(23764) + InvoiceNo + ResourceStrings.StringTable.GetString(23114) + customerCode + ResourceStrings.StringTable.GetString(23114) + documentNo + ResourceStrings.StringTable.GetString(23114) + ItemLineNo
                                    + ResourceStrings.StringTable.GetString(23114) + LineAccountName + ResourceStrings.StringTable.GetString(23114) + TaxCode + ResourceStrings.StringTable.GetString(23114) + TAXAmount
                                    + ResourceStrings.StringTable.GetString(23114) + AmountInc + ResourceStrings.StringTable.GetString(23114) + InvoiceAmountDiscounted + ResourceStrings.StringTable.GetString(23114) + TaxInPrice + ResourceStrings.StringTable.GetString(23114) + exchangerate
                                    + ResourceStrings.StringTable.GetString(23114) + Discount + ResourceStrings.StringTable.GetString(23114) + AmountExe + ResourceStrings.StringTable.GetString(23114) + LineAmount
                                    + ResourceStrings.StringTable.GetString(23114) + refDate.ToString(ResourceStrings.StringTable.GetString(22752)));
                            }
                        }
                        // The main statement runs first. If it fails, the allocation statement
                        // still runs.
                        try
                        {
                            cmd.CommandText = query;
                            cmd.ExecuteNonQuery();
                            if (logEnabled)
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30358));
                        }
                        catch (Exception ex)
                        {
							success=false;
                            InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                            MessageBox.Show(ResourceStrings.StringTable.GetString(30380) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                        }
                        // Rows with the holdable code that reach this point, because their count
                        // was not positive, skip the allocation. They go to SaveDiscountSchedule
                        // below with their own current values.
                        if (LineAccountCode != ResourceStrings.StringTable.GetString(30352))
                        {
                            try
                            {
                                cmd.CommandText = queryAllocation;
                                cmd.ExecuteNonQuery();
                                if (logEnabled)
                                    InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30402));
                            }
                            catch (Exception ex)
                            {
								success=false;
                                InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.GetString(30428) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                   + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                                MessageBox.Show(ResourceStrings.StringTable.GetString(30428) + InvoiceNo + ResourceStrings.StringTable.GetString(22874) + customerCode
                                    + ResourceStrings.StringTable.GetString(22874) + documentNo + ResourceStrings.StringTable.GetString(22874) + ex.Message);
                            }
                        }
                        if (LineAccountCode == ResourceStrings.StringTable.GetString(30352))
                        {
                            // Here the current row's own name, amounts and counters are used, not
                            // the saved Temp values.
                            SaveDiscountSchedule(LineAccountName, AmountInc, TaxInPrice, myP, ItemLineNo, entryCounter, i, errorMessages, logLines, sourceDates, cmd, customerCode, documentNo, logEnabled);
                        }
                    }
                }
                #endregion
                // Commit runs even when inner steps have set success to false, so a partly failed
                // document is still stored. The return value is the only sign that something
                // failed.
                dbtrans.Commit();
            }
			catch (Exception ex)
            {
				// Any exception escaping the loop discards every statement of this call through
				// Rollback, after it is logged and shown.
				success=false;
                InvoiceLogWriter.WriteLog(ex.Message);
                MessageBox.Show(ex.Message);
                dbtrans.Rollback();
            }
            cmd.Dispose();
            }
			// True only if none of the method's catch blocks was entered.
			return success;
        }
    }
}
