/*
 * Hosts the main menu control. The enter button opens a 750 by 500 BaseForm.MainWindow dialog
 * titled 单据冲红与作废 with a FormerYearsInvoiceManagement control inside. A progress bar steps from 0
 * to 100 when the control loads and when the test button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using BaseForm;
using System.Windows.Controls;
using MainForm;

namespace MainForm
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : UserControl
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void EnterButton_Click(object sender, RoutedEventArgs e)
        {
            TransData.DealData dealdata = new TransData.DealData();
            
            //判断是否选择了在线开票
            if (OpenCardWriteData.IsChecked.Value)
            {
                // IsChecked is a nullable bool, so .Value needs the box to be checked or
                // unchecked, not indeterminate. Both branches show the same dialog; this one first
                // creates a device object from the same CLSID.
                var interface1 = RepInterFace.SBInvoiceDevice.Create(Type.GetTypeFromCLSID(new Guid("F9DBB68C-05E2-40D0-91C8-A343714A934F")));                              
                BaseForm.MainWindow window = new BaseForm.MainWindow("单据冲红与作废");
                FormerYearsInvoiceManagement formeryearinvoicemanagement = new FormerYearsInvoiceManagement();
                Grid gridMain = window.GetGrid();
                gridMain.Children.Add(formeryearinvoicemanagement);
                window.Height = 500;
                window.Width = 750;
                // ShowDialog blocks this handler until the dialog is closed.
                window.ShowDialog();
            }
            else
            {
                BaseForm.MainWindow window = new BaseForm.MainWindow("单据冲红与作废");
                FormerYearsInvoiceManagement formeryearinvoicemanagement = new FormerYearsInvoiceManagement();                
                Grid gridMain = window.GetGrid();
                gridMain.Children.Add(formeryearinvoicemanagement);               
                window.Height = 500;
                window.Width = 750;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so that method can be handed to
        /// Dispatcher.Invoke as a delegate together with the property and value arguments.
        /// </summary>
        private delegate void SetValueCallback(System.Windows.DependencyProperty dp, object value);
        private void RunProgressBar(int max, int min)
        {
            //设置进度条初始值、最大值
            DataTransferringProgressBar.Minimum = 0;
            // Minimum is fixed at 0 and Value is reset, so each run starts empty and climbs to
            // max.
            DataTransferringProgressBar.Maximum = max;
            DataTransferringProgressBar.Value = 0;


            //用于记录当前进度值的变量
            double progressValue = 0;
            //用于后台执行的委托
            
            SetValueCallback work = DataTransferringProgressBar.SetValue;
            // The loop ends only when Value equals Maximum exactly. progressValue rises by 1 per pass, so
            // with max 100 that is 100 passes of 50 ms, about 5 seconds. Each step is queued at
            // Background priority.
            do
            {
                //为变量赋值
                progressValue += 1;
                //为后台操作添加小小的延时
                System.Threading.Thread.Sleep(50);
                //执行后台任务
                this.Dispatcher.Invoke(work, DispatcherPriority.Background, ProgressBar.ValueProperty, progressValue);                
                
            } while (DataTransferringProgressBar.Value != DataTransferringProgressBar.Maximum);
        }
        private void TestProgressBar_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same 100-step animation as the Loaded handler.
            this.RunProgressBar(100, 0);
        }

        private void FormerYearsInvoiceManagement_Click(object sender, RoutedEventArgs e)
        {
            FormerYearsInvoiceManagement invoice = new FormerYearsInvoiceManagement();
        }

        private void DataSendOut_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load of the control runs the full animation before this handler returns.
            this.RunProgressBar(100, 0);            
        }
    }
}
