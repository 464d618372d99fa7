/*
 * A window shell that shows a title, paints its background from a skin image chosen in an INI
 * file, and hands its inner grid to callers for content. The constructor sets the title. On load,
 * a missing skin file falls back to a bundled default. Dragging with the left button moves the
 * window, and x_Click closes it.
 */
namespace DRASATRA.Client.Page
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using DRASATRA.Client.Page.Common;
    using System.IO;
    
    /// <summary>
    /// BaseForm1.xaml 的交互逻辑   
    /// </summary>
    public partial class BaseForm1 : Window
    {
        #region 属性
        /// <summary>
        /// The skin settings file, built from the application base directory and read only in
        /// Window_Loaded.
        /// </summary>
        string imagepath = AppDomain.CurrentDomain.BaseDirectory + @"config\sys\SysConfig.ini";
        #endregion

        #region 构造方法

        public BaseForm1()
        {
            this.InitializeComponent();
        }
        public BaseForm1(string titleStr)
        {
            this.InitializeComponent();
            // Sets both the window title and the visible TitleName text, so the two always match.
            this.Title = titleStr;
            this.TitleName.Text = titleStr;
        }
        #endregion

        #region 事件方法

        /// <summary>
        /// 窗体移动
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string imgname = "WindowBackground"; //保存皮肤键名
            string path = INIHelper.Read(imgname, "path", imagepath);//读取保存的路径
            // File.Exists is false for an empty or null stored value as well, so an unset entry
            // also falls back to the default skin.
            if (!File.Exists(path))
            {
                path = AppDomain.CurrentDomain.BaseDirectory + "Resource\\SKINS\\蓝色水晶\\background.jpg";//读取保存的路径
            }

            ImageBrush imgbursh = new ImageBrush(); //创建引擎
            imgbursh.ImageSource = new BitmapImage(new Uri(path, UriKind.Absolute)); //将图片放到引擎里
            imgbursh.Stretch = Stretch.Fill; //刷子自动缩放
            this.Background = imgbursh; //将刷子绘制的图片做为窗口背景

            string areaImagePath = AppDomain.CurrentDomain.BaseDirectory + "Resource\\Public\\AreaBg.png";
            ImageBrush areaBrush = new ImageBrush(); //创建引擎
            areaBrush.ImageSource = new BitmapImage(new Uri(areaImagePath, UriKind.Absolute)); //将图片放到引擎里
            areaBrush.Stretch = Stretch.Fill; //刷子自动缩放
            this.grid.Background = areaBrush; //将刷子绘制的图片做为窗口背景
        }
        #endregion

        /// <summary>
        /// Callers add their own controls to this grid.
        /// </summary>
        public Grid GetGrid()
        {
            return this.grid;
        }

        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
