/*
 * Keeps a per-user list of overlay masks in step with the list that Linker returns, and shows
 * those masks as overlay windows over the main window. Prepare runs on a background worker. It
 * merges the server masks with the display counts stored locally, caches their images under
 * Resource\IMAGE\Mask, and deletes the folders of masks the server no longer returns. Show picks
 * the masks that are in their time window for one trigger and arms a dispatcher timer. Each tick
 * shows one mask, and closing or clicking it lowers its stored count and re-arms the timer for the
 * next mask. Show, the tick handler and both click handlers share maskData, count, mask and
 * _maskMain, and Prepare must run first because it sets window.
 */
using DRASATRA.Client.Page.Control;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Page.Common;
using System.Windows.Input;
using System.IO;
using DRASATRA.Common.Interface;
using Linker;


namespace DRASATRA.Client.Page.BLL
{
    class MaskBLL
    {

        #region const define

        /// <summary>
        /// A single instance is created when the type loads, so every caller shares one timer, one
        /// queue of masks and one open overlay.
        /// </summary>
        public static MaskBLL Instance
        {
            get { return instance; }
        }

        private static MaskBLL instance = new MaskBLL();

        /// <summary>
        /// Static store object used by Prepare, Show and both click handlers; the private field
        /// maskDAL used in the handlers is this same object.
        /// </summary>
        public static MaskDAL MaskDAL
        {
            get { return maskDAL; }
        }

        private static MaskDAL maskDAL = new MaskDAL();

        #endregion

        /// <summary>
        /// Set only by Prepare; JumpToPurchase, the tick handler and both click handlers
        /// dereference it.
        /// </summary>
        private MainWindow window;
        private Grid main;
        private MaskUC mask;
        /// <summary>
        /// Masks chosen by the latest Show call, in the order the store returns them.
        /// </summary>
        private List<Mask> maskData = new List<Mask>();
        /// <summary>
        /// Index into maskData of the next mask to display; Show resets it to 0 and the tick
        /// handler advances it whether or not the mask had images.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// A dispatcher timer raises Tick on the UI thread, where the overlay window can be
        /// created; each tick stops it, and it restarts only when another mask remains.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer tmr = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Overlay window of the mask being shown; each tick that has images replaces it with a new
        /// window, and either click handler closes it.
        /// </summary>
        private MaskMain _maskMain = null;

