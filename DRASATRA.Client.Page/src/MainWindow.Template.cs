using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.BLL;
using GalneRia.Common;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 主窗体：首页（NewDesktop）与模板频道（TemplatePlugin）
    /// </summary>
    public partial class MainWindow
    {
        private IconPositionBLL iconPositionBLL = new IconPositionBLL();

        /// <summary>
        /// 首页，转给它添加桌面快捷方式
        /// </summary>
        private NewDesktop.NewDesktopPage homePage;

        /// <summary>
        /// 模板频道（按频道ID），用于显示使用教程
        /// </summary>
        private Dictionary<int, TemplatePlugin.TemplatePlugin> templateChannels = new Dictionary<int, TemplatePlugin.TemplatePlugin>();

        /// <summary>
        /// 频道外打开应用、网页和购买页所用的模板页
        /// </summary>
        private TemplatePlugin.TemplatePluginPage jumpPage;

        private TemplatePlugin.TemplatePluginPage JumpPage
        {
            get { return jumpPage ?? (jumpPage = new TemplatePlugin.TemplatePluginPage()); }
        }

        /// <summary>
        /// 显示放有这些物料的应用的模板频道（首页没有使用教程），并在其中显示这些应用的使用教程
        /// </summary>
        private void ShowChannelGuide(int[] materialIds)
        {
            List<TemplatePlugin.Model.AppObj> apps = iconPositionBLL.GetAppObjList(userId);
            List<TemplatePlugin.Model.IconPosition> icons = iconPositionBLL.GetIconPositionList(userId);
            List<int> objIds = apps.Where(o => materialIds.Contains(o.fk_material)).Select(o => o.ObjId).ToList();
            TemplatePlugin.Model.IconPosition icon = icons.FirstOrDefault(o => o.ChannelId != 1 && objIds.Contains(o.ObjID));
            TemplatePlugin.TemplatePlugin channel;
            if (icon != null && JumpToChannelById(icon.ChannelId) && templateChannels.TryGetValue(icon.ChannelId, out channel))
            {
                channel.ShowGuide(materialIds, new DesktopCategoryBll().GetDesktopCategoryById(icon.ChannelId, userId), icons, apps);
            }
        }

        /// <summary>
        /// 信息中心地址：typeId为信息类别，id为0时打开该类别的列表
        /// </summary>
        private string GetInfoCenterUrl(int typeId, int id)
        {
            string url = new SystemParametersBLL().GetSystemParameters("InformationCenter")[0].Value + "?uid=" + userId + "&typeId=" + typeId;
            if (id != 0)
            {
                url += "&id=" + id;
            }
            return url + "&taxCode=" + StringUtility.GetSpecifiedValue(userInfo, "TaxCode");
        }
    }
}
