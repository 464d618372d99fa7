using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using InvoiceExport2;
using ResourceStrings;
using FormerYearsInvoiceManagement;
using RepInterFace;

namespace InvoiceExport
{
    internal partial class DataSyncer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExportInvoices(SBInvoice e, bool n, bool o, string u)
        {
            bool flag = true;
            bool flag2 = false;
            InvoiceLogWriter invoiceLogWriter = new InvoiceLogWriter();
            DealINI dealINI = new DealINI(ConstDefinition.configdateINIDirectory);
            if (o)
            {
                e.XMLFilePath = u;
                if (!this.CheckTaxCode(e, u, flag2))
                {
                    return false;
                }
            }
            SQLiteConnection sQLiteConnection = new SQLiteConnection(StringTable.GetString(28926) + ConstDefinition.dbName);
            sQLiteConnection.SetPassword(ConstDefinition.dbPassword);
            if (sQLiteConnection.State == ConnectionState.Closed)
            {
                sQLiteConnection.Open();
            }
            using (SQLiteTransaction sQLiteTransaction = sQLiteConnection.BeginTransaction())
            {
                using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
                {
                    try
                    {
                        string text = invoiceLogWriter.ReadSettingsSummary();
                        string text2 = InvoiceLogWriter.BuildIniPath(dealINI);
                        short num = Convert.ToInt16(text.Substring(0, 4));
                        short num2 = Convert.ToInt16(text2.Substring(0, 4));
                        if (text2.Equals(StringTable.GetString(29034)))
                        {
                            text2 = e.CardTime;
                            num2 = Convert.ToInt16(e.CardTime.Substring(0, 4));
                        }
                        if (text.Equals(StringTable.GetString(28984)))
                        {
                            text = e.CardTime.Substring(0, 4) + StringTable.GetString(43104);
                            num = Convert.ToInt16(e.CardTime.Substring(0, 4));
                        }
                        short num3 = 11;
                        string text3 = invoiceLogWriter.FormatExpiryDate(num2, Convert.ToInt16(text2.Substring(4, 2)), Convert.ToInt16(text2.Substring(6, 2)), true);
                        string[] array = InvoiceLogWriter.SplitDateRange(text, text3);
                        if (!o)
                        {
                            InvoiceLogWriter.RunPeriodQueries(num3, sQLiteCommand, text, text3, e.CardTime);
                            InvoiceLogWriter.RunCleanupScript(num3, sQLiteConnection, sQLiteCommand, array[1]);
                        }
                        InvoiceLogWriter.SetTotalCount(this.SumInvoiceCounts(e, text, text2, invoiceLogWriter, n, o, u, num3));
                        InvoiceLogWriter.LastAmount = 0.0;
                        InvoiceLogWriter.PageSize = num3;
                        e.InvKind = (int)num3;
                        for (short num4 = num; num4 <= num2; num4 += 1)
                        {
                            e.Year = (int)num4;
                            for (short num5 = 1; num5 <= 12; num5 += 1)
                            {
                                e.Month = (int)num5;
                                InvoiceLogWriter.SelectedYear = num5;
                                int count = e.Count;
                                if (o || (num4 != num || num5 >= Convert.ToInt16(text.Substring(4, 2))) && (num4 != num2 || num5 <= Convert.ToInt16(text2.Substring(4, 2))))
                                {
                                    this.WriteTypedLog(num4, num5, o, 11, count);
                                    if (count != 0)
                                    {
                                        this.WriteResultLog(num5, num4, n, o, u);
                                        for (int i = 1; i <= count; i++)
                                        {
                                            string text4 = "";
                                            e.MoveToPos(i);
                                            InvoiceLogWriter.fileSizeLimit += 1L;
                                            InvoiceLogWriter.LastAmount = InvoiceLogWriter.LastAmount + 1.0;
                                            InvoiceLogWriter.WriteLog(StringTable.GetString(33266) + e.TypeCode + StringTable.GetString(22874) + e.InvNo);
                                            if (!o && ((e.InvDate.Month == Convert.ToInt32(e.CardTime.Substring(4, 2)) && e.InvDate.Year == Convert.ToInt32(e.CardTime.Substring(0, 4)) && e.InvDate < Convert.ToDateTime(array[0]) && e.Zfbz.ToString() == StringTable.GetString(1106)) || ((e.InvDate.Month != Convert.ToInt32(e.CardTime.Substring(4, 2)) && e.InvDate < Convert.ToDateTime(array[0])) || e.InvDate > Convert.ToDateTime(text3))))
                                            {
                                                InvoiceLogWriter.fileSizeLimit -= 1L;
                                                InvoiceLogWriter.WriteLog(StringTable.GetString(30298));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    text4 = this.BuildInvoiceText(e, num3, num4.ToString(), num5, i, n, o, dealINI, u);
                                                    sQLiteCommand.CommandText = text4;
                                                    sQLiteCommand.ExecuteNonQuery();
                                                    if (dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23050) || dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23058))
                                                    {
                                                        InvoiceLogWriter.WriteLog(StringTable.GetString(30312));
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    flag = false;
                                                    InvoiceLogWriter.failureCount += 1L;
                                                    InvoiceLogWriter.fileSizeLimit -= 1L;
                                                    string text5 = StringTable.GetString(30326) + e.TypeCode + StringTable.GetString(22874) + e.InvNo + StringTable.GetString(22874) + ex.Message;
                                                    MessageBox.Show(text5);
                                                    InvoiceLogWriter.WriteLog(text5 + StringTable.GetString(26470) + text4);
                                                    continue;
                                                }
                                                int detailCount = e.DetailCount;
                                                for (int j = 1; j <= detailCount; j++)
                                                {
                                                    e.GetDetails(j);
                                                    string text6 = j.ToString();
                                                    string itemTaxCode = "";
                                                    string itemName = e.ItemName;
                                                    string itemKind = "";
                                                    string text7 = (Convert.ToDouble(this.TaxRate) / 100.0).ToString();
                                                    string text8 = e.ItemPrice.ToString();
                                                    string text9 = (e.ItemPrice * (Convert.ToDouble(this.TaxRate) / 100.0)).ToString();
                                                    if (itemTaxCode != StringTable.GetString(30352))
                                                    {
                                                        e.Wares_Price.ToString();
                                                    }
                                                    try
                                                    {
                                                        sQLiteCommand.CommandText = invoiceLogWriter.BuildInvoiceRecordText(StringTable.GetString(30598), e.TypeCode, e.InvNo, text6, itemTaxCode, itemName, text8, text7, text9, itemKind, e.InvDate, i, j);
                                                        sQLiteCommand.ExecuteNonQuery();
                                                        if (dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23050) || dealINI.INIReadValue(StringTable.GetString(5268), StringTable.GetString(5282)) == StringTable.GetString(23058))
                                                        {
                                                            InvoiceLogWriter.WriteLog(StringTable.GetString(33274));
                                                        }
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        flag = false;
                                                        string text10 = StringTable.GetString(33296) + e.TypeCode + StringTable.GetString(22874) + e.InvNo + StringTable.GetString(22874) + ex2.Message;
                                                        MessageBox.Show(text10);
                                                        InvoiceLogWriter.WriteLog(text10);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        sQLiteTransaction.Commit();
                    }
                    catch (Exception ex3)
                    {
                        flag = false;
                        string text11 = e.TypeCode + StringTable.GetString(22874) + e.InvNo + StringTable.GetString(22874) + ex3.Message;
                        MessageBox.Show(text11);
                        InvoiceLogWriter.WriteLog(text11);
                        InvoiceLogWriter.fileSizeLimit = 0L;
                        InvoiceLogWriter.failureCount = 0L;
                        sQLiteTransaction.Rollback();
                    }
                }
            }
            if (sQLiteConnection.State != ConnectionState.Closed)
            {
                sQLiteConnection.Close();
            }
            return flag;
        }
    }
}
