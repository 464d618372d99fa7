/*
 * Writes motor vehicle invoices into a data store month by month and logs each step.
 * WriteMotorVehicleInvoiceData walks months 0 to 12 and decides which months to skip. For each
 * kept month it clears that month's old rows (current-year runs only) and then, for each invoice
 * position, calls GetData and passes the result to WriteFile. GetData merges the current SBInvoice
 * record with one row read from a Paradox table into a single string, and WriteFile stores it
 * through DataHelper.AddData. All three log through the shared myStreamWriter, flushing after each
 * write.
 */
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Data;
using DBHelper;
using Microsoft.Win32;

namespace TransData
{
    public partial class DealData
    {
        //根据指定的参数生成字符串
        private string GetData(RepInterFace.SBInvoice mySBInvoice, string socialCredit, short month, int index, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory)
        {
            string aString = "";
            string formerString = "";
            string latterString = "";
            string dataString = "";
            string typeString = "";
            string invNoString = "";


            int iTypeString = mySBInvoice.InvKind;
            typeString = EscapeSqlValue(mySBInvoice.TypeCode);
            invNoString = EscapeSqlValue(mySBInvoice.InvNo);

            string buyer = EscapeSqlValue(mySBInvoice.Buyer);
            string buyerTaxCode = EscapeSqlValue(mySBInvoice.BuyTaxCode);
            string buyerAddress = EscapeSqlValue(mySBInvoice.BuyerAddress);
            string buyerAccounts = EscapeSqlValue(mySBInvoice.BuyerAccounts);

            string seller = mySBInvoice.Seller;
            string sellerTaxCode = mySBInvoice.SellerTaxCode;
            string sellerAddress = EscapeSqlValue(mySBInvoice.SellerAddress);
            string sellerAccounts = EscapeSqlValue(mySBInvoice.SellerAccounts);

            DateTime dateTime = mySBInvoice.InvDate;
            string amount = mySBInvoice.Amount.ToString();
            string taxRate = mySBInvoice.TaxRate.ToString();
            string tax = mySBInvoice.Tax.ToString();
            string memo = EscapeSqlValue(mySBInvoice.Memo);
            string memoText = mySBInvoice.MemoText.ToString();
            // Only the choice between resource strings 360 (empty MemoText) and 3140 (any other
            // text) reaches the output, not the memo text itself.
            if (memoText == "")
            {
                memoText = Account.MFGetErrorMessage.GetErrorString(360);
            }
            else
            {
                memoText = Account.MFGetErrorMessage.GetErrorString(3140);
            }
            string wareName = mySBInvoice.WareName;

            formerString = Account.MFGetErrorMessage.GetErrorString(9206);
            if (!isWriteFormerYears)
            {
                // Both branches build the query from resource strings, formerString and the month
                // number; the connection from GetSkpConnectionString(isWriteFormerYears,
                // directory) picks the source that is read.
                dataString = Account.MFGetErrorMessage.GetErrorString(9212) + formerString + Account.MFGetErrorMessage.GetErrorString(3660) + month.ToString();
            }
            else
            {
                dataString = Account.MFGetErrorMessage.GetErrorString(9212) + formerString + Account.MFGetErrorMessage.GetErrorString(3660) + month.ToString();
            }

            // Each call re-runs the query for the whole month and then uses a single row, so one
            // call is made per invoice.
            DataTable myData = GetListDataFromParadoxTable(dataString, GetSkpConnectionString(isWriteFormerYears, directory));

            string invKindCode = "";
            string invName = "";
            string invCode = "";
            string invNo = "";

            string invBuyer = "";
            string invBuyerTaxCode = "";
            string invBuyerBank = "";
            string invBuyerAccounts = "";

            string invSeller = "";
            string invSellerTaxCode = "";
            string invSellerBank = "";
            string invSellerAccounts = "";

            string invDate = "";
            string invAmount = "";
            string invTaxRate = "";
            string invTax = "";

            string memo1 = "";
            string memo2 = "";
            string memo3 = "";
            string memo4 = "";

            // index is 1-based like MoveToPos, so index 1 reads Rows[0]; an index above the row
            // count throws, and the table rows must line up with the invoice positions.
            invKindCode = myData.Rows[index - 1][0].ToString();

            invBuyer = myData.Rows[index - 1][1].ToString();
            invBuyerTaxCode = myData.Rows[index - 1][2].ToString();
            invBuyerBank = myData.Rows[index - 1][3].ToString();
            invBuyerAccounts = myData.Rows[index - 1][4].ToString();

            invSeller = myData.Rows[index - 1][5].ToString();
            invSellerTaxCode = myData.Rows[index - 1][6].ToString();
            invSellerBank = myData.Rows[index - 1][7].ToString();
            invSellerAccounts = myData.Rows[index - 1][8].ToString();

            latterString = myData.Rows[index - 1][9].ToString();
            invCode = myData.Rows[index - 1][10].ToString();
            invNo = myData.Rows[index - 1][11].ToString();

            invDate = myData.Rows[index - 1][12].ToString();
            invAmount = myData.Rows[index - 1][13].ToString();
            invTaxRate = myData.Rows[index - 1][14].ToString();
            invTax = myData.Rows[index - 1][15].ToString();

            memo1 = myData.Rows[index - 1][16].ToString();
            // Column 17 is stored only as the hash from GetMD5HashFromKeyWords, never as raw text.
            memo2 = GetMD5HashFromKeyWords(myData.Rows[index - 1][17].ToString());
            memo3 = myData.Rows[index - 1][18].ToString();
            memo4 = myData.Rows[index - 1][19].ToString();

            invName = myData.Rows[index - 1][20].ToString();

            // The output order is fixed and does not follow the column order, for example
            // sellerAddress comes right after invBuyerBank, so moving a term changes the layout
            // DataHelper.AddData receives. Resource 4502 sits between each pair of values, 4512
            // ends the string, and the invoice date is formatted with resource 1418.
            aString = Account.MFGetErrorMessage.GetErrorString(10282) + Account.MFGetErrorMessage.GetErrorString(0) + formerString + Account.MFGetErrorMessage.GetErrorString(4502)
                + typeString + Account.MFGetErrorMessage.GetErrorString(4502)
                + invNoString + Account.MFGetErrorMessage.GetErrorString(4502)
                + invKindCode + Account.MFGetErrorMessage.GetErrorString(4502)
                + buyer + Account.MFGetErrorMessage.GetErrorString(4502)
                + buyerTaxCode + Account.MFGetErrorMessage.GetErrorString(4502)
                + invBuyer + Account.MFGetErrorMessage.GetErrorString(4502)
                + invBuyerTaxCode + Account.MFGetErrorMessage.GetErrorString(4502)
                + invBuyerBank + Account.MFGetErrorMessage.GetErrorString(4502)
                + sellerAddress + Account.MFGetErrorMessage.GetErrorString(4502)
                + sellerAccounts + Account.MFGetErrorMessage.GetErrorString(4502)
                + buyerAddress + Account.MFGetErrorMessage.GetErrorString(4502)
                + invBuyerAccounts + Account.MFGetErrorMessage.GetErrorString(4502)
                + invSeller + Account.MFGetErrorMessage.GetErrorString(4502)
                + invSellerTaxCode + Account.MFGetErrorMessage.GetErrorString(4502)
                + invSellerBank + Account.MFGetErrorMessage.GetErrorString(4502)
                + invSellerAccounts + Account.MFGetErrorMessage.GetErrorString(4502)
                + latterString + Account.MFGetErrorMessage.GetErrorString(4502)
                + invCode + Account.MFGetErrorMessage.GetErrorString(4502)
                + invNo + Account.MFGetErrorMessage.GetErrorString(4502)
                + buyerAccounts + Account.MFGetErrorMessage.GetErrorString(4502)
                + invDate + Account.MFGetErrorMessage.GetErrorString(4502)
                + invAmount + Account.MFGetErrorMessage.GetErrorString(4502)
                + invTaxRate + Account.MFGetErrorMessage.GetErrorString(4502)
                + invTax + Account.MFGetErrorMessage.GetErrorString(4502)
                + memo1 + Account.MFGetErrorMessage.GetErrorString(4502)
                + memo2 + Account.MFGetErrorMessage.GetErrorString(4502)
                + memo + Account.MFGetErrorMessage.GetErrorString(4502)
                + dateTime.ToString(Account.MFGetErrorMessage.GetErrorString(1418)) + Account.MFGetErrorMessage.GetErrorString(4502)
                + amount + Account.MFGetErrorMessage.GetErrorString(4502)
                + taxRate + Account.MFGetErrorMessage.GetErrorString(4502)
                + tax + Account.MFGetErrorMessage.GetErrorString(4502)
                + memo3 + Account.MFGetErrorMessage.GetErrorString(4502)
                + memoText + Account.MFGetErrorMessage.GetErrorString(4502)
                + memo4 + Account.MFGetErrorMessage.GetErrorString(4502)
                + invName + Account.MFGetErrorMessage.GetErrorString(4512);

            return aString;
        }

