/*
 * Hosts a WPF WebBrowser that loads a page and intercepts its navigations, turning some of them
 * into calls on the host window. The constructor wires Navigating and Navigated and queues LoadWeb
 * on the dispatcher, and LoadWeb hides the browser until web_Navigated shows it again.
 * web_Navigating runs in three stages. Pseudo-URLs under javascript:microtax.action/ are cancelled
 * and dispatched by reflection to methods of the stored window. URLs containing {placeholders} are
 * expanded from the login state and userinfo and then renavigated. Plain http URLs are probed
 * first, so an unreachable page is replaced by a local error page, and GetParam parses the
 * parameters the pseudo-URLs carry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Timers;
using ClientDataCollectionLibrary;
using System.Reflection;
using GalneRia.Security;
using System.Windows.Threading;
using Linker;
using GalneRia.Common;
using GalneRia.Common.Controls;

namespace WebPageTemplate
{
    /// <summary>
    /// WebPageTemplateControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebPageTemplateControl : UserControl
    {
        //网络设置文件路径
        private string networkSetpath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\sys\\NetworkSet.ini");

        /// <summary>
        /// The host window, whose public methods are looked up by name and invoked by reflection.
        /// Only the four-argument constructor sets it, so the parameterless one leaves it null.
        /// </summary>
        private Window window;
        /// <summary>
        /// Key/value user data read by StringUtility.GetSpecifiedValue for the taxcode, companyname
        /// and similar placeholders; each LoadWeb call replaces it.
        /// </summary>
        private string userinfo;

        /// <summary>
        /// 构造WebPageTemplateControl类
        /// </summary>
        public WebPageTemplateControl()
        {
            // Builds the UI only: no handlers are attached and no page is loaded, so placeholder
            // and pseudo-URL handling is inactive for this instance.
            InitializeComponent();
        }

        /// <summary>
        /// WebPageTemplateControl
        /// </summary>
        /// <param name="url">服务器地址</param>
        /// <param name="window">窗口对象</param>
        /// <param name="userinfo">用户信息</param>
        /// <param name="title">标题</param>
        public WebPageTemplateControl(string url, Window window, string userinfo, string title = null)
        {
            InitializeComponent();
            this.window = window;
            this.userinfo = userinfo;
            //开启浏览器缩放快捷键
            WebBrowserZoomInvoker.AddZoomInvoker(web);
            // The handlers are attached before the first Navigate so the initial URL also goes
            // through placeholder expansion and the reachability probe.
            web.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(web_Navigating);
            web.Navigated += new System.Windows.Navigation.NavigatedEventHandler(web_Navigated);
            BackgroundWorker tmpBackgroundWorker = new BackgroundWorker();
            // DoWork runs on a pool thread but immediately marshals LoadWeb back to the UI thread
            // at Background priority. Loading therefore starts after the constructor returns and
            // pending higher-priority dispatcher work has run, and the worker thread blocks until
            // then.
            tmpBackgroundWorker.DoWork += (_, __) => this.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() => { LoadWeb(url, userinfo, title); }));
            tmpBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 加载指定页面
        /// </summary>
        /// <param name="url"></param>
        /// <param name="userinfo"></param>
        /// <param name="title"></param>
        public void LoadWeb(string url, string userinfo, string title = null)
        {
            // The browser stays hidden until web_Navigated fires, so the previous or partly loaded
            // page is not shown while the new one loads.
            web.Visibility = Visibility.Hidden;
            this.userinfo = userinfo;
            UpdateTitleVisibility(title);
            // RelativeOrAbsolute accepts both full and relative strings; a malformed string throws
            // here before any navigation starts.
            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
            web.Navigate(uri);
        }


        /// <summary>
        /// 显示或隐藏标题
        /// </summary>
        /// <param name="title">标题(null则隐藏)</param>
        public void UpdateTitleVisibility(string title)
        {
            if (title == null)
            {
                // Hidden rather than Collapsed, so the title row keeps its layout space.
                gridTitle.Visibility = Visibility.Hidden;
            }
            else
            {
                gridTitle.Visibility = Visibility.Visible;
                this.titles.Text = title;
            }
        }


        private void backDesktop_Click(object sender, RoutedEventArgs e)
        {
            // The window's runtime type must have a public parameterless method named
            // MouseleftDown; if it has none, GetMethod returns null and the Invoke call throws.
            MethodInfo mLeftDown = window.GetType().GetMethod("MouseleftDown");
            mLeftDown.Invoke(window, null);
        }
        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void web_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {

            // Reveals the browser that LoadWeb hid, including after the renavigations started by
            // the pseudo-URL and placeholder handling.
            web.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 导航开始前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void web_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Applied on every navigation so the underlying browser object is silenced once it
            // exists; Silent suppresses the browser's script error dialogs.
            SetWebBrowserSilent(sender as WebBrowser, true);
            //对javascript返回数据的方式进行处理
            string url = e.Uri.ToString();
            // Only URLs starting with http, ftp or the case-sensitive javascript:microtax.action/
            // prefix are processed. Anything else, including local file paths such as the error
            // page below, proceeds untouched, which also stops that error page from being probed
            // again.
            if (string.IsNullOrEmpty(url) || (!url.StartsWith("http") && !url.StartsWith("ftp") && !url.StartsWith("javascript:microtax.action/")))
            {
                return;
            }
            // 兼容http协议
            if (url.StartsWith("http://microtax.action/", StringComparison.OrdinalIgnoreCase))
            {
                url = "javascript:" + url.Substring(7);
            }
            if (url.StartsWith("javascript:microtax.action/", StringComparison.OrdinalIgnoreCase))
            {
                // Every pseudo-URL is cancelled so the browser never tries to load it, and the
                // host window carries out the action instead.
                e.Cancel = true;
                string clientUsername = Linker.Linker.Instance.GetClientUserName();
                // Strips a fixed suffix from the display name before it goes into behaviour
                // records.
                clientUsername = clientUsername.Replace("(金税盘)", "");
                if (url.StartsWith("javascript:microtax.action/JumpToPlugin", StringComparison.OrdinalIgnoreCase))
                {
                    string pluginId = GetParam(url, "objId");
                    string commodityId = GetParam(url, "commodityId");
                    string childrenId = GetParam(url, "childrenId");
                    MethodInfo m;
                    Object[] param1;
                    m = window.GetType().GetMethod("JumpToPluginById");
                    // JumpToPluginById receives the plugin id and false and returns whether it
                    // opened the plugin; pluginId must be present and numeric, otherwise int.Parse
                    // throws.
                    param1 = new Object[] { int.Parse(pluginId), false };
                    bool result = (bool)m.Invoke(window, param1);
                    // Fallback: when the plugin cannot be opened and a commodityId is given, the
                    // purchase page for that commodity opens instead.
                    if (!result)
                    {
                        if (commodityId != null)
                        {
                            // A missing childrenId defaults to 0.
                            int childId = childrenId == null ? 0 : int.Parse(childrenId);
                            m = window.GetType().GetMethod("JumpToPurchase");
                            param1 = new Object[] { int.Parse(commodityId), childId };
                            m.Invoke(window, param1);
                        }
                    }
                    string source = GetParam(url, "source");
                    // Only links tagged source=infocenter are recorded; each action records its
                    // own BusinessType with the numeric id it acted on.
                    if (source == "infocenter")
                    {
                        DataCollection.Instance.GetClientUserBehaviorData(clientUsername, OperationType.WebPage,
                            BusinessType.InformationCenter, int.Parse(pluginId));
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/JumpToPurchase", StringComparison.OrdinalIgnoreCase))
                {
                    string commodityId = GetParam(url, "commodityId");
                    string childrenId = GetParam(url, "childrenId");
                    if (commodityId != null)
                    {
                        int childId = childrenId == null ? 0 : int.Parse(childrenId);
                        MethodInfo m = window.GetType().GetMethod("JumpToPurchase");
                        Object[] param1 = new Object[] { int.Parse(commodityId), childId };
                        m.Invoke(window, param1);
                    }
                    string source = GetParam(url, "source");
                    if (source == "infocenter")
                    {
                        DataCollection.Instance.GetClientUserBehaviorData(clientUsername, OperationType.WebPage,
                            BusinessType.InformationService, int.Parse(commodityId));
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/JumpToCourse", StringComparison.OrdinalIgnoreCase))
                {
                    string commodityId = GetParam(url, "commodityId");
                    string childrenId = GetParam(url, "childrenId");
                    if (commodityId != null)
                    {
                        int childId = childrenId == null ? 0 : int.Parse(childrenId);
                        MethodInfo m = window.GetType().GetMethod("JumpToCourse");
                        Object[] param1 = new Object[] { int.Parse(commodityId), childId };
                        m.Invoke(window, param1);
                    }
                    string source = GetParam(url, "source");
                    if (source == "infocenter")
                    {
                        DataCollection.Instance.GetClientUserBehaviorData(clientUsername, OperationType.WebPage,
                            BusinessType.InformationCourseEn, int.Parse(commodityId));
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/JumpToChannel", StringComparison.OrdinalIgnoreCase))
                {
                    string channelId = GetParam(url, "channelId");
                    if (channelId != null)
                    {
                        MethodInfo m = window.GetType().GetMethod("JumpToChannelById");
                        Object[] param1 = new Object[] { int.Parse(channelId) };
                        m.Invoke(window, param1);
                    }
                    string source = GetParam(url, "source");
                    if (source == "infocenter")
                    {
                        DataCollection.Instance.GetClientUserBehaviorData(clientUsername, OperationType.WebPage,
                            BusinessType.InformationEn, int.Parse(channelId));
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/Login", StringComparison.OrdinalIgnoreCase))
                {
                    MethodInfo m = window.GetType().GetMethod("UserLogin");
                    // UserLogin returns whether the login succeeded.
                    bool result = (bool)m.Invoke(window, null);
                    string returnUrl = GetParam(url, "returnUrl");
                    // After a successful login with a returnUrl, the browser goes there;
                    // otherwise, including after a failed login, the current page is reloaded.
                    if (result && returnUrl != null)
                    {
                        Uri uri = new Uri(returnUrl, UriKind.RelativeOrAbsolute);
                        web.Navigate(uri);
                    }
                    else
                    {
                        try 
                        { 
                            // Errors from Refresh are ignored, leaving the current page as it is.
                            web.Refresh();
                        }
                        catch { }
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/ShowPlugin", StringComparison.OrdinalIgnoreCase))
                {
                    // A non-empty token means the user is already logged in. Otherwise a login is
                    // prompted once and the token is read again, and a token that is still empty
                    // ends handling silently.
                    string token = Linker.Linker.Instance.GetToken();
                    if (string.IsNullOrEmpty(token))
                    {
                        MethodInfo m = window.GetType().GetMethod("UserLogin");
                        m.Invoke(window, null);
                        token = Linker.Linker.Instance.GetToken();
                    }
                    if (string.IsNullOrEmpty(token))
                    {
                        return;
                    }
                    else
                    {
                        string materialId = GetParam(url, "materialid");
                        if (materialId != null)
                        {
                            MethodInfo m = window.GetType().GetMethod("JumpToChannel");
                            // Example: materialid=5,7 gives int[] {5, 7}, which is passed as the
                            // single argument of JumpToChannel; any non-numeric entry makes
                            // int.Parse throw.
                            String[] materialIds = materialId.Split(',');
                            int[] materialIdArray = new int[materialIds.Length];
                            for (int i = 0; i < materialIds.Length; i++)
                            {
                                materialIdArray[i] = int.Parse(materialIds[i]);
                            }
                            Object[] param1 = new Object[] { materialIdArray };
                            m.Invoke(window, param1);
                        }
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/OpenUrl", StringComparison.OrdinalIgnoreCase))
                {
                    string openUrl = GetParam(url, "openUrl");
                    if (openUrl == null)
                    {
                        return;
                    }
                    string isMax = GetParam(url, "isMax");
                    // An isMax of 0 or 1 keeps the page inside this browser and passes the value
                    // to UpdateMaxButtonVisibility. Any other value, or none, opens the URL
                    // outside the client.
                    if (isMax == "0" || isMax == "1")
                    {
                        Uri uri = new Uri(openUrl, UriKind.RelativeOrAbsolute);
                        web.Navigate(uri);
                        MethodInfo m = window.GetType().GetMethod("UpdateMaxButtonVisibility");
                        Object[] param1 = new Object[] { int.Parse(isMax) };
                        m.Invoke(window, param1);
                    }
                    else
                    {
                        Uri externalUri;
                        // External opening accepts only absolute http and https URLs; anything
                        // else ends handling with nothing opened or recorded.
                        if (!Uri.TryCreate(openUrl, UriKind.Absolute, out externalUri)
                            || (externalUri.Scheme != Uri.UriSchemeHttp && externalUri.Scheme != Uri.UriSchemeHttps))
                        {
                            return;
                        }
                        try
                        {
                            if (isMax == "3")
                            {
                                // A value of 3 launches iexplore.exe with the URL as its argument;
                                // other values use the shell's default handler for the URL.
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("iexplore.exe", openUrl) { UseShellExecute = true });
                            }
                            else
                            {
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(openUrl) { UseShellExecute = true });
                            }
                        }
                        catch (Exception)
                        {
                            // If the launch fails, handling ends before the returnUrl navigation
                            // and the behaviour record.
                            return;
                        }
                        string returnUrl = GetParam(url, "returnUrl");
                        if (returnUrl != null)
                        {
                            Uri uri = new Uri(returnUrl, UriKind.RelativeOrAbsolute);
                            web.Navigate(uri);
                        }
                    }
                    // Recorded for both the in-browser and external cases, with dataid defaulting
                    // to 0 and the opened URL attached.
                    string source = GetParam(url, "source");
                    if (source == "infocenter")
                    {
                        string dataid = GetParam(url, "dataid");
                        DataCollection.Instance.GetClientUserBehaviorData(clientUsername, OperationType.WebPage,
                            BusinessType.InformationNews, int.Parse(dataid ?? "0"), openUrl);
                    }
                }
                else if (url.StartsWith("javascript:microtax.action/OpenQQ", StringComparison.OrdinalIgnoreCase))
                {
                    string qq = GetParam(url, "qq");
                    if (qq == null)
                    {
                        return;
                    }
                    // The qq value is passed unchanged to the window's ShowQQDialog method.
                    MethodInfo m = window.GetType().GetMethod("ShowQQDialog");
                    Object[] param1 = new Object[] { qq };
                    m.Invoke(window, param1);
                }
            }
            else if (url.Contains("{"))
            {
                // Kept to detect whether any placeholder was replaced; an unrecognised {...}
                // leaves url unchanged and navigation continues to the http probe.
                string originalUrl = url;
                // Example: with a token abc, a URL ending in t={token} becomes t=abc. Token and
                // tax values are inserted as they are, while the user name, company name and
                // encrypted tax code are URL-encoded first.
                if (url.Contains("{token}"))
                {
                    string token = Linker.Linker.Instance.GetToken();
                    url = url.Replace("{token}", token);
                }
                if (url.Contains("{clientversion}"))
                {
                    string version = DRASATRA.Toolkit.WsptSdkA.GetSysVersion(string.Empty);
                    url = url.Replace("{clientversion}", version);
                }
                if (url.Contains("{username}"))
                {
                    string userName = Linker.Linker.Instance.GetClientUserName();
                    userName = userName.Replace("(金税盘)", "");
                    userName = System.Web.HttpUtility.UrlEncode(userName);
                    url = url.Replace("{username}", userName);
                }
                if (url.Contains("{taxcode}"))
                {
                    string taxcode = StringUtility.GetSpecifiedValue(userinfo, "TaxCode");
                    url = url.Replace("{taxcode}", taxcode);
                    // {encrypt} is only filled inside this block, from
                    // DESEncrypt.Instance.EncryptString of the tax code, so a URL without
                    // {taxcode} keeps {encrypt} literally.
                    if (url.Contains("{encrypt}"))
                    {
                        string encrypt = DESEncrypt.Instance.EncryptString(taxcode);
                        encrypt = System.Web.HttpUtility.UrlEncode(encrypt);
                        url = url.Replace("{encrypt}", encrypt);
                    }
                }
                if (url.Contains("{oldtaxcode}"))
                {
                    string taxcode = StringUtility.GetSpecifiedValue(userinfo, "OldTaxCode");
                    url = url.Replace("{oldtaxcode}", taxcode);
                }
                if (url.Contains("{companyname}"))
                {
                    string companyname = StringUtility.GetSpecifiedValue(userinfo, "CompanyName");
                    companyname = System.Web.HttpUtility.UrlEncode(companyname);
                    url = url.Replace("{companyname}", companyname);
                }
                if (url.Contains("{countycode}"))
                {
                    string countycode = StringUtility.GetSpecifiedValue(userinfo, "CountyCode");
                    url = url.Replace("{countycode}", countycode);
                }
                if (url.Contains("{serviceid}"))
                {
                    string serviceid = StringUtility.GetSpecifiedValue(userinfo, "ServiceId");
                    url = url.Replace("{serviceid}", serviceid);
                }
                if (url != originalUrl)
                {
                    // The expanded URL is navigated instead, which raises Navigating again; that
                    // second pass normally finds nothing more to replace and goes on to the http
                    // probe.
                    e.Cancel = true;
                    Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
                    web.Navigate(uri);
                    return;
                }
            }
            if (url.StartsWith("http"))
            {
                // A synchronous probe on the UI thread, using default credentials and the
                // configured proxy; the browser's navigation waits until it completes.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.UseDefaultCredentials = true;
                request.Proxy = DRASATRA.Toolkit.NetProxyHelper.NetProxyHelper.GetMyWebProxy();
                HttpWebResponse response = null;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (System.Net.WebException ex)
                {
                    response = ex.Response as HttpWebResponse;
                    // Only a failure with no HTTP response, such as a DNS or connection error, or
                    // a 404 switches to the local NetworkError.html. Other error statuses such as
                    // 500 let the browser load the page and show the server's own result.
                    if (response == null || response.StatusCode == HttpStatusCode.NotFound)
                    {
                        e.Cancel = true;
                        url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource\\PUBLIC\\NetworkError.html");
                        Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
                        web.Navigate(uri);
                        return;
                    }
                }
                finally
                {
                    if (response != null)
                    {
                        // Closed in every case, including error responses taken from the
                        // exception, to release the connection.
                        response.Close();
                    }
                }
            }
        }


        //解析指定参数
        private string GetParam(string url, string key)
        {
            // Example: javascript:microtax.action/JumpToPurchase#?commodityId=12&&childrenId=3
            // splits into the action, commodityId=12 and childrenId=3, so the key childrenId
            // yields 3. Keys match case-insensitively and the first match wins. The value is
            // everything after the first =, a missing key gives null, and values are not
            // URL-decoded.
            string[] InputUrl = url.Split(new string[] { "#?", "&&" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in InputUrl)
            {
                if (s.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return s.Substring(s.IndexOf("=") + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// 隐藏浏览器错误信息
        /// </summary>
        /// <param name="webBrowser"></param>
        /// <param name="silent"></param>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            // _axIWebBrowser2 is a non-public field of the WPF WebBrowser that holds the
            // underlying ActiveX browser, read by reflection because the WPF control has no public
            // Silent property. Both null checks skip the call when the field or the browser object
            // is absent.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi != null)
            {
                object browser = fi.GetValue(webBrowser);
                if (browser != null)
                {
                    // A late-bound property set on the COM object through InvokeMember.
                    browser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, browser, new object[] { silent });
                }
            }
        }
    }
}
