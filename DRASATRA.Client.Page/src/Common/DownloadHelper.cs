using System;
using System.IO;
using System.Net.Http;

namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// HTTP 下载
    /// </summary>
    public class DownloadHelper
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// 下载 url 到本地文件 localFile，成功返回 "1"，失败返回 "0"
        /// </summary>
        public static string HttpDownload(string localFile, string url)
        {
            try
            {
                byte[] data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                File.WriteAllBytes(localFile, data);
                return "1";
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(url, ex);
                return "0";
            }
        }
    }
}
