using DRASATRA.Toolkit;

namespace DRASATRA.Client.Update.GUI.Core
{
    /// <summary>
    /// 远程文件处理器
    /// </summary>
    public interface IRemoteFileHandler
    {
        /// <summary>
        /// 设置账户信息
        /// </summary>
        /// <param name="hostName">主机名/地址，端口</param>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="otherSettings">其它参数，比如超时时间等</param>
        void SetSecuritySettings(string hostName, string userName, string password,string otherSettings);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="localPath">本地文件路径（含文件名）</param>
        /// <param name="remotePath">远程文件路径（含文件名）</param>
        /// <returns>-1文件流是空/0成功/1文件已存在</returns>
        int Download(string localPath, string remotePath,DownloadProgressEvent dpe);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="localPath">本地文件路径（含文件名）</param>
        /// <param name="remotePath">远程文件路径（含文件名）</param>
        /// <returns>-1文件不存在/0成功/1文件已存在</returns>
        int Upload(string localPath, string remotePath,UploadProgressEvent upe);
    }
}
