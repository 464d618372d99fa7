/*
 * Builds a side panel that shows important notices, short messages and two advertisement images,
 * and that logs the user in either with an account and password or through a tax-disk device. When
 * the grid loads, load fills the notice and message panels and picks the ad pictures, and then
 * AutoLogin reads SysConfig.ini and probes the tax disk to choose a login path. Clicking a notice
 * or message marks it read, rebuilds the panels through load, sets a browser proxy, and places an
 * InformationDisplay for the item's URL into the third grid supplied by the host. Every successful
 * login replaces _user, swaps gridlogin and gridlogin1, and tells the host window through its
 * UpdateUserData method found by reflection. Because of this, setLoginInformationPageGrid has to
 * be called before any click or login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DRASATRA.Toolkit;
using DRASATRA.Common;
using System.Diagnostics;
using log4net;
using LoginInformation.BLL;
using System.Xml;
using DBHelper;
using System.Windows.Threading;
using LoginInformation.Modle;
using LoginInformation.Ctl;
using System.ServiceModel;
using LoginInformation.Common;
using DRASATRA.Common.Model;
using DRASATRA.Common.BLL;
using DRASATRA.Common.Model.Inner;
using System.IO;
using System.Security.Cryptography;
using ClientDataCollectionLibrary;

namespace LoginInformation
{
    /// <summary>
    /// LoginInformationPage.xaml 的交互逻辑
    /// </summary>
    public partial class LoginInformationPage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Holds the Login control of the most recent login dialog, so that UserLogin can read its
        /// _user and _isGoldenPlateLogin after the dialog closes.
        /// </summary>
        Login login = null;
        /// <summary>
        /// 显示登陆界面的grid
        /// </summary>
        private Grid _grid1 = new Grid();
        /// <summary>
        /// 显示链接内容的grid
        /// </summary>
        private Grid _grid2 = new Grid();


        /// <summary>
        /// Receives the InformationDisplay when a notice or message is opened. Until
        /// setLoginInformationPageGrid runs, this field and the two grids above hold freshly
        /// created grids that this page never adds to its own tree.
        /// </summary>
        private Grid _grid3 = new Grid();

        /// <summary>
        /// 重要通知
        /// </summary>
        private ImportantInformationBll importantInformationBll = new ImportantInformationBll();
        /// <summary>
        /// 短消息
        /// </summary>
        private InstantMsgBLL instantMsgBLL = new InstantMsgBLL();
        /// <summary>
        /// 系统配置文件地址
        /// </summary>
        private string sysConfigpath = AppDomain.CurrentDomain.BaseDirectory + @"config\sys\SysConfig.ini";
        /// <summary>
        /// 用户实体
        /// </summary>
        public User _user = new User();

        /// <summary>
        /// 用户业务逻辑层
        /// </summary>
        private UserBll userbll = new UserBll();

        /// <summary>
        /// 广告信息
        /// </summary>
        private AdvertisementInfoBLL AdvertisementInfoBLL = new AdvertisementInfoBLL();
        /// <summary>
        /// 用户登录信息文件地址
        /// </summary>
        private string xmlPath = AppDomain.CurrentDomain.BaseDirectory + @"config\user\UserInfoList.xml";
        /// <summary>
        /// Named like its type. Every GetSystemParameters lookup in this page reads element [0], so
        /// each key it asks for must return at least one row.
        /// </summary>
        private SystemParametersBLL SystemParametersBLL = new SystemParametersBLL();
        /// <summary>
        /// 网络参数设置，代理服务器信息文件地址
        /// </summary>
        string networkSetpath = AppDomain.CurrentDomain.BaseDirectory + @"\Config\sys\NetworkSet.ini";
        /// <summary>
        /// 界面传过来的用户信息
        /// </summary>
        public string _userInfo = "";
        /// <summary>
        /// 登陆信息表示是否标识为金税盘登陆
        /// </summary>
        public bool _isGoldenPlateLogin;

        public LoginInformationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 页面传值
        /// </summary>
        /// <param name="grid1"></param>
        /// <param name="grid2"></param>
        public Window _window;
        /// <summary>
        /// Takes the host's grids and window. grid1 is hidden when an item opens, grid2 is shown
        /// and cleared, and grid3 hosts the InformationDisplay. window is the object whose
        /// UpdateUserData is invoked after login and logout, so this must run before those paths.
        /// </summary>
        public void setLoginInformationPageGrid(Grid grid1, Grid grid2, Grid grid3, Window window)
        {
            this._grid1 = grid1;
            this._grid2 = grid2;
            this._grid3 = grid3;
            this._window = window;
        }

        /// <summary>
        /// Finds a public instance method named UpdateUserData on the runtime type of _window and
        /// calls it with no arguments. If the host type lacks that method, GetMethod returns null
        /// and the Invoke call throws. A null _window also throws.
        /// </summary>
        private void UpdateUserData()
        {
            var method = _window.GetType().GetMethod("UpdateUserData");
            method.Invoke(_window, null);
        }
        #region 方法

        /// <summary>
        /// Rebuilds the notice, message and advertisement areas for the current _user. It runs on
        /// load, after an item is marked read, and on logout. ImportantNotice and Message are
        /// cleared only when their lists come back non-null, and each rebuild re-adds the badge,
        /// title, arrow and at most two rows.
        /// </summary>
        public void load()
        {
            // Defaults for a user who is not logged in. id goes to the BLL lookups and uid goes
            // into the uid query parameter. After a login, both become _user.id.
            string id = "0";
            string uid = "100000";

            if (_user != null && _user.id != null && _user.id != "0")
            {
                id = _user.id;
                uid = _user.id;
            }

            //重要通知
            List<NotificaTion> listNotificaTion = importantInformationBll.GetNotificaTionLiat(id);
            // This base address is shared by every notice and message link built below.
            string MoreInformationUrl = SystemParametersBLL.GetSystemParameters("InformationCenter")[0].Value;

            TextBlockCtl noticeTitle = new TextBlockCtl();
            noticeTitle.Style = (Style)this.FindResource("titleTextBlock");
            noticeTitle.Text = "重要通知";
            // Counts the entries whose IsRead equals 0. For example, three notices with IsRead
            // values 0, 1 and 0 give a badge showing "2"; when the count is zero, no badge is
            // added.
            int unreadNoticeCount = 0;
            if (listNotificaTion != null)
            {
                ImportantNotice.Children.Clear();
                List<NotificaTion> listSend = listNotificaTion.Where(o => o.IsRead.Equals(0)).ToList();
                unreadNoticeCount = listSend.Count;
                if (unreadNoticeCount > 0)
                {
                    // The badge is a styled Button whose left margin places it beside the title
                    // text in the same grid cell.
                    Button noticeBadge = new Button();
                    noticeBadge.Margin = new Thickness(74, 10, 0, 0);
                    noticeBadge.Content = unreadNoticeCount.ToString();
                    noticeBadge.Style = (Style)this.FindResource("tzTip");
                    noticeBadge.HorizontalAlignment = HorizontalAlignment.Left;
                    ImportantNotice.Children.Add(noticeBadge);
                }
            }

            // The title row is marked by this exact Type value. noticeLink_MouseLeftButtonDown
            // compares against it to decide whether to mark every notice read or only one.
            noticeTitle.Type = "重要通知";
            noticeTitle.SetValue(Grid.RowProperty, 0);
            noticeTitle.Margin = new Thickness(17, 0, 0, 0);
            // Builds the title link from plain string concatenation with no escaping. For example,
            // a base of B, uid 100000 and tax code T give
            // B?uid=100000&typeName=重要通知&typeId=1&taxCode=T.
            noticeTitle.Url = MoreInformationUrl + "?uid=" + uid + "&typeName=重要通知&typeId=1&taxCode=" + _user.TaxCode;
            noticeTitle.MouseLeftButtonDown += new MouseButtonEventHandler(noticeLink_MouseLeftButtonDown);
            ImportantNotice.Children.Add(noticeTitle);

            Image image1 = new Image();
            image1.Style = (Style)this.FindResource("arrowImage");
            ImportantNotice.Children.Add(image1);

            // Row 0 holds the title, so notice rows start at row 1. After the newest-first sort,
            // only the first two notices are added, in rows 1 and 2; the loop still walks the rest
            // of the list without adding them.
            int i = 1;
            listNotificaTion = listNotificaTion.OrderByDescending(o => o.SendTime).ToList();
            foreach (NotificaTion li in listNotificaTion)
            {
                if (i <= 2)
                {
                    TextBlockCtl noticeRow = new TextBlockCtl();
                    noticeRow.Style = (Style)this.FindResource("msgTextBlock");
                    noticeRow.Text = li.Title;
                    noticeRow.Width = 182;
                    noticeRow.ToolTip = li.Title;
                    noticeRow.Id = li.Id;
                    // An empty Type tells noticeLink_MouseLeftButtonDown that this is a single notice,
                    // not the title.
                    noticeRow.Type = "";
                    // Unlike the title link, each row link also carries id=li.Id so that the
                    // detail page opens that single notice.
                    noticeRow.Url = MoreInformationUrl + "?uid=" + uid + "&typeName=重要通知&typeId=1&id=" + li.Id + "&taxCode=" + _user.TaxCode;
                    noticeRow.SetValue(Grid.RowProperty, i);
                    noticeRow.MouseLeftButtonDown += new MouseButtonEventHandler(noticeLink_MouseLeftButtonDown);
                    ImportantNotice.Children.Add(noticeRow);
                    i++;
                }
            }


            //短消息
            List<LoginInformation.Modle.InstantMsg> listInstantMsg = instantMsgBLL.GetInstantMsg(id);

            // The message area mirrors the notice area, but its links use typeName 微税平台 and
            // typeId=7, and its click handler is messageLink_MouseLeftButtonDown.
            TextBlockCtl messageTitle = new TextBlockCtl();
            messageTitle.Style = (Style)this.FindResource("titleTextBlock");
            messageTitle.Type = "短消息";
            messageTitle.Text = "短消息";
            int unreadMessageCount = 0;
            if (listInstantMsg != null)
            {
                Message.Children.Clear();
                List<LoginInformation.Modle.InstantMsg> listSend = listInstantMsg.Where(o => o.isRead.Equals(0)).ToList();
                unreadMessageCount = listSend.Count;
                if (unreadMessageCount > 0)
                {
                    Button messageBadge = new Button();
                    messageBadge.Margin = new Thickness(60, 10, 0, 0);
                    messageBadge.HorizontalAlignment = HorizontalAlignment.Left;
                    messageBadge.Content = unreadMessageCount.ToString();
                    messageBadge.Style = (Style)this.FindResource("msgTip");
                    Message.Children.Add(messageBadge);
                }
            }
            messageTitle.SetValue(Grid.RowProperty, 0);
            messageTitle.Margin = new Thickness(17, 0, 0, 0);
            Message.Children.Add(messageTitle);
            messageTitle.Url = MoreInformationUrl + "?uid=" + uid + "&typeName=微税平台&typeId=7&taxCode=" + _user.TaxCode;
            messageTitle.MouseLeftButtonDown += new MouseButtonEventHandler(messageLink_MouseLeftButtonDown);

            Image image = new Image();
            image.Style = (Style)this.FindResource("arrowImage");
            Message.Children.Add(image);

            // Newest messages first. As with notices, j starts at 1 below the title, and only two
            // rows are created.
            listInstantMsg = listInstantMsg.OrderByDescending(o => o.sendTime).ToList();
            int j = 1;
            foreach (LoginInformation.Modle.InstantMsg li in listInstantMsg)
            {
                if (j <= 2)
                {
                    TextBlockCtl messageRow = new TextBlockCtl();
                    messageRow.Style = (Style)this.FindResource("msgTextBlock");
                    messageRow.Text = li.content;
                    messageRow.Width = 182;
                    messageRow.ToolTip = li.content;
                    messageRow.Type = "";
                    messageRow.Id = li.id;
                    messageRow.Url = MoreInformationUrl + "?uid=" + uid + "&typeName=微税平台&typeId=7&id=" + li.id + "&taxCode=" + _user.TaxCode;
                    // The row also carries the whole message object, in addition to its id and
                    // content.
                    messageRow.InstantMsg = li;
                    messageRow.SetValue(Grid.RowProperty, j);
                    messageRow.MouseLeftButtonDown += new MouseButtonEventHandler(messageLink_MouseLeftButtonDown);
                    Message.Children.Add(messageRow);
                    j++;
                }
            }

            //广告信息
            List<AdvertisementInfo> listAdver = AdvertisementInfoBLL.GetAdvertisementInlist(id);
            // adver1 collects ads for the AD1 image (position 1), and adver2 collects ads for AD2
            // (position 2).
            List<AdvertisementInfo> adver1 = new List<AdvertisementInfo>();
            List<AdvertisementInfo> adver2 = new List<AdvertisementInfo>();

            //如果没有找到对应用户的广告信息，那么就取普通广告显示
            List<AdvertisementInfo> adverAll = AdvertisementInfoBLL.GetAdvertisementInlist("0");
            // When the user-specific list is empty, the general list for id "0" is used instead.
            // It is fetched a second time rather than reusing adverAll.
            if (listAdver.Count == 0)
            {
                listAdver = AdvertisementInfoBLL.GetAdvertisementInlist("0");
            }
            adver1.Clear();
            adver2.Clear();

            //按时间排序
            listAdver = listAdver.OrderByDescending(o => o.updateTime).ToList();
            // Sorts the newest ads into the two position buckets. Entries with any other position
            // are dropped, and the empty catch skips any item whose fields throw.
            foreach (AdvertisementInfo li in listAdver)
            {
                try
                {
                    if (li.position == 1)
                    {
                        adver1.Add(li);
                    }
                    else if (li.position == 2)
                    {
                        adver2.Add(li);
                    }
                }
                catch { }
            }

            // Fills an empty bucket with the first matching entry from the general list. load
            // therefore needs the general list to hold at least one ad for position 1 and one for
            // position 2; otherwise indexing [0] throws ArgumentOutOfRangeException out of load.
            if (adver1.Count == 0)
            {
                adver1.Add(adverAll.Where(o => o.position == 1).ToList()[0]);
            }
            if (adver2.Count == 0)
            {
                adver2.Add(adverAll.Where(o => o.position == 2).ToList()[0]);
            }

            // Re-sorts so that element [0], used below for the picture and the Tag, is the most
            // recently updated ad in each bucket.
            adver1 = adver1.OrderByDescending(o => o.updateTime).ToList();
            adver2 = adver2.OrderByDescending(o => o.updateTime).ToList();

            //AD1的图片地址
            string fileName = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\AD_A_001.gif";
            // By this point adver1 has at least one entry, so the picture named by the newest ad
            // replaces the default path.
            if (adver1 != null && adver1.Count > 0)
            {
                fileName = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\" + adver1[0].picture;
            }
            // A missing picture file falls back to AD_A_001.gif, so the converter below is not
            // handed a path that does not exist.
            if (!System.IO.File.Exists(fileName))
            {
                fileName = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\AD_A_001.gif";
            }

            ImageSourceConverter imageSourceConverter = new System.Windows.Media.ImageSourceConverter();
            // The path string is converted to an ImageSource and given to the animated-GIF
            // behaviour, so multi-frame GIFs play instead of showing only their first frame.
            ImageSource imageSource = (ImageSource)imageSourceConverter.ConvertFrom(fileName);
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(AD1, imageSource);
            // The Tag keeps the ad record, which Image_MouseLeftButtonDown reads to log the click
            // and open the link.
            AD1.Tag = adver1[0];
            AD1.Visibility = Visibility.Visible;

            //AD2的图片地址
            string fileName2 = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\" + adver2[0].picture;
            // Same missing-file fallback as AD1, using AD_B_001.gif.
            if (!System.IO.File.Exists(fileName2))
            {
                fileName2 = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\AD_B_001.gif";
            }

            ImageSourceConverter imageSourceConverter2 = new System.Windows.Media.ImageSourceConverter();
            ImageSource imageSource2 = (ImageSource)imageSourceConverter2.ConvertFrom(fileName2);
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(AD2, imageSource2);
            // The Tag feeds the same click handler as AD1.
            AD2.Tag = adver2[0];
            AD2.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// The panels are built for whoever is the user at this moment, which on first start is the
        /// not-logged-in default, before AutoLogin tries to log in. WPF can raise Loaded again when
        /// the element is re-added to a visual tree, which would repeat both calls.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            load();
            AutoLogin();
        }

        /// <summary>
        /// 重要通知详细页面跳转 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void noticeLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This handler is attached only to TextBlockCtl title and notice rows in load, so the
            // cast holds for those senders.
            TextBlockCtl textBlockCtl = (TextBlockCtl)sender;
            // Logs the click with the notice Id and text. A null UserName is sent as an empty
            // string.
            DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? String.Empty, OperationType.Click, BusinessType.ImportantNotice, textBlockCtl.Id, new[] { textBlockCtl.Text });
            string id = "0";
            // Unlike load, this check also treats an empty-string id as not logged in.
            if (_user != null && _user.id != null && _user.id != "0" && _user.id != String.Empty)
            {
                id = _user.id;
            }

            // The title row marks all of the user's notices read through the one-argument
            // overload; a notice row marks only its own Id. Only when the update reports success
            // is the panel rebuilt, which refreshes or removes the unread badge.
            if (textBlockCtl.Type.Equals("重要通知"))
            {
                bool marked = importantInformationBll.UpdateNotificaTionIsRead(id);
                if (marked)
                {
                    textBlockCtl.Text = "重要通知  ";
                    load();
                }
            }
            else
            {
                bool marked = importantInformationBll.UpdateNotificaTionIsRead(id, textBlockCtl.Id);
                if (marked)
                {
                    load();
                }
            }
            // Switches the host from the login panel to the content panel, clearing whatever the
            // content grid held from an earlier click.
            _grid1.Visibility = Visibility.Hidden;
            _grid2.Visibility = Visibility.Visible;
            _grid2.Children.Clear();
            string agentType = INIHelper.Read("agentType", "Value", networkSetpath);
            // When agentType is "1", the proxy comes from NetworkSet.ini; for example,
            // serverAddress proxyhost and port 8080 give proxyhost:8080. Otherwise the browser's
            // own proxy is used, if one is set. Failures from SetProxy are swallowed, so
            // navigation still goes ahead.
            if (agentType.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);
                try
                {
                    WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(serverAddress + ":" + port);
                }
                catch
                { }
            }
            else
            {
                string addr = "";
                string port = "";
                // DidBrowserSetNetProxy fills addr and port through its ref arguments and returns
                // whether a proxy was found; when it returns false, no proxy is set here.
                if (DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.DidBrowserSetNetProxy(ref addr, ref port))
                {
                    try
                    {
                        WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(addr + ":" + port);
                    }
                    catch
                    { }
                }
            }

            // Clearing grid3 before adding keeps exactly one InformationDisplay in it at a time.
            _grid3.Visibility = Visibility.Visible;
            _grid3.Children.Clear();

            // Uses the first channel's title for the display header when the lookup returns any
            // channels, and 信息中心 otherwise.
            var listChannel = importantInformationBll.GetChannel(id, "9000");
            string title = "信息中心";
            if (listChannel != null && listChannel.Count > 0)
            {
                title = listChannel[0].title;
            }
            // The display receives the item URL, the grids it works with, the header, the resolved
            // user id, the host window and _userInfo.
            LoginInformation.Ctl.InformationDisplay informationDisplay = new LoginInformation.Ctl.InformationDisplay(textBlockCtl.Url, _grid2, _grid1, title, _grid3, id, _window, _userInfo);
            // Puts the display in row 2 of grid3. The message handler sets no row, so its display
            // stays in row 0.
            informationDisplay.SetValue(Grid.RowProperty, 2);

            _grid3.Children.Add(informationDisplay);
        }


        /// <summary>
        /// 短消息详细页面跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void messageLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors noticeLink_MouseLeftButtonDown for messages, with a few differences: a null
            // Type skips the read-marking, the header is always 短消息, and no channel lookup is
            // made.
            TextBlockCtl textBlockCtl = (TextBlockCtl)sender;            //记录用户行为
            DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? String.Empty, OperationType.Click, BusinessType.ShortMessage, textBlockCtl.Id, new[] { textBlockCtl.Text });
            string id = "0";
            if (_user != null && _user.id != null && _user.id != "0" && _user.id != String.Empty)
            {
                id = _user.id;
            }
            // When Type is null, nothing is marked read and the panels are not rebuilt, but the
            // message still opens.
            if (textBlockCtl.Type != null)
            {
                if (textBlockCtl.Type.Equals("短消息"))
                {
                    // The title row marks every message read; a message row marks only its own Id.
                    // A successful update triggers load so the badge is recalculated.
                    bool marked = instantMsgBLL.UpdateInstantMsgIsRead(id);
                    if (marked)
                    {
                        textBlockCtl.Text = "短消息  ";
                        load();
                    }
                }
                else
                {
                    bool marked = instantMsgBLL.UpdateInstantMsgIsRead(id, textBlockCtl.Id);
                    if (marked)
                    {
                        load();
                    }
                }
            }

            _grid1.Visibility = Visibility.Hidden;
            _grid2.Visibility = Visibility.Visible;
            _grid2.Children.Clear();
            // Proxy selection matches the notice handler: agentType "1" uses the ini address and
            // port, otherwise the browser proxy, with SetProxy failures swallowed.
            string agentType = INIHelper.Read("agentType", "Value", networkSetpath);
            if (agentType.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);
                try
                {
                    WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(serverAddress + ":" + port);
                }
                catch
                { }
            }
            else
            {
                string addr = "";
                string port = "";
                if (DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.DidBrowserSetNetProxy(ref addr, ref port))
                {
                    try
                    {
                        WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(addr + ":" + port);
                    }
                    catch
                    { }
                }
            }
            // The old display is removed before the new one is added, so repeated clicks do not
            // stack displays.
            _grid3.Children.Clear();
            _grid3.Visibility = Visibility.Visible;
            LoginInformation.Ctl.InformationDisplay informationDisplay = new LoginInformation.Ctl.InformationDisplay(textBlockCtl.Url, _grid2, _grid1, "短消息", _grid3, id, _window, _userInfo);
            _grid3.Children.Add(informationDisplay);
        }
        #endregion

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnlogin_Click(object sender, RoutedEventArgs e)
        {
            UserLogin();
        }

        public void UserLogin()
        {
            // Builds a fresh modal login window on each call; it is kept off the taskbar.
            BaseForm.MainWindow mainwindow = new BaseForm.MainWindow("用户登录");
            mainwindow.ShowInTaskbar = false;
            Grid grid = mainwindow.GetGrid();

            // When this control sits in a window, that window's handle becomes the dialog's owner.
            // An owned window stays above its owner and minimizes with it.
            var parentWindow = PresentationSource.FromDependencyObject(this) as System.Windows.Interop.HwndSource;
            if (parentWindow != null)
            {
                System.Windows.Interop.WindowInteropHelper mainWindow = new System.Windows.Interop.WindowInteropHelper(mainwindow);
                mainWindow.Owner = parentWindow.Handle;
            }

            // The Login control is given its hosting window and kept in the login field, so its
            // result can be read after ShowDialog returns.
            login = new Login(mainwindow);
            grid.Children.Add(login);
            mainwindow.Width = 600;
            mainwindow.Height = 300;
            // ShowDialog blocks until the dialog closes, so the checks below see the final state
            // of login._user.
            mainwindow.ShowDialog();
            // A non-null UserName is the only success test here. Otherwise _user and the visible
            // panels stay as they were.
            if (login._user.UserName != null)
            {
                _user = login._user;
                _isGoldenPlateLogin = login._isGoldenPlateLogin;
                UpdateUserInfoText();
                // gridlogin1 is the logged-in view and gridlogin holds the login and register
                // buttons; every login path swaps them this way.
                gridlogin1.Visibility = Visibility.Visible;
                gridlogin.Visibility = Visibility.Hidden;
                UpdateUserData();
            }
        }



        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Logout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Logs out with the service first. Then the fresh User makes load fall back to the
            // defaults "0" and "100000" whenever its id is null or "0", and the host is told to
            // refresh.
            Linker.Linker.Instance.Logout();
            gridlogin1.Visibility = Visibility.Hidden;
            gridlogin.Visibility = Visibility.Visible;
            _user = new DRASATRA.Common.Model.User();
            load();
            UpdateUserData();
        }

        /// <summary>
        /// 跳转到注册页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnreg_Click(object sender, RoutedEventArgs e)
        {
            // Only this lookup sits outside the try. Exceptions from building or opening the URI
            // are swallowed.
            var url = SystemParametersBLL.GetSystemParameters("RegisterUrl")[0].Value;
            try
            {
                Uri uri;
                // Only absolute http or https addresses are opened; anything else, such as a file
                // path or another scheme, is silently ignored.
                if (TryGetWebUri(url, out uri))
                {
                    // UseShellExecute is set explicitly because shell execution is what opens the
                    // URL in the default browser, and it is not on by default on newer .NET
                    // runtimes.
                    System.Diagnostics.Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 广告选项卡
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Either ad image can raise this handler. Its Tag holds the AdvertisementInfo set in
            // load, and any cast, null or launch error is swallowed by the catch.
            Image image = (Image)sender;
            try
            {
                var item = (AdvertisementInfo)(image.Tag);
                // Logs the click with the ad id and description before opening the link.
                DataCollection.Instance.GetClientUserBehaviorData(_user.UserName ?? String.Empty, OperationType.Click, BusinessType.Advertisement, item.id, new[] { item.description });
                Uri uri;
                // The link is passed through the same http/https filter as the register button.
                if (TryGetWebUri(item.link.ToString(), out uri))
                {
                    Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 判断是否为 http/https 网页地址
        /// </summary>
        private static bool TryGetWebUri(string url, out Uri uri)
        {
            // Succeeds only for absolute URIs whose scheme is exactly http or https. A string with
            // the https scheme passes, while one with the ftp scheme or a relative path like
            // page.html fails and leaves uri unusable.
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// gif/avi文件循环播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.MediaElement)sender).Position = ((System.Windows.Controls.MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }

        /// <summary>
        /// 升级
        /// </summary>
        private void OnlineUpgrade()
        {
            // BaseDirectory normally ends with a separator, so the resulting path contains a
            // doubled backslash, which Windows path parsing accepts. Process.Start returns at once
            // and does not wait for the updater.
            string fileName = AppDomain.CurrentDomain.BaseDirectory + @"\MicroTaxUpdater.exe";
            ProcessStartInfo processInfo = new ProcessStartInfo { FileName = fileName };
            System.Diagnostics.Process.Start(processInfo);
        }

        /// <summary>
        /// 系统登陆判断
        /// </summary>
        internal void AutoLogin()
        {
            // All four settings come from the Value key of their sections in SysConfig.ini.
            string ForgotPassword = INIHelper.Read("ForgotPassword", "Value", sysConfigpath);
            string incoming = INIHelper.Read("IsAutoLogin", "Value", sysConfigpath);
            string UserName = INIHelper.Read("UserName", "Value", sysConfigpath);
            string Password = INIHelper.Read("Password", "Value", sysConfigpath);

            MISDA.InvoiceSystem.GoldTax.GoldTaxDisk goldTaxDisk = new MISDA.InvoiceSystem.GoldTax.GoldTaxDisk();
            // GetInfo probes the tax disk, and its boolean result picks the login path below. When
            // it succeeds, the disk object also supplies TaxCode, CompanyName, MachineNO,
            // RegionZone, OldTaxCode and DiskNO.
            bool IsTax = goldTaxDisk.GetInfo();
            //判断检测到金税盘，使用金税盘登陆
            if (!string.IsNullOrEmpty(UserName) && !UserName.Contains("(金税盘)") && !string.IsNullOrEmpty(UserName) && incoming.Equals("True", StringComparison.CurrentCultureIgnoreCase) && !IsTax)
            {

                // Account login runs only when all of these hold: a saved name without the (金税盘)
                // suffix, IsAutoLogin equal to "True" in any letter case, and no disk found. The
                // stored password is decrypted before it is sent.
                LoginByUser(UserName, Linker.Linker.Instance.GetDecryptedPassword(Password));
            }
            else
            {
                // A detected disk always takes the tax-disk path, whatever the saved auto-login
                // setting is.
                if (IsTax)
                {
                    if (LoginInByTaxCard(goldTaxDisk.TaxCode, goldTaxDisk.CompanyName, goldTaxDisk.MachineNO, goldTaxDisk.RegionZone, goldTaxDisk.OldTaxCode, goldTaxDisk.DiskNO))
                    {
                        // Saves the login under the suffixed tax code, with auto-login and
                        // remember-password both "True". The password is whatever LoginInByTaxCard
                        // left in _user.Password.
                        SaveLogin(goldTaxDisk.TaxCode + "(金税盘)", _user.Password, "True", "True");
                        // These ini writes mean that the next start finds a suffixed user name
                        // with auto-login enabled.
                        INIHelper.Write("ForgotPassword", "Value", "True", sysConfigpath);
                        INIHelper.Write("UserName", "Value", goldTaxDisk.TaxCode + "(金税盘)", sysConfigpath);
                        INIHelper.Write("Password", "Value", _user.Password, sysConfigpath);
                        INIHelper.Write("IsAutoLogin", "Value", "True", sysConfigpath);
                        //数据库中用户表的账号为没有后缀的账号
                        if (_user.UserName.Contains("(金税盘)"))
                        {
                            // LoginInByTaxCard appended the suffix. Removing it here means both
                            // the database record and the name shown by UpdateUserInfoText use the
                            // bare account.
                            _user.UserName = _user.UserName.Replace("(金税盘)", "");
                        }
                        // Inserts or updates the user by id: no existing rows means AddUser, and
                        // any existing rows mean UpdateUser.
                        var cuser = userbll.GetUserById(_user.id);
                        if (cuser.Count <= 0)
                        {
                            userbll.AddUser(_user);
                        }
                        else
                        {
                            userbll.UpdateUser(_user);
                        }
                        UpdateUserInfoText();
                        gridlogin1.Visibility = Visibility.Visible;
                        gridlogin.Visibility = Visibility.Hidden;
                    }
                }
                else//如果没有检测到金税盘，则进行账号密码登陆操作
                {
                    if (incoming.Equals("True", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(UserName))
                    {
                        // Traced for a saved name X(金税盘) with no disk: b becomes 2, then, because
                        // IsTax is false in this branch, it is reset to 1. The suffixed-name
                        // branch below then only checks RetCode.
                        int b = 1;//未检测到金税盘使用账号密码登录
                        string UserNamestr = UserName;
                        if (UserName.Contains("(金税盘)"))
                        {
                            UserNamestr = UserName.Replace("(金税盘)", "");
                            b = 2;//使用金税盘登陆
                            if (!IsTax)
                            {
                                b = string.IsNullOrEmpty(UserName) ? 0 : 1;
                            }
                        }
                        if (b == 1)
                        {
                            if (UserName.Contains("(金税盘)") && !string.IsNullOrEmpty(UserName))
                            {
                                // A RetCode of 1 ends AutoLogin at once; any other value also
                                // leads to no login along this branch.
                                if (goldTaxDisk.RetCode == 1)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                LoginByUser(UserNamestr, _user.Password);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存登陆信息
        /// </summary>
        /// <param name="UName"></param>
        /// <param name="pwd"></param>
        /// <param name="outoLogin"></param>
        /// <param name="rememberPassword"></param>
        private void SaveLogin(string UName, string pwd, string outoLogin, string rememberPassword)
        {
            // Removing any entry with the same name first keeps one UserInfo per name in
            // UserInfoList.xml. The file must already exist and have a root element, because both
            // Load and DocumentElement depend on it.
            RemoveUser(UName);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xmlPath);
            xmldoc.SelectNodes("//UserName");
            XmlElement root = xmldoc.DocumentElement;
            // Builds one UserInfo element with UserName, UserPassword, IsAutoLogin and
            // IsRememberPassword children in that order, appends it under the root, and overwrites
            // the file.
            XmlNode UserInfo = xmldoc.CreateNode("element", "UserInfo", "");
            XmlNode UserName = xmldoc.CreateNode("element", "UserName", "");
            XmlNode UserPassword = xmldoc.CreateNode("element", "UserPassword", "");
            XmlNode IsAutoLogin = xmldoc.CreateNode("element", "IsAutoLogin", "");
            XmlNode IsRememberPassword = xmldoc.CreateNode("element", "IsRememberPassword", "");
            UserName.InnerText = UName;
            UserPassword.InnerText = pwd;
            IsAutoLogin.InnerText = outoLogin;
            IsRememberPassword.InnerText = rememberPassword;
            UserInfo.AppendChild(UserName);
            UserInfo.AppendChild(UserPassword);
            UserInfo.AppendChild(IsAutoLogin);
            UserInfo.AppendChild(IsRememberPassword);
            root.AppendChild(UserInfo);
            xmldoc.Save(xmlPath);
        }

        /// <summary>
        /// 删除登陆信息
        /// </summary>
        /// <param name="Uname"></param>
        private void RemoveUser(string Uname)
        {
            // Loads the file, removes each UserInfo element whose UserName text matches exactly
            // (case-sensitive), and saves the file even when nothing matched.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(xmlPath);
            XmlNodeList NodeList = xmldoc.SelectNodes("//UserName");
            if (NodeList != null)
            {
                foreach (XmlNode xn in NodeList)
                {
                    if (xn.InnerText.Equals(Uname))
                    {
                        // The matched node is the UserName element, so its parent, the UserInfo
                        // entry, is removed from the grandparent.
                        xn.ParentNode.ParentNode.RemoveChild(xn.ParentNode);
                    }
                }
            }
            xmldoc.Save(xmlPath);
        }


        /// <summary>
        /// 使用账号密码登陆
        /// </summary>
        /// <param name="UserNamestr"></param>
        /// <param name="clearTextPassword"></param>
        private void LoginByUser(string UserNamestr, string clearTextPassword)
        {

            try
            {
                // A return of 0 means success. The last error message is read right away so the
                // upgrade check below sees the message from this call. The password is encrypted
                // here so the user model stores only the encrypted form.
                int reInt = Linker.Linker.Instance.Login(UserNamestr, clearTextPassword);
                string error = Linker.Linker.Instance.GetLastErrorMessage();
                string pwd = Linker.Linker.Instance.GetEncryptedPassword(clearTextPassword);
                // This log line is written before the result is checked, so it also appears for
                // rejected logins.
                LogHelper.WriteLog("服务 Login 接口请求成功！文件 LoginInformationPage 调用函数 LoginByUser()");
                if (reInt == 0)
                {
                    // The profile comes from the service, and a few fields are overridden: the
                    // encrypted password, IstaxCard 0, and the golden-plate flag false.
                    DRASATRA.Common.Model.User userModel = Linker.Linker.Instance.GetClientUserInfo();
                    userModel.Password = pwd;
                    _user = userModel;
                    _user.IstaxCard = 0;
                    _isGoldenPlateLogin = false;
                    // The service id and company are kept in SysConfig.ini alongside the login
                    // settings.
                    INIHelper.Write("ServiceId", "Value", userModel.ServiceId.ToString(), sysConfigpath);
                    INIHelper.Write("ServiceCompany", "Value", userModel.ServiceCompany, sysConfigpath);

                    // Same insert-or-update by id as the tax-disk path.
                    var cuser = userbll.GetUserById(userModel.id);
                    if (cuser.Count <= 0)
                    {
                        userbll.AddUser(userModel);
                    }
                    else
                    {
                        userbll.UpdateUser(userModel);
                    }
                    UpdateUserInfoText();
                    gridlogin1.Visibility = Visibility.Visible;
                    gridlogin.Visibility = Visibility.Hidden;
                    //更新数据
                    UpdateUserData();
                }
                else if (error.Contains("需升级"))
                {
                    // After the updater starts, execution falls through to the behavior record
                    // below, so an upgrade response is logged as a login just like a success.
                    OnlineUpgrade();//升级软件
                }
                else
                {
                    // Any other failure returns without logging a login behavior.
                    return;
                }
            }
            catch (Exception ce)
            {
                // Exceptions are logged and end the method before the behavior record.
                LogHelper.ErrorLog(null, ce);
                return;
            }
            //记录登录行为
            DataCollection.Instance.GetClientUserBehaviorData(UserNamestr,
                                                            OperationType.Login,
                                                            BusinessType.AccountLogin,
                                                            0,
                                                            new[] { Linker.Linker.Instance.LocalMACAddress });
        }

        /// <summary>
        /// 金税盘登陆
        /// </summary>
        /// <param name="taxCode"></param>
        /// <param name="companyName"></param>
        /// <param name="machineNo"></param>
        /// <param name="zoneCode"></param>
        /// <param name="oldTaxCode"></param>
        /// <param name="diskNO"></param>
        /// <returns></returns>
        private bool LoginInByTaxCard(string taxCode, string companyName, int machineNo, string zoneCode,
                                      string oldTaxCode, string diskNO)
        {
            try
            {
                // machineNo is sent as a string. A return of 0 means success, and 100 means the
                // account password still has to be set.
                int reInt = Linker.Linker.Instance.LoginTax(taxCode, machineNo.ToString(), companyName, zoneCode,
                                               oldTaxCode, diskNO);
                string error = Linker.Linker.Instance.GetLastErrorMessage();               
                LogHelper.WriteLog("服务 LoginTax 接口请求成功！文件 LoginInformationPage 调用函数 LoginInByTaxCard()");
                // On success the password is not changed, the name gets the (金税盘) suffix, and
                // IstaxCard becomes 1.
                if (reInt == 0)
                {
                    DRASATRA.Common.Model.User userModel = Linker.Linker.Instance.GetClientUserInfo();
                    _user = userModel;
                    _user.UserName = _user.UserName + "(金税盘)";
                    _user.IstaxCard = 1;
                    _isGoldenPlateLogin = true;

                    INIHelper.Write("ServiceId", "Value", userModel.ServiceId.ToString(), sysConfigpath);
                    INIHelper.Write("ServiceCompany", "Value", userModel.ServiceCompany, sysConfigpath);


                    UpdateUserData();
                }
                else if (reInt == 100)//需要修改账户 密码
                {
                    //显示密码修改界面
                    BaseForm.MainWindow mainwindow = new BaseForm.MainWindow("设置金税盘账户密码");
                    Grid grid = mainwindow.GetGrid();
                    // Shows a modal dialog for the tax code so the user can set an account
                    // password.
                    UpdataPwd swupdatapwd = new UpdataPwd(mainwindow, taxCode);
                    grid.Children.Add(swupdatapwd);
                    mainwindow.Width = 360;
                    mainwindow.Height = 300;
                    mainwindow.ShowDialog();
                    // An unfinished dialog leaves an empty password, which is then encrypted as
                    // is. Either way, this branch goes on to the behavior record and returns true.
                    if (!swupdatapwd.isSuccess)             
                        swupdatapwd._clearTextPassword = string.Empty;
                    
                    // Builds the same suffixed tax-card user as the success branch, plus the
                    // encrypted password from the dialog.
                    DRASATRA.Common.Model.User userModel = Linker.Linker.Instance.GetClientUserInfo();
                    userModel.Password = Linker.Linker.Instance.GetEncryptedPassword(swupdatapwd._clearTextPassword);
                    _user = userModel;
                    _user.UserName = _user.UserName + "(金税盘)";
                    _user.IstaxCard = 1;
                    _isGoldenPlateLogin = true;
                    INIHelper.Write("ServiceId", "Value", userModel.ServiceId.ToString(), sysConfigpath);
                    INIHelper.Write("ServiceCompany", "Value", userModel.ServiceCompany, sysConfigpath);
                    UpdateUserData();
                }
                else if (error.Contains("需升级"))
                {
                    // Unlike LoginByUser, an upgrade response here returns false before any
                    // behavior record.
                    OnlineUpgrade(); //升级软件
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ce)
            {
                // Exceptions are logged, and the method reports no login.
                LogHelper.ErrorLog(null, ce);
                return false;
            }
            //记录登录行为
            DataCollection.Instance.GetClientUserBehaviorData(taxCode,
                                                            OperationType.Login,
                                                            BusinessType.AccountLogin,
                                                            1,
                                                            new[] { Linker.Linker.Instance.LocalMACAddress });

            // true is returned only after a login.
            return true;

        }

        /// <summary>
        /// Shows the company short name when one is set, and the full name otherwise. The Id text
        /// shows UserName, which still carries the (金税盘) suffix unless the caller has removed it
        /// first.
        /// </summary>
        private void UpdateUserInfoText()
        {
            if (!string.IsNullOrEmpty(_user.CompanyShortName))
            {
                name.Text = _user.CompanyShortName;

            }
            else
            {
                name.Text = _user.CompanyFullName;
            }
            Id.Text = _user.UserName;
        }
    }
}
