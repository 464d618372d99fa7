/*
 * Builds one text record for an invoice by merging escaped fields from an RepInterFace.SBInvoice
 * with fifteen columns of one row read from a table through GetListDataFromParadoxTable. A
 * separate method hands such text to DataHelper.AddData, shows a message box on failure and
 * appends a timestamped line to the shared myStreamWriter. Both methods build their fixed text
 * from StringTable entries, so the record layout and the messages depend on those indexes.
 */
using System;
using System.Data;
using System.Windows;
using RepInterFace;
using DBHelper;
using StringResources;

namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Returns the assembled text without writing it anywhere. prRow is a 1-based row number
        /// into the table selected by TableNo. piFilter and bIsHZ do not affect the result.
        /// </summary>
        private string CreateInvoiceXml(RepInterFace.SBInvoice piSBInvoice, string piFilter, short TableNo, int prRow, bool bIsHZ, bool IsFiterKind, string ArrangeMent)
        {
            string myInsertText = "";
            string mySQLText = "";
            string myTableName = "";
            string TypeCode = "";
            string InvNo = "";
            string Buyer = "";
            string BuyerTaxCode = "";
            string BuyerAddress = "";
            string BuyerBankAccounts = "";
            string Seller = "";
            string SellerTaxCode = "";
            string SellerAddress = "";
            string SellerBankAccounts = "";
            System.DateTime myBillDate;
            string cAmount = "";
            string cTaxRate = "";
            string cTax = "";
            string TransportType = "";
            string MemMO2 = "";

            // Invoice string fields pass through EscapeSqlValue before concatenation. Amount,
            // TaxRate, Tax, the date and MemMO2 are not escaped.
            TypeCode = EscapeSqlValue(piSBInvoice.TypeCode);
            InvNo = EscapeSqlValue(piSBInvoice.InvNo);
            Buyer = EscapeSqlValue(piSBInvoice.Buyer);
            BuyerTaxCode = EscapeSqlValue(piSBInvoice.BuyTaxCode);
            BuyerAddress = EscapeSqlValue(piSBInvoice.BuyerAddress);
            BuyerBankAccounts = EscapeSqlValue(piSBInvoice.BuyerAccounts);
            Seller = EscapeSqlValue(piSBInvoice.Seller);
            SellerTaxCode = EscapeSqlValue(piSBInvoice.SellerTaxCode);
            SellerAddress = EscapeSqlValue(piSBInvoice.SellerAddress);
            SellerBankAccounts = EscapeSqlValue(piSBInvoice.SellerAccounts);
            // Kept as a DateTime and formatted with a StringTable pattern only when the record is
            // assembled.
            myBillDate = piSBInvoice.InvDate;
            cAmount = piSBInvoice.Amount.ToString();
            cTaxRate = piSBInvoice.TaxRate.ToString();
            cTax = piSBInvoice.Tax.ToString();
            TransportType = EscapeSqlValue(piSBInvoice.Memo);
            MemMO2 = piSBInvoice.MemoText.ToString();
            // The memo content itself is never written. Only whether MemoText is empty matters,
            // and it selects one of two fixed StringTable entries.
            if (MemMO2 == "")
            {
                MemMO2 = StringTable.Get(360);
            }
            else
            {
                MemMO2 = StringTable.Get(3140);
            }

            myTableName = StringTable.Get(6858);

            string CompanyName = "";
            string cField1 = "";
            string cField2 = "";
            string cField3 = "";
            string cField4 = "";
            string cField5 = "";
            string cField6 = "";
            string cField7 = "";
            string cField8 = "";
            string myInputDate = "";
            string cField10 = "";
            string cField11 = "";
            string cField12 = "";
            string cField13 = "";
            string cField14 = "";

            if (IsFiterKind == false)
            {
                mySQLText = StringTable.Get(6864) + myTableName + StringTable.Get(3660) + TableNo.ToString();
            }
            else
            {
                mySQLText = StringTable.Get(6864) + myTableName + StringTable.Get(3660) + TableNo.ToString();
            }

            // IsFiterKind and ArrangeMent choose only the connection string, because the query
            // text is identical on both branches.
            System.Data.DataTable myTable = GetListDataFromParadoxTable(mySQLText, GetSkpConnectionString(IsFiterKind, ArrangeMent));

            // Row index is prRow - 1, so prRow = 1 reads the first row. A prRow of 0 or greater
            // than the row count makes the DataRowCollection indexer throw, and the table must
            // have at least 15 columns (0–14).
            CompanyName = myTable.Rows[prRow - 1][0].ToString();
            cField1 = myTable.Rows[prRow - 1][1].ToString();
            cField2 = myTable.Rows[prRow - 1][2].ToString();
            cField3 = myTable.Rows[prRow - 1][3].ToString();
            cField4 = myTable.Rows[prRow - 1][4].ToString();
            cField5 = myTable.Rows[prRow - 1][5].ToString();
            cField6 = myTable.Rows[prRow - 1][6].ToString();
            cField7 = myTable.Rows[prRow - 1][7].ToString();
            cField8 = myTable.Rows[prRow - 1][8].ToString();
            // Column 9 is the only table value reformatted, through ToMonthDayYear. The other
            // columns are copied as their ToString() text.
            myInputDate = ToMonthDayYear(myTable.Rows[prRow - 1][9].ToString());
            cField10 = myTable.Rows[prRow - 1][10].ToString();
            cField11 = myTable.Rows[prRow - 1][11].ToString();
            cField12 = myTable.Rows[prRow - 1][12].ToString();
            cField13 = myTable.Rows[prRow - 1][13].ToString();
            cField14 = myTable.Rows[prRow - 1][14].ToString();

            myInsertText = StringTable.Get(7646);
            // cSep joins every value and the StringTable.Get(4512) suffix closes the record. An
            // invoice field containing the separator text would shift the values after it.
            string cSep = StringTable.Get(4502);
            // Values are positional and interleave invoice fields with row columns, for example
            // BuyerAddress, cField1, then SellerAddress. Moving one term shifts every value after
            // it. cField9 does not exist because column 9 becomes myInputDate.
            myInsertText = myInsertText + StringTable.Get(0) + myTableName + cSep +
                TypeCode + cSep +
                InvNo + cSep +
                CompanyName + cSep +
                Buyer + cSep +
                BuyerTaxCode + cSep +
                BuyerAddress + cSep +
                cField1 + cSep +
                SellerAddress + cSep +
                cField2 + cSep +
                Seller + cSep +
                SellerTaxCode + cSep +
                SellerBankAccounts + cSep +
                cField3 + cSep +
                cField4 + cSep +
                cField5 + cSep +
                BuyerBankAccounts + cSep +
                cField6 + cSep +
                cField7 + cSep +
                cField8 + cSep +
                myInputDate + cSep +
                TransportType + cSep +
                myBillDate.ToString(StringTable.Get(1418)) + cSep +
                cAmount + cSep +
                cTaxRate + cSep +
                cTax + cSep +
                cField10 + cSep +
                cField11 + cSep +
                cField12 + cSep +
                MemMO2 + cSep +
                cField13 + cSep +
                cField14 + StringTable.Get(4512);
            return myInsertText;
        }

        /// <summary>
        /// Returns true only when DataHelper.AddData reports success. The other parameters feed
        /// only the log line and message text.
        /// </summary>
        private bool CallSaveToXmlFile(string piSQLText, string piName, string piCode, int prRow)
        {
            bool ret = false;
            string cDebug = "";
            // Log text starts with the current time and is written whatever the outcome.
            cDebug = cDebug + StringTable.Get(366) + System.DateTime.Now.ToString() + StringTable.Get(376);
            try
            {
                // The fixed StringTable.Get(2612) argument is passed on every call, so callers
                // cannot choose it.
                if (DataHelper.AddData(piSQLText, StringTable.Get(2612)))
                {
                    cDebug = cDebug + StringTable.Get(8578) + prRow.ToString() + StringTable.Get(4538) + piName + StringTable.Get(2144) + piCode + StringTable.Get(4550);
                    ret = true;
                }
                else
                {
                    // A false return from AddData and a thrown exception produce the same log text
                    // and message box.
                    cDebug = cDebug + StringTable.Get(8578) + prRow.ToString() + StringTable.Get(4538) + piName + StringTable.Get(2144) + piCode + StringTable.Get(4588);
                    MessageBox.Show(StringTable.Get(8596) + piName + StringTable.Get(2144) + piCode + StringTable.Get(4588));
                    ret = false;
                }
            }
            catch
            {
                // Any exception is swallowed, so callers see only false, and the log records no
                // detail of the error.
                cDebug = cDebug + StringTable.Get(8578) + prRow.ToString() + StringTable.Get(4538) + piName + StringTable.Get(2144) + piCode + StringTable.Get(4588);
                MessageBox.Show(StringTable.Get(8596) + piName + StringTable.Get(2144) + piCode + StringTable.Get(4588));
                ret = false;
            }
            // Writes and flushes after every call, including failures, so the log stays current if
            // the program stops later.
            myStreamWriter.Write(cDebug);
            myStreamWriter.Flush();
            return ret;
        }
    }
}
