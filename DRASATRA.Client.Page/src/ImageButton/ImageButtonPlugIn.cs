using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ButtonControl;

namespace ImageButton
{
    /// <summary>
    /// 生成一个应用图标并设置它的名称、图标、样式和右键菜单
    /// </summary>
    public class ImageButtonPlugIn
    {
        private ImageButtonPage page = new ImageButtonPage();

        public UserControl GetUserControl()
        {
            return page;
        }

        public ControlLibrary.ButtonControl GetImageButton()
        {
            return page.button;
        }

        public void Setlable(string text)
        {
            page.label.Text = text;
        }

        public void SetSummary(string summary)
        {
            page.ToolTip = string.IsNullOrEmpty(summary) ? null : summary;
        }

        public void SetImageUrl(string path)
        {
            page.image.Source = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// 按样式名设置图标的布局
        /// </summary>
        public void SetLayoutMode(string styleKey)
        {
            page.button.Style = (Style)page.FindResource(styleKey);
        }

        public FrameworkElement GetNewLabel()
        {
            return page.newLabel;
        }

        public FrameworkElement GetRedPoint()
        {
            return page.redPoint;
        }

        public FrameworkElement GetBluePoint()
        {
            return page.bluePoint;
        }

        public FrameworkElement GetDownloadProcessMask()
        {
            return page.downloadProcessMask;
        }

        public ProgressBar GetProgressBar()
        {
            return page.progressBar;
        }

        /// <summary>
        /// 右键菜单“自定义网址”
        /// </summary>
        public MenuItemControl GetupdateMenuItem()
        {
            return AddMenuItem("自定义网址");
        }

        /// <summary>
        /// 右键菜单“移除”
        /// </summary>
        public MenuItemControl GetMenuItem()
        {
            return AddMenuItem("移除");
        }

        /// <summary>
        /// 不显示右键菜单
        /// </summary>
        public void isMenu()
        {
            page.button.ContextMenu = null;
        }

        private MenuItemControl AddMenuItem(string header)
        {
            if (page.button.ContextMenu == null)
            {
                page.button.ContextMenu = new ContextMenu();
            }
            MenuItemControl menuItem = new MenuItemControl
            {
                Header = header,
                ObjId = page.button.ObjId,
                MenuItemName = page.button.PluginName
            };
            page.button.ContextMenu.Items.Add(menuItem);
            return menuItem;
        }
    }
}
