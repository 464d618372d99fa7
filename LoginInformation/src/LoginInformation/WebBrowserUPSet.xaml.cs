/*
 * User control placed in a host window that saves proxy credentials. On save it requires a user
 * name and password, asks NetProxyHelper for the browser's proxy address and port, writes all four
 * values to NetworkSet.ini, and closes the window. Pressing Enter runs the same save, and any
 * exception during it shows an ini write error and still closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LoginInformation.Common;
using DRASATRA.Toolkit.NetProxyHelper;
using System.IO;




namespace LoginInformation
{
    /// <summary>
    /// WebBrowserUPSet.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserUPSet : UserControl
    {
        private Window _win;
        public WebBrowserUPSet(Window win)
        {
            InitializeComponent();
            _win = win;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(tbUserName.Text))
                {
                    MessageBox.Show("用户名不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (string.IsNullOrEmpty(tbPassword.Password))
                {
                    MessageBox.Show("密码不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                string userName = tbUserName.Text;
                string pwd = tbPassword.Password;

                String webBrowserAddress = "";
                String webBrowserPort = "";
                // Both strings start empty and are passed by ref; whatever the helper leaves in
                // them is written to the file as is.
                NetProxyHelper.DidBrowserSetNetProxy(ref webBrowserAddress, ref webBrowserPort);

                // Resolved from the current working directory, not the application base directory,
                // so it points at the same file as NetworkSet only when the two match.
                string iniPath = new DirectoryInfo("./").FullName + "Config\\sys\\NetworkSet.ini";
                INIHelper.Write("webBrowserUserName", "Value", userName, iniPath);
                INIHelper.Write("webBrowserPassword", "Value", pwd, iniPath);
                INIHelper.Write("webBrowserAddress", "Value", webBrowserAddress, iniPath);
                INIHelper.Write("webBrowserPort", "Value", webBrowserPort, iniPath);

                _win.Close();
            }
            catch
            {
                // Any failure in the block, including the proxy lookup, is reported as an ini
                // write error, and the window closes anyway.
                MessageBox.Show("ini文件写入出错", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                _win.Close();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }

        private void OnMyKeydown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marks Return as handled so it goes no further once the save runs.
                e.Handled = true;
                // Button_Click_1 does not use its sender or arguments, so placeholder objects are
                // enough here.
                this.Button_Click_1(new object(),new RoutedEventArgs());
            }
        }
    }
}
