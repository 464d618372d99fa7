using System.Collections.Generic;
using System.Data.SQLite;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 桌面类别、图标位置、应用对象DAL
    /// </summary>
    public class DesktopCategoryDAL
    {
        /// <summary>
        /// 该用户在栏目 id 下的桌面类别
        /// </summary>
        public List<TemplatePlugin.Model.DesktopCategory> GetDesktopCategoryById(int id, string userid)
        {
            return (List<TemplatePlugin.Model.DesktopCategory>)ReflectionClass<TemplatePlugin.Model.DesktopCategory>.ConverToModel(DataHelper.Instance.GetDataTable("select * from DesktopCategory where channelId=? and userId=?", "MicroTaxU", new SQLiteParameter("@channelId", id), new SQLiteParameter("@userId", userid)));
        }

        /// <summary>
        /// 在一个事务中删除该用户的桌面类别、图标位置和应用对象后重新写入
        /// </summary>
        public bool AddDesktopCategoryAndIconPositionById(string userId, List<DesktopCategory> DesktopCategoryList, List<IconPositionInfo> IconPositionInfoList, List<TemplatePlugin.Model.AppObj> AppObjList)
        {
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            sqlDic.Add("Delete from DesktopCategory where userId=?", new[] { new SQLiteParameter("@userId", userId) });
            sqlDic.Add("Delete from IconPosition where userID=?", new[] { new SQLiteParameter("@userId", userId) });
            sqlDic.Add("Delete from AppObj where UserId=?", new[] { new SQLiteParameter("@userId", userId) });
            int index = 1;
            foreach (DesktopCategory item in DesktopCategoryList)
            {
                sqlDic.Add(string.Format("INSERT INTO DesktopCategory (userId, channelId, categoryID, category) VALUES (?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userId", item.UserId),
                    new SQLiteParameter("@channelId", item.channelId),
                    new SQLiteParameter("@categoryID", item.categoryID),
                    new SQLiteParameter("@category", item.category) });
            }
            foreach (IconPositionInfo item in IconPositionInfoList)
            {
                sqlDic.Add(string.Format("INSERT INTO IconPosition (userID, id, channelId, categoryID, labelIndex, objID, sequence) VALUES (?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@userID", item.userID),
                    new SQLiteParameter("@id", item.id),
                    new SQLiteParameter("@channelId", item.channelId),
                    new SQLiteParameter("@categoryID", item.categoryID),
                    new SQLiteParameter("@labelIndex", item.labelIndex),
                    new SQLiteParameter("@objID", item.objID),
                    new SQLiteParameter("@sequence", item.sequence) });
            }
            foreach (TemplatePlugin.Model.AppObj item in AppObjList)
            {
                sqlDic.Add(string.Format("INSERT INTO AppObj (UserId, ObjId, Level, IconName, ObjLink, Title, DLLFileName, Parameters, Type, IsMax, DownloadAddress, Authority, CommodityId, fk_material, PluginVersion, LocalPluginVersion, ClientMinVersion, Summary) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?){0}", index++), new[] {
                    new SQLiteParameter("@UserId", item.UserId),
                    new SQLiteParameter("@ObjId", item.ObjId),
                    new SQLiteParameter("@Level", item.Level),
                    new SQLiteParameter("@IconName", item.IconName),
                    new SQLiteParameter("@ObjLink", item.ObjLink),
                    new SQLiteParameter("@Title", item.Title),
                    new SQLiteParameter("@DLLFileName", item.DLLFileName),
                    new SQLiteParameter("@Parameters", item.Parameters),
                    new SQLiteParameter("@Type", item.Type),
                    new SQLiteParameter("@IsMax", item.IsMax),
                    new SQLiteParameter("@DownloadAddress", item.DownloadAddress),
                    new SQLiteParameter("@Authority", item.Authority),
                    new SQLiteParameter("@CommodityId", item.CommodityId),
                    new SQLiteParameter("@fk_material", item.fk_material),
                    new SQLiteParameter("@PluginVersion", item.PluginVersion),
                    new SQLiteParameter("@LocalPluginVersion", item.LocalPluginVersion),
                    new SQLiteParameter("@ClientMinVersion", item.ClientMinVersion),
                    new SQLiteParameter("@Summary", item.Summary) });
            }
            return DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU") >= 1;
        }
    }
}
