using System;
using System.IO;
using System.Net;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// FTP 下载
    /// </summary>
    public class FTPHelper
    {
        /// <summary>
        /// 下载文件到本地，成功返回 "1"，失败返回 "0"
        /// </summary>
        public string DownloadFile(string url, string localFile)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.UseBinary = true;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                    using (FileStream file = new FileStream(localFile, FileMode.Create))
                    {
                        stream.CopyTo(file);
                    }
                }
                return "1";
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(url, ex);
                return "0";
            }
        }

        /// <summary>
        /// 取 FTP 文件大小（字节）
        /// </summary>
        public static long GetFtpFileSize(string url)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
            request.Method = WebRequestMethods.Ftp.GetFileSize;
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            {
                return response.ContentLength;
            }
        }
    }
}
