using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.Control
{
    /// <summary>
    /// 蒙版：依次显示蒙版图片，点击一张显示下一张；最后一张的点击由MaskBLL处理。
    /// 当前图片允许关闭（showClose为1）时显示关闭按钮。
    /// </summary>
    public partial class MaskUC : UserControl
    {
        public UIElement lastImage;
        public Mask maskInfo;

        /// <param name="images">图片文件路径及其showClose</param>
        public MaskUC(Dictionary<string, int> images)
        {
            InitializeComponent();
            List<Image> list = new List<Image>();
            foreach (var item in images)
            {
                Image image = new Image
                {
                    Source = new BitmapImage(new Uri(item.Key, UriKind.Absolute)),
                    Tag = item.Value,
                    Visibility = Visibility.Collapsed
                };
                image.MouseLeftButtonUp += image_MouseLeftButtonUp;
                grid.Children.Add(image);
                list.Add(image);
            }
            lastImage = list.Last();
            ShowImage(list[0]);
        }

        private void ShowImage(Image image)
        {
            image.Visibility = Visibility.Visible;
            close.Visibility = (int)image.Tag == 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image image = (Image)sender;
            if (image == lastImage)
            {
                return;
            }
            image.Visibility = Visibility.Collapsed;
            ShowImage((Image)grid.Children[grid.Children.IndexOf(image) + 1]);
        }
    }
}
