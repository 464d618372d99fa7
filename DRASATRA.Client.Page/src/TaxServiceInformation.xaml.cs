using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalneRia.Common.Controls;
using System.Net.NetworkInformation;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// TaxServiceInformation.xaml 的交互逻辑
    /// </summary>
    public partial class TaxServiceInformation : Window
    {
        private string pageUrl = string.Empty;
        private string pingUrl = string.Empty;
        public TaxServiceInformation(string url)
        {
            InitializeComponent();
            pageUrl = url;
            pingUrl = url.Replace("http://", "").Replace("https://", "").Split('/')[0];
        }
        private void min_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 添加缩放功能
            WebBrowserZoomInvoker.AddZoomInvoker(web);

            Ping ping = new Ping();
            PingReply pingReply = null;
            try
            {
                pingReply = ping.Send(pingUrl, 1000);
            }
            catch
            { }
            if (pingReply != null && (pingReply.Status == IPStatus.Success ))
            {
                web.Navigate(pageUrl);
            }
            else
            {
                web.Visibility = System.Windows.Visibility.Collapsed;
                netError.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void netError_Click(object sender, RoutedEventArgs e)
        {
            Ping ping = new Ping();
            PingReply pingReply = null;
            try
            {
                pingReply = ping.Send(pingUrl, 1000);
            }
            catch
            { }
            if (pingReply != null && (pingReply.Status == IPStatus.Success ))
            {
                netError.Visibility = System.Windows.Visibility.Collapsed;
                web.Visibility = System.Windows.Visibility.Visible;
                web.Navigate(pageUrl);

            }
            else
            {
                MessageBox.Show("无法连接该网站！");
            }
        }
    }
}
