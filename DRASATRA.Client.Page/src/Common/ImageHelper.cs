using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.IO;

namespace DRASATRA.Client.Page.Common
{
    public class ImageHelper
    {
        /// <summary>
        /// Convert Bitmap 转化为 BitmapImage
        /// </summary>
        public static BitmapImage ConvertBitmapToBitmapImage(Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();

            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, bitmap.RawFormat);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();//一定要设置，防止UI线程无法访问流
            }
            return bitmapImage;
        }
    }
}
