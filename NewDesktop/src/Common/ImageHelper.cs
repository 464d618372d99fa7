using System;
using System.IO;
using System.Linq;

namespace NewDesktop.Common
{
    public class ImageHelper
    {
        /// <summary>
        /// 按扩展名判断地址是否指向图片
        /// </summary>
        public static bool IsPicture(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            string extension = Path.GetExtension(url.Split('?')[0]).ToLowerInvariant();
            return new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(extension);
        }
    }
}
