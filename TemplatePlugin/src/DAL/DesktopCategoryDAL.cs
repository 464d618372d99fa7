using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;

namespace TemplatePlugin.DAL
{
    /// <summary>
    /// 应用对象（AppObj表）的本地状态：新/升级标识、地址、本机插件版本、授权、商品
    /// </summary>
    public class DesktopCategoryDAL
    {
        public bool UpdateAppObjLevel(string userId, int objId)
        {
            return DataHelper.Instance.Update("update AppObj set Level=0 where UserId=? and ObjId=?", "MicroTaxU", new SQLiteParameter("@userId", userId), new SQLiteParameter("@objId", objId));
        }

        public bool UpdateAppObjLink(string objLink, string userId, int objId)
        {
            return DataHelper.Instance.Update("update AppObj set ObjLink=? where UserId=? and ObjId=?", "MicroTaxU", new SQLiteParameter("@objLink", objLink), new SQLiteParameter("@userId", userId), new SQLiteParameter("@objId", objId));
        }

        /// <summary>
        /// 本机安装的版本对本机所有用户的同一应用生效
        /// </summary>
        public bool UpdateLocalPluginVersionByObjLink(string objLink, string version)
        {
            return DataHelper.Instance.Update("update AppObj set LocalPluginVersion=? where ObjLink=?", "MicroTaxU", new SQLiteParameter("@version", version), new SQLiteParameter("@objLink", objLink));
        }

        public bool UpdateLocalPluginVersionByDllFileName(string dllFileName, string version)
        {
            return DataHelper.Instance.Update("update AppObj set LocalPluginVersion=? where DLLFileName=?", "MicroTaxU", new SQLiteParameter("@version", version), new SQLiteParameter("@dllFileName", dllFileName));
        }

        public bool UpdateSaaSAppAuthority(string userId, int materialId, string authority)
        {
            return DataHelper.Instance.Update("update AppObj set Authority=? where UserId=? and fk_material=?", "MicroTaxU", new SQLiteParameter("@authority", authority), new SQLiteParameter("@userId", userId), new SQLiteParameter("@materialId", materialId));
        }

        /// <summary>
        /// 按应用ID更新所属商品ID（键为ObjId，值为商品ID）
        /// </summary>
        public bool UpdateAppObjCommodityId(string userId, Dictionary<int, int> dicObjIdAndCommodityId)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            int index = 1;
            foreach (KeyValuePair<int, int> item in dicObjIdAndCommodityId)
            {
                sqlDic.Add("update AppObj set CommodityId=? where UserId=? and ObjId=?" + index++, new[] {
                    new SQLiteParameter("@commodityId", item.Value),
                    new SQLiteParameter("@userId", userId),
                    new SQLiteParameter("@objId", item.Key) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
