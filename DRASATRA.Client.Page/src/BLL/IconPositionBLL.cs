/*
 * Passes icon-position and app-object queries straight to IconPositionDAl with unchanged arguments
 * and results, adding no logic of its own. DesktopCategoryBll uses GetAppObjList and
 * GetDicLocalPluginVersion when merging a user's app objects.
 */
using System;
using System.Collections.Generic;
using TemplatePlugin.Model;
using DRASATRA.Client.Page.DAL;

namespace DRASATRA.Client.Page.BLL
{
    public class IconPositionBLL
    {
        private IconPositionDAl iconPositionDAl = new IconPositionDAl();

        public List<IconPosition> GetIconPositionList(String userId)
        {
            return iconPositionDAl.GetIconPositionList(userId);
        }

        public List<AppObj> GetAppObjList(String userid)
        {
            return iconPositionDAl.GetAppObjList(userid);
        }

        public List<AppObj> GetAppObjListByServiceId(String userid, int serviceId)
        {
            return iconPositionDAl.GetAppObjListByServiceId(userid, serviceId); 
        }


        public List<AppObj> GetAppObjByUid(string userid, int channelId)
        {
            return iconPositionDAl.GetAppObjByUid(userid, channelId);
        }
        public List<AppObj> GetAppObjByUid1(string userid, int channelId)
        {
            return iconPositionDAl.GetAppObjByUid1(userid, channelId);
        }
        public List<AppObj> GetAppObjByUidservice(string userid, int channelId)
        {
            return iconPositionDAl.GetAppObjByUidservice(userid, channelId);
        }

        public List<AppObj> GetAppObjByUidAndObjid(string userid, int objId)
        {
            return iconPositionDAl.GetAppObjByUidAndObjid(userid, objId);
        }

        /// <summary>
        /// DesktopCategoryBll looks entries up by an object's DllFileName for Type 3 and by its
        /// ObjLink otherwise, and takes the value as the local plugin version.
        /// </summary>
        public Dictionary<string, string> GetDicLocalPluginVersion()
        {
            return iconPositionDAl.GetDicLocalPluginVersion();
        }
    }
}