        //数据文件写入
        private bool WriteFile(string EncodeToFile, string InvType, string InvNo, int index)
        {
            bool bFlag = false;
            string strWrite = "";
            // The log entry opens with the current time wrapped in resources 366 and 376; the
            // result text is appended in whichever branch runs below.
            strWrite = strWrite + Account.MFGetErrorMessage.GetErrorString(366) + DateTime.Now.ToString() + Account.MFGetErrorMessage.GetErrorString(376);

            bool result;
            try
            {
                // Resource 2612 is passed as the second argument for every record.
                result = DataHelper.AddData(EncodeToFile, Account.MFGetErrorMessage.GetErrorString(2612));
                if (result)
                {
                    // On success the log names the position, type code and number and ends with
                    // resource 4550; only this path returns true.
                    strWrite += Account.MFGetErrorMessage.GetErrorString(11356) + index.ToString() + Account.MFGetErrorMessage.GetErrorString(4538) + InvType + Account.MFGetErrorMessage.GetErrorString(2144) + InvNo + Account.MFGetErrorMessage.GetErrorString(4550);
                    bFlag = true;
                }
                else
                {
                    // A false return from AddData logs the failure ending 4588 and also shows a
                    // message box, so the user sees each failed record.
                    strWrite += Account.MFGetErrorMessage.GetErrorString(11356) + index.ToString() + Account.MFGetErrorMessage.GetErrorString(4538) + InvType + Account.MFGetErrorMessage.GetErrorString(2144) + InvNo + Account.MFGetErrorMessage.GetErrorString(4588);
                    System.Windows.MessageBox.Show(Account.MFGetErrorMessage.GetErrorString(11372) + InvType + Account.MFGetErrorMessage.GetErrorString(2144) + InvNo + Account.MFGetErrorMessage.GetErrorString(4588));
                    bFlag = false;
                }
            }
            catch (System.Exception e)
            {
                // An exception gets the same log text as a false return, but the message box ends
                // with resource 4644 and the exception text instead.
                strWrite += Account.MFGetErrorMessage.GetErrorString(11356) + index.ToString() + Account.MFGetErrorMessage.GetErrorString(4538) + InvType + Account.MFGetErrorMessage.GetErrorString(2144) + InvNo + Account.MFGetErrorMessage.GetErrorString(4588);
                System.Windows.MessageBox.Show(Account.MFGetErrorMessage.GetErrorString(11372) + InvType + Account.MFGetErrorMessage.GetErrorString(2144) + InvNo + Account.MFGetErrorMessage.GetErrorString(4644) + e);
                bFlag = false;
            }
            
            // The log write comes after the try/catch, so it runs on success, failure and
            // exception alike; flushing keeps each entry on disk even if a later record stops the
            // program.
            myStreamWriter.Write(strWrite);
            myStreamWriter.Flush();//清空缓冲区字符并使其字符写入基础流，然后同时清空基础流

            return bFlag;
        }

