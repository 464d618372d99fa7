/*
 * Exports invoice data for a chosen month, or for the whole year, as XML into a folder, using a
 * COM invoice device created from a fixed CLSID. The month list is rebuilt each time its drop-down
 * opens, and the folder comes from a folder browser. The export button does nothing until both are
 * set. Start-up and export lines go to the static DealData.myStreamWriter log. Each export
 * connects, checks RetCode, writes, disconnects and then resets the floating-point control word
 * through _controlfp.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Data.SqlClient;
using DBHelper;
using Invoice;
using BaseForm;
using MainForm;
namespace MainForm
{
    /// <summary>
    /// InvoiceSendingDataOut.xaml 的交互逻辑
    /// </summary>
    public partial class InvoiceSendingDataOut : UserControl
    {
        /// <summary>
        /// _controlfp is the C runtime call that sets the floating-point control word: the bits
        /// selected by mask are replaced with those in n, and the resulting word is returned. It is
        /// bound with the Cdecl convention to match the runtime.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msvcr70.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        /// <summary>
        /// NoInlining keeps this a separate method call; its one caller runs it right after
        /// DisconnectKP.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RedirectFloatingPointExceptions()
        {
            _controlfp(0x9001F, 0xfffff);
        }

        public InvoiceSendingDataOut()
        {
            TransData.DealData dealdata = new TransData.DealData();
            string LogInfo = "";
            // InitializeLog runs before the Write below, which goes to the static myStreamWriter
            // shared through DealData rather than to a per-instance writer. Flush pushes the text
            // out at once instead of leaving it in the writer's buffer.
            dealdata.InitializeLog();
            InitializeComponent();
            LogInfo = LogInfo + "================程序启动,开始读取配置文件================" + DateTime.Now.ToString() + "\r\n";
            LogInfo = LogInfo + "================读取配置文件完成================\r\n";
            TransData.DealData.myStreamWriter.Write(LogInfo);
            TransData.DealData.myStreamWriter.Flush();
        }
        private void SelectedMonthComboBox_DropDownOpened(object sender, System.EventArgs e)
        {
            // The list is cleared and rebuilt on every opening, so it follows the current date.
            // Index 0 is the yearly summary and index i is month i, up to the current month. In
            // April the list is 年度汇总, 1月, 2月, 3月, 4月, five items, and SendDataOut_Click passes
            // SelectedIndex straight on as the month.
            SelectedMonthComboBox.Items.Clear();
            int month = Convert.ToInt32(DateTime.Now.ToString("MM"));
            for (int i = 0; i <= month; i++)
            {
                string item = i.ToString() + "月";
                if (i == 0)
                {
                    item = "年度汇总";
                }
                SelectedMonthComboBox.Items.Add(item);
            }
        }

        private void Directory_Click(object sender, RoutedEventArgs e)
        {
            string APPPATH = AppDomain.CurrentDomain.BaseDirectory + "Config//BaseConfig.ini";
            IniFiles ini = new IniFiles(APPPATH);
            string nsrsbh = ini.ReadString("ProgrammSetting", "NSRSBH");

            System.Windows.Forms.FolderBrowserDialog FolderDialog = new System.Windows.Forms.FolderBrowserDialog();

            // The result of ShowDialog is not checked. A fresh dialog that is cancelled leaves
            // SelectedPath empty, and SendDataOut_Click then stops with the path prompt.
            FolderDialog.ShowDialog();

            DirectoryText.Text = FolderDialog.SelectedPath;
        }

        private void SendDataOutButton_Click(object sender, RoutedEventArgs e)
        {
            string LogInfo = "";
            //判断是否选择月份
            if (SelectedMonthComboBox.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show("请选择输出月份.");
            }
            else if (DirectoryText.Text == "")
            {
                System.Windows.MessageBox.Show("请选择接口备案文件保存路径.");
            }
            else
            {
                // A new device object is created on each click. ConnectKP is called only when
                // RetCode is not already 1. After that, 0 and 1001 to 1005 each get their own
                // message box, other codes show nothing, and only 1 goes on to the export.
                var interface1 = RepInterFace.SBInvoiceDevice.Create(Type.GetTypeFromCLSID(new Guid("F9DBB68C-05E2-40D0-91C8-A343714A934F")));
                if (!(interface1.RetCode == 1))
                {
                    interface1.ConnectKP();
                }
                if (interface1.RetCode == 0)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "请联系开发商.=============";
                    System.Windows.MessageBox.Show(message);
                }
                if (interface1.RetCode == 1001)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "，税盘服务器连接失败.=============";
                    System.Windows.MessageBox.Show(message);
                }
                if (interface1.RetCode == 1002)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "，服务器端口连接失败.=============";
                    System.Windows.MessageBox.Show(message);
                }
                if (interface1.RetCode == 1003)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "，向plutus传送信息数据为空.=============";
                    System.Windows.MessageBox.Show(message);
                }
                if (interface1.RetCode == 1004)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "，向plutus传送信息服务器返回为空.=============";
                    System.Windows.MessageBox.Show(message);
                }
                if (interface1.RetCode == 1005)
                {
                    string message = "=============连接KP出现未知错误.失败代码：" + interface1.RetCode.ToString() + "，无法生成BIN格式数据.=============";
                    System.Windows.MessageBox.Show(message);
                }

                if (interface1.RetCode == 1)
                {
                    // Month takes the list index directly, so 0 asks for the yearly summary and 3
                    // for March; the log line below records which.
                    interface1.Month = Convert.ToInt16(SelectedMonthComboBox.SelectedIndex);
                    if (SelectedMonthComboBox.SelectedIndex != 0)
                    {
                        LogInfo = LogInfo + "================程序启动,开始读取配置文件================" + DateTime.Now.ToString() + "\r\n";
                        LogInfo = LogInfo + "================导出" + Convert.ToInt16(SelectedMonthComboBox.SelectedIndex) + "月数据.================\r\n";
                    }
                    else
                    {
                        LogInfo = LogInfo + "================程序启动,开始读取配置文件================" + DateTime.Now.ToString() + "\r\n";
                        LogInfo += "================导出年度数据.================\r\n";
                    }
                    TransData.DealData.myStreamWriter.Write(LogInfo);
                    TransData.DealData.myStreamWriter.Flush();
                    interface1.XMLFilePath = DirectoryText.Text;
                    // WriteSInvXML uses the folder set in XMLFilePath just before; a RetCode of
                    // 5001 afterwards is the only value reported as success.
                    interface1.WriteSInvXML();
                    if (interface1.RetCode == 5001)
                    {
                        System.Windows.MessageBox.Show("导出成功.");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("导出失败");
                    }
                }
                // DisconnectKP and the control word reset run on every path past the two input
                // checks, whether or not the connection or the export succeeded.
                interface1.DisconnectKP();
                RedirectFloatingPointExceptions();
            } 
        }
    }

    /// <summary>
    /// One SBInvoice is created during type initialization and shared through getInstance. The
    /// private constructor prevents instances of SharedSBInvoice.
    /// </summary>
    public class SharedSBInvoice
    {
        private static RepInterFace.SBInvoice invoice = RepInterFace.SBInvoiceDevice.Create(Type.GetTypeFromCLSID(new Guid("F9DBB68C-05E2-40D0-91C8-A343714A934F")));
        private SharedSBInvoice()
        {
        }
        public static RepInterFace.SBInvoice getInstance()
        {
            return invoice;
        }
    }
}
