using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DRASATRA.Client.Channel.Core;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Control;
using DRASATRA.Client.Page.DAL;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 主窗体：频道选项卡、侧边栏、主菜单。频道页、插件与网页通过反射调用这里的公共方法，
    /// 每个方法只有一个重载。
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 客户端版本，第四段为发布日期
        /// </summary>
        public static string Version = "1.0.0.20261213";

        private string sysConfigPath = AppDomain.CurrentDomain.BaseDirectory + @"config\sys\SysConfig.ini";
        private ChannelBLL channelBLL = new ChannelBLL();
        private SuspensionPage suspensionPage;
        private Visibility maxButtonBackup = Visibility.Visible;
        private bool selectHeaderOnly;

        /// <summary>
        /// 当前用户（"0"为未登录）、用户信息（Key=Value,...）、用户名和密码，由登录后的UpdateUserData设置
        /// </summary>
        private string userId = "0";
        private string userInfo = string.Empty;
        private string userName = string.Empty;
        private string userPwd = string.Empty;

        public MainWindow()
        {
            InitializeComponent();
        }

        #region 窗体

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!"False".Equals(INIHelper.Read("FirstRun", "Value", sysConfigPath)))
            {
                new HintWindow { Owner = this }.ShowDialog();
                INIHelper.Write("FirstRun", "Value", "False", sysConfigPath);
            }
            UpdateUserData();
        }

        /// <summary>
        /// 关闭设置：1退出程序，否则隐藏到悬浮窗
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if ("1".Equals(INIHelper.Read("CloseSetting", "value", sysConfigPath)))
            {
                return;
            }
            e.Cancel = true;
            Hide();
            if (suspensionPage == null)
            {
                suspensionPage = new SuspensionPage(this);
            }
            suspensionPage.Show();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void SetWindowSizeToNormal()
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
        }

        public void ShowWindowToTop()
        {
            Show();
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
            Topmost = true;
            Topmost = false;
        }

        /// <summary>
        /// 最大化按钮随打开的应用显示（1）或隐藏
        /// </summary>
        public void UpdateMaxButtonVisibility(int isMax)
        {
            btnMax.Visibility = isMax == 1 ? Visibility.Visible : Visibility.Collapsed;
            if (isMax != 1)
            {
                SetWindowSizeToNormal();
            }
        }

        public void BackupMaxButtonVisibility()
        {
            maxButtonBackup = btnMax.Visibility;
        }

        public void RestoreMaxButtonVisibility()
        {
            btnMax.Visibility = maxButtonBackup;
        }

        #endregion

        #region 主菜单与对话框

        private void ShowDialogForm(BaseForm win, UIElement page, double width, double height)
        {
            win.GetGrid().Children.Add(page);
            win.Owner = this;
            win.ShowInTaskbar = false;
            win.Width = width;
            win.Height = height;
            win.ShowDialog();
        }

        private void menuSystemSettings_Click(object sender, RoutedEventArgs e)
        {
            BaseForm win = new BaseForm("系统设置");
            ShowDialogForm(win, new SystemSettings(win), 500, 420);
        }

        /// <summary>
        /// 金税盘用户（用户名带"(金税盘)"）不知道自动注册的旧密码，用不输入旧密码的修改框
        /// </summary>
        private void menuChangePassword_Click(object sender, RoutedEventArgs e)
        {
            if (userId == "0" && !UserLogin())
            {
                return;
            }
            BaseForm win = new BaseForm("密码修改");
            UIElement page = userName.Contains("(金税盘)") ? (UIElement)new ChangePasswordDialogForJSPUser(userName) : new ChangePasswordDialog(userName);
            ShowDialogForm(win, page, 400, 240);
        }

        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            BaseForm win = new BaseForm("关于");
            ShowDialogForm(win, new AboutDialog(win), 500, 350);
        }

        /// <summary>
        /// 当前用户的税务网站
        /// </summary>
        private void LoadTaxWebMenu()
        {
            menuTaxWeb.Items.Clear();
            foreach (var site in new TaxWebURLDAL().GetSystemParameters(userId).OrderBy(o => o.sequence))
            {
                MenuItem item = new MenuItem { Header = site.Title, Tag = site.URL };
                item.Click += (o, args) => new TaxServiceInformation((string)((MenuItem)o).Tag).Show();
                menuTaxWeb.Items.Add(item);
            }
        }

        private void btnFreeCalls_Click(object sender, RoutedEventArgs e)
        {
            popupFreeCalls.Child = new FreeCallsUserCtl(userId, popupFreeCalls);
            popupFreeCalls.IsOpen = true;
        }

        #endregion

        #region 频道

        /// <summary>
        /// 按当前用户的栏目重建频道选项卡，并选中第一个
        /// </summary>
        private void LoadChannels()
        {
            tabChannel.Items.Clear();
            grid1.Children.Clear();
            foreach (var channel in channelBLL.GetChannel(userId).Where(o => o.isVisible != 0).OrderBy(o => o.sequence))
            {
                tabChannel.Items.Add(new TabItemCtl
                {
                    Header = channel.title,
                    Id = channel.id,
                    PluginName = channel.title,
                    Address = channel.targetURL,
                    IsMax = channel.isMax,
                    Parameters = channel.parameters,
                    Index = channel.sequence
                });
            }
            if (tabChannel.Items.Count > 0)
            {
                tabChannel.SelectedIndex = 0;
            }
        }

        private void tabChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabItemCtl tab = tabChannel.SelectedItem as TabItemCtl;
            if (tab != null && !selectHeaderOnly)
            {
                ShowChannel(tab);
            }
        }

        /// <summary>
        /// 在grid1中显示频道页（首次显示时创建），关闭已打开的应用和信息页
        /// </summary>
        private void ShowChannel(TabItemCtl tab)
        {
            if (tab.Tag == null)
            {
                tab.Tag = GetChannelWindow(tab);
            }
            grid1.Children.Clear();
            if (tab.Tag is UIElement page)
            {
                grid1.Children.Add(page);
            }
            grid1.Visibility = Visibility.Visible;
            grid2.Visibility = Visibility.Hidden;
            grid3.Visibility = Visibility.Hidden;
            UpdateMaxButtonVisibility(tab.IsMax);
            ShowMask(2, tab.Id.ToString());
        }

        /// <summary>
        /// 频道页：首页（频道1）为NewDesktopPage；地址为网址的频道为WebPageTemplate
        /// （[1]网址，[2]窗体，[3]用户信息，[4]标题）；其余为模板频道TemplatePlugin
        /// （[0..2]三个容器，[3]窗体，[4]用户ID，[5]用户信息，[8]密码）
        /// </summary>
        private UserControl GetChannelWindow(TabItemCtl tab)
        {
            if (tab.Id == 1)
            {
                return CreateHomePage(tab);
            }
            if (tab.Address != null && tab.Address.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                IChannelCore web = CreateWebChannel(tab);
                return web == null ? null : web.GetChannelWindow(new object[] { null, tab.Address, this, userInfo, null });
            }
            IChannelCore template = CreateTemplateChannel(tab);
            return template == null ? null : template.GetChannelWindow(new object[] { grid1, grid2, grid3, this, userId, userInfo, null, null, userPwd });
        }

        /// <summary>
        /// 首页（NewDesktopPage）
        /// </summary>
        private UserControl CreateHomePage(TabItemCtl tab)
        {
            object[] param = { grid1, grid2, grid3, this, userId, userInfo, null, null, userPwd };
            homePage = new NewDesktop.NewDesktopPage(this, userId, grid1, grid2, grid3, userInfo, iconPositionBLL.GetIconPositionList(userId), iconPositionBLL.GetAppObjList(userId), param);
            return homePage;
        }

        /// <summary>
        /// 网页频道（WebPageTemplate）
        /// </summary>
        private IChannelCore CreateWebChannel(TabItemCtl tab)
        {
            return new WebPageTemplate.WebPageTemplate();
        }

        /// <summary>
        /// 模板频道（TemplatePlugin，先设置它读取的列表、频道ID和名称）
        /// </summary>
        private IChannelCore CreateTemplateChannel(TabItemCtl tab)
        {
            return templateChannels[tab.Id] = new TemplatePlugin.TemplatePlugin
            {
                id = tab.Id,
                title = tab.PluginName,
                ChannelId = tab.Id,
                channeName = tab.PluginName,
                IconPositionList = iconPositionBLL.GetIconPositionList(userId),
                AppObjList = iconPositionBLL.GetAppObjList(userId),
                DesktopCategoryList = new DesktopCategoryBll().GetDesktopCategoryById(tab.Id, userId)
            };
        }

        public void ClickTab(int channelId)
        {
            JumpToChannelById(channelId);
        }

        /// <summary>
        /// 选中并显示频道，没有该频道时返回false
        /// </summary>
        public bool JumpToChannelById(int channelId)
        {
            TabItemCtl tab = tabChannel.Items.OfType<TabItemCtl>().FirstOrDefault(o => o.Id == channelId);
            if (tab == null)
            {
                return false;
            }
            SelectTab(tab);
            ShowChannel(tab);
            return true;
        }

        /// <summary>
        /// 只选中频道标题，不切换grid1/grid2（应用已在grid2中打开）
        /// </summary>
        public void SelectTabItemByName(string name)
        {
            TabItemCtl tab = tabChannel.Items.OfType<TabItemCtl>().FirstOrDefault(o => name.Equals(o.Header));
            if (tab != null)
            {
                SelectTab(tab);
            }
        }

        private void SelectTab(TabItemCtl tab)
        {
            selectHeaderOnly = true;
            tabChannel.SelectedItem = tab;
            selectHeaderOnly = false;
        }

        /// <summary>
        /// 返回桌面
        /// </summary>
        public void MouseleftDown()
        {
            JumpToChannelById(1);
        }

        #endregion

        #region 跳转

        /// <summary>
        /// 购买页
        /// </summary>
        public void JumpToPurchase(int commodityId, int childrenId)
        {
            string url = Linker.Linker.Instance.CommodityBuyAddress;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            url = url.Replace("{commodityid}", commodityId.ToString());
            url = url.Replace("{childrenId}", commodityId.Equals(childrenId) || childrenId == 0 ? "" : childrenId.ToString());
            new PayCtl(url) { Owner = this }.Show();
        }

        /// <summary>
        /// 财税培训课程页，在应用区打开，盖在其上的信息页（grid3）隐藏
        /// </summary>
        public void JumpToCourse(int commodityId, int childrenId)
        {
            JumpPage.JumpToCourse(commodityId, childrenId, userId, userInfo, grid1, grid2, this);
            grid3.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 按物料显示频道的用户指南
        /// </summary>
        public void JumpToChannel(int[] materialIds)
        {
            ShowChannelGuide(materialIds);
        }

        /// <summary>
        /// 打开指定应用，没有该应用时返回false；打开后隐藏信息页（grid3），如首页打开广告应用时
        /// </summary>
        public bool JumpToPluginById(int objId, bool isAuto)
        {
            int pluginType = JumpPage.OpenPlugin(userId, objId, grid1, grid2, this, userInfo);
            if (pluginType > 0)
            {
                grid3.Visibility = Visibility.Hidden;
            }
            return pluginType >= 0;
        }

        /// <summary>
        /// 信息中心
        /// </summary>
        public void JumpToInfoCenter(int typeId, int id)
        {
            JumpToWebPage(GetInfoCenterUrl(typeId, id), 1, "信息中心");
        }

        /// <summary>
        /// 在应用区打开网页
        /// </summary>
        public void JumpToWebPage(string url, int isMax, string title)
        {
            JumpPage.JumpToWeb(url, isMax, title, userId, userInfo, grid1, grid2, this);
        }

        /// <summary>
        /// 添加桌面快捷方式，转给首页
        /// </summary>
        public void AddShortcutToDesktop(int objId)
        {
            if (homePage != null)
            {
                homePage.AddShortcutToDesktop(objId);
            }
        }

        /// <summary>
        /// 联系QQ客服
        /// </summary>
        public void ShowQQDialog(string qq)
        {
            try
            {
                Process.Start(new ProcessStartInfo("tencent://message/?uin=" + qq) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
            }
        }

        /// <summary>
        /// 开票软件启动后让出前台
        /// </summary>
        public void SetInvoiceFore()
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 移动开票：金税宝管理程序已安装时让出前台，否则从移动开票应用的下载地址安装金税宝服务
        /// </summary>
        public void SetJsbInvoiceFore()
        {
            if (File.Exists(@"C:\AlritecJsb\AlritecMgr\PaisinoMgr.exe"))
            {
                SetInvoiceFore();
                return;
            }
            var app = new IconPositionBLL().GetAppObjList(userId).FirstOrDefault(o => o.Title == "移动开票");
            if (app != null && !string.IsNullOrEmpty(app.DownloadAddress))
            {
                BaseForm win = new BaseForm("安装金税宝服务");
                ShowDialogForm(win, new InstallationAlritecServices(win, app.DownloadAddress), 400, 150);
            }
        }

        /// <summary>
        /// 蒙版：1登录后，2打开频道（频道ID），4打开网页应用（应用ID），5打开插件（插件地址）
        /// </summary>
        public void ShowMask(int trigger, string triggerParam)
        {
            MaskBLL.Instance.Show(userId, trigger, triggerParam);
        }

        #endregion

        #region 登录

        /// <summary>
        /// 金税盘登录，成功返回true
        /// </summary>
        public bool LoginTax()
        {
            if (loginInformationPage._user.IstaxCard != 1 && new MISDA.InvoiceSystem.GoldTax.GoldTaxDisk().GetInfo())
            {
                loginInformationPage.AutoLogin();
            }
            return loginInformationPage._user.IstaxCard == 1;
        }

        /// <summary>
        /// 登录窗口，登录成功返回true
        /// </summary>
        public bool ShowLoginWindow()
        {
            return UserLogin();
        }

        /// <summary>
        /// 侧边栏登录，登录成功返回true
        /// </summary>
        public bool UserLogin()
        {
            loginInformationPage.UserLogin();
            return userId != "0";
        }

        /// <summary>
        /// 登录、注销后：同步用户数据，重建频道和税务网站菜单，准备并显示蒙版
        /// </summary>
        public void UpdateUserData()
        {
            SyncUserData();
            LoadChannels();
            LoadTaxWebMenu();
            MaskBLL.Instance.Prepare(gridMain, this, userId);
            MaskBLL.Instance.Show(userId, 1);
        }

        #endregion
    }
}
