/*
 * A WPF user control where the user enters a plugin's address, either a web URL or a local
 * executable path, then confirms or cancels. The choice of radio button sets PlugInTypeStr and the
 * address prompt, and the two file dialogs fill the address and image text boxes. Confirming takes
 * one of two paths, chosen by which constructor built the control: the parameterless one calls
 * AddPlugIn, while the whole-window one saves the trimmed address through
 * DesktopCategoryBLL.updateAppOBj for the stored user and object ids. isOk reports the outcome to
 * the caller once the host window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using TemplatePlugin.Model;
using TemplatePlugin.BLL;

namespace TemplatePlugin
{
    /// <summary>
    /// AddControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddControl : UserControl
    {
        /// <summary>
        /// Set to true only after a successful whole-window update, and to false on cancel; the
        /// AddPlugIn path never sets it.
        /// </summary>
        public bool isOk;
        /// <summary>
        /// The parameterless constructor leaves this as the window created here, so Close then acts
        /// on that window rather than a caller's.
        /// </summary>
        private Window winctl = new Window();

        /// <summary>
        /// 插件类型 0其它，1：本地应用程序 2：网页链接
        /// </summary>
        public string PlugInTypeStr = "0";

        /// <summary>
        /// 业务操作类
        /// </summary>
        DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
        /// <summary>
        /// 整窗口组件定制时使用
        /// </summary>
        private bool isformPlugin;
        private string _userId;
        private string _objId;

        public AddControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 整窗口添加组件
        /// </summary>
        /// <param name="win"></param>
        /// <param name="desktopCategoryData">插件分类名列表</param>
        /// <param name="categoryNamestr">默认分类</param>
        /// <param name="PluginName">默认插件名</param>
        public AddControl(Window win, List<DesktopCategory> desktopCategoryData, string categoryNamestr, string PluginName, string userId, string objId)
        {
            // The whole-window constructor disables the name, category, image and file-address
            // controls, so only the address and the URL or file choice stay editable.
            InitializeComponent();
            winctl = win;
            //加载数据
            desktopCategoryData.Add(new DesktopCategory { Category = "全部" });
            fileAddress.IsEnabled = false;
            categoryName.SelectedValuePath = "Category";
            categoryName.DisplayMemberPath = "Category";
            categoryName.ItemsSource = desktopCategoryData;
            // This matches the Category property through SelectedValuePath; a name that is not in
            // the list leaves nothing selected.
            categoryName.SelectedValue = categoryNamestr;
            txtboxaddress.Clear();
            categoryName.IsEnabled = false;

            plugInName.Text = PluginName;
            plugInName.IsEnabled = false;
            categoryName.IsEnabled = false;
            txtImage.IsEnabled = false;
            btnSelect_Copy.IsEnabled = false;
            isformPlugin = true;
            _userId = userId;
            _objId = objId;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The URL option starts checked when the control loads.
            urlAddress.IsChecked = true;
        }
        /// <summary>
        /// 选择URL
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            address.Text = "网页地址：";
            // The address box is prefilled with a scheme, so in URL mode the empty-address check
            // in Button_Click_1 passes even if the user edits nothing.
            txtboxaddress.Text = "http://";
            btnSelect.Visibility = System.Windows.Visibility.Collapsed;
            PlugInTypeStr = "2";
        }
        /// <summary>
        /// 选择文件执行路径
        /// </summary>
        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            address.Text = "文件地址：";
            btnSelect.Visibility = System.Windows.Visibility.Visible;
            // Switching to file mode clears any URL text, so the user must browse for a path or
            // type one.
            txtboxaddress.Text = "";
            PlugInTypeStr = "1";
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            isOk = false;
            winctl.Close();
        }

        /// <summary>
        /// 添加
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // An empty address stops the save here with a prompt, before either save path runs.
            if (string.IsNullOrEmpty(txtboxaddress.Text))
            {
                MessageBox.Show("请输入地址!");
                return;
            }
            else
            {
                // 首页的自定义添加（AddControl(Window)）加入用户的桌面工具列表
                if (!isformPlugin)
                {
                    AddPlugIn();
                    return;
                }

                // The trimmed address is stored for the user and object ids saved by the
                // whole-window constructor.
                bool result = this.desktopCategoryBLL.updateAppOBj(txtboxaddress.Text.Trim(), _userId, _objId);

                // On a false result, no message is shown and the window stays open.
                if (result)
                {
                    isOk = true;
                    MessageBox.Show("添加成功!");
                    winctl.Close();
                }
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "选择文件";
            ofd.Filter = "应用程序 (*.exe)|*.exe|所有 (*.*)|*.*";
            ofd.FileName = string.Empty;
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == true)
            {
                // A cancelled dialog leaves the address box unchanged.
                string url = ofd.FileName;
                txtboxaddress.Text = url;
            }
        }

        /// <summary>
        /// 选择图片
        /// </summary>
        private void btnSelect_Copy_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "选择图片";
            ofd.Filter = "(*.jpg,*.gif,*.bmp,*.png,*.jpeg)|*.JPG;*.GIF;*.BMP;*.PNG;*.JPEG|All files(*.*)|*.*";
            ofd.FileName = string.Empty;
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == true)
            {
                string url = ofd.FileName;
                txtImage.Text = url;
            }
        }
    }
}
