/*
 * Works out for each desktop app button whether it is installed, needs an update or needs a newer
 * client. It also downloads and installs apps of the local-installer kind (type 1) and the
 * plugin-DLL kind (type 3). Type 1 state comes from registry-resolved paths, type 3 state from
 * plugin folders under the parent of the working directory, and type 2 apps are authorized through
 * Linker. Static fields hold state shared by every caller: downloads in progress, the buttons
 * registered for the current user and that user's id. It also removes shortcut files and inserts
 * extra icons after the invoicing entry of an app list.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using TemplatePlugin.Model;
using TemplatePlugin.DAL;
using GalneRia.Network;
using System.Diagnostics;
using DRASATRA.Common;
using DRASATRA.Toolkit;
using System.Linq;
using System.ComponentModel;
using ControlLibrary;
using ImageButton;
using GalneRia.Controls;
using System.Windows.Controls;
using Linker.Models;
using Linker;
using System.IO;
using System.Runtime.InteropServices;

namespace TemplatePlugin.BLL
{
    using ButtonControl = ControlLibrary.ButtonControl;
    using SystemParametersBLL = DRASATRA.Client.Page.BLL.SystemParametersBLL;

    /// <summary>
    /// All state is static, so separate instances see the same download markers and the same
    /// registered button list.
    /// </summary>
    class ButtonInfoBLL
    {
        /// <summary>
        /// This is the parent of the working directory at type initialization. Plugin and download
        /// paths are built by appending text directly to this string.
        /// </summary>
        static string parentDirectoryPaths = new DirectoryInfo("../").FullName;
        /// <summary>
        /// Read once at type initialization; CheckNeedClientUpdate compares minimum versions
        /// against it.
        /// </summary>
        static string clientVerion = WsptSdkA.GetSysVersion("");
        /// <summary>
        /// Keys of downloads in progress: Address for type 1 and DLLFileName for type 3. They block
        /// a second download of the same app and suppress the hint.
        /// </summary>
        static List<string> downloadingPluginList = new List<string>();
        /// <summary>
        /// Holds the buttons registered through AddToDictionary for currentUserId. Status and
        /// commodity updates walk this list.
        /// </summary>
        static List<ButtonControl> dicButtonInfo = new List<ButtonControl>();
        static string currentUserId = String.Empty;
        /// <summary>
        /// Base URL prepended to download addresses that have no scheme. Only the first returned
        /// parameter value is used, read once when the type initializes.
        /// </summary>
        static string appDownloadAddress = new SystemParametersBLL().GetSystemParameters("AppDownloadAddress")[0].Value;
        /// <summary>
        /// IsJsbOnLine returns this call's boolean result directly; the list written to the ref
        /// argument is never read.
        /// </summary>
        [DllImport("AlritecJsbDll.dll")]
        static extern bool Alritec_GetDevList(ref string DevList);

        /// <summary>
        /// 获取注册表以取第一个有效（文件存在）的路径
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        public string GetAppPathFromRegistry(ButtonControl buttonInfo)
        {
            // Address may hold several registry entries separated by '|', tried in order.
            string[] registrys = buttonInfo.Address.Split('|');
            string path = "";
            string parameters = "";
            if (!string.IsNullOrEmpty(buttonInfo.Parameters))
            {
                parameters = buttonInfo.Parameters;
            }
            if (registrys.Length == 0)
            {
                path = RegistryHelper.GetRegistry(buttonInfo.Address, parameters);
            }
            else
            {
                // Setting i to the last index ends the loop after the increment, so path keeps the
                // first lookup that names an existing file. Example: for "A|B" where A resolves to
                // an existing file, A's path is returned and B is never looked up. If no entry
                // qualifies, path holds the last entry's result, which may be empty or name a
                // missing file.
                for (int i = 0; i < registrys.Length; i++)
                {
                    path = RegistryHelper.GetRegistry(registrys[i], parameters);
                    if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                    {
                        //已获取有效注册表路径，结束循环
                        i = registrys.Length - 1;
                    }

                }
            }
            return path;
        }

        /// <summary>
        /// 查询应用状态，包括：安装状态、更新状态、升级前客户端最低版本要求
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        public ButtonControl CheckPluginStatus(ButtonControl buttonInfo)
        {
            // Order matters: CheckNeedUpdate reads IsInstalled, so installation state must be set
            // first.
            buttonInfo.IsInstalled = CheckIsInstalled(buttonInfo);
            buttonInfo.NeedUpdate = CheckNeedUpdate(buttonInfo);
            buttonInfo.NeedClientUpdate = CheckNeedClientUpdate(buttonInfo);
            return buttonInfo;
        }

        /// <summary>
        /// 检查应用是否已安装
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        bool CheckIsInstalled(ButtonControl buttonInfo)
        {
            // Type 1 apps use the same registry walk as GetAppPathFromRegistry and type 3 apps
            // their plugin folder. Every other type falls through to true.
            if (buttonInfo.PluginType == 1)
            {
                string[] registrys = buttonInfo.Address.Split('|');
                string path = "";
                string parameters = "";
                if (!string.IsNullOrEmpty(buttonInfo.Parameters))
                {
                    parameters = buttonInfo.Parameters;
                }
                if (registrys.Length == 0)
                {
                    path = RegistryHelper.GetRegistry(buttonInfo.Address, parameters);
                }
                else
                {
                    for (int i = 0; i < registrys.Length; i++)
                    {
                        path = RegistryHelper.GetRegistry(registrys[i], parameters);
                        if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                        {
                            //已获取有效注册表路径，结束循环
                            i = registrys.Length - 1;
                        }

                    }
                }
                // A resolved path containing NNuoClient.ico has that name replaced by NNuoMain.exe
                // before the existence check.
                if (path.IndexOf("NNuoClient.ico") > 0)
                {
                    path = path.Replace("NNuoClient.ico", "NNuoMain.exe");
                }
                if (System.IO.File.Exists(path))
                {
                    return true;
                }
                else
                {
                    // With no file found, an address holding "{开票软件}" still counts as installed if
                    // C:\JsbAutoRun.ini exists and the native device call reports success.
                    if (buttonInfo.Address.Contains("{开票软件}"))
                    {
                        //无软件且设备registry指向税控，则查询设备是否联线
                        if (System.IO.File.Exists("C:\\JsbAutoRun.ini") && IsJsbOnLine())
                            return true;
                    }
            return false;
                }
            }
            else if (buttonInfo.PluginType == 3)
            {
                // Both the folder and the DLL inside it must exist. Example: DLLFileName "Abc.dll"
                // needs <parent>Plugins\Abc and <parent>Plugins\Abc\Abc.dll.
                string pluginPath = GetPluginPath(buttonInfo);
                string dllPath = GetPluginDllPath(buttonInfo);
                if (System.IO.Directory.Exists(pluginPath) && System.IO.File.Exists(dllPath))
                {
                    return true;
                }
            return false;
        }
            return true;
        }

        /// <summary>
        /// 检查应用是否需要强制更新
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        bool CheckNeedUpdate(ButtonControl buttonInfo)
        {
            // True only for an installed type 1 or 3 app whose non-blank server version differs
            // from LocalPluginVersion. The comparison is a plain string match, so "1.0" and
            // "1.0.0" count as different.
            if (buttonInfo.PluginType == 1 || buttonInfo.PluginType == 3)
            {
                if (!buttonInfo.IsInstalled)
                {
                    return false;
                }
                if (string.IsNullOrWhiteSpace(buttonInfo.PluginVersion))
                {
                    return false;
                }
                if (buttonInfo.PluginVersion != buttonInfo.LocalPluginVersion)
                {
                    return true;
                }
            return false;
        }
            return false;
        }

        /// <summary>
        /// 检查目标应用是否要求升级客户端
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        bool CheckNeedClientUpdate(ButtonControl buttonInfo)
        {
            // Only types 1 and 3 can demand a newer client. A blank ClientMinVersion means no
            // requirement.
            if (buttonInfo.PluginType == 1 || buttonInfo.PluginType == 3)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(buttonInfo.ClientMinVersion))
                    {
                        return false;
                    }
                    // Leading 'V'/'v' is stripped, and then leading 'S','P','s','p' from each
                    // part. Only as many parts as the shorter version has are compared. Example:
                    // client "V2.1.SP3" against minimum "v2.2" gives [2,1,3] and [2,2]; part 0
                    // ties, part 1 has 1 < 2, so the result is true. Equal common parts give
                    // false.
                    string[] clientVerionIdentity = clientVerion.TrimStart("Vv".ToCharArray()).Split('.');
                    string[] clientMinVersionIdentity = buttonInfo.ClientMinVersion.TrimStart("Vv".ToCharArray()).Split('.');
                    int length = Math.Min(clientVerionIdentity.Length, clientMinVersionIdentity.Length);
                    for (int i = 0; i < length; i++)
                    {
                        // A part that is not a number makes Int32.Parse throw, and the empty catch
                        // turns that into false.
                        int clientSP = Int32.Parse(clientVerionIdentity[i].TrimStart("SPsp".ToCharArray()));
                        int updateSP = Int32.Parse(clientMinVersionIdentity[i].TrimStart("SPsp".ToCharArray()));
                        if (clientSP < updateSP)
                        {
                            return true;
                        }
                        if (clientSP > updateSP)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 软件登录成功后，检查是否联网应用授权通过
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        public bool CheckSaaSAppRegistered(string userId, ButtonControl buttonInfo)
        {
            // Only type 2 apps with a non-empty Authority are checked. Every other button,
            // including type 2 with an empty Authority, returns true.
            if (buttonInfo.PluginType == 2 && !string.IsNullOrEmpty(buttonInfo.Authority))
            {
                // "Registered" acts as a cached result, so Linker is queried only until the first
                // success.
                if (buttonInfo.Authority == "Registered")
                    return true;

                // Error code 0 means ready. Both the button and the stored authority are set, so
                // later calls take the cached path.
                int errorCode = Linker.Linker.Instance.CheckSaaSReady(buttonInfo.materialId);
                if (errorCode == 0)
                {
                    buttonInfo.Authority = "Registered";
                    var bll = new DesktopCategoryDAL();
                    bll.UpdateSaaSAppAuthority(userId, buttonInfo.materialId, "Registered");
                    return true;
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 获取应用DLL在本地存储路径
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        public string GetPluginPath(ButtonControl buttonInfo)
        {
            string pluginPath = string.Empty;
            if (buttonInfo.PluginType == 3)
            {
                // Replace removes every ".dll" in the name, not only the extension. Other types
                // get an empty string.
                pluginPath = parentDirectoryPaths + "Plugins\\" + buttonInfo.DLLFileName.Replace(".dll", "");
            }
            return pluginPath;
        }

        /// <summary>
        /// 获取应用DLL在本地存储路径
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        string GetPluginDllPath(ButtonControl buttonInfo)
        {
            string dllPath = string.Empty;
            if (buttonInfo.PluginType == 3)
            {
                // Same folder as GetPluginPath with the DLL file name appended.
                dllPath = parentDirectoryPaths + "Plugins\\" + buttonInfo.DLLFileName.Replace(".dll", "") + "\\" + buttonInfo.DLLFileName;
            }
            return dllPath;
        }

        /// <summary>
        /// 下载并安装应用
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public bool DownloadAndInstallPlugin(ButtonControl buttonInfo, TemplatePluginPage page, out string retMsg)
        {
            // Every failure returns false with a message in retMsg, and success puts the local
            // package path there. The checks before the marker is set change no UI state, so early
            // returns leave nothing to undo.
            if (string.IsNullOrEmpty(buttonInfo.DownloadAddress))
            {
                retMsg = "本产品不提供在线安装，请联系当地服务单位获取安装包";
                return false;
            }
            // A visible progress bar or a marker for this app's key blocks a repeat download.
            if (buttonInfo.progressBar.Visibility == Visibility.Visible || (buttonInfo.PluginType == 1 && downloadingPluginList.Contains(buttonInfo.Address) || buttonInfo.PluginType == 3 && downloadingPluginList.Contains(buttonInfo.DLLFileName)))
            {
                retMsg = "应用正在下载，请勿重复操作";
                return false;
            }
            // Buttons without a mask get a modal notice, and the download starts only after it is
            // closed.
            if (buttonInfo.DownloadProcessMask == null)
            {
                MessageBox.Show("应用即将下载，下载后即可使用", "操作提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            // "%2F" in the stored address becomes '/'. An address without an http, https or ftp
            // scheme is treated as relative and gets appDownloadAddress prepended.
            string url = buttonInfo.DownloadAddress.Replace("%2F", "/");
            if (!(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase)))
            {
                url = appDownloadAddress + url;
            }
            //目标文件名
            string fileName = "";
            // The local file name is the last '/' segment; for example ".../pkg/Setup.exe" gives
            // "Setup.exe".
            string[] urlString = url.Split('/');
            if (urlString.Length > 0)
            {
                fileName = urlString[urlString.Length - 1];
            }
            //本地下载目录
            string path = parentDirectoryPaths + "Download\\Temp\\";
            //文件完整路径，路径+文件名
            string targetpath = parentDirectoryPaths + "Download\\Temp\\" + fileName;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // For a type 3 update, the current DLL is deleted, then a file is created and deleted
            // at the same path to probe write access. An UnauthorizedAccessException returns the
            // code "PluginOccupied" rather than a readable message, for the caller to interpret.
            if (buttonInfo.NeedUpdate && buttonInfo.PluginType == 3)
            {
                var dllpath = GetPluginDllPath(buttonInfo);
                try
                {
                    File.Delete(dllpath);
                    FileStream fs = new FileStream(dllpath, FileMode.CreateNew);
                    fs.Close();
                    File.Delete(dllpath);
                }
                catch (UnauthorizedAccessException)
                {
                    retMsg = "PluginOccupied";
                    return false;
                }
            }
            try
            {
                // The old package in the temp folder is removed so a fresh download runs. Access
                // denied here is reported as the installer still running.
                File.Delete(targetpath);
            }
            catch (UnauthorizedAccessException)
            {
                retMsg = "应用安装程序正在运行，请退出后重试";
                return false;
            }
            //标记此插件正在下载
            if (buttonInfo.PluginType == 1)
            {
                // The marker is set before the UI switches to the download style, and it is
                // removed as soon as the download ends, before installation.
                downloadingPluginList.Add(buttonInfo.Address);
            }
            else if (buttonInfo.PluginType == 3)
            {
                downloadingPluginList.Add(buttonInfo.DLLFileName);
            }
            buttonInfo.Style = page.GetStyle("downloadStyle");
            buttonInfo.progressBar.Visibility = Visibility.Visible;
            if (buttonInfo.DownloadProcessMask != null)
            {
                buttonInfo.DownloadProcessMask.Visibility = Visibility.Visible;
            }
            //开始下载
            bool downloadIsSuccess = false;
            // After the delete above this is normally true; a file that still exists is used as
            // already downloaded.
            if (!File.Exists(targetpath))
            {
                // "ftp" anywhere in the URL selects the FTP helper, whose success value is the
                // string "1". Otherwise "http" selects the HTTP helper, which also covers https. A
                // URL with neither leaves the download failed.
                if (url.IndexOf("ftp") > -1)
                {
                    if (DownloadHelper.Instance.DownloadFile(url, targetpath, buttonInfo.progressBar) == "1")
                    {
                        downloadIsSuccess = true;
                    }
                }
                else if (url.IndexOf("http") > -1)
                {
                        if (DownloadHelper.Instance.HttpDownload(url, targetpath, buttonInfo.progressBar))
                        {
                            downloadIsSuccess = true;
                        }
                }
            }
            else
            {
                downloadIsSuccess = true;
            }
            //施放此插件正在下载的标记
            if (buttonInfo.PluginType == 1)
            {
                downloadingPluginList.Remove(buttonInfo.Address);
            }
            else if (buttonInfo.PluginType == 3)
            {
                downloadingPluginList.Remove(buttonInfo.DLLFileName);
            }
            // Installation runs only after a successful download; a failed download goes straight
            // to the reset below.
            if (downloadIsSuccess)
            {

                if (buttonInfo.PluginType == 1)
                {
                    // The type 1 installer is started through the shell and not awaited. The
                    // version is recorded and buttons are marked installed as soon as it starts.
                    Process p = new Process();
                    p.StartInfo.FileName = targetpath;
                    p.StartInfo.UseShellExecute = true;

                    try
                    {
                        p.Start();
                    }
                    catch
                    {
                        // A failed launch skips the shared reset below, so style, progress bar and
                        // mask are restored here before returning.
                        buttonInfo.Style = page.GetStyle("normalStyle");
                        buttonInfo.progressBar.Visibility = Visibility.Hidden;
                        if (buttonInfo.DownloadProcessMask != null)
                            buttonInfo.DownloadProcessMask.Visibility = Visibility.Collapsed;
                        retMsg = "启动应用程序失败，请稍后重试";
                        return false;
                    }
                    DesktopCategoryBLL dcBLL = new DesktopCategoryBLL();
                    // The version is stored under Address for type 1 and under the DLL name for
                    // type 3, the same keys UpdatePluginStatus uses.
                    dcBLL.UpdateLocalPluginVersionByObjLink(buttonInfo.Address, buttonInfo.PluginVersion);
                    UpdatePluginStatus(buttonInfo);
                }
                else if (buttonInfo.PluginType == 3)
                {
                    try
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = targetpath;
                        // Type 3 packages run with "/s" and are awaited, so the check after the
                        // reset sees the files they produced.
                        p.StartInfo.Arguments = "/s";
                        p.StartInfo.UseShellExecute = true;
                        p.Start();
                        p.WaitForExit();
                    }
                    catch
                    {
                        buttonInfo.Style = page.GetStyle("normalStyle");
                        buttonInfo.progressBar.Visibility = Visibility.Hidden;
                        if (buttonInfo.DownloadProcessMask != null)
                            buttonInfo.DownloadProcessMask.Visibility = Visibility.Collapsed;
                        retMsg = "安装插件失败，请稍后重试";
                        return false;
                    }
                    DesktopCategoryBLL dcBLL = new DesktopCategoryBLL();
                    dcBLL.UpdateLocalPluginVersionbyDllFileName(buttonInfo.DLLFileName, buttonInfo.PluginVersion);
                    UpdatePluginStatus(buttonInfo);
                }
            }
            // This reset runs after both a successful and a failed download.
            buttonInfo.Style = page.GetStyle("normalStyle");
            buttonInfo.progressBar.Value = 100;
            buttonInfo.progressBar.Visibility = Visibility.Hidden;
            if (buttonInfo.DownloadProcessMask != null)
            {
                buttonInfo.DownloadProcessMask.Visibility = Visibility.Collapsed;
            }
            if (downloadIsSuccess)
            {
                if (buttonInfo.PluginType == 3)
                {
                    // A type 3 install counts only if the plugin folder and DLL now exist;
                    // otherwise the package is reported as faulty.
                    downloadIsSuccess = CheckIsInstalled(buttonInfo);
                    if (downloadIsSuccess)
                    {
                        retMsg = targetpath;
                        return true;
                    }
                    else
                    {
                        retMsg = "应用安装包异常，请联系服务单位";
                        return false;
                    }
                }
                else
                {
                    // Type 1 is not re-checked because its installer was not awaited.
                    retMsg = targetpath;
                    return true;
                }
            }
            else
            {
                retMsg = "应用下载失败，请稍后重试";
                return false;
            }
        }

        /// <summary>
        /// 判断是否需要显示安装进度提示
        /// </summary>
        /// <param name="buttonInfo"></param>
        /// <returns></returns>
        public bool NeedShowHint(ButtonControl buttonInfo)
        {
            // The hint is hidden while a download marker exists for the key (Address for type 1,
            // DLLFileName for type 3). Other types always show it.
            if (buttonInfo.PluginType == 1 && downloadingPluginList.Contains(buttonInfo.Address) || buttonInfo.PluginType == 3 && downloadingPluginList.Contains(buttonInfo.DLLFileName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将ButtonControl的信息存入字典用于定期检查应用状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="buttonInfo"></param>
        public void AddToDictionary(string userId, ButtonControl buttonInfo)
        {
            //换一个账号登录
            if (currentUserId != userId)
            {
                // A new user id drops every button registered for the previous one. The same
                // button may be added more than once.
                currentUserId = userId;
                dicButtonInfo.Clear();
            }
            dicButtonInfo.Add(buttonInfo);
        }

        /// <summary>
        /// 更新应用状态
        /// </summary>
        /// <param name="buttonInfo"></param>
        private void UpdatePluginStatus(ButtonControl buttonInfo)
        {
            // Type 3 apps are keyed by DLLFileName and others by Address. Every registered button
            // whose DLLFileName or Address equals the key is marked installed at the new version,
            // so duplicates of one app stay in step.
            string objLink = buttonInfo.PluginType == 3 ? buttonInfo.DLLFileName : buttonInfo.Address;
            if (string.IsNullOrWhiteSpace(objLink))
                return;
            foreach (var buttonControl in dicButtonInfo)
            {
                if (buttonControl.DLLFileName == objLink || buttonControl.Address == objLink)
                {
                    buttonControl.IsInstalled = true;
                    buttonControl.NeedUpdate = false;
                    buttonControl.LocalPluginVersion = buttonInfo.PluginVersion;
                }
            }
        }

        /// <summary>
        /// 更新Dictionary中的订购状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="taxCode"></param>
        public void UpdateCommodityStatus(string userId, string taxCode)
        {
            // One server timestamp is used for every button. Each list entry is replaced by the
            // object CommodityBLL returns.
            DateTime dtNow = Linker.Linker.Instance.ServerTime;
            CommodityBLL bll = new CommodityBLL();
            for (int i = 0; i < dicButtonInfo.Count; i++)
            {
                dicButtonInfo[i] = bll.UpdateCommodityStatus(dicButtonInfo[i], userId, taxCode, dtNow);
            }
            // Runs after the commodity refresh, so the ids pushed to storage reflect it.
            UpdateAppObjCommodityId(userId);
        }

        /// <summary>
        /// 更新APPObj表的订购状态
        /// </summary>
        /// <param name="userId"></param>
        private void UpdateAppObjCommodityId(string userId)
        {
            // A null list from Linker skips the whole update.
            var lstAppObj = Linker.Linker.Instance.GetAppObj();
            if (lstAppObj != null)
            {
                Dictionary<int, int> dic = new Dictionary<int, int>();
                foreach (var appObj in lstAppObj)
                {
                    int objId = appObj.ObjId;
                    int commodityId = appObj.FK_Commodity;
                    // Only the first registered button with a matching ObjId is compared. When its
                    // commodityId differs, it is overwritten and the pair queued; for example
                    // ObjId 7 holding 3 with a new value of 5 queues 7→5.
                    for (int j = 0; j < dicButtonInfo.Count; j++)
                    {
                        if (dicButtonInfo[j].ObjId == objId)
                        {
                            if (dicButtonInfo[j].commodityId == commodityId)
                            {
                                break;
                            }
                            dicButtonInfo[j].commodityId = commodityId;
                            dic.Add(objId, commodityId);
                            break;
                        }
                    }
                }
                // Storage is written once, and only with the changed pairs.
                if (dic.Count > 0)
                {
                    DesktopCategoryDAL dal = new DesktopCategoryDAL();
                    dal.UpdateAppObjCommodityId(userId, dic);
                }
            }
        }

        /// <summary>
        /// 更新信安图标
        /// </summary>
        /// <param name="lstMaterialId"></param>
        public void UpdateGuideButtonVisibility(StackPanel displayArea, StackPanel displayAreaGuide, ScrollViewer scrollViewer, int[] lstMaterialId)
        {
            // A null or empty id list leaves every icon as it is.
            if (lstMaterialId == null || lstMaterialId.Length == 0)
            {
                return;
            }
            int index = -1;
            // The index found in the guide panel is used on both expander lists, so the two panels
            // must hold their expanders in the same order.
            List<Expander> childExpander = Definition.Instance.GetChildObjects<Expander>(displayArea, typeof(Expander));
            List<Expander> childExpanderGuide = Definition.Instance.GetChildObjects<Expander>(displayAreaGuide, typeof(Expander));
            for (int i = 0; i < childExpanderGuide.Count; i++)
            {
                WrapPanel wrapPanelGuide = childExpanderGuide[i].Content as WrapPanel;
                List<ImageButtonPage> childControlsGuide = Definition.Instance.GetChildObjects<ImageButtonPage>(wrapPanelGuide, typeof(ImageButtonPage));
                foreach (var item in childControlsGuide)
                {
                    // Each guide button's Tag must hold an int or the cast throws. Matching
                    // buttons are shown; others are hidden but keep their layout space.
                    if (lstMaterialId.Contains((int)item.Tag))
                    {
                        item.Visibility = Visibility.Visible;
                        if (index < 0)
                        {
                            index = i;
                        }
                    }
                    else
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
            }
            // Only the first group holding a shown button is expanded. If none matches, nothing
            // else changes.
            if (index >= 0)
            {
                childExpander[index].IsExpanded = true;
                childExpanderGuide[index].IsExpanded = true;
                displayAreaGuide.Visibility = Visibility.Visible;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// 查询税控设备是否联线
        /// </summary>
        /// <returns></returns>
        public bool IsJsbOnLine()
        {
            string devlist = "";
            return Alritec_GetDevList(ref devlist);
        }

        /// <summary>
        /// 显示开票快车的移动开票图标
        /// </summary>
        /// <param name="AppObjInfoList"></param>
        /// <returns></returns>
        public List<AppObj> ShowAppIcon(List<AppObj> AppObjInfoList)
        {
            // Without icon records from Linker, the list is returned unchanged.
            var appIcons = Linker.Linker.Instance.GetAppIcon();
            if (appIcons == null || appIcons.Count == 0)
            {
                return AppObjInfoList;
            }
            // Icons are walked from last to first because each is inserted directly after the
            // invoicing entry. Example: for records A then B, B goes in first and A is inserted
            // ahead of it, giving A, B in source order.
            for (int i = appIcons.Count - 1; i >= 0; i--)
            {
                var x = appIcons[i];
                // Shortcut removal reads '|'-separated relative paths. It runs whether or not the
                // icon is shown.
                if (x.deleteDesktopIcon == 1)
                {
                    string[] lstDesktopIcon = x.desktopIcon.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string desktopIcon in lstDesktopIcon)
                    {
                        DeleteDesktopIcon(desktopIcon);
                    }
                }
                if (x.deleteStartMenu == 1)
                {
                    string[] lstStartMenuPath = x.startMenuPath.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string startMenuPath in lstStartMenuPath)
                    {
                        DeleteStartMenuPath(startMenuPath);
                    }
                }

                if (x.showIcon == 1)
                {
                    AppObj appObj = new AppObj()
                    {
                        ObjId = 0,
                        Type = 1,
                        Title = x.title,
                        Summary = x.summary,
                        ObjLink = x.objLink,
                        Parameters = x.parameters,
                        IconName = x.iconName,
                    };
                    // An exact title match routes to ShowJsbInvoice, which needs the device
                    // online. Other titles appear only when their registry path names an existing
                    // file.
                    if (x.title == "移动开票")
                    {
                        //优先显示
                        AppObjInfoList = ShowJsbInvoice(AppObjInfoList, appObj);
                    }
                    else
                    {
                        //单据采集常用功能放到开票软件后面显示
                        AppObjInfoList = ShowIconIfInstalled(AppObjInfoList, appObj);
                    }

                }
            }
            return AppObjInfoList;
        }

        /// <summary>
        /// 删除税控设备切换后产生的“移动开票”图标，开启独立线程，循环尝试删除，防止文件被占用不能删除
        /// </summary>
        public void DeleteJsbInvoiceIcons()
        {
            var appIcons = Linker.Linker.Instance.GetAppIcon();
            if (appIcons == null || appIcons.Count == 0)
            {
                return;
            }
            // Only the first icon record with this title is used.
            var appicon = appIcons.Find(x => x.title == "移动开票");
            if (appicon == null)
            {
                return;
            }
            string[] lstDesktopIcon = appicon.desktopIcon.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            string[] lstStartMenuPath = appicon.startMenuPath.Split(new char[1] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Each counter holds how many successful deletions are still expected, and is zero for
            // a kind whose flag is off.
            int deleteDesktopIconCount = appicon.deleteDesktopIcon == 1 ? lstDesktopIcon.Length : 0;
            int deleteStartMenuCount = appicon.deleteStartMenu == 1 ? lstStartMenuPath.Length : 0;
            if (deleteDesktopIconCount == 0 && deleteStartMenuCount == 0)
            {
                return;
            }
            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += (o, ea) =>
            {
                // Up to 600 passes 500 ms apart, about 300 seconds in total, retrying the whole
                // list because files may be in use. Each success decrements a counter, and a
                // deleted path no longer exists so it cannot count twice. The loop stops early
                // once both counters reach zero; a path that never exists keeps it running to the
                // limit.
                for (int i = 0; i < 600; i++)   //最长等待300秒，每隔0.5秒查找一次
                {
                    if (deleteDesktopIconCount > 0)
                    {
                        foreach (string desktopIcon in lstDesktopIcon)
                        {
                            if (DeleteDesktopIcon(desktopIcon))
                            {
                                deleteDesktopIconCount--;
                            }
                        }
                    }
                    if (deleteStartMenuCount > 0)
                    {

                        foreach (string startMenuPath in lstStartMenuPath)
                        {
                            if (DeleteStartMenuPath(startMenuPath))
                            {
                                deleteStartMenuCount--;
                            }
                        }
                    }
                    if (deleteDesktopIconCount == 0 && deleteStartMenuCount == 0)
                    {
                        return;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            };
            // The work runs on a background thread and this method returns at once; nothing
            // observes its completion.
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 删除桌面图标
        /// </summary>
        /// <param name="appPath"></param>
        /// <returns></returns>
        bool DeleteDesktopIcon(string appPath)
        {
            // A blank path means nothing to delete and returns false.
            if (string.IsNullOrWhiteSpace(appPath))
            {
                return false;
            }
            bool isSuccess = false;
            // The same relative path is tried under the user and the all-users desktop. A file is
            // deleted, and a folder is deleted with its contents. The result is true if at least
            // one deletion succeeded; errors such as a file in use are swallowed so the caller can
            // retry.
            string[] arrDesktopDir = new string[2]
            {
                    Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)
            };
            foreach (string desktopDir in arrDesktopDir)
            {
                string desktopIcon = Path.Combine(desktopDir, appPath);
                if (File.Exists(desktopIcon))    //如果文件存在
                {
                    try
                    {
                        File.Delete(desktopIcon);
                        isSuccess = true;
                    }
                    catch { }
                }
                else if (Directory.Exists(desktopIcon))    //如果目录存在
                {
                    try
                    {
                        Directory.Delete(desktopIcon, true);
                        isSuccess = true;
                    }
                    catch { }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 删除开始菜单
        /// </summary>
        /// <param name="appPath"></param>
        /// <returns></returns>
        bool DeleteStartMenuPath(string appPath)
        {
            if (string.IsNullOrWhiteSpace(appPath))
            {
                return false;
            }
            bool isSuccess = false;
            // Four places are tried: the user and all-users Start menu, plus the pinned Start menu
            // and taskbar folders under roaming application data. The rules are the same as
            // DeleteDesktopIcon.
            string[] arrStart = new string[4]
            {
                    Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Internet Explorer\Quick Launch\User Pinned\StartMenu"),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar"),
            };
            for (int i = 0; i < arrStart.Length; i++)
            {
                string startMenudir = arrStart[i];
                string startMenuPathTem = Path.Combine(startMenudir, appPath);
                if (File.Exists(startMenuPathTem))    //如果文件存在
                {
                    try
                    {
                        File.Delete(startMenuPathTem);
                        isSuccess = true;
                    }
                    catch { }
                }
                else if (Directory.Exists(startMenuPathTem))
                {
                    try
                    {
                        Directory.Delete(startMenuPathTem, true);
                        isSuccess = true;
                    }
                    catch { }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 显示开票软件启动图标后面的流程一般软件
        /// </summary>
        /// <param name="AppObjInfoList"></param>
        /// <param name="appObj"></param>
        /// <returns></returns>
        List<AppObj> ShowIconIfInstalled(List<AppObj> AppObjInfoList, AppObj appObj)
        {
            //排除已经添加的
            int index = AppObjInfoList.FindIndex(x => x.Title == appObj.Title);
            // Entries already present by title are skipped, so repeated calls add each icon once.
            if (index >= 0)
            {
                return AppObjInfoList;
            }
            //检查本机是否安装
            ButtonControl temp = new ButtonControl()
            {
                Address = appObj.ObjLink,
                Parameters = appObj.Parameters
            };
            // A throwaway button lets the icon reuse the registry walk of GetAppPathFromRegistry.
            var path = this.GetAppPathFromRegistry(temp);
            if (File.Exists(path))
            {
                //显示在开票软件后面
                int indexOfExpensiveInvoice = AppObjInfoList.FindIndex(x => x.Title == "开票软件" || x.Title == "防伪开票");
                // With no invoicing entry FindIndex returns -1, so the icon goes to the front at
                // index 0.
                AppObjInfoList.Insert(indexOfExpensiveInvoice + 1, appObj);
            }
            return AppObjInfoList;
        }

        /// <summary>
        /// 显示移动开票启动图标，条件：开票软件已安装 且 税控设备已联线
        /// </summary>
        /// <param name="AppObjInfoList"></param>
        /// <param name="appObj"></param>
        /// <returns></returns>
        List<AppObj> ShowJsbInvoice(List<AppObj> AppObjInfoList, AppObj appObj)
        {
            //排除已经添加的
            int index = AppObjInfoList.FindIndex(x => x.Title == "移动开票");
            if (index >= 0)
            {
                return AppObjInfoList;
            }
            //检查本机是否已安装开票软件
            int indexOfExpensiveInvoice = AppObjInfoList.FindIndex(x => x.Title == "开票软件" || x.Title == "防伪开票");
            // Requires an invoicing entry already in the list and a successful device call. The
            // new entry then takes the first invoicing entry's ObjLink and is placed right after
            // it.
            if (indexOfExpensiveInvoice >= 0 && this.IsJsbOnLine())
            {
                appObj.ObjLink = AppObjInfoList.Where(x => x.Title == "开票软件" || x.Title == "防伪开票").ToList()[0].ObjLink;
                //显示在开票软件后面
                AppObjInfoList.Insert(indexOfExpensiveInvoice + 1, appObj);
            }
            return AppObjInfoList;
        }
    }
}
