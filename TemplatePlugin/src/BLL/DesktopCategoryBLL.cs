using TemplatePlugin.DAL;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 应用对象业务类：读取由008的IconPositionBLL提供（GetAppObjList、GetAppObjByUidservice、
    /// GetAppObjByUidAndObjid），此处加上模板页对应用状态的更新
    /// </summary>
    public class DesktopCategoryBLL : DRASATRA.Client.Page.BLL.IconPositionBLL
    {
        private DesktopCategoryDAL desktopCategoryDAL = new DesktopCategoryDAL();

        /// <summary>
        /// 打开后去掉“新”、“升级”标识
        /// </summary>
        public bool UpdateAppObjLevel(string userId, int objId)
        {
            return desktopCategoryDAL.UpdateAppObjLevel(userId, objId);
        }

        /// <summary>
        /// 保存自定义网址
        /// </summary>
        public bool updateAppOBj(string objLink, string userId, string objId)
        {
            return desktopCategoryDAL.UpdateAppObjLink(objLink, userId, int.Parse(objId));
        }

        public bool UpdateLocalPluginVersionByObjLink(string objLink, string version)
        {
            return desktopCategoryDAL.UpdateLocalPluginVersionByObjLink(objLink, version);
        }

        public bool UpdateLocalPluginVersionbyDllFileName(string dllFileName, string version)
        {
            return desktopCategoryDAL.UpdateLocalPluginVersionByDllFileName(dllFileName, version);
        }
    }
}
