using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRASATRA.Toolkit.NetProxyHelper;
using System.IO;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// WebBrowserUPSet.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowserUPSet : UserControl
    {
        Window _win;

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
                string address = "";
                string port = "";
                NetProxyHelper.DidBrowserSetNetProxy(ref address, ref port);
                string filepath = new DirectoryInfo("./").FullName + @"Config\sys\NetworkSet.ini";


                INIHelper.Write("webBrowserUserName", "Value", userName, filepath);
                INIHelper.Write("webBrowserPassword", "Value", pwd, filepath);
                INIHelper.Write("webBrowserAddress", "Value", address, filepath);
                INIHelper.Write("webBrowserPort", "Value", port, filepath);


                _win.Close();
            }
            catch
            {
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
                Button_Click_1(new Object(), new RoutedEventArgs());
            }
        }
    }
}
