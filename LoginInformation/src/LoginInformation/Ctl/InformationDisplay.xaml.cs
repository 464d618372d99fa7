using System.Windows;
using System.Windows.Controls;
using WebPageTemplate;

namespace LoginInformation.Ctl
{
    /// <summary>
    /// 信息中心页面：标题、返回，下方为网页（WebPageTemplateControl）
    /// </summary>
    public partial class InformationDisplay : UserControl
    {
        private Grid _grid1;
        private Grid _grid2;
        private Grid _grid3;

        /// <param name="url">信息中心地址</param>
        /// <param name="grid2">链接内容区</param>
        /// <param name="grid1">首页区，返回时显示</param>
        /// <param name="grid3">本页所在区</param>
        /// <param name="id">用户ID</param>
        public InformationDisplay(string url, Grid grid2, Grid grid1, string title, Grid grid3, string id, Window window, string userInfo)
        {
            InitializeComponent();
            _grid1 = grid1;
            _grid2 = grid2;
            _grid3 = grid3;
            titles.Text = title;
            page.Content = new WebPageTemplateControl(url, window, userInfo);
        }

        /// <summary>
        /// 返回首页
        /// </summary>
        private void back_Click(object sender, RoutedEventArgs e)
        {
            _grid3.Children.Clear();
            _grid3.Visibility = Visibility.Hidden;
            _grid2.Visibility = Visibility.Hidden;
            _grid1.Visibility = Visibility.Visible;
        }
    }
}
