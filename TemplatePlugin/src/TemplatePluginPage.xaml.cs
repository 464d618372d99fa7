/*
 * Builds a channel's desktop of app buttons from category, icon-position and app lists, then opens
 * the chosen app as a local program, a web page or a loaded plugin module. loadtop groups icons by
 * category into pairs of expanders, one pair member for the main area and one for the guide area,
 * and GetUserControlByAppObj turns each app record into a button whose state comes from the
 * business-logic objects. A click goes through OpenPlugin, which checks trial, purchase and
 * registration state, then starts a process, navigates an embedded browser inside _grid2, or hosts
 * a plugin page there while hiding _grid1. Host window features are called by reflection on method
 * names, so the window must expose those public methods. _userId, _userInfo, the grids and the
 * window are shared by every path and are overwritten by the public jump and OpenPlugin overloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BaseForm;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO;
using TemplatePlugin.BLL;
using System.Runtime.InteropServices;
using TemplatePlugin.Model;
using TemplatePlugin.Common;
using ControlLibrary;

using TemplatePlugin;
using MISDA.InvoiceSystem.GoldTax;
using MISDA.InvoiceSystem.FwkpSys;

using GalneRia.Common.Extend.FileUtil;
using PostDataToFinancialManagement;

using DRASATRA.Client.Plugin.Manager;
using GalneRia.Common;
using GalneRia.Controls;
using ControlLibrary;
using ImageButton;
using IWshRuntimeLibrary;
using DRASATRA.Client.Plugin.Core;
using DRASATRA.Client.Plugin.Manager;
using DRASATRA.Toolkit;
using DRASATRA.Common;
using TemplatePlugin;
using TemplatePlugin.BLL;
using TemplatePlugin.Common;
using TemplatePlugin.Model;
using System.Reflection;

namespace TemplatePlugin
{
    /// <summary>
    /// 界面插件
    /// </summary>
    public partial class TemplatePluginPage : UserControl
    {
        /// <summary>
        /// Channel values 1, 2, 100, 9100 and 10000 each switch a layout or loading branch below;
        /// any other value takes the default branches.
        /// </summary>
        private int _ChannelId;// 频道ID
        /// <summary>
        /// Used as the group header when a category has no name, and as the first part of the
        /// location text in the plugin title bar.
        /// </summary>
        private string _channeName;// 频道名称

        /// <summary>
        /// _grid1 is hidden or collapsed whenever content is shown in _grid2, and back_Click
        /// reverses this; a _grid2 with at least two row definitions gets a title bar in
        /// OpenPlugin.
        /// </summary>
        private System.Windows.Controls.Grid _grid1;
        private System.Windows.Controls.Grid _grid2;
        private System.Windows.Controls.Grid _grid3;
        private System.Windows.Window _window;
        /// <summary>
        /// The value "0" counts as not logged in. It skips the server reload of app data, the new
        /// and upgrade badges, and the purchase and registration checks. For plugins that need a
        /// login, it starts the login flow instead.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Key-value text read through StringUtility.GetSpecifiedValue for keys such as TaxCode and
        /// UserName. It is also passed to the web page template and, with ServiceTime appended, to
        /// plugin modules.
        /// </summary>
        public string _userInfo;
        private string _userPwd;
        
        /// <summary>
        /// These three lists come from the constructor. ShowGuide replaces all three on channel
        /// 10000, and loadAppObj and UpdateAppObjData reload appObjData from the server when a user
        /// is logged in.
        /// </summary>
        private List<DesktopCategory> desktopCategoryData = new List<DesktopCategory>();
        private List<IconPosition> iconPositionData = new List<IconPosition>();
        private List<AppObj> appObjData = new List<AppObj>();

        /// <summary>
        /// Being static, it is shared by every page instance, so a desktop built after login by any
        /// instance can consume it. It is cleared as soon as the matching button is built, so the
        /// plugin opens once.
        /// </summary>
        private static int objIdAfterLogin = 0; //登录成功后，需要自动弹出的插件ObjId
        private System.Windows.Controls.Grid lastdisplay = new Grid();
        private UserCtl.TabItemCtl btnAppObj = new UserCtl.TabItemCtl();
        /// <summary>
        /// Created on the first web-type open and reused afterward, so its Navigating and Navigated
        /// handlers are attached once.
        /// </summary>
        private WebBrowser web;

        private string networkSetpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\sys\NetworkSet.ini");

        private DesktopCategoryBLL desktopCategoryBLL = new DesktopCategoryBLL();
        private CommodityBLL commodityBLL = new CommodityBLL();
        private BuyContactInformationBLL buyContactInformationBLL = new BuyContactInformationBLL();
        private CommodityPicBLL commodityPicBLL = new CommodityPicBLL();
        private commodityGroupBLL commodityGroupBLLstr = new commodityGroupBLL();
        private ButtonInfoBLL buttonInfoBLL = new ButtonInfoBLL();
        /// <summary>
        /// Holds the first LabelIndex seen for each ObjId while building panels; later duplicates
        /// are ignored. GetUserControlByObjId reads it and falls back to 0.
        /// </summary>
        Dictionary<int, int> dicObjIdAndLabelIndex = new Dictionary<int, int>();

        /// <summary>
        /// Both are created together on the first JumpToWeb call; later calls reuse webControl and
        /// only load a new address into it.
        /// </summary>
        WebPageTemplate.WebPageTemplate webPage = null;
        WebPageTemplate.WebPageTemplateControl webControl = null;

        /// <summary>
        /// Expiry text prepared by commodityPurchaseDetails and shown in the OpenPlugin title bar,
        /// so that method has to run earlier in the same open. It is reset to empty at the start of
        /// each purchase check.
        /// </summary>
        private string MaturityTips = "";

        //0购买,1续费
        private int isPayType = 0;
        /// <summary>
        /// Builds only the XAML content. No data is loaded, the fields keep their initial values,
        /// and loadtop is not run on this path.
        /// </summary>
        public TemplatePluginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the lists, channel, user data, grids and host window, then builds the desktop at
        /// once through loadtop. iconPositionData must be non-null, because it is filtered before
        /// any null check; an empty list is allowed and leads to the empty-area handling.
        /// </summary>
        public TemplatePluginPage(Window window, string UserId, string UserInfo, string UserPwd,
            List<DesktopCategory> desktopCategoryList, List<IconPosition> IconPositionList, List<AppObj> AppObjList,
            int ChannelId, string ChanneName, System.Windows.Controls.Grid grid1, System.Windows.Controls.Grid grid2, System.Windows.Controls.Grid grid3)
        {
            InitializeComponent();
            desktopCategoryData = desktopCategoryList;
            iconPositionData = IconPositionList;
            appObjData = AppObjList;
            _ChannelId = ChannelId;
            _channeName = ChanneName;
            _grid1 = grid1;
            _grid2 = grid2;
            _grid3 = grid3;
            _window = window;
            _userId = UserId;
            _userInfo = UserInfo;
            _userPwd = UserPwd;
            loadtop();
        }

        /// <summary>
        /// Rebuilds both display areas from scratch, so it can be called again after the lists
        /// change. Icons are first narrowed to the current channel. Each category then gets the
        /// icons with its own CategoryID, while a category with ID 0 or below gets every icon of
        /// the channel. For example, categories 3 and 0 with icons in category 3 and 5 give two
        /// groups: the category-3 icons, then all of them. Categories with no icons are skipped.
        /// </summary>
        private void loadtop()
        {
            displayArea.Children.Clear();
            displayAreaGuide.Children.Clear();

            // A 5-pixel spacer rectangle leads the guide area, even when no groups follow it.
            System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
            rect.Height = 5;
            displayAreaGuide.Children.Add(rect);

            List<IconPosition> iconPositionDataByChannelId = iconPositionData.Where(o => o.ChannelId.Equals(_ChannelId)).ToList();
            if (iconPositionDataByChannelId != null && iconPositionDataByChannelId.Count() > 0)
            {
                if (desktopCategoryData != null && desktopCategoryData.Count > 0)
                {
                    foreach (var item in desktopCategoryData)
                    {
                        List<IconPosition> iconPositionInfoList = null;
                        if (item.CategoryID > 0)
                        {
                            iconPositionInfoList = iconPositionDataByChannelId.Where(o => o.CategoryID.Equals(item.CategoryID)).OrderBy(o => o.Sequence).ToList();
                        }
                        else
                        {
                            iconPositionInfoList = iconPositionDataByChannelId.OrderBy(o => o.Sequence).ToList();
                        }
                        if (iconPositionInfoList.Count > 0)
                        {
                            loadAppObj(item.CategoryID, item.Category, iconPositionInfoList);
                        }
                    }
                }
                else
                {
                    // With no category list, all channel icons go into one group with category ID
                    // 0 and an empty name, so loadAppObj falls back to the channel name as header.
                    List<IconPosition> iconPositionInfoList = iconPositionDataByChannelId.OrderBy(o => o.Sequence).ToList();
                    if (iconPositionInfoList.Count > 0)
                    {
                        loadAppObj(0, string.Empty, iconPositionInfoList);
                    }
                }

                //金税盘
                if (_ChannelId == 10000)
                {
                    // Channel 10000 adds a notice under the groups. Clicking it collapses the
                    // whole guide area through the same handler the guide buttons use.
                    TextBlock tb = new TextBlock();
                    tb.Text = "服务开通有一定延迟，请稍等片刻，如有疑问请联系软件提供商";
                    tb.FontSize = 22;
                    tb.Foreground = new SolidColorBrush(Colors.Yellow);
                    tb.Margin = new Thickness(0, 10, 0, 10);
                    tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    tb.MouseLeftButtonUp += displayAreaGuide_MouseLeftButtonDown;
                    displayAreaGuide.Children.Add(tb);
                }

                // A channel with icons hides the empty placeholder. Without icons, only channel
                // 10000 shows the placeholder and hides the scroll bar; other channels keep it
                // collapsed.
                emptyArea.Visibility = Visibility.Collapsed;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                if (_ChannelId== 10000)//金税盘
                {
                    emptyArea.Visibility = Visibility.Visible;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }else
                {
                    emptyArea.Visibility = Visibility.Collapsed;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }          
            }
        }

        /// <summary>
        /// Creates one group as a pair of expanders: the first holds the app buttons in
        /// displayArea, the second the guide buttons in displayAreaGuide. Both headers take the
        /// category name, or the channel name when it is empty. The button expander starts open
        /// only when there is at most one category. Its Tag starts as Visible until
        /// wrapView_SizeChanged measures the panel.
        /// </summary>
        private void loadAppObj(int categoryId, string categoryName, List<IconPosition> IconPositionInfoList)
        {
            Expander expander = new Expander();
            expander.Style = (Style)this.FindResource("expanderStyle");
            if (desktopCategoryData == null || desktopCategoryData.Count <= 1)
            {
                expander.IsExpanded = true;
            }

            // Expanded on either expander closes its siblings under the same parent, so one group
            // is open per area. MouseEnter on the button expander opens it when its content is
            // tall enough.
            expander.Expanded += expander_Expanded;
            expander.MouseEnter += expander_MouseEnter;


            Expander expander2 = new Expander();
            expander2.Style = (Style)this.FindResource("GuideExpanderStyle");
            expander2.Expanded += expander_Expanded;


            if (string.IsNullOrEmpty(categoryName))
            {
                expander.Header = _channeName;
                expander2.Header = _channeName;
            }
            else
            {
                expander.Header = categoryName;
                expander2.Header = categoryName;
            }

            //展示区
            WrapPanel wrapView = new WrapPanel();
            expander.Content = wrapView;
            expander.Tag = Visibility.Visible;
            // The panel keeps its expander in Tag, so wrapView_SizeChanged can set the expander's
            // Tag from the panel height.
            wrapView.Tag = expander;

            //使用教程
            WrapPanel wrapViewGuide = new WrapPanel();
            expander2.Content = wrapViewGuide;

            wrapView.SizeChanged += wrapView_SizeChanged;
            wrapViewGuide.SizeChanged += wrapView_SizeChanged;

            // For a logged-in user, the app list is fetched again from the server before each
            // group is filled, replacing the whole appObjData. Channel 9100 asks for a
            // service-specific list for that channel instead of the user's full list.
            if (_userId != "0")
            {
                if (_ChannelId == 9100)
                {
                    appObjData = desktopCategoryBLL.GetAppObjByUidservice(_userId, 9100);
                }
                else
                {
                    appObjData = desktopCategoryBLL.GetAppObjList(_userId);
                }
            }

            LoadWrapPanel(categoryId, categoryName, IconPositionInfoList, wrapView, wrapViewGuide);

            displayArea.Children.Add(expander);
            displayAreaGuide.Children.Add(expander2);
        }
        /// <summary>
        /// Fills one group's button panel, and its guide panel when one is given, in icon Sequence
        /// order. For each icon only the first AppObj with the same ObjId is used, and its
        /// LabelIndex is overwritten with the icon's value. Since that AppObj is an entry of the
        /// shared list, later lookups see the change too. Icons whose ObjId has no AppObj produce
        /// no button.
        /// </summary>
        public void LoadWrapPanel(int categoryId,string categoryName, List<IconPosition> IconPositionInfoList, WrapPanel wrapView, WrapPanel wrapViewGuide)
        {
            List<AppObj> appObjList = new List<AppObj>();
            if (IconPositionInfoList != null && IconPositionInfoList.Count > 0)
            {
                foreach (IconPosition item in IconPositionInfoList)
                {
                    if (!dicObjIdAndLabelIndex.ContainsKey(item.ObjID))
                    { dicObjIdAndLabelIndex.Add(item.ObjID, item.LabelIndex); }

                    List<AppObj> appObjinfoList = appObjData.Where(o => o.ObjId.Equals(item.ObjID)).ToList();
                    if (appObjinfoList != null && appObjinfoList.Count > 0)
                    {
                        appObjinfoList[0].LabelIndex = item.LabelIndex;
                        appObjList.Add(appObjinfoList[0]);
                    }
                }
            }

            #region 金税宝插件
            // The && binds before ||, so this runs for every group of channel 1 and only for
            // category 1 of channel 100. ShowAppIcon's result replaces the list, so it decides the
            // final set and order of buttons.
            if (_ChannelId == 1 || _ChannelId == 100 && categoryId == 1)
            {
                appObjList = buttonInfoBLL.ShowAppIcon(appObjList);
            }
            #endregion

            foreach (AppObj appObj in appObjList)
            {
                // A null wrapViewGuide builds only the main buttons; otherwise each app also
                // yields one guide control in the same position.
                bool needGuideUC = wrapViewGuide != null;

                UserControl guideUC = null;
                ImageButtonPlugIn binfo = GetUserControlByAppObj(appObj, categoryName, needGuideUC, out guideUC);
                UserControl p = binfo.GetUserControl();
                wrapView.Children.Add(p);
                if (needGuideUC)
                {
                    wrapViewGuide.Children.Add(guideUC);
                }
            }
        }

        /// <summary>
        /// Turns one app record into a button control and, on request, a matching guide control
        /// returned through guideUC. The button is registered in buttonInfoBLL's dictionary under
        /// the user id before its fields are filled. Commodity status is then applied through
        /// commodityBLL, which returns the ButtonControl used for the rest of the method, including
        /// the badge, auto-open and guide steps.
        /// </summary>
        private ImageButtonPlugIn GetUserControlByAppObj(AppObj appObj, string categoryName, bool  needGuideUC,out UserControl guideUC)
        {
            ImageButtonPlugIn binfo = new ImageButtonPlugIn();

            UserControl p = binfo.GetUserControl();

            p.Background = null;
            p.VerticalAlignment = VerticalAlignment.Center;
            p.HorizontalAlignment = HorizontalAlignment.Left;
            // The outer control carries the ObjId in DataContext and the raw title as its
            // automation name.
            p.DataContext = appObj.ObjId;
            System.Windows.Automation.AutomationProperties.SetName(p, appObj.Title);

            ControlLibrary.ButtonControl buttonInfo = binfo.GetImageButton();
            //添加到Dictionary变量中
            buttonInfoBLL.AddToDictionary(_userId, buttonInfo);

            buttonInfo.ObjId = appObj.ObjId;
            buttonInfo.Address = appObj.ObjLink;//存URL
            // Titles and summaries may contain a backslash followed by r or n; these pairs become
            // real line breaks, so a stored title A, backslash, n, B shows as two lines. A null
            // value becomes empty.
            buttonInfo.PluginName = (appObj.Title ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");//标题
            buttonInfo.Summary = (appObj.Summary ?? string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");//简介
            buttonInfo.Order = appObj.LabelIndex;

            binfo.Setlable(buttonInfo.PluginName);
            binfo.SetSummary(buttonInfo.Summary);

            //取图标文件路径
            string strImage = "";
            if (appObj.IconName != null)
                strImage = appObj.IconName;
            // A missing IconName leaves strImage empty, so path points at the icon folder itself.
            // File.Exists is false for a folder, so a default icon is used: the web icon for type
            // 2 and the client icon otherwise.
            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Desktop\" + strImage);
            if (!System.IO.File.Exists(path))
            {
                if (appObj.Type.Equals(2))
                {
                    path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Default\default_web.png");
                }
                else
                {
                    path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\ICONS\Default\default_client.png");
                }
            }

            
            buttonInfo.Style = GetStyle("normalStyle");
            binfo.SetImageUrl(path);

            buttonInfo.Address = appObj.ObjLink;//存URL
            buttonInfo.PluginType = appObj.Type;
            buttonInfo.Parameters = appObj.Parameters;
            buttonInfo.IsMax = appObj.IsMax;
            buttonInfo.IconPath = path;

            buttonInfo.DLLFileName = appObj.DLLFileName;
            buttonInfo.commodityId = appObj.CommodityId;
            buttonInfo.materialId = appObj.fk_material;
             

            buttonInfo.PluginVersion = appObj.PluginVersion;
            buttonInfo.LocalPluginVersion = appObj.LocalPluginVersion;
            buttonInfo.ClientMinVersion = appObj.ClientMinVersion;
            buttonInfo.DownloadAddress = appObj.DownloadAddress;
            buttonInfo.Authority = appObj.Authority;
            buttonInfo.CategoryName = categoryName;
            buttonInfo.MouseEnter += buttonInfo_MouseEnter;
            buttonInfo.MouseLeftButtonUp += buttonInfo_MouseLeftButtonUp;

            buttonInfo.NewLabel = binfo.GetNewLabel();
            // Channel 1 shifts the new label right and uses a small 80 by 19 progress bar. Channel
            // 2 keeps the new label but makes it fully transparent. Other channels use a 240 by
            // 100 bar.
            if (_ChannelId == 1)
            {
                buttonInfo.NewLabel.Margin = new Thickness(43, 0, 0, 0);
            }
            else if (_ChannelId == 2)
            {
                buttonInfo.NewLabel.Opacity=0;
            }

            buttonInfo.RedPoint = binfo.GetRedPoint();
            buttonInfo.BluePoint = binfo.GetBluePoint();

            buttonInfo.progressBar = binfo.GetProgressBar();
            if (_ChannelId == 1)
            {
                buttonInfo.progressBar.Width = 80;
                buttonInfo.progressBar.Height = 19;
                buttonInfo.progressBar.Margin = new Thickness(45, 0, 0, 25);
            }
            else
            {
                buttonInfo.progressBar.Height = 100;
                buttonInfo.progressBar.Width = 240;
            }

            buttonInfo.DownloadProcessMask = binfo.GetDownloadProcessMask();

            // A web-type app without an address gets a menu item whose Tag is this button, so
            // menuItem_Click can open the address editor. Any other app calls isMenu on the
            // control instead.
            if (buttonInfo.PluginType == 2 && string.IsNullOrEmpty(buttonInfo.Address))
            {
                ButtonControl.MenuItemControl menuItem = binfo.GetupdateMenuItem();
                menuItem.Tag = buttonInfo;
                menuItem.Click += menuItem_Click;
            }
            else
            {
                binfo.isMenu();
            }

            #region 获取商品信息
            // Commodity status is computed against the server time and the tax code from the user
            // info, not the local clock.
            string tmpUserId = _userId;
            string tmpTaxCode = StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");
            DateTime specifiedTime = Linker.Linker.Instance.ServerTime;

            buttonInfo = commodityBLL.UpdateCommodityStatus(buttonInfo, tmpUserId, tmpTaxCode, specifiedTime);

            #endregion

            // Badges are shown only to logged-in users: Level 1 shows the red point and Level 2
            // the blue point, and on channel 1 both move to a 60-pixel left margin. OpenPlugin
            // hides them again and reports the level change.
            if (_userId!="0")
            {
                if (appObj.Level == 1)//“新”标签。1标识为新
                {
                    buttonInfo.RedPoint.Visibility = Visibility.Visible;
                    if (_ChannelId== 1) 
                    {
                        buttonInfo.RedPoint.Margin = new Thickness(60, 2, 0, 0);
                    }
                    
                }
                else if (appObj.Level == 2)//“升级”标签。 2为升级
                {
                    buttonInfo.BluePoint.Visibility = Visibility.Visible;
                    if (_ChannelId == 1)
                    {
                        buttonInfo.BluePoint.Margin = new Thickness(60, 2, 0, 0);
                    }
                }

                //登录后，如果有首次登录自动弹出的插件，弹出
                if (objIdAfterLogin!=0 && objIdAfterLogin == buttonInfo.ObjId)
                {
                    objIdAfterLogin = 0;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += delegate(object s, DoWorkEventArgs args)
                    {
                            
                        this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                        {
                            OpenPlugin(buttonInfo);
                        }));
                    };
                    worker.RunWorkerAsync();
                }
            }

            // The guide control shares the title, summary and icon path with the button. It
            // carries the ObjId in DataContext and the material id in Tag. A click on it collapses
            // the guide area rather than opening the app.
            if (needGuideUC)
            {
                ImageButtonPlugIn binfo2 = new ImageButtonPlugIn();
                guideUC = binfo2.GetUserControl();
                guideUC.DataContext = appObj.ObjId;
                guideUC.Tag = appObj.fk_material;

                binfo2.Setlable(buttonInfo.PluginName);
                binfo2.SetSummary(buttonInfo.Summary);
                binfo2.SetLayoutMode("normalStyleGuide");
                binfo2.SetImageUrl(path);//取图标

                ControlLibrary.ButtonControl imageButtonControl = binfo2.GetImageButton();
                imageButtonControl.MouseLeftButtonUp += displayAreaGuide_MouseLeftButtonDown;
            }
            else
            {
                guideUC = null;
            }

            return binfo;
        }


        /// <summary>
        /// Builds a single button for an app already in appObjData without adding it to any panel.
        /// It uses the LabelIndex remembered while building panels, or 0, with an empty category
        /// name and no guide control. Returns null when no app has that ObjId.
        /// </summary>
        public ImageButtonPlugIn GetUserControlByObjId(int objId)
        {
            List<AppObj> appObjList = appObjData.Where(o => o.ObjId.Equals(objId)).ToList();
            if (appObjList != null && appObjList.Count > 0)
            {
                int labelIndex = dicObjIdAndLabelIndex.ContainsKey(objId) ? dicObjIdAndLabelIndex[objId] : 0;
                appObjList[0].LabelIndex = labelIndex;
                UserControl guideUC = null;
                ImageButtonPlugIn binfo = GetUserControlByAppObj(appObjList[0], string.Empty, false, out guideUC);

                return binfo;
            }

            return null;
        }



        /// <summary>
        /// 用户产品更新后,更新BasePage应用市场
        /// </summary>
        public void UpdateAppObjData()
        {
            // Reloads the full app list for the current user. Buttons already built keep the data
            // they were created with until the panels are rebuilt.
            appObjData = desktopCategoryBLL.GetAppObjList(_userId);
        }

        /// <summary>
        /// Reapplies item margins and the expander hint on every resize of a group panel. Only an
        /// exact window width of 1024 or 800 gives each ImageButtonPage a 20-pixel right margin; a
        /// width of 1025, for example, gets no right margin. Guide panels have no expander in Tag,
        /// so they only get the margin step.
        /// </summary>
        void wrapView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            WrapPanel wrapPanel = sender as WrapPanel;

            List<ImageButtonPage> subPanel = Definition.Instance.GetChildObjects<ImageButtonPage>(wrapPanel, typeof(ImageButtonPage));
            if (this._window.Width == 1024 || this._window.Width == 800)
            {
                foreach (UserControl item in subPanel)
                {
                    item.Margin = new Thickness(10, 0, 20, 0);
                }
            }
            else
            {
                foreach (UserControl item in subPanel)
                {
                    item.Margin = new Thickness(10, 0, 0, 0);
                }
            }

            if (wrapPanel.Tag is Expander)
            {
                Expander _expander = wrapPanel.Tag as Expander;
                if (_expander != null)
                {
                    // A panel 200 pixels or taller marks its expander's Tag Visible, and a shorter
                    // one Collapsed; a height of 180, for example, gives Collapsed.
                    if (wrapPanel.ActualHeight >= 200)
                    {
                        _expander.Tag = Visibility.Visible;
                    }
                    else
                    {
                        _expander.Tag = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Hovering opens a group only when its button panel is at least 200 pixels tall, and the
        /// Expanded handler then closes the other groups. The cast relies on the content being the
        /// WrapPanel that loadAppObj assigned.
        /// </summary>
        void expander_MouseEnter(object sender, MouseEventArgs e)
        {
            Expander _expander = sender as Expander;
            WrapPanel _warpPanel = _expander.Content as WrapPanel;
            if (_warpPanel.ActualHeight >= 200)
            {
                _expander.IsExpanded = true;
            }
        }

        /// <summary>
        /// Collects the expanders under the sender's parent and collapses each one except the
        /// sender. Main and guide expanders live in different parents, so each area keeps its own
        /// single open group.
        /// </summary>
        void expander_Expanded(object sender, RoutedEventArgs e)
        {
            List<Expander> expanderlist = Definition.Instance.GetChildObjects<Expander>((sender as Expander).Parent, typeof(Expander));
            foreach (Expander item in expanderlist)
            {
                if (item != sender)
                {
                    item.IsExpanded = false;
                }
            }
        }


        /// <summary>
        /// 使用教程控制
        /// </summary>
        public void ShowGuide(int[] lstMaterialId, List<DesktopCategory> desktopCategoryData, List<IconPosition> iconPositionData, List<AppObj> appObjData)
        {
            //没有外部商品第一次进入界面，无法取得关系因此目前重新再取一次在重新更改显示
            if (_ChannelId == 10000)
            {
                // On channel 10000, the three lists are replaced by the arguments, which need
                // this. because the parameter names hide the fields. The whole desktop is then
                // rebuilt with a new CommodityBLL. Other channels only call UpdateCommodityStatus
                // on buttonInfoBLL for the user and tax code. In both cases, guide button
                // visibility is then updated from the given material ids.
                this.desktopCategoryData = desktopCategoryData;
                this.iconPositionData = iconPositionData;
                this.appObjData = appObjData;
                commodityBLL = new CommodityBLL();
                loadtop();
            }
            else
            {
                #region 更新商品状态

                string tmpUserId = _userId;
                string tmpTaxCode = StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");

                buttonInfoBLL.UpdateCommodityStatus(tmpUserId, tmpTaxCode);

                #endregion
            }

            buttonInfoBLL.UpdateGuideButtonVisibility(displayArea, displayAreaGuide, scrollViewer, lstMaterialId);
        }

        /// <summary>
        /// Shared by the channel-10000 notice and every guide button: hides the whole guide area
        /// and restores the vertical scroll bar.
        /// </summary>
        private void displayAreaGuide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            displayAreaGuide.Visibility = Visibility.Collapsed;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }


        /// <summary>
        /// Chooses the hover style by priority, starting from the normal style. If the commodity
        /// has no record or is usable, a visible progress bar gives the download style. Otherwise a
        /// freshly checked plugin gets the install style when not installed, or the update style
        /// when an update is due. A SaaS app not registered for the user overrides all of these
        /// with the unregistered style. Every style goes through GetStyle, so channel 1 gets its
        /// own set.
        /// </summary>
        public void buttonInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            ControlLibrary.ButtonControl button = (ControlLibrary.ButtonControl)sender;

            button.Style = GetStyle("normalStyle");
            #region 微税平台，判断插件下载中显示
            List<Model.Commodity> commodity=commodityBLL.GetMaterialidList(_userId, button.commodityId, button.materialId);
            if (commodity == null || commodity.Count == 0 || commodityBLL.CommodityCanUse(commodity[0]))
            {
                if (button.progressBar.Visibility== Visibility.Visible)
                {
                    button.Style = GetStyle("downloadStyle");
                }
                else
                {
                    // CheckPluginStatus returns the control used from here on; the later
                    // registration check and style also apply to that returned control.
                    button = buttonInfoBLL.CheckPluginStatus(button);                
                    if (!button.IsInstalled)
                    {
                        button.Style = GetStyle("installStyle");
                    }
                    else if (button.NeedUpdate)
                    {
                        button.Style = GetStyle("updateStyle");
                    }

                }
            }
         

            #endregion
            #region 金税盘，SaaS软件授权
            bool isRegistered = buttonInfoBLL.CheckSaaSAppRegistered(_userId, button);

            if (!isRegistered)
            {
                button.Style = GetStyle("unregisteredStyle");
            }
            #endregion

        }

        /// <summary>
        /// Maps a logical style key to a resource key: channel 1 appends One, and other channels
        /// use the key unchanged. For example, installStyle gives installStyleOne on channel 1 and
        /// installStyle elsewhere. Any other key returns null, and FindResource throws when a named
        /// resource is missing.
        /// </summary>
        public Style GetStyle(string key)
        {
            if (_ChannelId == 1)
            {
                if (key == "normalStyle")
                {
                    return (Style)this.FindResource("normalStyleOne");
                }
                else if (key == "downloadStyle")
                {
                    return (Style)this.FindResource("downloadStyleOne");
                }
                else if (key == "installStyle")
                {
                    return (Style)this.FindResource("installStyleOne");
                }
                else if (key == "updateStyle")
                {
                    return (Style)this.FindResource("updateStyleOne");
                }
                else if (key == "unregisteredStyle")
                {
                    return (Style)this.FindResource("unregisteredStyleOne");
                }
            }
            else
            {
                if (key == "normalStyle")
                {
                    return (Style)this.FindResource("normalStyle");
                }
                else if (key == "downloadStyle")
                {
                    return (Style)this.FindResource("downloadStyle");
                }
                else if (key == "installStyle")
                {
                    return (Style)this.FindResource("installStyle");
                }
                else if (key == "updateStyle")
                {
                    return (Style)this.FindResource("updateStyle");
                }
                else if (key == "unregisteredStyle")
                {
                    return (Style)this.FindResource("unregisteredStyle");
                }
            }
            return null;
        }


        /// <summary>
        /// 跳转到商品购买页面
        /// </summary>
        public void CommodityDetailsById(int commodityId,string iconPath, int materialId)
        {
            // Logs a click on the featured-app purchase under the user name, then opens the
            // purchase page. Passing the commodity id as the child id makes JumpToPurchase clear
            // the child placeholder.
            ClientDataCollectionLibrary.DataCollection.Instance.GetClientUserBehaviorData(GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName"),
            ClientDataCollectionLibrary.OperationType.单击, ClientDataCollectionLibrary.BusinessType.精选应用购买, commodityId);

            JumpToPurchase(commodityId, commodityId);
        }

        /// <summary>
        /// Fills the purchase address template and shows it in the shared web page. The child
        /// placeholder is cleared when the child id is 0 or equals the commodity id, and filled
        /// otherwise. For commodity 12 and child 12, a template ending in
        /// {commodityid}/{childrenId} becomes 12/, while child 30 gives 12/30. After the page is
        /// shown, the host's SelectTabItemByName switches to a fixed tab name.
        /// </summary>
        private void JumpToPurchase(int commodityId,int childrenId=0)
        {
            string url = Linker.Linker.Instance.CommodityBuyAddress;
            url = url.Replace("{commodityid}", commodityId.ToString());
            if (commodityId.Equals(childrenId) || childrenId == 0)
            {
                url = url.Replace("{childrenId}", "");
            }
            // After the placeholder has been cleared this Replace finds nothing, so it only
            // matters when the placeholder is still present.
            url = url.Replace("{childrenId}", childrenId.ToString());



            JumpToWeb(url, 1);//商店插件类型为网页类型，暂设置标题栏不显示
            var mi = this._window.GetType().GetMethod("SelectTabItemByName");
            mi.Invoke(this._window, new object[] { "企业服务" });


        }
        /// <summary>
        /// Works like JumpToPurchase, but a fixed path segment of the purchase address is swapped
        /// for the course pages segment before the placeholders are filled, and a different tab is
        /// selected afterward. If the template lacks that segment, the address stays the purchase
        /// address.
        /// </summary>
        private void JumpToCourse(int commodityId,int childrenId=0)
        {
            string url = Linker.Linker.Instance.CommodityBuyAddress;
            url = url.Replace("enterprise/service/business", "financial.service/pages");
            url = url.Replace("{commodityid}", commodityId.ToString());
            if (commodityId.Equals(childrenId) || childrenId == 0)
            {
                url = url.Replace("{childrenId}", "");
            }
            url = url.Replace("{childrenId}", childrenId.ToString());
            JumpToWeb(url, 1);//商店插件类型为网页类型，暂设置标题栏不显示
            var mi = this._window.GetType().GetMethod("SelectTabItemByName");
            mi.Invoke(this._window, new object[] { "财税培训" });
        }

        /// <summary>
        /// Shows an address in the shared web page control inside _grid2; a null address does
        /// nothing. The first call creates the template with the current token, host window and
        /// user info. Later calls reuse it and only load the new address and title, so the token
        /// from the first call stays with the control. _grid2 is cleared first, which also removes
        /// any title bar OpenPlugin placed there, and the control spans two rows.
        /// </summary>
        private void JumpToWeb(string url, int isMax,string title=null)
        {



            if (url == null)
            {
                return;
            }

            string token = Linker.Linker.Instance.GetToken();


            if (webControl == null)
            {
                webPage = new WebPageTemplate.WebPageTemplate();
                webControl = (WebPageTemplate.WebPageTemplateControl)webPage.GetChannelWindow(token, url, this._window, _userInfo, title);
            }
            else
            {
                webControl.LoadWeb(url, _userInfo, title);
            }

            this._grid2.Visibility = Visibility.Visible;
            this._grid1.Visibility = Visibility.Collapsed;
            Grid.SetRowSpan(webControl, 2);
            _grid2.Children.Clear();
            _grid2.Children.Add(webControl);
            // Host methods such as UpdateMaxButtonVisibility are found by name at run time. If the
            // window type has no public method of that name, GetMethod returns null and Invoke
            // throws.
            var mi = this._window.GetType().GetMethod("UpdateMaxButtonVisibility");
            mi.Invoke(this._window, new object[] { isMax });
        }

        /// <summary>
        /// Entry point for callers outside the page. It replaces the user, grid and window fields
        /// before the jump, and those values stay for every later call on this instance.
        /// </summary>
        public void JumpToPurchase(int commodityId, int childrenId, string userId, string userInfo,
            System.Windows.Controls.Grid grid1, System.Windows.Controls.Grid grid2, Window window)
        {
            _userId = userId;
            _userInfo = userInfo;
            _grid1 = grid1;
            _grid2 = grid2;
            _window = window;
            JumpToPurchase(commodityId, childrenId);
        }

        /// <summary>
        /// Like the purchase overload, it overwrites the shared fields first, then opens the course
        /// page.
        /// </summary>
        public void JumpToCourse(int commodityId, int childrenId, string userId, string userInfo,
            System.Windows.Controls.Grid grid1, System.Windows.Controls.Grid grid2, Window window)
        {
            _userId = userId;
            _userInfo = userInfo;
            _grid1 = grid1;
            _grid2 = grid2;
            _window = window;
            JumpToCourse(commodityId, childrenId);
        }
        
        /// <summary>
        /// 插入后的代码部分
        /// </summary>
        /// <param name="window">当前界面</param>
        /// <param name="grid1">当前能够显示界面</param>
        /// <param name="grid2">界面跳转后要显示界面</param>
        public void JumpToWeb(string url, int isMax, string title, string userId, string userInfo,
            System.Windows.Controls.Grid grid1, System.Windows.Controls.Grid grid2, Window window)
        {
            // Overwrites the shared fields, then shows the address with the given max-button mode
            // and title. Only the first call on this instance fixes the token the web template was
            // created with.
            _userId = userId;
            _userInfo = userInfo;
            _grid1 = grid1;
            _grid2 = grid2;
            _window = window;
            JumpToWeb(url, isMax, title);
        }

        #region  金税盘商品购买与服务相关

        /// <summary>
        /// 点击商品购买
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        private bool commodityPurchaseDetails(ControlLibrary.ButtonControl buttonInfo)
        {
            // Decides whether an app may open; it returns false when a prompt, a purchase jump or
            // a message ends the open. It resets the tip text and pay type, then looks up the
            // commodity records, narrowing several records to the one matching the button's
            // commodity id; an empty result lets the open go on. A visible NewLabel selects the
            // trial checks, otherwise the paid checks run. isPayType ends as 0, 1 or 3, and
            // OpenPlugin shows the buy icon only for 0 and 1.
            MaturityTips = "";
            isPayType = 0;
            var Didlist = commodityBLL.GetMaterialidList(_userId, buttonInfo.commodityId, buttonInfo.materialId);
            if (Didlist.Count > 1)
            {
                Didlist = Didlist.Where(o => o.id == buttonInfo.commodityId).ToList();
            }
            if (Didlist.Count > 0)
            {
                DateTime time = Linker.Linker.Instance.ServerTime;
                if (buttonInfo.NewLabel.Visibility == Visibility.Visible)
                {
                    if (Didlist != null && Didlist.Count > 0)
                    {
                        //试用
                        if (Didlist[0].isSupportTrial == 0)
                        {
                            // A trial app (isSupportTrial 0) whose use period has not started
                            // shows the start date and may jump to purchase; the open stops either
                            // way.
                            if (Didlist[0].useOutStartDate > time)
                            {
                                CommodityPurchase.ExpireRemind Remind = new CommodityPurchase.ExpireRemind("您的试用时间从" + Didlist[0].useOutStartDate.ToShortDateString() + "开始！如需购买请点击“购买”", 0);
                                var window = GetShowDialogWindow("操作提示", 220d, 520d, this._window, Remind);
                                Remind._win = window;
                                window.ShowDialog();
                                if (Remind.isPurchase)
                                {
                                    CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                }
                                return false;
                            }
                            else
                            {
                                if (Didlist[0].useOutEndDate <= time)
                                {
                                    // An end date equal to the default DateTime value skips the
                                    // expired-trial prompt and goes straight to the purchase page.
                                    if (Didlist[0].useOutEndDate != DateTime.Parse("0001-01-01 00:00:00"))
                                    {
                                        CommodityPurchase.ExpireRemind Remind = new CommodityPurchase.ExpireRemind("您的试用期已过，如果觉得我的服务不错，请点击“购买”吧！", 0);
                                        var window = GetShowDialogWindow("操作提示", 220d, 520d, this._window, Remind);
                                        Remind._win = window;
                                        window.ShowDialog();
                                        if (Remind.isPurchase)
                                        {
                                            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                        }
                                        return false;
                                    }
                                    else
                                    {
                                        CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Inside the trial, a tip is prepared when the end falls
                                    // within overdueDay days of now, comparing time of day as
                                    // well. With overdueDay 3, now at day D 10:00 and the end at
                                    // D+3 09:00, D+3 10:00 is past the end, so the tip is set and
                                    // the date-only day count gives 3. Only type 1 apps get the
                                    // dialog; a purchase jump stops the open, otherwise the open
                                    // continues.
                                    if (time.AddDays(Didlist[0].overdueDay) >= Didlist[0].useOutEndDate)
                                    {
                                        string timeEnd = (DateTime.Parse(Didlist[0].useOutEndDate.ToShortDateString()) - DateTime.Parse(time.ToShortDateString())).Days.ToString();
                                        MaturityTips = "试用结束时间到" + Didlist[0].useOutEndDate.ToString() + "(还有" + timeEnd.ToString() + "天)";
                                        isPayType = 0;
                                        if (buttonInfo.PluginType == 1)
                                        {
                                            CommodityPurchase.ExpireRemind Remind = new CommodityPurchase.ExpireRemind(MaturityTips, 0);
                                            var window = GetShowDialogWindow("操作提示", 220d, 520d, this._window, Remind);
                                            Remind._win = window;
                                            window.ShowDialog();
                                            if (Remind.isPurchase)
                                            {
                                                CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (Didlist[0].isSupportTrial == 1)
                        {
                            // isSupportTrial 1 sends the user to purchase without opening; any
                            // other trial value opens without checks.
                            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                            return false;
                        }
                    }
                }
                else
                {
                    // On the paid path, 3 means no reminder; it changes to 1 only in the renewal
                    // window below.
                    isPayType = 3;
                    if (Didlist != null && Didlist.Count > 0)
                    {
                        if (Didlist[0].useOutStartDate > time)
                        {
                            MessageBox.Show("您的使用时间从" + Didlist[0].useOutStartDate.ToShortDateString() + "开始", "提示", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                        }
                        // An expired paid app asks for renewal unless CheckInvoiceToolsExist holds
                        // for the button; in that case the code falls through to the days-left
                        // check.
                        if (!commodityBLL.CheckInvoiceToolsExist(buttonInfo) && Didlist[0].useOutEndDate <= time)
                        {
                            CommodityPurchase.ExpireRemind Remind = new CommodityPurchase.ExpireRemind("您购买商品的使用期已过，如果觉得我的服务不错，请点击“续费”吧！", 1);
                            var window = GetShowDialogWindow("操作提示", 220d, 520d, this._window, Remind);
                            Remind._win = window;
                            window.ShowDialog();
                            if (Remind.isPurchase)
                            {
                                CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                            }
                            return false;
                        }
                        else
                        {
                            {
                                // Both dates are cut to whole days by formatting and parsing them,
                                // so the count ignores time of day. An end on day D+5 at any hour
                                // and now on day D at any hour give 5. With overdueDay 7, 5 is
                                // inside the window, so isPayType becomes 1 and the tip reports
                                // five days left.
                                DateTime expiredTime = Didlist[0].useOutEndDate;
                                string timeEnd = (DateTime.Parse(expiredTime.ToShortDateString()) - DateTime.Parse(time.ToShortDateString())).Days.ToString();
                                TimeSpan span = DateTime.Parse(Didlist[0].useOutEndDate.ToShortDateString()).Subtract(DateTime.Parse(time.ToShortDateString()));
                                if (span.Days <= Didlist[0].overdueDay)
                                {
                                    isPayType = 1;
                                    MaturityTips = "使用结束时间到" + Didlist[0].useOutEndDate.ToString() + "(还有" + timeEnd.ToString() + "天)";
                                    if (buttonInfo.PluginType == 1)
                                    {
                                        CommodityPurchase.ExpireRemind Remind = new CommodityPurchase.ExpireRemind(MaturityTips, 1);
                                        var window = GetShowDialogWindow("操作提示", 220d, 520d, this._window, Remind);
                                        Remind._win = window;
                                        window.ShowDialog();

                                        if (Remind.isPurchase)
                                        {
                                            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
                // Reaching this point, including when no commodity record matched, lets OpenPlugin
                // continue.
                return true;
        }

        /// <summary>
        /// 弹出购买须知
        /// </summary>
        private void lbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The buy icon's Tag holds the button it was created for in OpenPlugin; the click
            // opens that commodity's purchase page.
            Image lbl = (Image)sender;
            ControlLibrary.ButtonControl buttonInfo = lbl.Tag as ControlLibrary.ButtonControl;

            CommodityDetailsById(buttonInfo.commodityId, buttonInfo.IconPath, buttonInfo.materialId);
        }

        #endregion

        #region 自定义的插件相关

        /// <summary>
        /// The menu item's Tag carries the button from GetUserControlByAppObj; a click with a null
        /// Tag is ignored.
        /// </summary>
        void menuItem_Click(object sender, RoutedEventArgs e)
        {
            ButtonControl.MenuItemControl menu = (ButtonControl.MenuItemControl)sender;
            ControlLibrary.ButtonControl buttonInfo = menu.Tag as ControlLibrary.ButtonControl;
            if (buttonInfo != null)
            {
                UpdateButtonURL(buttonInfo);
            }
        }

        /// <summary>
        /// Opens the custom address editor as a modal window without a taskbar entry. When this
        /// page sits in a native window, that window is set as the editor's owner so the editor
        /// stays above it. After it closes, a confirmed edit replaces the button's Address with the
        /// trimmed text; a cancelled one leaves it unchanged.
        /// </summary>
        private void UpdateButtonURL(ControlLibrary.ButtonControl buttonInfo)
        {
            BaseForm.MainWindow window = new BaseForm.MainWindow("自定义添加");
            Grid grid = window.GetGrid();
            AddControl page = new AddControl(window, desktopCategoryData, buttonInfo.CategoryName, buttonInfo.PluginName, _userId, buttonInfo.ObjId.ToString());
            grid.Children.Add(page);

            System.Windows.Interop.HwndSource source = PresentationSource.FromDependencyObject(this) as System.Windows.Interop.HwndSource;
            if (source != null)
            {
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(window);
                helper.Owner = source.Handle;
            }
            window.ShowInTaskbar = false;

            window.ShowDialog();
            if (page.isOk)
            {
                buttonInfo.Address = page.txtboxaddress.Text.Trim();
            }
        }

        /// <summary>
        /// Tells the user a download is already running.
        /// </summary>
        private void DownloadProcess_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string msg = "应用正在下载，请勿重复操作";
            MessageBox.Show(msg, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// 打开插件事件
        /// </summary>
        public void buttonInfo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each desktop button routes its click here; the sender is the ButtonControl set up in
            // GetUserControlByAppObj.
            ControlLibrary.ButtonControl buttonInfo = (ControlLibrary.ButtonControl)sender;
            OpenPlugin(buttonInfo);
        }

        /// <summary>
        /// 打开插件
        /// </summary>
        /// <param name="buttonInfo"></param>
        public void OpenPlugin(ControlLibrary.ButtonControl buttonInfo)
        {
            // Opens one app in stages: access checks, title bar, status refresh, then a launch
            // chosen by PluginType. Type 1 starts a local program, type 2 shows a web page and
            // type 3 hosts a plugin module; other types stop after the status refresh. Access
            // checks run only for a logged-in user, and a failed purchase or SaaS registration
            // check ends the open. A successful check clears any new or upgrade badge and reports
            // the level change for this user.
            if (_userId != "0")
            {
                #region 判断状态的完成>可用>时间 
              // The || short-circuits, so when CheckInvoiceToolsExist is true
              // commodityPurchaseDetails is not called, and MaturityTips and isPayType keep their
              // last values. The title bar skips them in that case, because it repeats the same
              // check.
              bool countinue= (commodityBLL.CheckInvoiceToolsExist(buttonInfo) || commodityPurchaseDetails(buttonInfo));

                if(!countinue)
                {
                    return;
                }
                // SaaS 网页类型插件需要用户是否开通  授权
                bool isRegistered = buttonInfoBLL.CheckSaaSAppRegistered(_userId, buttonInfo);

                if (!isRegistered)
                {
                    MessageBox.Show("应用暂未开通，请稍后查看", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                #endregion

                if (buttonInfo.RedPoint != null && buttonInfo.BluePoint != null)
                {
                    if (buttonInfo.RedPoint.Visibility == Visibility.Visible || buttonInfo.BluePoint.Visibility == Visibility.Visible)
                    {
                        buttonInfo.RedPoint.Visibility = Visibility.Hidden;
                        buttonInfo.BluePoint.Visibility = Visibility.Hidden;
                        desktopCategoryBLL.UpdateAppObjLevel(_userId, buttonInfo.ObjId);
                    }
                }
            }
            // Every open, logged in or not, records a view of this app with the user name, ObjId
            // and app name.
            ClientDataCollectionLibrary.DataCollection.Instance.GetClientUserBehaviorData(GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName"),
            ClientDataCollectionLibrary.OperationType.查看, ClientDataCollectionLibrary.BusinessType.外部应用, buttonInfo.ObjId,
            buttonInfo.PluginName);

           // 标题显示
           if (this._grid2.RowDefinitions.Count >= 2)
            {
                // A _grid2 with at least two rows gets a fresh title bar. It holds the location
                // text with line breaks removed, trimmed to 300 pixels, and a back button. A
                // commodity app without invoice tools also gets a buy or renew icon and the expiry
                // tip. Clearing _grid2 here also removes the previous app's content.
                this._grid2.Children.Clear();
                TextBlock tb = new TextBlock();
                System.Windows.Automation.AutomationProperties.SetAutomationId(tb, "titleTextBlock");
                tb.Foreground = new SolidColorBrush(Colors.Black);
                tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tb.TextTrimming = TextTrimming.WordEllipsis;
                tb.Margin = new Thickness(10, 0, 0, 0);
                tb.Width = 300;
                if (!string.IsNullOrEmpty(_channeName))
                {
                    tb.Text = "当前位置：" + _channeName + ">>" + buttonInfo.PluginName;
                }
                else
                {
                    tb.Text = "当前位置：" + buttonInfo.PluginName;
                }
                tb.Text = tb.Text.Replace("\r", "").Replace("\n", "");
                this._grid2.Children.Add(tb);

                Button btnBack = new Button();
                System.Windows.Automation.AutomationProperties.SetName(btnBack, "返回");
                System.Windows.Automation.AutomationProperties.SetAutomationId(btnBack, "backButton");
                btnBack.Style = (Style)this.FindResource("backButton");
                btnBack.Click += back_Click;
                this._grid2.Children.Add(btnBack);

                #region 非发票&企业易，购买与续费显示
                Image imgbuy = new Image();
                string imgpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Resource\PUBLIC\buy.png");
                imgbuy.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgpath, UriKind.RelativeOrAbsolute));
                RenderOptions.SetBitmapScalingMode(imgbuy, System.Windows.Media.BitmapScalingMode.LowQuality);
                imgbuy.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                imgbuy.MouseLeftButtonDown += new MouseButtonEventHandler(lbl_MouseLeftButtonDown);
                imgbuy.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                imgbuy.Margin = new Thickness(0, 0, 45, 0);
                imgbuy.Stretch = System.Windows.Media.Stretch.Uniform;
                imgbuy.Cursor = Cursors.Hand;
                imgbuy.Tag = buttonInfo;
                imgbuy.Height = 26;
                imgbuy.Width = 26;
                TextBlock labMaturity = new TextBlock();
                labMaturity.Foreground = new SolidColorBrush(Colors.OrangeRed);
                labMaturity.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                labMaturity.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                labMaturity.Margin = new Thickness(0, 8, 100, 10);
                // isPayType 0 labels the icon buy and 1 labels it renew; 3 shows neither the icon
                // nor the tip.
                if (buttonInfo.commodityId != 0)
                {
                    if (!commodityBLL.CheckInvoiceToolsExist(buttonInfo))
                    {
                        if (isPayType == 0)
                        {
                            imgbuy.ToolTip = "购买";
                            this._grid2.Children.Add(imgbuy);
                            labMaturity.Text = MaturityTips;
                            this._grid2.Children.Add(labMaturity);
                        }
                        else if (isPayType == 1)
                        {
                            imgbuy.ToolTip = "续费";
                            this._grid2.Children.Add(imgbuy);
                            labMaturity.Text = MaturityTips;
                            this._grid2.Children.Add(labMaturity);
                        }
                    }
                }
                #endregion
            }
            // Status is checked again right before launch, and the returned control is used from
            // here on. A missing progress bar is replaced with a hidden one, so the button has a
            // progress bar object in the launch paths.
            buttonInfo = buttonInfoBLL.CheckPluginStatus(buttonInfo);

            if (buttonInfo.progressBar == null)
            {
                buttonInfo.progressBar = new ProgressBar();
                buttonInfo.progressBar.Visibility = Visibility.Hidden;
            }
            // A web app without an address opens the editor instead of launching; the user has to
            // click again to open the saved address.
            if (string.IsNullOrEmpty(buttonInfo.Address) && buttonInfo.PluginType.Equals(2))
            {
                UpdateButtonURL(buttonInfo);
                return;
            }

            // The host's max-button state is saved before any branch changes it, and back_Click
            // asks the host to restore it.
            MethodInfo mi = this._window.GetType().GetMethod("BackupMaxButtonVisibility");
            mi.Invoke(this._window, null);
            if (buttonInfo.PluginType == 1)//外部应用
            {
                // ObjId 0 skips the client-version and install checks and launches directly.
                // Otherwise a client that is too old offers to start the updater next to the
                // executable, and a missing or outdated app is downloaded and installed. The open
                // ends after either step, so the user clicks again to launch.
                if (buttonInfo.ObjId != 0)//非hardcode
                {
                    if (buttonInfo.NeedClientUpdate)
                    {
                        if (MessageBox.Show("微税平台版本过低，不支持此应用，请升级微税平台后再使用此应用。是否立即升级？", "操作提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            string updaterPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroTaxUpdater.exe");
                            Process.Start(new ProcessStartInfo { FileName = updaterPath });
                        }
                        return;
                    }
                    if (!buttonInfo.IsInstalled || buttonInfo.NeedUpdate)
                    {
                        string errMsg = string.Empty;
                        buttonInfo.IsInstalled = buttonInfoBLL.DownloadAndInstallPlugin(buttonInfo, this, out errMsg);

                        if (!buttonInfo.IsInstalled)
                        {
                            MessageBox.Show(_window, errMsg, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return;
                    }
                }

                // The host is asked to add a desktop shortcut for this app before the launch, even
                // when the launch fails afterward.
                ReflectionAddShortcutToDesktop(mi, buttonInfo.ObjId);
                // Apps whose address contains the invoice-software placeholder, or one app name
                // matched here, call the host's LoginTax first.
                if (buttonInfo.Address.Contains("{开票软件}") || buttonInfo.PluginName == "极速开票")
                {
                    mi = this._window.GetType().GetMethod("LoginTax");
                    mi.Invoke(this._window, null);
                }
                // The executable path is read from the registry through the business layer. One
                // app name takes a separate route through StartJsbApp and the host's
                // SetJsbInvoiceFore, without the checks below.
                string appPath = buttonInfoBLL.GetAppPathFromRegistry(buttonInfo);

                if (buttonInfo.PluginName == "移动开票")
                {
                    StartJsbApp(ref appPath, buttonInfo);
                    mi = this._window.GetType().GetMethod("SetJsbInvoiceFore");
                    mi.Invoke(this._window, null);
                    return;
                }

                //目标应用是否存在，不存在提示用户重装
                if (!System.IO.File.Exists(appPath))
                {
                    // When the registry path has no file, invoice-software apps on a machine with
                    // the auto-run ini file at the drive root need the device online. They then
                    // wait for StartJsbApp to register the path; an empty path means the helper
                    // failed and has already told the user. The path is checked again because the
                    // wait can end without a file.
                    if (buttonInfo.Address.Contains("{开票软件}") && System.IO.File.Exists("C:\\JsbAutoRun.ini"))
                    {
                        if (!buttonInfoBLL.IsJsbOnLine())
                        {
                            MessageBox.Show("请您先插入金税宝。\r\n驱动加载可能较慢，请插入30秒后重试。", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }

                        StartJsbApp(ref appPath, buttonInfo);
                        if (appPath == "")
                        {
                            return;
                        }
                    }
                    if (!System.IO.File.Exists(appPath))
                    {
                        MessageBox.Show("未找到应用程序", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }

                //启动应用
                if (buttonInfo.PluginName == "极速开票")
                {
                    // For this app name, the GoldTaxDisk must answer GetInfo and FwkpSys must
                    // report RetCode 0; otherwise a message ends the open.
                    GoldTaxDisk taxDisk = new GoldTaxDisk();
                    bool retGetInfo = taxDisk.GetInfo();
                    if (!retGetInfo)
                    {
                        MessageBox.Show("请插入金税盘", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    FwkpSys recv = new FwkpSys();
                    if (recv.RetCode != 0)
                    {
                        MessageBox.Show("本机尚未安装开票软件，请安装后运行。", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }

                // A registry value pointing at that icon file is turned into the executable next
                // to it. IndexOf must be above 0, so a path that starts with the icon name is left
                // as it is.
                if (appPath.IndexOf("NNuoClient.ico") > 0)
                {
                    appPath = appPath.Replace("NNuoClient.ico", "NNuoMain.exe");
                }
                ProcessStartInfo info = new ProcessStartInfo();
                // The working directory is the folder part of the path, up to the last backslash;
                // a bare file name keeps the default. A start failure ends the open silently.
                // After a successful start, invoice-related apps ask the host to bring the invoice
                // window to the front.
                if (appPath.Contains(@"\"))
                {
                    string workingDirectory = appPath.Substring(0, appPath.LastIndexOf(@"\"));
                    info.WorkingDirectory = workingDirectory;
                }
                info.FileName = appPath;
                info.UseShellExecute = true;
                try
                {
                    Process.Start(info);
                }
                catch (Exception)
                {
                    return;
                }

                if (buttonInfo.Address.Contains("{开票软件}") || buttonInfo.PluginName == "51发票协同" || buttonInfo.PluginName == "极速开票")
                {
                    mi = this._window.GetType().GetMethod("SetInvoiceFore");
                    mi.Invoke(this._window, null);
                }
                return;
            }
            else if (buttonInfo.PluginType == 2)//网页
            {
                //添加到桌面
                ReflectionAddShortcutToDesktop(mi, buttonInfo.ObjId);
                // Each web open calls IEhelper.ResetSession before the address is prepared.
                IEhelper.ResetSession();

                string url = buttonInfo.Address;

                string result = "";

                #region IDCS单点登录处理
                // Apps with ObjId in 8000-8099, 9100-9199 or 9200-9299 make a server call before
                // the page loads. Their Address holds the page and the request address separated
                // by a comma, so it needs at least one comma. Each request sends a comma-joined
                // field list built from _userInfo. A reply with JGBZ equal to "1" and non-empty
                // JGXX becomes the POST body for the page; any other reply leaves the page loaded
                // by GET.
                if ((buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100) || (buttonInfo.ObjId >= 9100 && buttonInfo.ObjId < 9200) || (buttonInfo.ObjId >= 9200 && buttonInfo.ObjId < 9300))
                {
                    string[] strAryUrl = buttonInfo.Address.Split(',');
                    url = strAryUrl[0];
                    string reqUrl = strAryUrl[1];

                    string userName = StringUtility.GetSpecifiedValue(_userInfo, "UserName");
                    string CompanyName = StringUtility.GetSpecifiedValue(_userInfo, "CompanyName");
                    string istaxCard = StringUtility.GetSpecifiedValue(_userInfo, "IstaxCard");
                    string strOutLookURL = "";
                    string strOutLookErr = "";
                    string taxCode = StringUtility.GetSpecifiedValue(_userInfo, "TaxCode");

                    string userId = StringUtility.GetSpecifiedValue(_userInfo, "UserId");
                    string name = StringUtility.GetSpecifiedValue(_userInfo, "CompanyShortName");
                    string countyCode = StringUtility.GetSpecifiedValue(_userInfo, "CountyCode");
                    string serviceId = StringUtility.GetSpecifiedValue(_userInfo, "ServiceId");
                    string email = StringUtility.GetSpecifiedValue(_userInfo, "Email");
                    string phone = StringUtility.GetSpecifiedValue(_userInfo, "PhoneNumber");
                    string fullname = StringUtility.GetSpecifiedValue(_userInfo, "RealName");
                    string type = StringUtility.GetSpecifiedValue(_userInfo, "UserType");
                    string oldTaxCode = StringUtility.GetSpecifiedValue(_userInfo, "OldTaxCode");

                    #region 企业信息发生变化需要获取改变（并且更新本地登录记录）
                    // For 8000-8099, the disk is read first. On success, its tax code and company
                    // name replace the logged-in values and the card flag becomes 1; otherwise the
                    // flag is 0.
                    if (buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100)
                    {
                        GoldTaxDisk taxDisk = new GoldTaxDisk();
                        bool retGetInfo = taxDisk.GetInfo();
                        if (retGetInfo)
                        {
                            taxCode = taxDisk.TaxCode;
                            CompanyName = taxDisk.CompanyName;
                            istaxCard = "1";
                        }
                        else
                        {
                            istaxCard = "0";
                        }
                    }
                    #endregion

                    #region 
                    if (buttonInfo.ObjId >= 9100 && buttonInfo.ObjId < 9200)
                    {
                        // Fields for 9100-9199 are tax code, company name, card flag, a literal 0
                        // and user name.
                        string txtpostString = taxCode + "," + CompanyName + "," + istaxCard + "," + "0" + "," + userName;
                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(reqUrl, txtpostString, ref strOutLookURL, ref strOutLookErr))
                        {
                            JsonToObject_FinancialManagementToMicroTax mytest = Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(strOutLookURL);

                            if (mytest.CS.JGBZ.Equals("1"))
                            {
                                if (!string.IsNullOrEmpty(mytest.CS.JGXX.ToString()))
                                {
                                    result = mytest.CS.JGXX;
                                }
                            }
                        }
                    }
                    else if (buttonInfo.ObjId >= 8000 && buttonInfo.ObjId < 8100)
                    {
                        //传到财务管理系统里的纳税人信息参数:原纳税人识别号(T038124),集团公司名称(JTGSMC),ischeck(0),isCardCompany(是否金税盘企业),reqUserID(请求者ID)
                        //tax_code为统一社会信用代码时，使用原有纳税人识别号；否则使用tax_code。

                        string targettxtcode = "";
                        string no = "";

                        // When IsBusinessNo accepts the tax code, the old tax code goes first and
                        // the current one last. Otherwise the tax code goes first and the last
                        // field is empty, giving for example T,C,1,0,U, with a trailing comma.
                        if (Invoice.Definition.Instance.IsBusinessNo(taxCode))
                        {
                            targettxtcode = oldTaxCode;
                            no = taxCode;
                        }
                        else
                        {
                            targettxtcode = taxCode;
                            no = "";
                        }

                        string txtpostString = targettxtcode + "," + CompanyName + "," + istaxCard + "," + "0" + "," + userName + "," + no;
                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(reqUrl, txtpostString, ref strOutLookURL, ref strOutLookErr))
                        {
                            JsonToObject_FinancialManagementToMicroTax mytest = Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(strOutLookURL);

                            if (mytest.CS.JGBZ.Equals("1"))
                            {
                                if (!string.IsNullOrEmpty(mytest.CS.JGXX.ToString()))
                                {
                                    result = mytest.CS.JGXX;
                                }
                            }
                        }
                    }
                    else if (buttonInfo.ObjId >= 9200 && buttonInfo.ObjId < 9300)
                    {
                        // Fields for 9200-9299, in order: user id, user name, company, short name,
                        // tax code, county code, service id, email, phone, real name and user
                        // type.
                        string txtpostString = userId + "," + userName + "," + CompanyName + "," + name + "," + taxCode + "," + countyCode + "," + serviceId + ","
                               + email + "," + phone + "," + fullname + "," + type;

                        if (MicroTaxCommunicateWithFinancialManagement.CommunicateWithServeLet(reqUrl, txtpostString, ref strOutLookURL, ref strOutLookErr))
                        {
                            JsonToObject_FinancialManagementToMicroTax mytest = Json.ParseFormByJson<JsonToObject_FinancialManagementToMicroTax>(strOutLookURL);

                            if (mytest.CS.JGBZ.Equals("1"))
                            {
                                if (!string.IsNullOrEmpty(mytest.CS.JGXX.ToString()))
                                {
                                    result = mytest.CS.JGXX;
                                }
                            }
                        }
                    }
                    #endregion
                    #region 记录入账记录
                    // Each server-call attempt adds a block with the local time, raw reply and
                    // error text to Log\rongZiLog.txt under the app folder, creating the folder
                    // and file when needed. Both branches write the same lines and differ only in
                    // Create versus Append mode.
                    string pathLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                    if (!Directory.Exists(pathLog))
                    {
                        Directory.CreateDirectory(pathLog);
                    }

                    string logPath = pathLog + "\\rongZiLog.txt";
                    if (!System.IO.File.Exists(logPath))
                    {
                        FileStream fs = new FileStream(logPath, FileMode.Create, FileAccess.Write);
                        StreamWriter m_streamWriter = new StreamWriter(fs);

                        m_streamWriter.WriteLine("--------------------------------------------------------------------------");
                        m_streamWriter.WriteLine("记录时间:" + DateTime.Now.ToString());
                        m_streamWriter.WriteLine("结果:" + strOutLookURL);
                        m_streamWriter.WriteLine("错误日志:" + strOutLookErr);
                        m_streamWriter.Close();
                        fs.Close();
                    }
                    else
                    {
                        FileStream fs = new FileStream(logPath, FileMode.Append, FileAccess.Write);
                        StreamWriter m_streamWriter = new StreamWriter(fs);

                        m_streamWriter.WriteLine("--------------------------------------------------------------------------");
                        m_streamWriter.WriteLine("记录时间:" + DateTime.Now.ToString());
                        m_streamWriter.WriteLine("结果:" + strOutLookURL);
                        m_streamWriter.WriteLine("错误日志:" + strOutLookErr);
                        m_streamWriter.Close();
                        fs.Close();
                    }
                    #endregion
                }
                #endregion

                #region 网络零散申报
                // The placeholders {token}, {clientversion} and {username} are filled in every web
                // address. {apptoken} is filled only on channel 10000, with a token fetched for
                // this ObjId.
                string userNameorg = GalneRia.Common.StringUtility.GetSpecifiedValue(_userInfo, "UserName");
                string ver = DRASATRA.Toolkit.WsptSdkA.GetSysVersion("");

                string token = Linker.Linker.Instance.GetToken();


                url = url.Replace("{token}", token);
                url = url.Replace("{clientversion}", ver);
                url = url.Replace("{username}", userNameorg);

                //增加应用令牌
                if (_ChannelId == 10000 && url.Contains("{apptoken}"))
                {
                    string apptoken = Linker.Linker.Instance.GetAppToken(buttonInfo.ObjId);
                    url = url.Replace("{apptoken}", apptoken);
                }

                // IsMax 2 hands the address to the default shell handler and 3 to Internet
                // Explorer, both outside the client, with start errors ignored; any other value
                // uses the embedded browser. These two modes use the address before Parameters are
                // appended and before the http scheme is added.
                if (buttonInfo.IsMax == 2)
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                if (buttonInfo.IsMax == 3)
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo("iexplore.exe", url) { UseShellExecute = true });
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }

                // The browser is built once with zoom support and automation ids. The Navigating
                // handler puts it in silent mode, and the Navigated handler shows it and watches
                // for the close flag.
                if (web == null)
                {
                    web = new WebBrowser();
                    GalneRia.Common.Controls.WebBrowserZoomInvoker.AddZoomInvoker(web);
                    System.Windows.Automation.AutomationProperties.SetAutomationId(web, "myWebBrowser");
                    System.Windows.Automation.AutomationProperties.SetName(web, "网页浏览器");
                    web.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(web_Navigating);
                    web.Navigated += new System.Windows.Navigation.NavigatedEventHandler(web_Navigated);
                }

                try
                {
                    web.Visibility = Visibility.Collapsed;
                    string param = (buttonInfo.Parameters ?? string.Empty).Replace("%uid%", _userId);
                    string navigateUrl = url.Trim() + param;
                    if (!(navigateUrl.StartsWith("http") || navigateUrl.StartsWith("ftp")))
                    {
                        navigateUrl = "http://" + navigateUrl;
                    }
                    Uri preUrl = new Uri(navigateUrl.Trim(), UriKind.Absolute);
                    // A non-empty server reply is sent as the UTF-8 body of a POST; otherwise the
                    // page is fetched with GET.
                    if (!string.IsNullOrEmpty(result))
                    {
                        web.Navigate(preUrl, null, System.Text.Encoding.UTF8.GetBytes(result), null);
                    }
                    else
                    {
                        web.Navigate(preUrl);
                    }
                    // The browser goes in row 2 of _grid2, below the title bar, and with fewer
                    // than two rows _grid2 is cleared first. The host then gets the app's
                    // max-button mode, and ShowMask is called with 4 and the ObjId.
                    Grid.SetRow(web, 2);
                    if (this._grid2.RowDefinitions.Count < 2)
                    {
                        this._grid2.Children.Clear();
                    }
                    this._grid2.Children.Add(web);
                    this._grid2.Visibility = Visibility.Visible;
                    this._grid1.Visibility = Visibility.Hidden;

                    mi = this._window.GetType().GetMethod("UpdateMaxButtonVisibility");
                    var objs = new object[] { buttonInfo.IsMax };
                    mi.Invoke(this._window, objs);

                    mi = this._window.GetType().GetMethod("ShowMask");
                    objs = new object[] { 4, buttonInfo.ObjId.ToString() };
                    mi.Invoke(this._window, objs);
                }
                catch (Exception)
                {
                    MessageBox.Show("该网页不存在", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                #endregion
            }
            else if (buttonInfo.PluginType == 3)//插件
            {
                // Type 3 hosts a plugin module. A client that is too old offers the updater and
                // stops. A missing or outdated module is downloaded, and a PluginOccupied error
                // offers to restart and exit the whole application.
                if (buttonInfo.NeedClientUpdate)//预留到硬编码应用
                {
                    if (MessageBox.Show("微税平台版本过低，不支持此插件，请升级微税平台后再使用此插件。是否立即升级？", "操作提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        string updaterPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroTaxUpdater.exe");
                        Process.Start(new ProcessStartInfo { FileName = updaterPath });
                    }
                    return;
                }
                else if (!buttonInfo.IsInstalled || buttonInfo.NeedUpdate)
                {
                    string errMsg = string.Empty;
                    buttonInfo.IsInstalled = buttonInfoBLL.DownloadAndInstallPlugin(buttonInfo, this, out errMsg);

                    if (!buttonInfo.IsInstalled)
                    {
                        if (errMsg == "PluginOccupied")
                        {
                            if (MessageBox.Show("应用升级需要重启微税平台，是否立即重启？", "操作提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                System.Windows.Forms.Application.Restart();
                                Environment.Exit(0);
                            }
                        }
                        else
                        {
                            MessageBox.Show(errMsg, "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        return;
                    }

                    // After an install, a button with a download mask stops here. Otherwise the
                    // user is asked whether to open it now; Cancel sets PluginType to 0, so the
                    // next open of this control matches none of the launch branches.
                    if (buttonInfo.DownloadProcessMask != null) return;

                    if (MessageBox.Show("应用下载完毕。立即使用？", "操作提示", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        buttonInfo.PluginType = 0;//取消按钮将插件标记为未下载
                        return;
                    }
                }

                // Modules are matched by PluginName against the button's Address. When none is
                // loaded, this app's plugin folder is searched and the lookup is repeated.
                List<IModule> listModule = PluginManager.Plugins.Where(o => o.PluginName.Equals(buttonInfo.Address)).ToList();

                if (listModule!=null && listModule.Count==0)
                {
                    string path = buttonInfoBLL.GetPluginPath(buttonInfo);
                    PluginManager.GetInstance().SearchPlugins(path);
                    listModule = PluginManager.Plugins.Where(o => o.PluginName.Equals(buttonInfo.Address)).ToList();
                }

                if (listModule != null && listModule.Count > 0)
                {
                    // A module that needs login while no user is logged in calls the host's
                    // LoginTax and, if that fails, ShowLoginWindow; both must return bool. On
                    // success the ObjId is stored, so the button opens by itself when the desktop
                    // is rebuilt for the user. The open stops either way.
                    if (listModule[0].NeedLogin && _userId == "0")
                    {
                        mi = this._window.GetType().GetMethod("LoginTax");
                        bool flag = (bool)mi.Invoke(this._window, null);
                        if (!flag)
                        {
                            mi = this._window.GetType().GetMethod("ShowLoginWindow");
                            flag = (bool)mi.Invoke(this._window, null);
                        }
                        if (flag)
                        {
                            objIdAfterLogin = buttonInfo.ObjId;
                        }
                        return;
                    }

                    //添加到桌面
                    ReflectionAddShortcutToDesktop(mi, buttonInfo.ObjId);
                    
                    // The module receives five values in this order: the user info with
                    // ServiceTime appended (or empty when there is none), the label order, the
                    // fixed executable name, the authority or empty, and the commodity parameters.
                    // A null page ends the open.
                    string UserInfo;
                    if (!string.IsNullOrEmpty(_userInfo))
                    {
                        UserInfo = _userInfo + ",ServiceTime=" + Linker.Linker.Instance.ServerTime;
                    }
                    else
                    {
                        UserInfo = string.Empty;
                    }
                    //桌面应用添加可配置参数
                    string param = commodityBLL.GetCommodityParam(buttonInfo);
                    var objs = new object[] { UserInfo, (int)buttonInfo.Order, "MicroTax.exe", buttonInfo.Authority ?? string.Empty, param};
                    UserControl page = listModule[0].GetPluginWindow(objs);

                    if (page == null) return;

                    // Plugin pages go in row 1 of _grid2, unlike the browser in row 2. The host
                    // gets max mode 1 or 0 from the module, and ShowMask is called with 5 and the
                    // module address.
                    Grid.SetRow(page, 1);
                    if (this._grid2.RowDefinitions.Count < 2)
                    {
                        this._grid2.Children.Clear();
                    }
                    this._grid2.Children.Add(page);
                    this._grid2.Visibility = Visibility.Visible;
                    this._grid1.Visibility = Visibility.Hidden;

                    mi = this._window.GetType().GetMethod("UpdateMaxButtonVisibility");
                    objs = new object[] { (listModule[0].IsMax ? 1 : 0) };
                    mi.Invoke(this._window, objs);

                    mi = this._window.GetType().GetMethod("ShowMask");
                    objs = new object[] { 5, buttonInfo.Address };
                    mi.Invoke(this._window, objs);
                }
            }
        }

        /// <summary>
        /// 打开插件
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="objId"></param>
        /// <param name="grid1"></param>
        /// <param name="grid2"></param>
        /// <param name="window"></param>
        /// <param name="userInfo"></param>
        public int OpenPlugin(string userId, int objId, Grid grid1, Grid grid2, Window window, string userInfo)
        {
            // Opens an app by id for callers outside the desktop. The app record is fetched for
            // the user. When found, the shared fields are replaced and a ButtonControl is built
            // from the record, with IsFormXML false and a new Border as NewLabel. Commodity status
            // is applied before the main OpenPlugin runs. Returns PluginType after the open, which
            // is 0 if the user declined to use a new download, or -1 when no record exists.
            List<AppObj> appObjList = desktopCategoryBLL.GetAppObjByUidAndObjid(userId, objId);

            if (appObjList != null && appObjList.Count > 0)
            {
                _userId = userId;
                _grid1 = grid1;
                _grid2 = grid2;
                _window = window;
                _userInfo = userInfo;

                ControlLibrary.ButtonControl buttonInfo = new ControlLibrary.ButtonControl();
                buttonInfo.IsFormXML = false;
                buttonInfo.ObjId = appObjList[0].ObjId;
                buttonInfo.PluginName = appObjList[0].Title;
                buttonInfo.PluginType = appObjList[0].Type;
                buttonInfo.Address = appObjList[0].ObjLink;//存URL
                buttonInfo.Parameters = appObjList[0].Parameters;
                buttonInfo.DLLFileName = appObjList[0].DLLFileName;
                buttonInfo.IsMax = appObjList[0].IsMax;
                buttonInfo.DownloadAddress = appObjList[0].DownloadAddress;
                buttonInfo.Authority = appObjList[0].Authority;
                buttonInfo.PluginVersion = appObjList[0].PluginVersion;
                buttonInfo.LocalPluginVersion = appObjList[0].LocalPluginVersion;
                buttonInfo.ClientMinVersion = appObjList[0].ClientMinVersion;
                buttonInfo.commodityId = appObjList[0].CommodityId;
                buttonInfo.materialId = appObjList[0].fk_material;
                buttonInfo.NewLabel = new System.Windows.Controls.Border();

                #region 获取商品信息
                string tmpTaxCode = StringUtility.GetSpecifiedValue(userInfo, "TaxCode");
                DateTime specifiedTime = Linker.Linker.Instance.ServerTime;

                buttonInfo = commodityBLL.UpdateCommodityStatus(buttonInfo, userId, tmpTaxCode, specifiedTime);
                #endregion

                OpenPlugin(buttonInfo);
                return buttonInfo.PluginType;
            }
            return -1;
        }

        /// <summary>
        /// 桌面快捷方式
        /// </summary>
        /// <param name="mi"></param>
        /// <param name="objId"></param>
        private void ReflectionAddShortcutToDesktop(MethodInfo mi, int objId)
        {
            // Looks up AddShortcutToDesktop on the host itself and passes the ObjId as the only
            // argument.
            mi = this._window.GetType().GetMethod("AddShortcutToDesktop");
            var objs = new object[] { objId };
            mi.Invoke(this._window, objs);
        }

        /// <summary>
        /// 如果金税宝应用未安装，检测金税宝桌面快捷方式
        /// </summary>
        /// <param name="path"></param>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        private bool StartJsbApp(ref string path, ControlLibrary.ButtonControl buttonInfo)
        {
            // Finds the helper program through a desktop shortcut, or by searching a fixed install
            // path when there is no shortcut, and starts it minimized with ShellExecute. It then
            // polls the registry every 200 ms up to 600 times, about 120 seconds, under a wait
            // cursor while the calling thread is blocked. When the app file appears, the helper's
            // invoice icons are deleted; path holds the last registry result either way. An empty
            // helper path clears path, shows a message and returns false.
            string fileFullPath = GetDesktoplinkPath("金税宝");

            if (!System.IO.File.Exists(fileFullPath))
            {
                AlritecFileHelper fh = new AlritecFileHelper();
                fh.SearchFirstFullPath(@"C:\AlritecJsb\AlritecMgr\PaisinoMgr.exe", 0, ref fileFullPath);
            }

            if (fileFullPath == "")
            {
                path = "";
                MessageBox.Show("请您插入金税宝，并打开金税宝程序。", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            if (System.IO.File.Exists(fileFullPath))
            {
                try
                {
                    int num = (int)ShellExecute(IntPtr.Zero, "open", fileFullPath, "", "", ShowCommands.SW_MINIMIZE);
                }
                catch (Exception)
                {
                }

                this.Cursor = Cursors.Wait;

                for (long i = 0; i < 600; ++i)
                {
                    System.Threading.Thread.Sleep(200);
                    path = buttonInfoBLL.GetAppPathFromRegistry(buttonInfo);
                    if (System.IO.File.Exists(path))
                    {
                        buttonInfoBLL.DeleteJsbInvoiceIcons();
                        break;
                    }
                }
                this.Cursor = null;
            }
            else
            {
                MessageBox.Show("请您先插入金税宝！。\r\n驱动加载可能较慢，请插入30秒后重试。", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                path = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Values passed as nShowCmd to ShellExecute. They are the Win32 show-window constants,
        /// with aliases sharing a value, such as SW_NORMAL and SW_SHOWNORMAL both 1.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11, SW_MAX = 11
        }

        /// <summary>
        /// The Win32 ShellExecute from shell32; a return value above 32 means success.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        #region IDCS防偷盗链
        /// <summary>
        /// Runs before each navigation of the embedded browser, putting the underlying ActiveX
        /// control in silent mode, which suppresses its dialog boxes such as script errors.
        /// </summary>
        private void web_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            SetWebBrowserSilent(sender as WebBrowser, true);
        }

        /// <summary>
        /// Reads the WPF WebBrowser's non-public _axIWebBrowser2 field by reflection and sets the
        /// COM Silent property. When the field does not exist or the COM object is not created yet,
        /// it returns without change, so an early call has no effect.
        /// </summary>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            const string _axIWebBrowser2 = "_axIWebBrowser2";
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField(_axIWebBrowser2, BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null)
                return;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { silent });
        }
        /// <summary>
        /// Shows _grid1 again, hides _grid2 without clearing it, and asks the host to restore the
        /// max-button state saved in OpenPlugin.
        /// </summary>
        private void back_Click(object sender, RoutedEventArgs e)
        {
            this._grid1.Visibility = Visibility.Visible;
            this._grid2.Visibility = Visibility.Hidden;
            var mi = this._window.GetType().GetMethod("RestoreMaxButtonVisibility");
            mi.Invoke(this._window, null);
        }

        /// <summary>
        /// Makes the browser visible once a page has loaded. A loaded address containing canclose=1
        /// closes the view as if back were pressed, passing null event arguments.
        /// </summary>
        private void web_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            web.Visibility = Visibility.Visible;
            string s = web.Source.ToString();
            if (s != null)
            {
                if (s.Contains("canclose=1"))
                {
                    back_Click(this, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取快捷方式的目标路径
        /// </summary>
        /// <param name="name">快捷方式名称</param>
        public static string GetDesktoplinkPath(string name)
        {
            // Reads the target of a desktop shortcut through the Windows Script Host shell;
            // returns an empty string when no .lnk of that name is on the desktop.
            string DesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\" + name + ".lnk";
            if (System.IO.File.Exists(DesktopPath))
            {
                WshShell shell = new WshShell();

                IWshShortcut shortcut = (IWshShortcut)(dynamic)shell.CreateShortcut(DesktopPath);
                return shortcut.TargetPath;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取模态弹出窗体
        /// </summary>
        /// <param name="title">窗体名称</param>
        /// <param name="height">高度</param>
        /// <param name="width">宽度</param>
        /// <param name="parentWindow">父窗体</param>
        /// <returns></returns>
        private BaseForm.MainWindow GetShowDialogWindow(string title, double height, double width, Window parentWindow, UserControl page)
        {
            // Builds a window around the page without showing it. A height or width of 0 or less
            // keeps the window's default. The caller gives the page a reference to the window and
            // then calls ShowDialog.
            BaseForm.MainWindow window = new BaseForm.MainWindow(title);
            if (height > 0)
            {
                window.Height = height;
            }
            if (width > 0)
            {
                window.Width = width;
            }
            window.GetGrid().Children.Add(page);
            //设置父窗体
            window.Owner = parentWindow;

            window.ShowInTaskbar = false;
            return window;
        }

        #endregion

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            // Tag is false only at the top and DataContext is false only at the bottom, so both
            // are true in between. A view with nothing to scroll has offset 0 equal to
            // ScrollableHeight 0, so both become false.
            ScrollViewer scroll = sender as ScrollViewer;
            if (scroll.VerticalOffset == 0)
            {
                scroll.Tag = false;
            }
            else
            {
                scroll.Tag = true;
            }

            if (scroll.VerticalOffset == scroll.ScrollableHeight)
            {
                scroll.DataContext = false;
            }
            else
            {
                scroll.DataContext = true;
            }
        }
    }
   }
