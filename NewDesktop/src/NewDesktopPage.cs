/*
 * Builds the home page of a desktop client: a wrap panel of plugin icons, a strip of recommended
 * apps, a news list and a rotating ad banner. The full constructor stores the host window, the
 * user and three grids, creates a TemplatePluginPage for the page, loads the ads and their page
 * dots, starts the ad timer, and finally calls loadtop to fill the three panels. Icons come from
 * two sources: the template's channel-1 icons, and per-user entries kept in PlugInList.xml, which
 * LoadXml, AddShortcutToDesktop and menuItem_Click read and rewrite. Leaving this page to show
 * purchases, messages, channels or web pages is done by calling public methods of the host window
 * by name through reflection. The OpenCount counter and two 500 ms System.Timers timers decide
 * when the expanded icon popup and the invoice-status panel close again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Cache;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using GalneRia;
using GalneRia.Common;
using GalneRia.Common.Controls;
using GalneRia.Controls;
using BaseForm;
using ButtonControl;
using ClientDataCollectionLibrary;
using ControlLibrary;
using ImageButton;
using InvoiceStatus;
using Linker;
using Linker.Models;
using NewDesktop.Common;
using NewDesktop.Model;
using NewDesktop.Properties;
using NewDesktopPage.BLL;
using TemplatePlugin;
using TemplatePlugin.Model;
using PageAdPlugin = NewDesktop.Model.PageAdPlugin;
using Path = System.IO.Path;

namespace NewDesktop
{
    public partial class NewDesktopPage : UserControl
    {
        /// <summary>
        /// Per-user icon list under the application base directory; every PlugIn element holds
        /// PlugInType, PlugInName, PlugInAddress, PlugInImage and, for entries that survive
        /// CleanPlugIn, PlugInUserName.
        /// </summary>
        private string xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\user\PlugInList.xml");

        /// <summary>
        /// 系统工具数据集合
        /// </summary>
        private List<PlugIn> PlugInData = new List<PlugIn>();
        /// <summary>
        /// 模板数据集合
        /// </summary>
        List<IconPosition> iconPositionData = new List<IconPosition>();
        /// <summary>
        /// Control data handed to the template together with iconPositionData; both lists are
        /// replaced by the constructor arguments, not copied.
        /// </summary>
        List<AppObj> appObjData = new List<AppObj>();

        /// <summary>
        /// Host window; its Width picks the layout in gridNewDesk_SizeChanged and FixUCMargin, and
        /// its JumpTo methods are looked up by name, so the host must expose them as public methods
        /// or GetMethod returns null and the Invoke call throws.
        /// </summary>
        private Window _window;
        private string _userId;
        private string _userInfo;
        private string _userName;
        /// <summary>
        /// Startup parameters; element 5, when present, is read as a string that holds a TaxCode
        /// value for the invoice-status plugin.
        /// </summary>
        private object[] _param;

        #region 产品弹框
        /// <summary>
        /// Closes the expanded icon popup 500 ms after the pointer has left it and no context menu
        /// or dialog is open; created lazily in PopupTimerStart.
        /// </summary>
        System.Timers.Timer tmrPopup;
        #endregion
        #region 开票机状态弹框
        /// <summary>
        /// Fades out the invoice-status panel 500 ms after the pointer leaves it; created lazily in
        /// InvoiceStatusTimerStart.
        /// </summary>
        System.Timers.Timer tmrInvoiceStatus;
        #endregion
        #region 插件
        InvoiceStatus.InvoiceStatus invoiceStatus;
        #endregion
        /// <summary>
        /// 模板插件
        /// </summary>
        TemplatePlugin.TemplatePluginPage template;

        /// <summary>
        /// Position in mainWrapPanel at which XML and shortcut icons are inserted; LoadAppObj sets
        /// it to the number of ImageButtonPage children found after the template icons and the
        /// invoice-status icon are in place. Because every insert uses the same position, each new
        /// icon lands ahead of those inserted before it.
        /// </summary>
        int index;
        PlugIn ItemTemp;
        /// <summary>
        /// 鼠标悬浮次数
        /// </summary>
        int OpenCount;
        /// <summary>
        /// 是否更新状态
        /// </summary>
        bool UpdateStatus;

        /// <summary>
        /// Host grids passed through to the template and to pluginPage; _grid3 is also cleared and
        /// hidden when an ad opens a plugin.
        /// </summary>
        private Grid _grid1 = new Grid();
        private Grid _grid2 = new Grid();
        private Grid _grid3 = new Grid();

        private List<string> PluginName = new List<string>();

        /// <summary>
        /// Separate template instance used only to open plugins from ad clicks; the template field
        /// does the icon work.
        /// </summary>
        private TemplatePlugin.TemplatePluginPage pluginPage = new TemplatePluginPage();

        /// <summary>
        /// Runs on the UI thread, so tmr_Elapsed may touch controls directly; its interval is reset
        /// on each tick from the keepTime of the ad being shown.
        /// </summary>
        DispatcherTimer tmrAdvertisementPage = new DispatcherTimer(); //广告页定时器 

        /// <summary>
        /// Holds the picture-ad grids and the current index; the page changes curPageIndex itself
        /// and asks homePageAd to show that ad.
        /// </summary>
        HomePageAd homePageAd = new HomePageAd();
        List<PageAdPlugin> pageAdPluginList = new List<PageAdPlugin>();
        AdvertisementPageBll advertisementPageBll = new AdvertisementPageBll();
        private List<Ellipse> pageList = new List<Ellipse>();   //广告页数量数据集合

        private static Dictionary<string, byte[]> dicImageData = new Dictionary<string, byte[]>();
        private static Dictionary<string, object> dicImageDataLock = new Dictionary<string, object>();
        private static Dictionary<string, BitmapImage> dicBitmapImage = new Dictionary<string, BitmapImage>();
        
        public NewDesktopPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="window"></param>
        /// <param name="userId"></param>
        /// <param name="grid1"></param>
        /// <param name="grid2"></param>
        /// <param name="grid3"></param>
        /// <param name="userInfo"></param>
        /// <param name="IconPositionList">图标数据集合list</param>
        /// <param name="AppObjList">控件数据集合</param>
        /// <param name="param"></param>
        public NewDesktopPage(Window window, string userId, Grid grid1, Grid grid2, Grid grid3, string userInfo, List<IconPosition> IconPositionList, List<AppObj> AppObjList, object[] param)
        {
            // The order below matters: the template must exist before loadtop builds icons with
            // it, and the ad grids must be loaded before the first ad is shown and before one page
            // dot per picture ad is created.
            InitializeComponent();

            _window = window;
            _grid1 = grid1;
            _grid2 = grid2;
            _grid3 = grid3;
            _userId = userId;
            _userInfo = userInfo;
            _userName = Linker.Linker.Instance.GetClientUserName();
            _param = param;

            iconPositionData = IconPositionList;
            appObjData = AppObjList;

            // Built with an empty category list, 1 as the channel id that loadtop filters on, and
            // the three host grids it uses when opening plugins.
            template = new TemplatePlugin.TemplatePluginPage(_window, _userId, _userInfo, null, new List<DesktopCategory>(), iconPositionData, appObjData, 1, "首页", _grid1, _grid2, _grid3);

            // initdata fills pageAdPluginList, LoadPageAdInfo turns its picture ads into grids in
            // homePageAdList, and ShowPageAd(0) shows the first one before any rotation.
            initdata();
            LoadPageAdInfo();
            homePageAd.ShowPageAd(0);
            LoadPageNumber();

            // The rotation timer is configured from a worker delegate; with an interval of zero
            // the first tick follows at once, and tmr_Elapsed then sets the real interval from the
            // next ad's keepTime.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(delegate(object o, DoWorkEventArgs args)
            {
                // Rotation starts only with two or more picture ads (the ones shown); a single one
                // stays still.
                if (homePageAd.homePageAdList.Count > 1)
                {
                    tmrAdvertisementPage.Interval = new TimeSpan(0, 0, 0);
                    tmrAdvertisementPage.Tick += new EventHandler(tmr_Elapsed);
                    tmrAdvertisementPage.Start();
                }
            });
            worker.RunWorkerAsync();

            // Fills icons, apps and news last, after the ad banner is set up.
            loadtop();
        }

        /// <summary>
        /// 查看应用详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void app_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is one of the TabItems made by AddApp, whose DataContext holds the
            // commodity id as an int; the same value is passed to JumpToPurchase with 0 and
            // recorded as the viewed resource.
            TabItem item = (TabItem)sender;
            MethodInfo mi = _window.GetType().GetMethod("JumpToPurchase");
            object[] arge = { item.DataContext, 0 };
            mi.Invoke(_window, arge);

            DataCollection.Instance.GetClientUserBehaviorData(_userName, OperationType.OpenPlugin, BusinessType.查看资源详情, (int)item.DataContext);
        }
        /// <summary>
        /// 查看消息详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Tag is the dataid set in AddMsg; buttons with no Tag do nothing, otherwise the host
            // opens the info center on that item and the id is recorded.
            Button btn = (Button)sender;
            if (btn.Tag != null)
            {
                MethodInfo mi = _window.GetType().GetMethod("JumpToInfoCenter");
                object[] arge = { 1, btn.Tag };
                mi.Invoke(_window, arge);

                DataCollection.Instance.GetClientUserBehaviorData(_userName, OperationType.OpenPlugin, BusinessType.查看消息详情, (int)btn.Tag);
            }
        }
        /// <summary>
        /// 查看更多消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void viewMore_Click(object sender, RoutedEventArgs e)
        {
            //数据采集
            DataCollection.Instance.GetClientUserBehaviorData(_userName, OperationType.OpenPlugin, BusinessType.快速导航, 0, viewMore.Content.ToString());

            // Passing 0 as the item opens the info center list itself rather than one message.
            MethodInfo mi = _window.GetType().GetMethod("JumpToInfoCenter");
            object[] arge = { 1, 0 };
            mi.Invoke(_window, arge);
        }
        /// <summary>
        /// 移除图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the icon UserControl that this menu belongs to, set in AddXml or
            // AddWrapPanel; the XML entry is removed first and the control after.
            MenuItemControl menuItem = (MenuItemControl)sender;
            if (menuItem.Tag != null)
            {
                //更新XML插件列表
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(this.xmlPath);

                XmlNodeList xnl = xmldoc.SelectNodes("//PlugIn");

                if (xnl != null)
                {
                    // An ObjId of 0 marks a custom entry matched by its display name; any other
                    // value marks a resource entry whose PlugInName is the id as text. For example
                    // ObjId 42 looks for type "0" nodes named "42".
                    string name = menuItem.ObjId == 0 ? menuItem.MenuItemName : menuItem.ObjId.ToString();

                    foreach (XmlNode node in xnl)
                    {
                        // Custom entries are those whose PlugInType is not "0"; resource entries
                        // are type "0", so a name can only match within its own kind.
                        if ((menuItem.ObjId == 0 && node.SelectSingleNode("PlugInType").InnerText != "0") || (menuItem.ObjId != 0 && node.SelectSingleNode("PlugInType").InnerText == "0"))
                        {
                            // Names are stored with literal backslash-r and backslash-n sequences;
                            // they are turned into real line breaks here so they compare equal to
                            // the label text built in AddXml.
                            if (node.SelectSingleNode("PlugInName").InnerText.Replace("\\r", "\r").Replace("\\n", "\n") == name)
                            {
                                // Entries with no user name are removed too, as well as this
                                // user's own; entries of other users stay.
                                if (node.SelectSingleNode("PlugInUserName") == null || node.SelectSingleNode("PlugInUserName").InnerText == _userName)
                                {
                                    node.ParentNode.RemoveChild(node);
                                }
                            }
                        }
                    }
                }
                // The file is saved even when no node matched, and the icon is removed from the
                // panel either way.
                xmldoc.Save(this.xmlPath);

                mainWrapPanel.Children.Remove((UserControl)menuItem.Tag);
            }
        }
        /// <summary>
        /// 打开插件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Every plugin icon click is handed to the template, which decides how to open it from
            // the button's type, address and parameters.
            ControlLibrary.ButtonControl imgbtn = (ControlLibrary.ButtonControl)sender;
            template.OpenPlugin(imgbtn);
        }
        /// <summary>
        /// 右键菜单开关事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each open context menu counts as one hold on the popup; closing it releases the
            // hold, and PopupTimerStart only restarts the close timer once OpenCount is back at
            // zero.
            if ((bool)e.NewValue)
            {
                OpenCount++;
                PopupTimerStop();
            }
            else
            {
                OpenCount--;
                PopupTimerStart();
            }
        }
        /// <summary>
        /// 页面展开收起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openPanel_Click(object sender, RoutedEventArgs e)
        {
            // The button label doubles as the state flag: 展开 means the panel is collapsed,
            // anything else means it is open.
            if (openPanel.Content.ToString() == "展开")
            {
                OpenPanel();
            }
            else
            {
                ClosePanel();
            }
        }
        /// <summary>
        /// 产品鼠标移出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popupWrapPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the popup gives back the hold taken on enter; with no menu or dialog open
            // the count is then zero and the popup closes 500 ms later.
            OpenCount--;
            PopupTimerStart();
        }
        /// <summary>
        /// 产品鼠标移入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popupWrapPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            OpenCount++;
            PopupTimerStop();
        }
        /// <summary>
        /// 产品定时器执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmrPopup_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer fires on a pool thread, so the timer is stopped first and the UI
            // change is marshalled to the dispatcher.
            tmrPopup.Stop();
            Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate() { ClosePanel(); });
        }
        /// <summary>
        /// 自定义添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCount++;
            PopupTimerStop();

            MainWindow main = new MainWindow("自定义添加");
            Grid grid = main.GetGrid();
            // Owns the dialog to the native window hosting this page, so it stays in front of it
            // without a taskbar entry of its own.
            if (PresentationSource.FromDependencyObject(this) is HwndSource src)
            {
                WindowInteropHelper helper = new WindowInteropHelper(main);
                helper.Owner = src.Handle;
            }
            AddControl ctl = new AddControl(main);

            AutomationProperties.SetAutomationId(main, "AddControlWindow");
            AutomationProperties.SetAutomationId(ctl, "AddControlUC");
            AutomationProperties.SetName(ctl, main.Title);

            grid.Children.Add(ctl);
            main.ShowInTaskbar = false;
            main.Height = 320;
            main.Width = 450;
            // ShowDialog blocks until the dialog closes; the Closing handler gives back the hold
            // taken above, so the popup timer may restart before the new item is saved.
            main.Closing += main_Closing;
            main.ShowDialog();

            // AddControl.Item is static; each dialog clears it, so after Cancel it is null. Comparing
            // it with the last added item also keeps the previous item from being added twice.
            if (AddControl.Item != null && ItemTemp != AddControl.Item)
            {
                //数据采集
                DataCollection.Instance.GetClientUserBehaviorData(_userName, OperationType.Add, BusinessType.自定义添加, Convert.ToInt32(ctl.PlugInTypeStr), ctl.txtboxaddress.Tag.ToString());

                ItemTemp = AddControl.Item;
                AddXml(AddControl.Item);
            }
        }
        /// <summary>
        /// Pairs with the OpenCount++ in addButton_Click.
        /// </summary>
        void main_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OpenCount--;
            PopupTimerStart();
        }

        /// <summary>
        /// 桌面工具区域大小变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainWrapPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The expand button appears only when the icons need more than 150 pixels, i.e. when
            // they no longer fit the collapsed area.
            if (mainWrapPanel.ActualHeight > 150)
                openPanel.Visibility = Visibility.Visible;
            else
                openPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 根据窗口宽度调整布局
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridNewDesk_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            List<ImageButtonPage> iconList = Definition.Instance.GetChildObjects<ImageButtonPage>(mainWrapPanel, typeof(ImageButtonPage));
            List<TabItem> appList = Definition.Instance.GetChildObjects<TabItem>(myAppWrapPanel, typeof(TabItem));
            List<Button> msgList = Definition.Instance.GetChildObjects<Button>(NewsWrapPanel, typeof(Button));

            // Only the exact widths 1100, 1024 and 800 change the layout; any other width leaves
            // all sizes as they were. Icon margins here match those in FixUCMargin, so icons added
            // later fit the same layout.
            if (_window.Width == 1100)
            {
                gridLeft.Width = 758;
                gridTop.Height = 220;
                addButton.Margin = new Thickness(0, 0, 8, 66);
                tempLeftGrid.Margin = new Thickness(0, 0, 0, 1);
                borderTitle.Margin = new Thickness(15, 10, 0, 0);
                mainWrapPanel.Margin = new Thickness(0, 30, 0, 10);
                myAppWrapPanel.Margin = new Thickness(0, 14, 0, 0);
                borderDesktop.BorderThickness = new Thickness(1, 1, 1, 0);
                // At 1100 the two lower rows share the space equally; at 1024 they split 4.5 to
                // 5.5.
                gridLeft.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                gridLeft.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                gridLeft.RowDefinitions[1].Height = new GridLength(12, GridUnitType.Pixel);
                mainGrid.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Pixel);
                mainGrid.RowDefinitions[2].Height = new GridLength(10, GridUnitType.Pixel);
                desktopAll.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[0].Height = new GridLength(12, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[2].Height = new GridLength(12, GridUnitType.Pixel);
                foreach (UserControl icon in iconList)
                {
                    icon.Margin = new Thickness(0, 0, 0, 0);
                }
                foreach (TabItem app in appList)
                {
                    // The apps get 2 extra pixels below when the display scale is not 1.
                    double dpi = WebBrowserZoomInvoker.GetCurrentDPI();
                    if (dpi != 1)
                        app.Margin = new Thickness(45, 0, 0, 16);
                    else
                        app.Margin = new Thickness(45, 0, 0, 14);
                }
                foreach (Button msg in msgList)
                {
                    msg.Height = 104;
                    msg.Margin = new Thickness(0, 0, 0, 14);
                }
            }
            else if (_window.Width == 1024)
            {
                gridLeft.Width = 700;
                gridTop.Height = 196;
                addButton.Margin = new Thickness(0, 0, 8, 66);
                tempLeftGrid.Margin = new Thickness(0, 0, 0, 0);
                borderTitle.Margin = new Thickness(15, 10, 0, 0);
                mainWrapPanel.Margin = new Thickness(0, 16, 0, 10);
                myAppWrapPanel.Margin = new Thickness(0, 16, 0, 0);
                borderDesktop.BorderThickness = new Thickness(1, 1, 1, 0);
                gridLeft.RowDefinitions[2].Height = new GridLength(4.5, GridUnitType.Star);
                gridLeft.RowDefinitions[3].Height = new GridLength(5.5, GridUnitType.Star);
                gridLeft.RowDefinitions[1].Height = new GridLength(12, GridUnitType.Pixel);
                mainGrid.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Pixel);
                mainGrid.RowDefinitions[2].Height = new GridLength(10, GridUnitType.Pixel);
                desktopAll.RowDefinitions[0].Height = new GridLength(10, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[0].Height = new GridLength(12, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[2].Height = new GridLength(12, GridUnitType.Pixel);
                foreach (UserControl icon in iconList)
                {
                    icon.Margin = new Thickness(-10, 0, 0, 0);
                }
                foreach (TabItem app in appList)
                {
                    app.Margin = new Thickness(35, 0, 0, 16);
                }
                foreach (Button msg in msgList)
                {
                    msg.Height = 94;
                    msg.Margin = new Thickness(0, 0, 0, 14);
                }
            }
            else if (_window.Width == 800)
            {
                gridLeft.Width = 510;
                gridTop.Height = 162;
                addButton.Margin = new Thickness(0, 0, 2, 66);
                tempLeftGrid.Margin = new Thickness(0, 0, 0, 0);
                borderTitle.Margin = new Thickness(15, 30, 0, 0);
                mainWrapPanel.Margin = new Thickness(0, 16, 0, 10);
                borderDesktop.BorderThickness = new Thickness(1, 1, 1, 1);
                gridLeft.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                // At 800 the fourth row of gridLeft gets zero height, and the app tiles are not
                // re-margined.
                gridLeft.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Pixel);
                gridLeft.RowDefinitions[1].Height = new GridLength(20, GridUnitType.Pixel);
                mainGrid.RowDefinitions[0].Height = new GridLength(30, GridUnitType.Pixel);
                mainGrid.RowDefinitions[2].Height = new GridLength(30, GridUnitType.Pixel);
                desktopAll.RowDefinitions[0].Height = new GridLength(30, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[0].Height = new GridLength(22, GridUnitType.Pixel);
                gridNewDesk.RowDefinitions[2].Height = new GridLength(26, GridUnitType.Pixel);
                foreach (UserControl icon in iconList)
                {
                    icon.Margin = new Thickness(-26, 12, 0, 0);
                }
                foreach (Button msg in msgList)
                {
                    msg.Height = 88;
                    msg.Margin = new Thickness(0, 0, 0, 15);
                }
            }
        }

        #region private method

        /// <summary>
        /// Clears all three panels first, so calling it again rebuilds them instead of adding
        /// duplicates.
        /// </summary>
        private void loadtop()
        {
            mainWrapPanel.Children.Clear();
            myAppWrapPanel.Children.Clear();
            NewsWrapPanel.Children.Clear();

            // Only icons of channel 1 are shown on this page.
            var IconPositionInfoList = iconPositionData.Where(o => o.ChannelId.Equals(1));
            if (IconPositionInfoList != null && IconPositionInfoList.Count() > 0)
            {
                // The second OrderBy is a stable sort that replaces the first, so icons end up
                // ordered by CategoryID and, within a category, by Sequence. For example (cat 2,
                // seq 1), (cat 1, seq 3), (cat 1, seq 2) become (1,2), (1,3), (2,1).
                List<IconPosition> iconList = IconPositionInfoList.OrderBy(x => x.Sequence).OrderBy(x => x.CategoryID).ToList();

                // When channel 1 has no icons this is skipped, and with it the invoice-status icon
                // and the XML icons.
                LoadAppObj(iconList);

            }

            // The user id "0" hides custom adding; it also selects the default data in LoadApp and
            // LoadMsg.
            addButton.Visibility = _userId == "0" ? Visibility.Collapsed : Visibility.Visible;
            LoadApp();
            LoadMsg();
        }

        /// <summary>
        /// The steps run in order: template icons, then the invoice-status icon among them, then
        /// index from the count, then XML icons inserted at that index.
        /// </summary>
        private void LoadAppObj(List<IconPosition> IconPositionInfoList)
        {
            template.LoadWrapPanel(0, string.Empty, IconPositionInfoList, mainWrapPanel, null);

            LoadInvoiceStatus();

            List<ImageButtonPage> Childlist = Definition.Instance.GetChildObjects<ImageButtonPage>(mainWrapPanel, typeof(ImageButtonPage));

            index = Childlist.Count();

            LoadXml();
        }

        /// <summary>
        /// 加载开票状态
        /// </summary>
        private void LoadInvoiceStatus()
        {
            // The TaxCode is taken from the sixth parameter; without one no invoice-status panel
            // or icon is created.
            string parameter = _param.Length > 5 ? _param[5] as string : string.Empty;
            string taxCode = StringUtility.GetSpecifiedValue(parameter, "TaxCode");
            if (string.IsNullOrEmpty(taxCode))
            {
                return;
            }

            invoiceStatus = new InvoiceStatus.InvoiceStatus();
            UserControl uc = invoiceStatus.GetPluginWindow(_param);
            // A negative Status after GetPluginWindow ends the setup before anything is added to
            // the page.
            if (invoiceStatus.Status < 0)
            {
                return;
            }

            invoiceStatusGrid.Children.Add(uc);

            List<ImageButtonPage> Childlist = Definition.Instance.GetChildObjects<ImageButtonPage>(mainWrapPanel, typeof(ImageButtonPage));

            // FindIndex gives -1 when neither invoicing icon is present, so the +1 puts the status
            // icon first; if one is at position 3 the status icon goes to position 4, right after
            // it. This local index hides the field of the same name.
            int index = Childlist.FindIndex(x => x.GetButton().PluginName == "开票软件" || x.GetButton().PluginName == "防伪开票") + 1;

            ImageButtonPlugIn imgPlugIn = new ImageButtonPlugIn();
            UserControl ucControl = imgPlugIn.GetUserControl();
            ucControl.VerticalAlignment = VerticalAlignment.Center;
            ucControl.HorizontalAlignment = HorizontalAlignment.Left;
            AutomationProperties.SetName(ucControl, "开票机状态");
            ucControl = FixUCMargin(ucControl);
            
            ControlLibrary.ButtonControl imgControl = imgPlugIn.GetImageButton();
            imgControl.PluginName = "开票机状态";
            imgPlugIn.Setlable(imgControl.PluginName);
            imgPlugIn.isMenu();
            imgPlugIn.SetLayoutMode("normalStyleOne");
            // The icon's Tag keeps its ImageButtonPlugIn so the click handler can update the
            // picture without searching for it.
            mainWrapPanel.Children.Insert(index, ucControl);

            imgControl.Tag = imgPlugIn;

            imgControl.MouseLeftButtonUp += InvoiceStatus_MouseLeftButtonUp;

            UpdateInvoiceStatusIcon(imgPlugIn);
        }

        /// <summary>
        /// Maps Status to an icon: 0 normal, 1 warning, 2 unnormal; any other value keeps the
        /// default client icon.
        /// </summary>
        private void UpdateInvoiceStatusIcon(ImageButtonPlugIn imageButton)
        {
            string imageUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Default\default_client.png");

            if (invoiceStatus.Status == 0)
            {
                imageUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Desktop\InvoiceStatus_Normal.png");
            }
            else if (invoiceStatus.Status == 1)
            {
                imageUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Desktop\InvoiceStatus_Warning.png");
            }
            else if (invoiceStatus.Status == 2)
            {
                imageUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Desktop\InvoiceStatus_Unnormal.png");
            }

            imageButton.SetImageUrl(imageUrl);
        }

        /// <summary>
        /// Only a visible panel is scheduled to close; the timer is created once and reused on
        /// later leaves.
        /// </summary>
        private void InvoiceStatusTimerStart()
        {
            if (invoiceStatusPanel.Visibility == Visibility.Visible)
            {
                if (tmrInvoiceStatus == null)
                {
                    tmrInvoiceStatus = new System.Timers.Timer();
                    tmrInvoiceStatus.Interval = 500;
                    tmrInvoiceStatus.Elapsed += new System.Timers.ElapsedEventHandler(tmrInvoiceStatus_Elapsed);
                }
                tmrInvoiceStatus.Start();
            }
        }

        private void InvoiceStatusTimerStop()
        {
            if (tmrInvoiceStatus != null)
                tmrInvoiceStatus.Stop();
        }

        /// <summary>
        /// UpdateStatus is cleared so AddWrapPanel does not refresh the template data for each
        /// stored id during the initial load.
        /// </summary>
        private int LoadXml()
        {
            UpdateStatus = false;
            List<PlugIn> PlugInList = GetPlugInList();
            //显示系统桌面工具
            foreach (PlugIn item in PlugInList)
            {
                // Type "0" entries store a resource id in PlugInName and are built by the
                // template; int.Parse throws if that text is not a number. All other types are
                // built from the XML fields by AddXml.
                if (item.PlugInType.Equals("0"))
                {
                    AddWrapPanel(int.Parse(item.PlugInName));
                }
                else
                {
                    AddXml(item);
                }
            }
            return PlugInList.Count;
        }

        /// <summary>
        /// Builds an icon from the PlugIn fields alone and wires the same removal menu and click
        /// handling as the template icons.
        /// </summary>
        private void AddXml(PlugIn item)
        {
            ImageButtonPlugIn imgPlugIn = new ImageButtonPlugIn();
            UserControl ucControl = imgPlugIn.GetUserControl();
            ucControl.VerticalAlignment = VerticalAlignment.Center;
            ucControl.HorizontalAlignment = HorizontalAlignment.Left;
            AutomationProperties.SetName(ucControl, item.PlugInName);
            ucControl = FixUCMargin(ucControl);
            ControlLibrary.ButtonControl imgControl = imgPlugIn.GetImageButton();
            // Stored names may contain literal backslash-r or backslash-n; these become real line
            // breaks in the label.
            imgControl.PluginName = (item.PlugInName ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
            imgControl.IsMax = item.IsMax;
            imgPlugIn.Setlable(imgControl.PluginName);
            string url = item.PlugInImage;

            //如果图片为空
            if (!File.Exists(url))
            {
                // Missing images fall back by type: type 1 gets the client default and type 2 the
                // web default and IsMax 1; other types keep the path as given.
                if (item.PlugInType == "1")
                {
                    url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Default\default_client.png");
                }
                else if(item.PlugInType == "2")
                {
                    url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Default\default_web.png");
                    imgControl.IsMax = 1;
                }
            }
            // PluginType is parsed from the text, so a non-numeric PlugInType throws here.
            imgPlugIn.SetLayoutMode("normalStyleOne");
            imgPlugIn.SetImageUrl(url);
            imgControl.Address = item.PlugInAddress;
            imgControl.PluginType = int.Parse(item.PlugInType);
            imgControl.ObjId = item.ObjId;
            imgControl.Parameters = item.parameters;

            MenuItemControl menu = imgPlugIn.GetMenuItem();
            menu.Tag = ucControl;
            menu.Click += new RoutedEventHandler(menuItem_Click);
            imgControl.ContextMenu.IsVisibleChanged += ContextMenu_IsVisibleChanged;
            // Inserted at index, ahead of the earlier XML icons and after the template icons.
            mainWrapPanel.Children.Insert(index, ucControl);

            //图标事件逻辑
            imgControl.MouseLeftButtonUp += new MouseButtonEventHandler(btn_MouseLeftButtonUp);
        }

        /// <summary>
        /// 文件树悬浮开启定时器
        /// </summary>
        private void PopupTimerStart()
        {
            // The close timer starts only when the popup is open and nothing holds it.
            if (popupWrapPanel.Visibility == Visibility.Visible && OpenCount == 0)
            {
                //设置定时器：
                if (tmrPopup == null)
                {
                    tmrPopup = new System.Timers.Timer();
                    tmrPopup.Interval = 500;
                    tmrPopup.Elapsed += new System.Timers.ElapsedEventHandler(tmrPopup_Elapsed);
                }
                tmrPopup.Start();
            }
        }
        /// <summary>
        /// 文件树悬浮关闭定时器
        /// </summary>
        private void PopupTimerStop()
        {
            if (tmrPopup != null)
                tmrPopup.Stop();
        }
        /// <summary>
        /// 显示产品信息
        /// </summary>
        private void OpenPanel()
        {
            // Moves gridAll out of mainGrid into gridPopup so it can grow past the collapsed area,
            // then animates the popup height from the collapsed height to the full left column
            // height in 0.1 s. Errors are swallowed, so a failed move leaves the page as it was.
            try
            {
                openPanel.Content = "收起";
                mainGrid.Children.Remove(gridAll);
                gridPopup.Children.Add(gridAll);
                popupWrapPanel.Visibility = Visibility.Visible;
                openPanel.Style = (Style)FindResource("returnButtonStyle");

                var newBefore = new DoubleAnimation(
                gridMedium.ActualHeight, tempLeftGrid.ActualHeight, new Duration(TimeSpan.FromSeconds(0.1)));
                popupWrapPanel.BeginAnimation(HeightProperty, newBefore);
            }
            catch
            {

            }
        }
        /// <summary>
        /// 隐藏产品信息
        /// </summary>
        private void ClosePanel()
        {
            // Reverses OpenPanel by moving gridAll back into mainGrid; errors are swallowed as
            // well.
            try
            {
                openPanel.Content = "展开";
                gridPopup.Children.Remove(gridAll);
                mainGrid.Children.Add(gridAll);
                popupWrapPanel.Visibility = Visibility.Hidden;
                openPanel.Style = (Style)FindResource("openButtonStyle");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the shared PlugInData list, cleared and refilled on each call, holding only
        /// entries whose PlugInUserName equals the current user name.
        /// </summary>
        List<PlugIn> GetPlugInList()
        {
            // Ownerless entries are deleted from the file before reading, so they never show up
            // for any user.
            CleanPlugIn();

            PlugInData.Clear();
            //存取XML用户桌面工具列表
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlPath);

            XmlNodeList xnl = xmldoc.SelectNodes("//PlugIn");
            if (xnl != null)
                foreach (XmlNode node in xnl)
                {
                    if (node.SelectSingleNode("PlugInUserName") == null || node.SelectSingleNode("PlugInUserName").InnerText != _userName)
                    {
                        continue;
                    }

                    // ObjId is set to 0 for every XML entry, so removal through the menu matches
                    // these icons by name.
                    PlugIn item = new PlugIn
                    {
                        ObjId = 0,
                        PlugInType = node.SelectSingleNode("PlugInType").InnerText,
                        PlugInName = node.SelectSingleNode("PlugInName").InnerText,
                        PlugInAddress = node.SelectSingleNode("PlugInAddress").InnerText,
                        PlugInImage = node.SelectSingleNode("PlugInImage").InnerText,
                        IsFormXML = true,
                        IsMax = 0
                    };
                    PlugInData.Add(item);
                }
            return PlugInData;
        }

        /// <summary>
        /// Removes every PlugIn element without a PlugInUserName child and writes the file only
        /// when something was removed.
        /// </summary>
        void CleanPlugIn()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlPath);

            XmlNodeList xnl = xmldoc.SelectNodes("//PlugIn");
            bool isChange = false;
            if (xnl != null)
            {
                foreach (XmlNode node in xnl)
                {
                    if (node.SelectSingleNode("PlugInUserName") == null)
                    {
                        node.ParentNode.RemoveChild(node);
                        isChange = true;
                    }
                }
            }

            if (isChange)
                xmldoc.Save(xmlPath);
        }

        /// <summary>
        /// 添加图标到桌面
        /// </summary>
        /// <param name="objId">资源ID</param>
        public void AddShortcutToDesktop(int objId)
        {
            // Guest user "0" cannot add shortcuts, and an id already on the desktop is not added
            // twice.
            if (_userId == "0" || FindAppObjFromDesktop(objId))
            {
                return;
            }
            //存取XML用户桌面工具列表
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlPath);

            XmlNodeList xnl = xmldoc.SelectNodes("//PlugIn");
            if (xnl != null)
                foreach (XmlNode node in xnl)
                {
                    // When this user already has an entry for the id, only the icon is rebuilt;
                    // the file is not written again.
                    if (node.SelectSingleNode("PlugInType").InnerText == "0" && node.SelectSingleNode("PlugInName").InnerText == objId.ToString() && node.SelectSingleNode("PlugInUserName") != null && node.SelectSingleNode("PlugInUserName").InnerText == _userName)
                    {
                        UpdateStatus = true;
                        AddWrapPanel(objId);
                        return;
                    }
                }
            // Otherwise a new type "0" entry is appended with the id as name, empty address and
            // image, and the current user name.
            XmlElement root = xmldoc.DocumentElement;

            //创建新节点 
            XmlNode node1 = xmldoc.CreateNode(XmlNodeType.Element, "PlugIn", "");
            XmlNode PlugInType = xmldoc.CreateNode(XmlNodeType.Element, "PlugInType", "");
            XmlNode PlugInName = xmldoc.CreateNode(XmlNodeType.Element, "PlugInName", "");
            XmlNode PlugInAddress = xmldoc.CreateNode(XmlNodeType.Element, "PlugInAddress", "");
            XmlNode PlugInImage = xmldoc.CreateNode(XmlNodeType.Element, "PlugInImage", "");
            XmlNode PlugInUserName = xmldoc.CreateNode(XmlNodeType.Element, "PlugInUserName", "");

            PlugInType.InnerText = "0";
            PlugInName.InnerText = objId.ToString();
            PlugInUserName.InnerText = _userName;

            node1.AppendChild(PlugInType);
            node1.AppendChild(PlugInName);
            node1.AppendChild(PlugInAddress);
            node1.AppendChild(PlugInImage);
            node1.AppendChild(PlugInUserName);

            root.AppendChild(node1);

            xmldoc.Save(xmlPath);

            // UpdateStatus makes AddWrapPanel reload the template data first, so a newly bought
            // resource can be found by id.
            UpdateStatus = true;
            AddWrapPanel(objId);
        }

        /// <summary>
        /// True when any ImageButtonPage in mainWrapPanel has a DataContext equal to objId.
        /// </summary>
        private bool FindAppObjFromDesktop(int objId)
        {
            List<ImageButtonPage> Childlist = Definition.Instance.GetChildObjects<ImageButtonPage>(mainWrapPanel, typeof(ImageButtonPage));
            int count = Childlist.Where(x => x.DataContext != null && (int)x.DataContext == objId).Count();

            if (count > 0)
            {
                return true;
            }

            return false;
        }

        private void AddWrapPanel(int objId)
        {
            // Reloads the template's data only when asked; during LoadXml it stays false.
            if (UpdateStatus)
            {
                template.UpdateAppObjData();
            }

            ImageButtonPlugIn imagePlugin = template.GetUserControlByObjId(objId);
            // Ids the template does not know are skipped without an error.
            if (imagePlugin == null) return;

            UserControl ucControl = imagePlugin.GetUserControl();
            if (ucControl != null)
            {
                ControlLibrary.ButtonControl imgControl = imagePlugin.GetImageButton();

                MenuItemControl menu = imagePlugin.GetMenuItem();
                menu.Tag = ucControl;
                menu.Click += new RoutedEventHandler(menuItem_Click);
                imgControl.ContextMenu.IsVisibleChanged += ContextMenu_IsVisibleChanged;
                ucControl = FixUCMargin(ucControl);
                // Inserted at index, so the shortcut appears right after the template icons.
                mainWrapPanel.Children.Insert(index, ucControl);
            }
        }

        /// <summary>
        /// Returns the same control with its margin set for the current window width; other widths
        /// leave its margin unchanged.
        /// </summary>
        private UserControl FixUCMargin(UserControl uc)
        {
            if (_window.Width == 1100)
            {
                uc.Margin = new Thickness(0, 0, 0, 0);
            }
            else if (_window.Width == 1024)
            {
                uc.Margin = new Thickness(-10, 0, 0, 0);
            }
            else if (_window.Width == 800)
            {
                uc.Margin = new Thickness(-26, 12, 0, 0);
            }
            return uc;
        }

        /// <summary>
        /// Each recommended commodity becomes a styled TabItem whose DataContext is the id used by
        /// app_MouseUp and whose Tag is the description text.
        /// </summary>
        private void AddApp(RecommendCommodity apps)
        {
            TabItem myapp = new TabItem();
            myapp.Style = (Style)FindResource("normalStyleTwo");
            myapp.Header = apps.title;
            // The id must stay an int, as app_MouseUp casts it straight back.
            myapp.DataContext = apps.id;
            myapp.Tag = (apps.description ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
            if (!string.IsNullOrWhiteSpace(apps.imageurl))
            {
                //2.加载网络URL图片
                var imageBrush = new ImageBrush();
                SetUrlImageSource(imageBrush, apps.imageurl);
                imageBrush.Stretch = Stretch.UniformToFill;
                myapp.Background = imageBrush;
            }
            myapp.MouseUp += new MouseButtonEventHandler(app_MouseUp);
            myAppWrapPanel.Children.Add(myapp);
        }

        /// <summary>
        /// No user id means no apps; user "0" takes the cached default data, any other user the
        /// recommended list from Linker. A null result at any step leaves the panel empty.
        /// </summary>
        private void LoadApp()
        {
            if (string.IsNullOrEmpty(_userId)) return;

            if (_userId == "0")
            {
                CacheDataModel myDefaultData = null;
                string myLicError;
                Linker.Linker.Instance.GetDefaultInfo(out myDefaultData, out myLicError);

                if (myDefaultData == null) return;
                List<RecommendCommodity> temp = myDefaultData.RecommendCommodity;
                if (temp == null) return;
                foreach (var apps in temp)
                {
                    AddApp(apps);
                }
            }
            else
            {
                List<RecommendCommodity> recommendCommodity = Linker.Linker.Instance.GetRecommendCommodity();
                if (recommendCommodity == null) return;
                foreach (var apps in recommendCommodity)
                {
                    AddApp(apps);
                }
            }
        }

        /// <summary>
        /// 首页初始化数据
        /// </summary>
        private void initdata()
        {
            // Rebuilds pageAdPluginList from the ads returned for this user, mapping each
            // AdvertisementPageInfo field across.
            List<AdvertisementPageInfo> tempAdPage = advertisementPageBll.GetAdvertisementPage(_userId);
            pageAdPluginList.Clear();
            if (tempAdPage.Count == 0)
            {
                // With no ads from the service, a single empty entry is added so the list is never
                // empty; it is no picture ad, so it gets no page dot.
                pageAdPluginList.Add(new Model.PageAdPlugin());
                return;
            }
            foreach (AdvertisementPageInfo item in tempAdPage)
            {
                pageAdPluginList.Add(new Model.PageAdPlugin
                {
                    id = item.id,
                    type = item.type,
                    url = item.url,
                    description = item.description,
                    keepTime = item.keepTime,
                    link = item.link,
                    jumpObjId = item.jumpObjId
                });
            }
        }

        /// <summary>
        /// 广告页信息
        /// </summary>
        private void LoadPageAdInfo()
        {
            // Only ads of type 1 are used; a grid is created for each, but only those whose url is
            // a picture get content, a click handler and a place in the rotation.
            homePageAd.homePageAdList.Clear();
            foreach (var child in pageAdPluginList)
            {
                if (child.type == 1)
                {
                    Grid webPageGrid = new Grid();
                    //判断是否图片格式
                    if (ImageHelper.IsPicture(child.url))
                    {
                        Image img = new Image();
                        img.Stretch = Stretch.UniformToFill;
                        img.HorizontalAlignment = HorizontalAlignment.Center;
                        img.VerticalAlignment = VerticalAlignment.Center;
                        SetUrlImageSource(img, child.url);
                        webPageGrid.Children.Add(img);
                        webPageGrid.MouseDown += new MouseButtonEventHandler(webPageGrid_MouseDown);
                        // Uid carries the jump target id and DataContext the link;
                        // webPageGrid_MouseDown reads both.
                        webPageGrid.Uid = child.jumpObjId.ToString();
                        webPageGrid.Tag = child;
                        webPageGrid.DataContext = child.link;
                        webPageGrid.VerticalAlignment = VerticalAlignment.Stretch;
                        webPageGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                        webPageGrid.Background = new SolidColorBrush(Colors.Transparent);
                        // With no target id and no link the grid shows an arrow cursor to signal
                        // that clicking does nothing.
                        if (webPageGrid.Uid == "0" && string.IsNullOrEmpty(child.link))
                            webPageGrid.Cursor = Cursors.Arrow;
                        else
                            webPageGrid.Cursor = Cursors.Hand;
                        homePageAd.homePageAdList.Add(webPageGrid);
                    }
                    // Non-picture type 1 ads still add an empty grid to adGrid, but it is never
                    // part of homePageAdList.
                    adGrid.Children.Add(webPageGrid);
                }
            }
        }

        /// <summary>
        /// 加载广告页数量数字
        /// </summary>
        private void LoadPageNumber()
        {
            // One dot per picture ad, in list order; they stay hidden until CurPageNumber first
            // runs.
            for (int i = 0; i < homePageAd.homePageAdList.Count; i++)
            {
                Ellipse ell = new Ellipse();
                ell.Style = (Style)FindResource("ADPageNumber");
                ell.Visibility = Visibility.Hidden;
                ell.MouseEnter += bl_MouseEnter;
                // Tag holds the ad index as text; bl_MouseEnter parses it back and CurPageNumber
                // compares it as a string.
                ell.Tag = i.ToString();
                pageNum.Children.Add(ell);
                pageList.Add(ell);
            }
        }
        /// <summary>
        /// 广告页数量样式
        /// </summary>
        private void CurPageNumber()
        {
            // Shows every dot and paints the dot of curPageIndex white and the rest gray.
            foreach (var ellItem in pageList)
            {
                ellItem.Visibility = Visibility.Visible;
                if (ellItem.Tag.ToString().Equals(homePageAd.curPageIndex.ToString()))
                    ellItem.Fill = new SolidColorBrush(Colors.White);
                else
                    ellItem.Fill = new SolidColorBrush(Colors.Gray);
            }
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="msgInfo"></param>
        private void AddMsg(ComprehensiveNews msgInfo)
        {
            // Each news item becomes a styled button with a 104-pixel height, the 1100-width size;
            // gridNewDesk_SizeChanged resizes them for other widths.
            Button msg = new Button();
            msg.Style = (Style)FindResource("informationButton");
            msg.Margin = new Thickness(0, 0, 0, 14);
            msg.Content = (msgInfo.title ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
            // dataid must hold an int, as button_Click casts it back.
            msg.Tag = msgInfo.dataid;
            msg.Height = 104;
            if (!string.IsNullOrWhiteSpace(msgInfo.imageUrl))
            {
                //2.加载网络URL图片
                var imageBrush = new ImageBrush();
                SetUrlImageSource(imageBrush, msgInfo.imageUrl);
                imageBrush.Stretch = Stretch.UniformToFill;
                msg.Background = imageBrush;
            }
            msg.Click += new RoutedEventHandler(button_Click);
            NewsWrapPanel.Children.Add(msg);
        }

        /// <summary>
        /// 加载综合新闻
        /// </summary>
        private void LoadMsg()
        {
            if (string.IsNullOrEmpty(_userId)) return;
            // Any exception while loading news is swallowed, leaving whatever items were already
            // added.
            try
            {
                if (_userId == "0")
                {
                    CacheDataModel myDefaultData = null;
                    string myLicError;
                    Linker.Linker.Instance.GetDefaultInfo(out myDefaultData, out myLicError);

                    if (myDefaultData == null) return;
                    var list = myDefaultData.ComprehensiveNews;
                    if (list == null) return;
                    foreach (var msgInfo in list)
                    {
                        AddMsg(msgInfo);
                    }
                }
                else
                {
                    var list = Linker.Linker.Instance.GetComprehensiveNews();
                    if (list == null) return;
                    foreach (var msgInfo in list)
                    {
                        AddMsg(msgInfo);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 加载网络URL图片
        /// </summary>
        /// <param name="obj">ImageBrush或Image</param>
        /// <param name="url"></param>
        private void SetUrlImageSource(object obj, string url)
        {
            // Empty or blank URLs leave the target without an image.
            if (string.IsNullOrWhiteSpace(url)) return;

            // The bitmap loads from the URL, using a cached copy when one is available.
            BitmapImage bitmap = new BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute), new RequestCachePolicy(RequestCacheLevel.CacheIfAvailable));
            if (obj is ImageBrush)
            {
                ((ImageBrush)obj).ImageSource = bitmap;
                return;
            }
            // Only ImageBrush and Image targets are filled; any other object is left unchanged.
            if (obj is Image)
            {
                ((Image)obj).Source = bitmap;
            }
        }

        #endregion

        #region 开票机状态图标
        /// <summary>
        /// Fades the invoice-status panel in over 0.5 s, asks the plugin to refresh and redraws the
        /// icon for the new Status.
        /// </summary>
        private void InvoiceStatus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            invoiceStatusPanel.Visibility = Visibility.Visible;
            var anim = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.5)));
            invoiceStatusPanel.BeginAnimation(OpacityProperty, anim);

            invoiceStatus.RefreshWindow();
            var controlBtn = sender as ControlLibrary.ButtonControl;
            // Tag was set to the ImageButtonPlugIn in LoadInvoiceStatus.
            ImageButtonPlugIn imgPlugIn = (ImageButtonPlugIn)controlBtn.Tag;
            UpdateInvoiceStatusIcon(imgPlugIn);
        }

        /// <summary>
        /// Leaving starts the 500 ms close timer; entering or pressing inside stops it, so the
        /// panel stays while in use.
        /// </summary>
        private void invoiceStatusPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            InvoiceStatusTimerStart();
        }

        private void invoiceStatusPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            InvoiceStatusTimerStop();
        }

        private void invoiceStatusPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            InvoiceStatusTimerStop();
        }

        /// <summary>
        /// Runs on a pool thread: the timer is stopped, then the fade-out is run on the dispatcher.
        /// </summary>
        private void tmrInvoiceStatus_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            tmrInvoiceStatus.Stop();
            Dispatcher.Invoke(DispatcherPriority.Background, (Action)delegate()
            {
                var anim = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                anim.Completed += animation_Completed;
                invoiceStatusPanel.BeginAnimation(OpacityProperty, anim);
            });
        }

        void animation_Completed(object sender, EventArgs e)
        {
            // Collapses the panel only after the fade-out ends, so it fully disappears instead of
            // stopping half-transparent.
            invoiceStatusPanel.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 广告页

        /// <summary>
        /// 鼠标进入广告页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering pauses the rotation and shows the dots and both arrow buttons, which grow
            // from 0 to 30 pixels wide in 0.1 s.
            tmrAdvertisementPage.Stop();
            //广告数字
            pageNum.Visibility = Visibility.Visible;
            //向左切换
            btnLeft.Visibility = Visibility.Visible;
            //向右切换
            btnRight.Visibility = Visibility.Visible;

            DoubleAnimation amiBtnLeft = new DoubleAnimation(0, 30, new Duration(TimeSpan.FromSeconds(0.1)));
            btnLeft.BeginAnimation(WidthProperty, amiBtnLeft);
            btnRight.BeginAnimation(WidthProperty, amiBtnLeft);
        }
        /// <summary>
        /// 鼠标离开广告页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void img_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resumes rotation with the last interval set, hides the dots and shrinks the arrows
            // back to 0 width; their Visibility stays Visible.
            tmrAdvertisementPage.Start();
            //广告数字
            pageNum.Visibility = Visibility.Hidden;
            //向左切换
            DoubleAnimation amiBtnLeft = new DoubleAnimation(30, 0, new Duration(TimeSpan.FromSeconds(0.1)));
            btnLeft.BeginAnimation(WidthProperty, amiBtnLeft);
            btnRight.BeginAnimation(WidthProperty, amiBtnLeft);
        }
        /// <summary>
        /// 向左切换广告页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Steps back with wrap-around: with 3 ads, index 0 goes to 2.
            if (homePageAd.curPageIndex == 0)
                homePageAd.curPageIndex = homePageAd.homePageAdList.Count - 1;
            else
                homePageAd.curPageIndex--;
            homePageAd.ShowPageAd(homePageAd.curPageIndex);
            CurPageNumber();
        }
        /// <summary>
        /// 向右切换广告页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // Steps forward with wrap-around: with 3 ads, index 2 goes to 0.
            if (homePageAd.curPageIndex == homePageAd.homePageAdList.Count - 1)
                homePageAd.curPageIndex = 0;
            else
                homePageAd.curPageIndex++;
            homePageAd.ShowPageAd(homePageAd.curPageIndex);
            CurPageNumber();
        }
        /// <summary>
        /// 切个广告图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bl_MouseEnter(object sender, MouseEventArgs e)
        {
            Ellipse ell = (Ellipse)sender;
            // Hovering a dot stops rotation and jumps to the ad whose index is in the dot's Tag;
            // img_MouseLeave starts it again.
            tmrAdvertisementPage.Stop();
            homePageAd.curPageIndex = int.Parse(ell.Tag.ToString());
            homePageAd.ShowPageAd(homePageAd.curPageIndex);
            CurPageNumber();
        }

        /// <summary>
        /// 轮播广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmr_Elapsed(object sender, EventArgs e)
        {
            // Stopped while the next ad is prepared so no tick can overlap; the finally block
            // always restarts it.
            tmrAdvertisementPage.Stop();
            // With a single ad the index is reset to 0, and the wrap check that follows keeps it
            // there.
            if (homePageAd.homePageAdList.Count == 1)
                homePageAd.curPageIndex = 0;
            if (homePageAd.curPageIndex == homePageAd.homePageAdList.Count - 1)
                homePageAd.curPageIndex = 0;
            else
                homePageAd.curPageIndex++;
            CurPageNumber();
            // Each ad stays for its own keepTime in seconds. For example, with 3 ads at index 2
            // the index wraps to 0, and a keepTime of 5 on ad 0 makes the next tick come 5 s
            // later.
            tmrAdvertisementPage.Interval = new TimeSpan(0, 0, ((PageAdPlugin)homePageAd.homePageAdList[homePageAd.curPageIndex].Tag).keepTime);
            try
            {
                homePageAd.ShowPageAd(homePageAd.curPageIndex);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                tmrAdvertisementPage.Start();
            }
        }
        /// <summary>
        /// 广告跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webPageGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every click is recorded with the ad id and description before any navigation.
            Grid grid = (Grid)sender;
            PageAdPlugin pageAdPlugin = (PageAdPlugin)grid.Tag;
            DataCollection.Instance.GetClientUserBehaviorData(_userName, OperationType.OpenPlugin, BusinessType.广告页, pageAdPlugin.id, pageAdPlugin.description);

            // A Uid other than "0" names a plugin or channel to open; a link, if there is one, is
            // tried afterwards.
            if (grid.Uid != "0")
            {
                int objId = int.Parse(grid.Uid);

                // The result picks the path: positive means a plugin opened, so _grid3 is cleared
                // and hidden and the link is still tried; 0 stops here; negative asks the host to
                // open a channel with that id and stops if it succeeds.
                int id = pluginPage.OpenPlugin(_userId, objId, _grid1, _grid2, _window, _userInfo);
                if (id > 0)
                {
                    _grid3.Children.Clear();
                    _grid3.Visibility = Visibility.Hidden;
                }
                else if (id == 0)
                    return;
                else
                {
                    MethodInfo mi = _window.GetType().GetMethod("JumpToChannelById");
                    object[] arge = { objId };
                    bool success = (bool)mi.Invoke(_window, arge);
                    if (success)
                        return;
                }
            }
            try
            {
                string linkUrl = grid.DataContext.ToString();
                // Links with this fixed prefix open inside the host through JumpToWebPage with -1
                // and null; any other non-empty link opens in the default browser only if it is an
                // absolute http or https URI.
                if (linkUrl.StartsWith("http://microtax.action/"))
                {
                    MethodInfo mi = _window.GetType().GetMethod("JumpToWebPage");
                    object[] arge = { linkUrl, -1, null };
                    mi.Invoke(_window, arge);
                }
                else if (!string.IsNullOrEmpty(linkUrl))
                {
                    Uri linkUri;
                    // Anything else, such as a relative text or another scheme, is ignored, and
                    // failures in this block are swallowed.
                    if (Uri.TryCreate(linkUrl, UriKind.Absolute, out linkUri) && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(linkUrl) { UseShellExecute = true });
                }
            }
            catch
            {

            }
        }

        #endregion
    }
}
