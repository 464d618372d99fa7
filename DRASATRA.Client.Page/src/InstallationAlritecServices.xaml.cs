/*
 * Downloads an installer from an ftp or http address into Download\App under the parent of the
 * current directory, drives a progress bar, then renames and starts the file and closes the host
 * window. The constructor hooks the host window's Closing event. Grid_Loaded derives the local
 * paths, clears leftovers and starts a 3-second DispatcherTimer whose single tick picks the FTP or
 * HTTP routine. Data goes first to a .tmp file and is moved to the final name only after success,
 * and the localFileStream field is shared with DeleteLocalFile so closing the window can release
 * and remove an unfinished download.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DRASATRA.Client.Page.Common;
using DRASATRA.Toolkit.NetProxyHelper;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 涓嬭浇杩涘害鏉♀€滄敮鎸乫tp涓巊ttp涓ょ璺緞鐨勪笅杞絓nstallationAlritecServices.xaml 鐨勪氦浜掗€昏緫
    /// </summary>
    public partial class InstallationAlritecServices : UserControl
    {
        /// <summary>
        /// ftpStream also holds the HTTP response stream in HttpDownload, so both routines close it
        /// through this field.
        /// </summary>
        private FtpWebRequest ftpRequest;
        private FtpWebResponse ftpResponse;
        private Stream ftpStream;
        /// <summary>
        /// Set only after a routine returns "1"; the Closing handler deletes the files whenever it
        /// is still false.
        /// </summary>
        private bool IsDownloadSuccess;
        /// <summary>
        /// localFile is the final installer path and localFileTemp the same path plus .tmp; both
        /// are set in Grid_Loaded.
        /// </summary>
        private string localFile;
        private string localFileTemp;
        /// <summary>
        /// Kept in a field so DeleteLocalFile can close the file being written before trying to
        /// delete it.
        /// </summary>
        private FileStream localFileStream;
        /// <summary>
        /// Limit on zero-byte reads in HttpDownload; with the 200 ms sleep per empty read that is
        /// about 4 seconds of waiting in total before giving up.
        /// </summary>
        private static int maxRetryCnt = 20;

        /// <summary>
        /// 鏄剧ず绐椾綋
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="nCmdShow"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        private Window _win = new Window();//姝ょ獥浣?
        /// <summary>
        /// Replaced in Grid_Loaded; this first instance is never started, but it gives the Closing
        /// handler an object to Stop even if the grid never loaded.
        /// </summary>
        private DispatcherTimer tmr = new DispatcherTimer();
        private string serverFileName = "";//杩滆窇鏂囦欢鍚嶇О
        int bufferSize = 2048;//缂撳啿鍖哄ぇ灏?
        /// <summary>
        /// Resolved from the process's current directory when the control is built; Grid_Loaded
        /// appends Download\App\ directly, so it is expected to end with a separator.
        /// </summary>
        string parentDirectoryPaths = new DirectoryInfo("../").FullName;

        public InstallationAlritecServices(Window win, string downloadAddress)
        {
            InitializeComponent();
            _win = win;
            serverFileName = downloadAddress;
            // Subscribing here means the cleanup in _win_Closing runs however the host window
            // closes, including through the cancel button.
            this._win.Closing += new System.ComponentModel.CancelEventHandler(_win_Closing);
        }
        void _win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tmr.Stop();
            // A finished download is kept; otherwise the partial .tmp and any final file are
            // removed.
            if (!IsDownloadSuccess)
                DeleteLocalFile();
        }

        /// <summary>
        /// 鍙栨秷鍏抽棴绐椾綋
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
        /// <summary>
        /// 寮€濮嬩笅杞芥枃浠?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            string tempServerFileName = ""; string[] arrTemp;
            arrTemp = serverFileName.Split('/');
            if (arrTemp.Length > 0)
            {
                tempServerFileName = arrTemp[arrTemp.Length - 1];
            }
            localFile = parentDirectoryPaths + "Download\\App\\" + tempServerFileName;
            // For setup.exe this yields <parent>Download\App\setup.exe and
            // <parent>Download\App\setup.exe.tmp.
            localFileTemp = localFile + ".tmp";
            // CreateDirectory does nothing when the folder already exists, so repeated loads do
            // not fail here.
            Directory.CreateDirectory(parentDirectoryPaths + "Download\\App\\");
            //鍒犻櫎宸蹭笅杞芥枃浠?
            DeleteLocalFile();
            // If Loaded fires again after a download has moved the bar, no second timer is
            // started.
            if (this.progressBar.Value > 0)
            {
                return;
            }
            tmr = new DispatcherTimer();
            // The tick handler stops the timer first, so the download runs once, 3 seconds after
            // load.
            tmr.Interval = new TimeSpan(0, 0, 3);
            tmr.Tick += new System.EventHandler(tmr_Elapsed);
            tmr.Start();
        }

        /// <summary>
        /// 鍒犻櫎鏈湴鏂囦欢
        /// </summary>
        private void DeleteLocalFile()
        {
            if (localFileStream != null)
            {
                localFileStream.Close();
            }
            if (File.Exists(localFile))
            {
                try
                {
                    File.Delete(localFile);
                }
                catch
                {
                }
            }
            if (File.Exists(localFileTemp))
            {
                try
                {
                    File.Delete(localFileTemp);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 楠岃瘉绋嬪簭鏄惁宸茶繍琛?
        /// </summary>
        /// <param name="processPath"></param>
        /// <returns></returns>
        private bool IsProcessStarted(string processPath)
        {
            // Compares by file name only: for setup.exe, any running process named setup counts,
            // whatever its path.
            string processNameCheck = System.IO.Path.GetFileNameWithoutExtension(processPath);
            Process[] processes = Process.GetProcessesByName(processNameCheck);
            if (processes.Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 涓嬭浇鏂囦欢
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmr_Elapsed(object sender, EventArgs e)
        {
            // DispatcherTimer ticks run on the UI thread, so the download below blocks that thread
            // until it ends; stopping first keeps the tick from firing again.
            tmr.Stop();
            progressBar.Visibility = System.Windows.Visibility.Visible;
            //涓嬭浇鍙戠エ缂撳瓨鏂囦欢
            if (!IsProcessStarted(localFile))
            {
                if (serverFileName.IndexOf("ftp") > -1)
                {
                    // Both routines return "1" on success; anything else, such as an empty string
                    // or exception text, leaves IsDownloadSuccess false.
                    if (DownloadFile(serverFileName, localFileTemp) == "1")
                        IsDownloadSuccess = true;
                }
                else if (serverFileName.IndexOf("http") > -1)
                {
                    if (HttpDownload(serverFileName, localFileTemp, progressBar) == "1")
                        IsDownloadSuccess = true;
                }
                //鎻愮ず鍙戠エ绋嬪簭涓嬭浇瀹屾垚
                if (IsDownloadSuccess)
                {
                    try
                    {
                        // The move and the launch share one catch, so a failed move skips the
                        // launch; the window closes either way.
                        File.Move(localFileTemp, localFile);
                        Process.Start(new ProcessStartInfo(localFile) { UseShellExecute = true }); //鍚姩缁勪欢瀹夎绋嬪簭
                    }
                    catch
                    {
                    }
                    // Reached only on success; after a failed download the window stays open with
                    // the bar visible.
                    _win.Close();
                    return;
                }
            }
            else
            {
                // Reached when a process with the installer's name is already running; no download
                // is attempted in that case.
                string processNameCheck = System.IO.Path.GetFileNameWithoutExtension(localFile);
                Process[] processes = Process.GetProcessesByName(processNameCheck);
                ShowWindow(processes[0].Handle, 0); //鏄剧ず绐椾綋
            }
        }
        /// <summary>
        /// public delegate
        /// </summary>
        /// <param name="pos"></param>
        public delegate void DownloadEvent(double pos);

        /// <summary>
        /// 鏇存柊杩涘害鏉?
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="value"></param>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);
        /// <summary>
        /// Returns "1" on success or the exception text on failure; the localFile parameter hides
        /// the field and receives the .tmp path from tmr_Elapsed.
        /// </summary>
        public string DownloadFile(string remoteFile, string localFile)
        {
            string ret = "";
            try
            {
                //鑾峰彇涓嬭浇鏂囦欢鐨勫ぇ灏?
                long totalBytes = FTPHelper.GetFtpFileSize(remoteFile);
                //鍒涘缓涓€涓琋TP璇锋眰
                ftpRequest = (FtpWebRequest)WebRequest.Create(remoteFile);
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;  //涓嬭浇鏂囦欢
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                // FileMode.Create truncates any existing file; the stream goes into the shared
                // field so DeleteLocalFile can close it.
                localFileStream = new System.IO.FileStream(localFile, System.IO.FileMode.Create);
                byte[] buffer = new byte[bufferSize];
                //浠庤姹傜殑FTP鏈嶅姟褰撲腑璇诲彇涔嬪墠涓婁紶鐨勬枃浠剁殑缂撳瓨
                int bytesRead = ftpStream.Read(buffer, 0, bufferSize);
                //璁剧疆杩涘害鏉＄殑褰撳墠浣嶇疆
                progressBar.Minimum = 0;
                progressBar.Maximum = 32767;
                progressBar.Value = 0;
                //涓嬭浇鐨勫ぇ灏忛敊璇?
                long totalDownloadedByte = 0;
                //鍒涘缓涓€涓缂撳瓨娓呯┖澶勭悊鐨勪唬鐞嗕汉
                UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(progressBar.SetValue);
                double position = 0;
                try
                {
                    // Each Read returns at most 2048 bytes; the first read happens before the loop
                    // and each pass writes the previous chunk before reading the next, so a read
                    // of 0 ends the loop.
                    while (bytesRead > 0)
                    {
                        totalDownloadedByte = bytesRead + totalDownloadedByte;
                        localFileStream.Write(buffer, 0, bytesRead);
                        bytesRead = ftpStream.Read(buffer, 0, bufferSize);
                        position += (double)totalDownloadedByte * 100 / (double)totalBytes;
                        if (totalBytes == totalDownloadedByte)
                        {
                            position = totalBytes;
                        }
                        //杩涘害鏉¤皟鐢╠ispatcher杩涜娓呯┖缂撳瓨
                        this.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, new object[] { System.Windows.Controls.Primitives.RangeBase.ValueProperty, position });
                    }
                }
                catch (Exception err)
                {
                    // An error during the transfer is recorded, but the streams below are still
                    // closed and the non-empty ret keeps it from counting as success.
                    ret = err.ToString();
                }
                localFileStream.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                if (ret == "")
                {
                    ret = "1";
                }
            }
            catch (Exception err)
            {
                // Failures before the transfer, such as in GetFtpFileSize or GetResponse, end up
                // here and return the exception text.
                ret = err.ToString();
            }
            return ret;
        }
        /// <summary>
        /// Sends a GET through the proxy from NetProxyHelper; any exception, including the
        /// WebException GetResponse raises for an error status, returns false.
        /// </summary>
        protected static bool fileExists(string furl)
        {
            //鍒涘缓HtWebReqest瀵硅薄
            try
            {
                HttpWebRequest httpWebReq = (HttpWebRequest)HttpWebRequest.Create(furl);
                httpWebReq.Proxy = NetProxyHelper.GetMyWebProxy();
                //鍒涘缓HtWebResponse瀵硅薄
                HttpWebResponse httpWebResp = (HttpWebResponse)httpWebReq.GetResponse();
                // ContentLength is -1 when the server sends no Content-Length header, so such a
                // response also counts as missing.
                if (httpWebResp.ContentLength > 0)
                {
                    httpWebResp.Close();
                    return true;
                }
                else
                {
                    httpWebResp.Close();
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }
        public string HttpDownload(string remoteFile, string localFile, System.Windows.Controls.ProgressBar bar)
        {
            string ret = "";
            // Returns "" without touching any file when the address fails that check.
            if (!fileExists(remoteFile))
            {
                return ret;
            }
            //鍒ゆ柇瑕佷笅杞界殑鏂囦欢鏄惁瀛樺湪锛屽鏋滀笉瀛樺湪灏辫鍙栬鏂囦欢锛屽蹇樿涔嬪墠宸茬粡涓嬭浇鐨勬寚閮ㄥ垎鏂囦欢
            if (File.Exists(localFile))
            {
                // A file already at the target path is taken as downloaded and reported as
                // success, which also keeps FileMode.CreateNew below from throwing.
                return ret = "1";
            }
            try
            {
                //鍒涘缓鏈湴鏂囦欢

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(remoteFile);
                request.Proxy = NetProxyHelper.GetMyWebProxy();
                // The response stream goes into the shared ftpStream field and is closed in the
                // finally block.
                ftpStream = request.GetResponse().GetResponseStream();

                localFileStream = new FileStream(localFile, FileMode.CreateNew);
                //鎸夋帴鏀剁殑瀛楄妭鏁版嫹璐濅簩杩涘埗鏍煎紡鏂囦欢
                byte[] buffer = new byte[512];
                long totalBytes = 0;//杩滃崰鐢ㄧ┖闂村ぇ灏?
                long totalDownloadedByte = 0;//鏍煎紡鍖栨枃浠ュぇ灏?
                double position = 0;//涓嬭浇浣嶇疆
                // tryCount is never reset, so it counts all empty reads over the whole download,
                // not only consecutive ones.
                int tryCount = 0;//涓嬭浇璇诲彇澶辫触閲嶈瘯娆℃暟

                //閲嶆柊璁剧疆璧风偣锛屾牴鎹瓨鍦ㄧ殑鏈湴鏂囦欢澶уぇ灏忓紑濮?

                request.AddRange((int)localFileStream.Length);
                //鑾峰緱鏂囦欢鎬诲ぇ灏?
                totalBytes = request.GetResponse().ContentLength;
                int numBytesRead = ftpStream.Read(buffer, 0, buffer.Length);
                //璁剧疆杩涘害鏉♀€滅殑褰撳墠浣嶇疆
                bar.Minimum = 0;
                bar.Maximum = 32767;
                bar.Value = 0;

                //鍒涘缓鏇存柊杩涘害鏉＄殑浠ｇ悊浜?
                UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(bar.SetValue);
                double totalPosition = 0;
                // The loop ends when the byte count reaches the response's ContentLength or after
                // maxRetryCnt empty reads.
                while (totalDownloadedByte < totalBytes && tryCount < maxRetryCnt)
                {
                    totalDownloadedByte += numBytesRead;
                    localFileStream.Write(buffer, 0, numBytesRead);
                    position = (double)totalDownloadedByte * 100 / (double)totalBytes;
                    totalPosition += position;
                    numBytesRead = ftpStream.Read(buffer, 0, buffer.Length);
                    // A zero-byte read sleeps 200 ms and counts as one retry instead of ending the
                    // transfer.
                    if (numBytesRead == 0)//闃茶姝讳笅璇ュ嚭閿欏鑷存潯鍨?ftpStream.Read 0
                    {
                        System.Threading.Thread.Sleep(200);
                        tryCount++;
                    }
                    // Invoking at Background priority from the UI thread lets the dispatcher run
                    // pending work of higher priority, such as rendering, before SetValue, so the
                    // bar can repaint inside this blocking loop.
                    this.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, new object[] { System.Windows.Controls.Primitives.RangeBase.ValueProperty, totalPosition });
                }
                // Hitting the retry limit returns "", which tmr_Elapsed treats as failure; the
                // partial .tmp file stays until the Closing handler removes it.
                if (tryCount >= maxRetryCnt)
                {
                    return ret;//杩斿洖绌猴紝閲嶈瘯澶辫触锛屼笅杞芥湭瀹屾垚
                }
            }
            catch (Exception)
            {
                // Any exception also returns ""; the finally block still closes both streams.
                return ret;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns above.
                if (ftpStream != null) ftpStream.Close();
                if (localFileStream != null) localFileStream.Close();
            }
            // Reached only when the loop ended with tryCount below the limit.
            return ret = "1";
        }
    }
}
