using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// AboutDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        /// <summary>
        /// Host window that holds this control; both click handlers close it.
        /// </summary>
        private Window _win;

        public AboutDialog(Window win)
        {
            InitializeComponent();

            this._win = win;

            LoadBanner();
            LoadVersion();
        }

        private void LoadBanner()
        {
            string file = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resource\\Public\\about_banner.jpg");

            try
            {
                // If the banner file is missing or unreadable, the exception is swallowed and the
                // image stays empty.
                AboutBanner.Source = new BitmapImage(new Uri(file, UriKind.Absolute));
            }
            catch
            {
            }
        }

        private void LoadVersion()
        {
            this.txtb_Version.Text = "当前版本：" + MainWindow.Version;

            string year = string.Empty;

            try
            {
                // A version with fewer than four dot-separated parts throws here, and the catch
                // clears the year so the current year is used instead.
                year = MainWindow.Version.Split('.')[3];

                // An eight-character part starting with "20" is cut to its first four characters.
                // A part of any other form, such as "7", is used whole, which gives "2014-7".
                if (year.Length == 8 && year.StartsWith("20"))
                {
                    year = year.Substring(0, 4);
                }
            }
            catch
            {
                year = "";
            }

            if (string.IsNullOrEmpty(year))
            {
                year = DateTime.Now.Year.ToString();
            }

            this.txtb_Copyright.Text = string.Format("版权所有：© 2014-{0} 示例软件公司", year);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this._win.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this._win.Close();
        }
    }
}
