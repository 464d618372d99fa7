/*
 * Builds one invoice record string from an SBInvoice and one row of a Paradox table, and logs the
 * outcome of adding a log record. GetInvoiceHeaderSql queries the rows whose BarPRINTERH column
 * equals nErrorMaxLine and takes one of them by a 1-based position. It joins the invoice header
 * fields and that row's ten columns into a single comma-separated string. The string sits inside
 * an fpxx XML element and ends with a NUL character. SaveInvoiceHeader asks DataHelper.AddData to
 * add the record and picks a success or failure message from the result. It then writes a
 * timestamped line through the shared myStreamWriter, which must already be open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Data;
using DBHelper;
using RepInterFace;

namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Returns the record text, not SQL. A missing row or a bad iColumn throws rather than
        /// returning partial text.
        /// </summary>
        private string GetInvoiceHeaderSql(SBInvoice sbInv, string strTableName, short nErrorMaxLine, int iColumn, bool bTestPrint, bool bTestPrintDetail, string strBlankTicketMemo)
        {
            string fileContent;
            string fkzysj;
            string memo, memotext;
            // InvKind 0 selects the quoted RQ column as the second query column, and any other
            // value selects BIRTH. The quoted column name itself, not its value, also becomes the
            // first output field.
            if (sbInv.InvKind == 0)
            {
                fkzysj = PubVariable.CONSTANT_FIRST_FINGER + "RQ" + PubVariable.CONSTANT_AFTER_FINGER;
            }
            else
            {
                fkzysj = PubVariable.CONSTANT_FIRST_FINGER + "BIRTH" + PubVariable.CONSTANT_AFTER_FINGER;
            }

            string typecode = sbInv.TypeCode;
            string invno = sbInv.InvNo;
            string buyer = sbInv.Buyer;
            string buytaxcode = sbInv.BuyTaxCode;
            string buyeraddress = sbInv.BuyerAddress;
            string buyeraccounts = sbInv.BuyerAccounts;

            string seller = sbInv.Seller;
            string sellertaxcode = sbInv.SellerTaxCode;
            string selleraddress = sbInv.SellerAddress;
            string selleraccounts = sbInv.SellerAccounts;
            DateTime invdate = sbInv.InvDate;
            string amount = sbInv.Amount.ToString();

            string taxrate = sbInv.TaxRate.ToString();
            string tax = sbInv.Tax.ToString();
            string sellerfhr = sbInv.Memo;
            memo = sbInv.MemoText.ToString();
            // An empty MemoText picks the first label and any other text picks the second. Only
            // the label is written out, never the memo itself.
            if (memo == "")
                memotext = "销售机打发票";
            else
                memotext = "机打发票";
            string waretaxcode = sbInv.WareName;

            string waresname;
            string waresunit;
            string waresnum;
            string waresprice;
            string waremark;
            string wareorigin;
            string wareline;
            string waredate;
            string warerate;
            string waremodel;

            string querysql;

            // The SELECT list order fixes the column indexes read below: 0 BarPRINTERH, 1 RQ or
            // BIRTH, 2 PNAME and so on up to 9 PZONEH. Reordering it shifts every field. Both
            // branches produce the same text, so bTestPrintDetail only affects the connection
            // chosen below.
            if (bTestPrintDetail == false)
            {
                querysql = "Select " + PubVariable.CONSTANT_FIRST_FINGER + "BarPRINTERH" + PubVariable.CONSTANT_AFTER_FINGER + "," + fkzysj + "," + "PNAME,PPRICE,PNUM,TAXRATE,PMODEL,PUNIT,PMEMO,PZONEH" + " from " + strTableName + " Where " + PubVariable.CONSTANT_FIRST_FINGER + "BarPRINTERH" + PubVariable.CONSTANT_AFTER_FINGER + "= " + nErrorMaxLine.ToString();
            }
            else
            {
                querysql = "Select " + PubVariable.CONSTANT_FIRST_FINGER + "BarPRINTERH" + PubVariable.CONSTANT_AFTER_FINGER + "," + fkzysj + "," + "PNAME,PPRICE,PNUM,TAXRATE,PMODEL,PUNIT,PMEMO,PZONEH" + " from " + strTableName + " Where " + PubVariable.CONSTANT_FIRST_FINGER + "BarPRINTERH" + PubVariable.CONSTANT_AFTER_FINGER + "= " + nErrorMaxLine.ToString();
            }

            DataTable dt = GetListDataFromParadoxTable(querysql, GetSkpConnectionString(bTestPrintDetail, strBlankTicketMemo));
            // iColumn is 1-based, so iColumn 1 reads Rows[0]. A value of 0, or one above the
            // number of returned rows, makes the indexer throw IndexOutOfRangeException.
            wareline = dt.Rows[iColumn - 1][0].ToString();
            waredate = dt.Rows[iColumn - 1][1].ToString();
            // Only the product name goes through DoubleFirstQuote; the other columns are used as
            // ToString returns them.
            waresname = DoubleFirstQuote(dt.Rows[iColumn - 1][2].ToString());
            waresprice = dt.Rows[iColumn - 1][3].ToString();
            waresnum = dt.Rows[iColumn - 1][4].ToString();
            warerate = dt.Rows[iColumn - 1][5].ToString();
            waremodel = dt.Rows[iColumn - 1][6].ToString();
            waresunit = dt.Rows[iColumn - 1][7].ToString();
            waremark = dt.Rows[iColumn - 1][8].ToString();
            wareorigin = dt.Rows[iColumn - 1][9].ToString();

            fileContent = "<?xml version=\"1.0\" encoding=\"GBK\" ?>";
            // Order matters to whatever reads this string. There are 27 comma-joined values, with
            // the row fields mixed among the header fields. The invoice date is written as
            // four-digit year, month and day.
            fileContent = fileContent + "<fpxx zflx=\"0\" version=\"1.0\">" +
                            fkzysj + "," +
                            typecode + "," +
                            invno + "," +
                            wareline + "," +
                            buyer + "," +
                            buytaxcode + "," +
                            buyeraddress + "," +
                            buyeraccounts + "," +
                            seller + "," +
                            sellertaxcode + "," +
                            selleraddress + "," +
                            selleraccounts + "," +
                            waredate + "," +
                            waresname + "," +
                            invdate.ToString("yyyy-MM-dd") + "," +
                            amount + "," +
                            taxrate + "," +
                            tax + "," +
                            sellerfhr + "," +
                            waresprice + "," +
                            waresnum + "," +
                            warerate + "," +
                            memotext + "," +
                            waremodel + "," +
                            waresunit + "," +
                            waremark + "," +
                            wareorigin +
                            "</fpxx>\0";
            return fileContent;
        }

        //写日志表
        private bool SaveInvoiceHeader(String szLogFileName, Int32 iOption, string szRunStyle, string strTableName, int nNewMaxLine)
        {
            bool bret = false;
            string logtext = "";
            // The timestamp uses DateTime.Now in the current culture's default format and prefixes
            // every log line.
            logtext = logtext + "[" + DateTime.Now.ToString() + "] ";
            bool badd;
            try
            {
                // AddData's boolean alone decides success. iOption 0 selects the normal-issue
                // wording, and any other value selects the reprint wording.
                badd = DBHelper.DataHelper.AddData(szLogFileName, "TransLog");
                if (badd)
                {
                    if (iOption == 0)
                    {
                        logtext = logtext + "正常开具 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 成功\r\n";
                    }
                    else
                    {
                        logtext = logtext + "异常重打 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 成功\r\n";
                    }
                    bret = true;
                }
                else
                {
                    if (iOption == 0)
                    {
                        logtext = logtext + "正常开具 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 失败\r\n";
                        // The message box is modal, so the call blocks here until the user
                        // dismisses it. Only after that is the log line written.
                        System.Windows.MessageBox.Show("正常开具失败: " + szRunStyle + ", " + strTableName + " 失败\r\n");
                    }
                    else
                    {
                        logtext = logtext + "异常重打 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 失败\r\n";
                        System.Windows.MessageBox.Show("异常重打失败: " + szRunStyle + ", " + strTableName + " 失败\r\n");
                    }
                    bret = false;
                }
            }
            catch (Exception ex)
            {
                if (iOption == 0)
                {
                    logtext = logtext + "正常开具 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 失败\r\n";
                    System.Windows.MessageBox.Show("正常开具失败: " + szRunStyle + ", " + strTableName + " ERROR:" + ex.ToString());
                }
                else
                {
                    logtext = logtext + "异常重打 " + nNewMaxLine.ToString() + " 条, " + szRunStyle + ", " + strTableName + " 失败\r\n";
                    System.Windows.MessageBox.Show("异常重打失败: " + szRunStyle + ", " + strTableName + " ERROR:" + ex.ToString());
                }
                bret = false;
            }
            // This runs on every path, including after a caught exception, so each call appends
            // exactly one line. Flush pushes it out at once. The method returns true only when
            // AddData returned true.
            myStreamWriter.Write(logtext);
            myStreamWriter.Flush();
            return bret;
        }
    }
}
