using System.IO;

namespace GalneRia.Common.Extend.FileUtil
{
    public class AlritecFileHelper
    {
        /// <summary>
        /// 查找文件：先找给出的路径，再在其它本地磁盘的同一位置查找；
        /// 找到时fullPath为第一个存在的完整路径，否则为空串
        /// </summary>
        /// <param name="path">文件完整路径</param>
        /// <param name="option">0：只查本地固定磁盘</param>
        public void SearchFirstFullPath(string path, int option, ref string fullPath)
        {
            fullPath = string.Empty;
            if (File.Exists(path))
            {
                fullPath = path;
                return;
            }
            string relativePath = path.Substring(Path.GetPathRoot(path).Length);
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if ((option == 0 && drive.DriveType != DriveType.Fixed) || !drive.IsReady)
                {
                    continue;
                }
                string candidate = Path.Combine(drive.RootDirectory.FullName, relativePath);
                if (File.Exists(candidate))
                {
                    fullPath = candidate;
                    return;
                }
            }
        }
    }
}
