using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// SuspensionPage.xaml 的交互逻辑
    /// </summary>
    public partial class SuspensionPage : Window
    {
        Window _main = new Window();
        public SuspensionPage(Window main)
        {
            InitializeComponent();
            double width = SystemParameters.PrimaryScreenWidth;
            double heigth = SystemParameters.PrimaryScreenHeight;
            this.Topmost = true;
            this.Left = width - 30;
            this.Top = heigth / 2;
            _main = main;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception)
            { }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (_main.WindowState == WindowState.Minimized)
            {
                _main.WindowState = WindowState.Normal;
            }
            _main.Visibility = System.Windows.Visibility.Visible;
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            MessageBoxResult r = MessageBox.Show("确定要关闭吗?", "退出", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (r == MessageBoxResult.Yes)
            {
                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(currentProcess.ProcessName);
                foreach (System.Diagnostics.Process process in processes)
                {
                    if (process.Id == currentProcess.Id)
                    { process.Kill(); }
                }
            }
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_main.WindowState == WindowState.Minimized)
                _main.WindowState = WindowState.Normal;
            _main.Visibility = System.Windows.Visibility.Visible;
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            _main.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
