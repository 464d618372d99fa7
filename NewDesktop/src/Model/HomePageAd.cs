using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace NewDesktop.Model
{
    /// <summary>
    /// 首页轮播的图片广告
    /// </summary>
    public class HomePageAd
    {
        public List<Grid> homePageAdList = new List<Grid>();

        /// <summary>
        /// 当前显示的广告在homePageAdList中的序号
        /// </summary>
        public int curPageIndex;

        /// <summary>
        /// 只显示第index个广告
        /// </summary>
        public void ShowPageAd(int index)
        {
            for (int i = 0; i < homePageAdList.Count; i++)
            {
                homePageAdList[i].Visibility = i == index ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