        //按月写入机动车发票数据
        public bool WriteMotorVehicleInvoiceData(RepInterFace.SBInvoice mySBInvoice, bool isFirstTimeEnterSystem, bool isWriteFormerYears, string directory)
        {
            bool result = false;
            string logString = "";
            string socialCredit = "";

            if (isWriteFormerYears)
            {
                // For former years the invoice source is pointed at directory first; if
                // CheckDirectory rejects it, nothing is written and false is returned.
                mySBInvoice.XMLFilePath = directory;
                if (!CheckDirectory(directory))
                {
                    return false;
                }
            }

            // Kind 12 is set once before the loop and stays for every month.
            mySBInvoice.InvKind = 12;
            // The range includes month 0, so there are 13 passes.
            for (short month = 0; month <= 12; month++)
            {
                // Month must be set before Count is read, because Count is taken per month.
                mySBInvoice.Month = month;
                int count = mySBInvoice.Count;
                // Empty months are logged and skipped before any date check, and they never set
                // result to true.
                if (count == 0)
                {
                    WriteNoDataLog(month, isWriteFormerYears);
                    continue;
                }

                if (isFirstTimeEnterSystem)
                {
                    // On a first run, months later than the current value (the date formatted by
                    // resource 6460, as a short) are skipped without setting result, so a first
                    // run where every month is skipped or empty returns false.
                    if (month > Convert.ToInt16(DateTime.Now.ToString(Account.MFGetErrorMessage.GetErrorString(6460))))
                    {
                        continue;
                    }
                }
                else
                {
                    // This applies only to current-year runs. In the start year, months before
                    // characters 4–5 of GetStartDate are skipped, so a start date with "03" there
                    // skips months 0–2; months after the current value are also skipped. Either
                    // skip counts as success, and former-year runs pass through here unfiltered.
                    if (!isWriteFormerYears
                        && ((GetStartDate().Substring(0, 4) == DateTime.Now.ToString("yyyy") && month < Convert.ToInt16(GetStartDate().Substring(4, 2)))
                        || month > Convert.ToInt16(DateTime.Now.ToString(Account.MFGetErrorMessage.GetErrorString(6460)))))
                    {
                        result = true;
                        continue;
                    }
                }

                // The social credit value is fetched per month and is used only to build that
                // month's delete statement.
                socialCredit = GetSocialCredit(month, isFirstTimeEnterSystem, isWriteFormerYears, directory);
                if (!isWriteFormerYears)
                {
                    // Old rows for the month are removed before new ones are added, so a re-run
                    // does not duplicate them. A failed delete returns false at once, while months
                    // already written stay in place.
                    if (!DeleteMonthData(GetDeleteString(month, socialCredit, isFirstTimeEnterSystem, isWriteFormerYears), month))
                    {
                        return false;
                    }
                }

                // Positions run 1..count to match the 1-based MoveToPos and the Rows[index - 1]
                // lookup in GetData.
                for (int index = 1; index <= count; index++)
                {
                    logString = "";
                    logString = logString + Account.MFGetErrorMessage.GetErrorString(366) + DateTime.Now.ToString() + Account.MFGetErrorMessage.GetErrorString(376);
                    logString = logString + Account.MFGetErrorMessage.GetErrorString(11392) + index.ToString() + Account.MFGetErrorMessage.GetErrorString(6494);
                    myStreamWriter.Write(logString);
                    myStreamWriter.Flush();

                    // MoveToPos must come before GetData, since GetData and the TypeCode/InvNo
                    // arguments all read the current record.
                    mySBInvoice.MoveToPos(index);
                    // WriteFile's return value is not checked, so the loop goes on past a failed
                    // record; that failure appears only in the log and the message box.
                    WriteFile(GetData(mySBInvoice, socialCredit, month, index, isFirstTimeEnterSystem, isWriteFormerYears, directory), mySBInvoice.TypeCode, mySBInvoice.InvNo, index);
                }
                // Once a month has been processed it counts as success even if single records
                // failed.
                result = true;
            }

            return result;
        }
    }
}
