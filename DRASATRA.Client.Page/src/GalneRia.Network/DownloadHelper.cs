using System;
using System.IO;
using System.Net;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GalneRia.Network
{
    /// <summary>
    /// 下载文件并在进度条上显示进度
    /// </summary>
    public class DownloadHelper
    {
        private static readonly DownloadHelper instance = new DownloadHelper();

        public static DownloadHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// FTP下载，成功返回"1"，否则返回错误信息
        /// </summary>
        public string DownloadFile(string url, string target, ProgressBar progressBar)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.UseBinary = true;
                Save(request, target, progressBar);
                return "1";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// HTTP下载，成功返回true
        /// </summary>
        public bool HttpDownload(string url, string target, ProgressBar progressBar)
        {
            try
            {
                Save(WebRequest.Create(url), target, progressBar);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 写入目标文件；失败时删除不完整的文件，下次重新下载
        /// </summary>
        private void Save(WebRequest request, string target, ProgressBar progressBar)
        {
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
                {
                    long total = response.ContentLength;
                    long done = 0;
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        if (progressBar != null && total > 0)
                        {
                            progressBar.Value = progressBar.Maximum * done / total;
                            // 下载在界面线程上进行，让进度条得以重绘
                            progressBar.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                        }
                    }
                }
            }
            catch
            {
                File.Delete(target);
                throw;
            }
        }
    }
}
