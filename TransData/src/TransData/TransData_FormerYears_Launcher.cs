/*
 * Opens the former-years invoice management and invoice sending views in a 750 by 500 modal host
 * window, and syncs the current year's invoice data from a COM invoice device through DealData.
 * The sync first sets up logging and writes system information. It then connects to the device and
 * writes three invoice categories in order, stopping at the first failed write. It reports the
 * result as a returned message, with a message box after the writes.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using MainForm;
using BaseForm;
using RepInterFace;
using DBHelper;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace TransData
{
    public class TransData_FormerYears_Launcher
    {
        [DllImport("msvcr70.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 _controlfp(Int32 n, Int32 mask);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetFloatingPointControl()
        {
            // Runs after the device is disconnected and sets the floating-point control word to
            // fixed values; the return value is ignored.
            _controlfp(589855, 1048575);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UserControl GetTransDataWindow()
        {
            return new MainForm.FormerYearsInvoiceManagement();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UserControl GetSendingOutWindow()
        {
            return new MainForm.InvoiceSendingDataOut();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InitializeCurrentYearData()
        {
            string result = "";
            DealData dealData = new DealData();
            dealData.InitializeLog();
            bool isFirstTime = dealData.isFirstTimeEnterSystem();
            bool flag = false;
            string text = "";
            // Stays 0 until the COM object is created, so the catch can tell a missing or stopped
            // interface service from a later device error.
            int step = 0;
            dealData.WriteSystemInformationToINI();
            try
            {
                RepInterFace.SBInvoice invoice = SBInvoiceDevice.Create(Type.GetTypeFromCLSID(new Guid("{0E5AA65F-F214-41E9-A934-6B00A0C25C40}")));
                step++;
                invoice.ConnectKP();
                result = dealData.IsConnectionGoldTaxCard(invoice);
                // Because && short-circuits, freight and motor vehicle data are written only if
                // the category before succeeded, and the sync date is recorded only when all three
                // succeed; isFirstTime, flag and text go unchanged to each call.
                if (dealData.WriteSpecialCommonInvoiceData(invoice, isFirstTime, flag, text) && dealData.WriteFreightInvoiceData(invoice, isFirstTime, flag, text) && dealData.WriteMotorVehicleInvoiceData(invoice, isFirstTime, flag, text))
                {
                    dealData.RecordNowDateToINI();
                    result = "进销项发票导入完成！";
                    System.Windows.MessageBox.Show("发票同步完成！");
                }
                else
                {
                    result = "进销项发票导入出错，请重新连接金税盘后导入数据！";
                    System.Windows.MessageBox.Show("进销项发票导入出错，请重新连接金税盘后导入数据！");
                }

                // Not reached when a call above throws, since the catch neither disconnects nor
                // resets the control word.
                invoice.DisconnectKP();
                ResetFloatingPointControl();
            }
            catch
            {
                if (step == 0)
                {
                    result = "未安装进销项接口服务或接口服务未启动！";
                }
                else
                {
                    result = "金税盘连接异常！";
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartFormerYearsMain()
        {
            // The view is added to the host's grid before ShowDialog, which blocks until the
            // window is closed.
            BaseForm.MainWindow mainWindow = new BaseForm.MainWindow("历年发票管理");
            System.Windows.Controls.Grid grid = mainWindow.GetGrid();
            grid.Children.Add(GetTransDataWindow());
            mainWindow.Height = 500.0d;
            mainWindow.Width = 750.0d;
            mainWindow.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartSendingOutMain()
        {
            BaseForm.MainWindow mainWindow = new BaseForm.MainWindow("发票发送");
            System.Windows.Controls.Grid grid = mainWindow.GetGrid();
            grid.Children.Add(GetSendingOutWindow());
            mainWindow.Height = 500.0d;
            mainWindow.Width = 750.0d;
            mainWindow.ShowDialog();
        }
    }
}