        public void Prepare(Grid gridMain, MainWindow mainWindow, string userId)
        {
            window = mainWindow;
            main = gridMain;

            // The server call, the store read and the image downloads run on a worker thread; the
            // delegate touches the store and the file system but no UI objects.
            System.ComponentModel.BackgroundWorker backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(
                delegate(object o, System.ComponentModel.DoWorkEventArgs args)
                {
                    // When this returns null, the whole sync is skipped and local masks and images
                    // stay as they were.
                    List<MaskModel> lstServerMask = Linker.Linker.Instance.GetMasks();
                    List<Mask> lstLocalMask = MaskDAL.GetMaskByUserId(userId);
                    List<Mask> lstMaskTemp = new List<Mask>();
                    //循环服务端取回来的数据
                    if (lstServerMask != null)
                    {
                        foreach (var item in lstServerMask)
                        {
                            Mask m = new Mask();

                            // Keeps the locally stored showCount instead of the server's, so after
                            // each sync a mask keeps its lowered count, or -1 once used up.
                            var lst = lstLocalMask.Where(o => o.id == item.mask.id).ToList();
                            if (lst != null && lst.Count > 0)
                            {
                                item.mask.showCount = lst[0].showCount;//根据本地已存在的截取最大次数showCount
                            }


                            m.id = item.mask.id;
                            m.userId = userId;
                            m.startTime = item.mask.startTime;
                            m.endTime = item.mask.endTime;
                            m.sequence = item.mask.sequence;
                            m.showCount = item.mask.showCount;

                            m.triggerDelay = item.mask.triggerDelay;
                            m.triggerEvent = item.mask.triggerEvent;
                            m.triggerParam = item.mask.triggerParam;
                            m.functionType = item.mask.functionType;
                            m.functionParam1 = item.mask.functionParam1;
                            m.functionParam2 = item.mask.functionParam2;
                            m.maskDetailList = new List<MaskDetail>();
                            //遍历mask_detail
                            foreach (var maskDetail in item.detail)
                            {
                                // Images are fetched only for masks with showings left; a mask
                                // whose count is 0 or -1 gets details with a null url, which the
                                // tick handler skips.
                                string path = null;
                                //判断截取次数，如果次数大于0，就去下载
                                if (item.mask.showCount > 0)
                                {
                                    path = DownloadPicture(maskDetail.url, item.mask.id);
                                }
                                m.maskDetailList.Add(new MaskDetail { id = maskDetail.id, sequence = maskDetail.sequence, url = path, showClose = maskDetail.showClose });
                            }

                            lstMaskTemp.Add(m);
                        }

                        //增加蒙版处理
                        MaskDAL.AddMask(userId, lstMaskTemp);

                        //删除不存在的蒙版及其图片
                        foreach (var item in lstLocalMask)
                        {
                            // A local mask that is missing from the merged server list loses its
                            // whole Resource\IMAGE\Mask\<id> folder, with every file in it.
                            var lst = lstMaskTemp.Where(o => o.id == item.id).ToList();
                            if (lst != null && lst.Count == 0)
                            {
                                string maskDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource\\IMAGE\\Mask\\") + item.id.ToString();
                                if (Directory.Exists(maskDirectory))
                                {
                                    Directory.Delete(maskDirectory, true);
                                }
                            }
                        }
                    }

                }
            );
            // Returns at once; a Show call made before the sync finishes reads whatever the store
            // held before.
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// trigger is matched against triggerEvent; a null triggerParam leaves masks unfiltered by
        /// their own triggerParam.
        /// </summary>
        public void Show(string userId, int trigger, string triggerParam = null)
        {
            // Restarts the queue: a pending tick from an earlier Show is cancelled and the index
            // points at the first newly chosen mask.
            count = 0;
            //将计时器置为失效

            tmr.Stop();

            //从表中取得所有的截取信息
            maskData = MaskDAL.GetMaskByUserId(userId);

            // A mask qualifies when startTime <= now < endTime.
            maskData = maskData.Where(o => o.startTime <= DateTime.Now && o.endTime > DateTime.Now).ToList();
            maskData = maskData.Where(o => o.triggerEvent == trigger).ToList();

            //控制条件(1触发事件,2触发事件的参数)
            if (triggerParam != null)
            {
                maskData = maskData.Where(o => triggerParam.Equals(o.triggerParam)).ToList();
            }
            //去掉已经提示了的蒙版
            maskData = maskData.Where(o => o.showCount != -1).ToList();

            // count is 0 here, so this only checks that some mask qualified; triggerDelay is in
            // seconds, so a delay of 5 gives TimeSpan(0, 0, 5) before the first mask appears.
            if (count < maskData.Count)
            {
                
                //计时器设为蒙版的延迟时间点即可开始提示
                tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                // Removing the handler before adding it keeps exactly one tmr_Elapsed
                // subscription, however often Show is called, because delegates to the same method
                // on the same object compare equal.
                tmr.Tick -= new EventHandler(tmr_Elapsed);
                tmr.Tick += new EventHandler(tmr_Elapsed);
                tmr.Start();
            }
        }

        /// <summary>
        /// Also reached from functionType 6 in the image click handler; passes both ids to the main
        /// window unchanged.
        /// </summary>
        public void JumpToPurchase(int commodityId, int childrenId)
        {
            window.JumpToPurchase(commodityId, childrenId);
        }

        /// <summary>
        /// Each tick shows at most one mask, the one at count.
        /// </summary>
        void tmr_Elapsed(object sender, EventArgs e)
        {
            tmr.Stop();
            if (count < maskData.Count && maskData[count].showCount != -1)
            {
                //收集已缓存的蒙版图片
                Dictionary<string, int> images = new Dictionary<string, int>();
                foreach (var detail in maskData[count].maskDetailList)
                {
                    if (!string.IsNullOrEmpty(detail.url))
                    {
                        string imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource\\IMAGE\\Mask\\") + detail.url;
                        if (!images.ContainsKey(imagePath))
                        {
                            images.Add(imagePath, detail.showClose);
                        }
                    }
                }

                // A mask without cached images is not shown; the index moves on and the timer is
                // armed with the next mask's delay, so image-less masks are passed over one tick
                // at a time.
                if (images.Count > 0)
                {
                    window.SetWindowSizeToNormal();
                    _maskMain = new MaskMain();
                    mask = new MaskUC(images);
                    Grid grid = _maskMain.GetGrid();
                    grid.Children.Add(mask);
                    mask.close.Click += new RoutedEventHandler(close_Click);
                    mask.lastImage.MouseLeftButtonUp += new MouseButtonEventHandler(lastImage_MouseLeftButtonUp);
                    // maskInfo is set before count++, so the click handlers act on the mask being
                    // shown, while count already points at the next mask when they re-arm the
                    // timer.
                    mask.maskInfo = maskData[count];
                    _maskMain.Width = window.Width;
                    _maskMain.Height = window.Height;
                    _maskMain.Owner = window;
                    _maskMain.Show();
                    count++;
                }
                else
                {
                    count++;
                    if (count < maskData.Count)
                    {
                        tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                        tmr.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Reports the click, closes the overlay, stores the lowered count, then runs the mask's
        /// action chosen by functionType.
        /// </summary>
        void lastImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //上报鼠标点击蒙版动作
            string strClientUserName = Linker.Linker.Instance.GetClientUserName();
            ClientDataCollectionLibrary.DataCollection.Instance.GetClientUserBehaviorData(
                strClientUserName,
                ClientDataCollectionLibrary.OperationType.ClickMask,
                ClientDataCollectionLibrary.BusinessType.MaskUCCtrl,
                mask.maskInfo.id);
            //关闭蒙版
            mask.Visibility = Visibility.Collapsed;
            _maskMain.Close();
            window.ShowWindowToTop();
            //显示次数减1
            int showCount = mask.maskInfo.showCount - 1;
            // Stored count: 3 becomes 2, while 1 becomes 0 and is stored as -1, which Show then
            // filters out; a count of 0 also becomes -1.
            if (showCount <= 0)
            {
                showCount = -1;
            }
            maskDAL.updateMaskCount(mask.maskInfo.userId, mask.maskInfo.id, showCount);
            //判断蒙版的关联动作，执行对应动作
            int n;

            //1打开程序
            if (mask.maskInfo.functionType == 1)
            {
                StartProcess(mask.maskInfo.functionParam1, mask.maskInfo.functionParam2);
                // For actions 1 to 3 the next mask is queued after the action; when none remains,
                // control leaves the if chain and the method ends.
                if (count < maskData.Count)
                {
                    tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                    tmr.Start();
                    return;
                }
            }
            //打开网页
            else if (mask.maskInfo.functionType == 2)
            {
                OpenUrl(mask.maskInfo.functionParam1, mask.maskInfo.functionParam2);
                if (count < maskData.Count)
                {
                    tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                    tmr.Start();
                    return;
                }
            }
            //联系qq客服
            else if (mask.maskInfo.functionType == 3)
            {
                ShowQQDialog(mask.maskInfo.functionParam1);
                if (count < maskData.Count)
                {
                    tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                    tmr.Start();
                    return;
                }
            }
            //打开某一前台频道
            else if (mask.maskInfo.functionType == 4)
            {
                // Actions 4, 5 and 6 return without re-arming the timer, so no further mask from
                // this Show appears until Show runs again; when the parameter does not parse, the
                // method also ends without re-arming.
                if (int.TryParse(mask.maskInfo.functionParam1, out n))
                {
                    ClickTab(n);
                    return;
                }
            }
            //打开前台功能模块
            else if (mask.maskInfo.functionType == 5)
            {
                if (int.TryParse(mask.maskInfo.functionParam1, out n))
                {
                    JumpToPluginById(n);
                    return;
                }
            }
            //打开购买页面
            else if (mask.maskInfo.functionType == 6)
            {
                int commodityId = 0;
                int childrenId = 0;
                if (int.TryParse(mask.maskInfo.functionParam1, out commodityId) && int.TryParse(mask.maskInfo.functionParam2, out childrenId))
                {
                    JumpToPurchase(commodityId, childrenId);
                    return;
                }
            }
            else if (count < maskData.Count)
            {
                tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                tmr.Start();
            }
        }

        /// <summary>
        /// Updates the count the same way as the image click, but runs no action and queues the
        /// next mask if one remains.
        /// </summary>
        void close_Click(object sender, RoutedEventArgs e)
        {
            //上报关闭蒙版的动作
            string strClientUserName = Linker.Linker.Instance.GetClientUserName();
            ClientDataCollectionLibrary.DataCollection.Instance.GetClientUserBehaviorData(
                strClientUserName,
                ClientDataCollectionLibrary.OperationType.CloseMask,
                ClientDataCollectionLibrary.BusinessType.MaskUCCtrl,
                mask.maskInfo.id);
            mask.Visibility = Visibility.Collapsed;
            _maskMain.Close();
            window.ShowWindowToTop();

            //显示次数减1
            int showCount = mask.maskInfo.showCount - 1;
            if (showCount <= 0)
            {
                showCount = -1;
            }
            maskDAL.updateMaskCount(mask.maskInfo.userId, mask.maskInfo.id, showCount);
            if (count < maskData.Count)
            {
                tmr.Interval = new TimeSpan(0, 0, maskData[count].triggerDelay);
                tmr.Start();
            }

        }

        //打开软件
        private void StartProcess(string fileName, string arguments)
        {
            // A trailing separator is added so the prefix test below cannot match a sibling folder
            // whose name begins the same way.
            string baseDirectory = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDirectory += Path.DirectorySeparatorChar;
            }
            string programPath = Path.GetFullPath(Path.Combine(baseDirectory, fileName));
            // A relative name such as tools\x.exe resolves inside the application folder and is
            // started; a name resolving outside it, such as ..\other.exe or an absolute path
            // elsewhere, makes the method return without starting anything.
            if (!programPath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = programPath, Arguments = arguments });
        }

        //打开浏览器
        private void OpenUrl(string url,string forceIE)
        {
            // Only a web address is opened; a local path or program in the mask's parameter is not.
            Uri address;
            if (!Uri.TryCreate(url, UriKind.Absolute, out address) || (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }
            // A forceIE of "1" passes the url to iexplore.exe as its argument; any other value
            // lets the shell open the url with the default handler.
            if (forceIE == "1")
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("iexplore.exe", url) { UseShellExecute = true });
            }
            else
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            
        }

        //打开qq对话框（联系我们）
        private void ShowQQDialog(string qq)
        {
            window.ShowQQDialog(qq);
        }

        //跳转到前台指定tab
        private void ClickTab(int channelId)
        {
            window.ClickTab(channelId);
        }

        //根据指定Id打开前台模块
        private void JumpToPluginById(int objId)
        {
            window.JumpToPluginById(objId, false);
        }

        //下载并缓存截取信息内的图片
        private string DownloadPicture(string picturePath, int maskId)
        {
            // Returns a path relative to the Mask folder, or an empty string when there is no
            // usable image. For example, a url ending in /img/b.png with maskId 12 is saved as
            // Resource\IMAGE\Mask\12\b.png and returns 12\b.png.
            if (picturePath != null)
            {
                string url = picturePath;
                string name = url.Substring(url.LastIndexOf("/") + 1);
                string extension = url.Substring(url.LastIndexOf(".") + 1);
                string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource\\IMAGE\\Mask\\");

                string localImagesPath = directory + maskId.ToString();
                string localImagePath = localImagesPath + "\\" + name;

                // A file already present under that name is reused without downloading, so a
                // picture changed on the server under the same name is not fetched again.
                if (System.IO.File.Exists(localImagePath))
                {
                    return maskId.ToString() + "\\" + name;
                }

                if (!System.IO.Directory.Exists(directory))
                {
                    System.IO.Directory.CreateDirectory(directory);
                }
                if (!System.IO.Directory.Exists(localImagesPath))
                {
                    System.IO.Directory.CreateDirectory(localImagesPath);
                }

                // The protocol is picked by searching anywhere in the url, checking ftp before
                // http; a url containing neither returns an empty string after the folders have
                // been created.
                if (picturePath.IndexOf("ftp") > -1)
                {
                    FTPHelper f = new FTPHelper();
                    // Both helpers report success with the string "1"; on any other result a
                    // partly written file is deleted, so the exists check above does not reuse it
                    // on the next sync.
                    if (f.DownloadFile(url, localImagePath) == "1")
                    {
                        return maskId.ToString() + "\\" + name;
                    }
                    else
                    {
                        System.IO.File.Delete(localImagePath);
                        return "";
                    }
                }
                else if (picturePath.IndexOf("http") > -1)
                {
                    if (DownloadHelper.HttpDownload(localImagePath, picturePath) == "1")
                    {
                        return maskId.ToString() + "\\" + name;
                    }
                    else
                    {
                        System.IO.File.Delete(localImagePath);
                        return "";
                    }
                }

                return "";
            }
            else
            {
                return "";
            }
        }
    }
}
