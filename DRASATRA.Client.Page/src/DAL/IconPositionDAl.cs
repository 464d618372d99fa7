using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using TemplatePlugin.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 图标位置、应用对象查询DAL
    /// </summary>
    public class IconPositionDAl
    {
        public List<IconPosition> GetIconPositionList(string userId)
        {
            return (List<IconPosition>)ReflectionClass<IconPosition>.ConverToModel(DataHelper.Instance.GetDataTable("select * from IconPosition where userID=? order by sequence", "MicroTaxU", new SQLiteParameter("@userId", userId)));
        }

        public List<AppObj> GetAppObjList(string userid)
        {
            return (List<AppObj>)ReflectionClass<AppObj>.ConverToModel(DataHelper.Instance.GetDataTable("select * from AppObj where UserId=?", "MicroTaxU", new SQLiteParameter("@userId", userid)));
        }

        /// <summary>
        /// 本地只存本用户所属服务机构的应用，即该用户的全部应用
        /// </summary>
        public List<AppObj> GetAppObjListByServiceId(string userid, int serviceId)
        {
            return GetAppObjList(userid);
        }

        /// <summary>
        /// 该用户放在栏目 channelId 中的应用，带图标位置的标签序号，按位置顺序
        /// </summary>
        public List<AppObj> GetAppObjByUid(string userid, int channelId)
        {
            string sql = "select a.*, i.labelIndex as LabelIndex from AppObj a join IconPosition i on i.userID=a.UserId and i.objID=a.ObjId where a.UserId=? and i.channelId=? order by i.sequence";
            return (List<AppObj>)ReflectionClass<AppObj>.ConverToModel(DataHelper.Instance.GetDataTable(sql, "MicroTaxU", new SQLiteParameter("@userId", userid), new SQLiteParameter("@channelId", channelId)));
        }

        public List<AppObj> GetAppObjByUid1(string userid, int channelId)
        {
            return GetAppObjByUid(userid, channelId);
        }

        public List<AppObj> GetAppObjByUidservice(string userid, int channelId)
        {
            return GetAppObjByUid(userid, channelId);
        }

        public List<AppObj> GetAppObjByUidAndObjid(string userid, int objId)
        {
            return (List<AppObj>)ReflectionClass<AppObj>.ConverToModel(DataHelper.Instance.GetDataTable("select * from AppObj where UserId=? and ObjId=?", "MicroTaxU", new SQLiteParameter("@userId", userid), new SQLiteParameter("@objId", objId)));
        }

        /// <summary>
        /// 本机已装插件版本：键为插件（Type 3）的 DLL 文件名，其余为 ObjLink
        /// </summary>
        public Dictionary<string, string> GetDicLocalPluginVersion()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            DataTable dt = DataHelper.Instance.GetDataTable("select Type, DLLFileName, ObjLink, LocalPluginVersion from AppObj where LocalPluginVersion <> ''", "MicroTaxU");
            foreach (AppObj item in ReflectionClass<AppObj>.ConverToModel(dt))
            {
                string key = item.Type == 3 ? item.DLLFileName : item.ObjLink;
                if (key != null)
                {
                    dic[key] = item.LocalPluginVersion;
                }
            }
            return dic;
        }
    }
}
