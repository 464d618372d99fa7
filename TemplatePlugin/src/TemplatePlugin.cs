/*
 * Exposes a WPF page as a host channel plugin. The host fills the metadata properties, then calls
 * GetChannelWindow with an argument array; the method stores the containers, window and user
 * strings and builds a TemplatePluginPage from them. That page is kept in a field, and ShowGuide
 * forwards to it, so ShowGuide needs GetChannelWindow to have run first. The category, icon and
 * app lists and the channel id and name are not set here; the caller must assign them before
 * GetChannelWindow for the page to receive them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TemplatePlugin.Model;

namespace TemplatePlugin
{
    /// <summary>
    /// 插件实现，需要继承IChannelCore
    /// </summary>
    public class TemplatePlugin : DRASATRA.Client.Channel.Core.IChannelCore
    {
        /// <summary>
        /// Assigned only in GetChannelWindow; appRegion hands out separate instances, not this one.
        /// </summary>
        private TemplatePluginPage templatePluginPage;

        #region 插件管理器必需的接口
        /// <summary>
        /// 插件ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 插件排序
        /// </summary>
        public int sequence { get; set; }
        /// <summary>
        /// 插件标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 插件是否显示
        /// </summary>
        public bool isVisible { get; set; }
        /// <summary>
        /// 插件图标路径
        /// </summary>
        public string icon { get; set; }
        /// <summary>
        /// 是否需要登陆
        /// </summary>
        public bool needLogion
        {
            get
            {
                // Always reports false; the setter discards any assigned value.
                return false;
            }

            set
            {
            }
        }

        public bool isTemplate
        {
            get
            {
                // Always reports true; assignments are ignored, as with needLogion.
                return true;

            }

            set
            {
            }
        }

        /// <summary>
        /// 是否最大化
        /// </summary>
        public bool isMax { get; set; }

        /// <summary>
        /// 容器1
        /// </summary>
        public System.Windows.Controls.Grid grid1 { get; set; }

        /// <summary>
        /// 容器2
        /// </summary>
        public System.Windows.Controls.Grid grid2 { get; set; }

        /// <summary>
        /// 容器3
        /// </summary>
        public System.Windows.Controls.Grid grid3 { get; set; }

        /// <summary>
        /// 插件注册区域
        /// </summary>
        public System.Windows.Controls.UserControl appRegion
        {
            get
            {
                // Each read builds a new page with the parameterless constructor, unconnected to
                // user data or the stored page.
                return new TemplatePluginPage();
            }
        }

        /// <summary>
        /// 返回插件信息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public System.Windows.Controls.UserControl GetChannelWindow(object[] param)
        {
            // Expects at least nine entries: 0–2 grids, 3 window, 4, 5 and 8 strings; 6 and 7 are
            // not read. A shorter array or wrong element type throws here.
            grid1 = (System.Windows.Controls.Grid)param[0];
            grid2 = (System.Windows.Controls.Grid)param[1];
            grid3 = (System.Windows.Controls.Grid)param[2];
            window = (System.Windows.Window)param[3];
            userId = (string)param[4];
            userinfo = (string)param[5];
            userPwd = (string)param[8];

            // Lists and channel values are passed as currently set; each call replaces the stored
            // page.
            templatePluginPage = new TemplatePluginPage(window, userId, userinfo, userPwd, DesktopCategoryList, IconPositionList, AppObjList, ChannelId, channeName, grid1, grid2, grid3);
            return templatePluginPage;
        }
        #endregion
        #region 需要缓存自己处理的属性
        /// <summary>
        /// 用户信息
        /// </summary>
        public string userinfo { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 用户密码
        /// </summary> 
        public string userPwd { get; set; }

        public Window window { get; set; }

        public List<DesktopCategory> DesktopCategoryList { get; set; }

        public List<IconPosition> IconPositionList { get; set; }

        public List<AppObj> AppObjList { get; set; }

        /// <summary>
        /// 渠道id
        /// </summary>
        public int ChannelId { get; set; }

        /// <summary>
        /// 渠道名称
        /// </summary>
        public string channeName { get; set; }
        #endregion

        /// <summary>
        /// 用户指南
        /// </summary>
        public void ShowGuide(int[] lstMaterialId, List<DesktopCategory> desktopCategoryData, List<IconPosition> iconPositionData, List<AppObj> appObjData)
        {
            // Goes to the page from the latest GetChannelWindow call.
            templatePluginPage.ShowGuide(lstMaterialId, desktopCategoryData, iconPositionData, appObjData);
        }
    }
}
