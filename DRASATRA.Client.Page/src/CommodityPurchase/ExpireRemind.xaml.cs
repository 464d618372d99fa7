using System.Windows;
using System.Windows.Controls;

namespace CommodityPurchase
{
    /// <summary>
    /// 试用或使用期提醒，可转到购买（续费）
    /// </summary>
    public partial class ExpireRemind : UserControl
    {
        /// <summary>
        /// 承载本提示的窗体
        /// </summary>
        public Window _win;
        /// <summary>
        /// 用户选择了购买或续费
        /// </summary>
        public bool isPurchase;

        /// <param name="msg">提示内容</param>
        /// <param name="type">0购买，1续费</param>
        public ExpireRemind(string msg, int type)
        {
            InitializeComponent();
            message.Text = msg;
            btnPurchase.Content = type == 1 ? "续费" : "购买";
        }

        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            isPurchase = true;
            _win.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
