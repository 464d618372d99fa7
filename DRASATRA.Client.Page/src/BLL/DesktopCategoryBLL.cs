/*
 * Turns a user's desktop layout, received as common-model lists, into the local data models and
 * saves it with a single data-layer call. UpdateAppObj builds the category, icon-position and
 * app-object lists. It merges each app object with the user's stored copy and with the locally
 * known plugin versions, then hands all three lists to AddDesktopCategoryAndIconPositionById.
 * Along the way LoadPicture makes sure each icon image exists under the application's
 * Resource\ICONS\Desktop folder, downloading missing ones through DownloadPicture over FTP or
 * HTTP. It then replaces the icon reference with the bare file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using TemplatePlugin.Model;
using DRASATRA.Common.Model;
using Linker.Models;
using System.IO;
using DRASATRA.MicroTax.Common;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Client.Page.BLL
{
    public class DesktopCategoryBll
    {
        /// <summary>
        /// Supplies the user's stored app objects and the local plugin-version map that
        /// UpdateAppObj merges into the incoming data.
        /// </summary>
        private IconPositionBLL iconPositionBLL = new IconPositionBLL();
        /// <summary>
        /// Used only by LoadPicture, to read the AppDownloadAddress base for relative icon paths.
        /// </summary>
        private SystemParametersBLL systemParametersBLL = new SystemParametersBLL();
        //调用添加本地图标位置配置数据
        private DesktopCategoryDAL DesktopCategoryDAl = new DesktopCategoryDAL();
        /// <summary>
        /// 调用获取本地图标位置数据方法
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<TemplatePlugin.Model.DesktopCategory> GetDesktopCategoryById(int id, string userid)
        {
            return DesktopCategoryDAl.GetDesktopCategoryById(id, userid);
        }
        /// <summary>
        /// Private and reached only through UpdateAppObj, which passes categories, icon positions
        /// and app objects together so the data layer saves them in one call.
        /// </summary>
        private bool AddDesktopCategoryAndIconPositionById(string userId, List<DRASATRA.Client.Page.Model.DesktopCategory> DesktopCategoryList, List<IconPositionInfo> IconPositionInfoList, List<TemplatePlugin.Model.AppObj> AppObjList)
        {
            return DesktopCategoryDAl.AddDesktopCategoryAndIconPositionById(userId, DesktopCategoryList, IconPositionInfoList, AppObjList);
        }

        /// <summary>
        /// 更新桌面类别及图标区域用户配置
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="lstIconPosition"></param>
        /// <param name="lstAppObj"></param>
        /// <param name="lstMaterialId"></param>
        /// <param name="lstAppIcon"></param>
        /// <returns></returns>
        public bool UpdateAppObj(string userId, List<DesktopIconCategory> lstCategory, List<DRASATRA.Common.Model.IconPosition> lstIconPosition, List<DRASATRA.Common.Model.AppObj> lstAppObj, int[] lstMaterialId = null, List<AppIcon> lstAppIcon = null)
        {
            // Runs before the null checks and outside the try block. App icons are therefore
            // localized even when the layout lists are missing, and a failure here propagates to
            // the caller instead of returning false. Each iconName is rewritten in place to the
            // local file name.
            if (lstAppIcon != null)
            {
                foreach (var item in lstAppIcon)
                {
                    item.iconName = LoadPicture(item.iconName);
                }
            }

            // Any missing layout list makes the whole update a no-op reported as success, and
            // nothing is written.
            if (lstCategory == null || lstIconPosition == null || lstAppObj == null)
            {
                return true;
            }

            bool result = true;
            try
            {
                #region.桌面类别

                List<DRASATRA.Client.Page.Model.DesktopCategory> lstDesktopCategory = new List<DRASATRA.Client.Page.Model.DesktopCategory>();

                foreach (var item in lstCategory)
                {
                    lstDesktopCategory.Add(new DRASATRA.Client.Page.Model.DesktopCategory
                    {
                        UserId = userId,
                        channelId = item.ChannelId,
                        categoryID = item.CategoryId,
                        category = item.Category
                    });
                }

                #endregion

                #region.图标类别

                List<IconPositionInfo> lstIconPositionInfo = new List<IconPositionInfo>();

                foreach (var item in lstIconPosition)
                {
                    lstIconPositionInfo.Add(new IconPositionInfo
                    {
                        userID = userId,
                        id = item.Id,
                        channelId = item.ChannelId,
                        categoryID = item.CategoryId,
                        labelIndex = item.LabelIndex,
                        objID = item.ObjId,
                        sequence = item.Sequence
                    });
                }

                #endregion

                #region.图标操作

                List<TemplatePlugin.Model.AppObj> lstAppObjInfo = new List<TemplatePlugin.Model.AppObj>();
                // Stored app objects for this user, matched by ObjId below to carry over values
                // the incoming objects lack.
                List<TemplatePlugin.Model.AppObj> lstAppObjTemp = iconPositionBLL.GetAppObjList(userId);

                Dictionary<string, string> dicVersion = iconPositionBLL.GetDicLocalPluginVersion();

                foreach (var item in lstAppObj)
                {
                    // Only the first stored match is used; an incoming object with no stored match
                    // keeps its own Level, ObjLink and Authority.
                    var lst = lstAppObjTemp.Where(o => o.ObjId.Equals(item.ObjId)).ToList();
                    if (lst != null && lst.Count > 0)
                    {
                        // Merged values are written onto the incoming item itself, so the caller's
                        // lstAppObj sees them too.
                        item.Level = lst[0].Level;
                        // A stored link only fills an empty one, and only for ObjId below 10000.
                        if (string.IsNullOrEmpty(item.ObjLink) && item.ObjId < 10000)
                        {
                            item.ObjLink = lst[0].ObjLink;
                        }

                        if (item.Type == 2 && !string.IsNullOrEmpty(item.Authority))//文件
                        {
                            // For file objects (Type 2) with an authority, a stored "Registered"
                            // value wins unless the object's FK_Material is in lstMaterialId. For
                            // example, stored Registered, FK_Material 7 and lstMaterialId {3}
                            // gives Registered, while lstMaterialId {7} keeps the incoming value.
                            // A null lstMaterialId keeps the stored value.
                            if (lst[0].Authority == "Registered")
                            {
                                if (lstMaterialId == null || !lstMaterialId.Contains(item.FK_Material))
                                {
                                    item.Authority = lst[0].Authority;
                                }
                            }
                        }
                    }

                    //如果不是9000开头的情况，都需要下载图片
                    if (item.ObjId < 9000 || item.ObjId >= 10000)
                    {
                        // Icons are localized for every ObjId outside 9000 to 9999; for example,
                        // 8999 and 10000 are downloaded, while 9500 keeps its IconName unchanged.
                        item.IconName = LoadPicture(item.IconName);
                    }


                    string localPluginVersion = string.Empty;
                    // Type 3 objects are keyed in the local version map by DLL file name, and all
                    // others by link. A null key, or a key absent from the map, leaves
                    // LocalPluginVersion empty.
                    var pluginKey = item.Type == 3 ? item.DllFileName : item.ObjLink;
                    if (pluginKey != null && dicVersion.ContainsKey(pluginKey))
                    {
                        localPluginVersion = dicVersion[pluginKey];
                    }
                    lstAppObjInfo.Add(new TemplatePlugin.Model.AppObj
                    {
                        UserId = userId,
                        ObjId = item.ObjId,
                        IconName = item.IconName,
                        ObjLink = item.ObjLink,
                        Title = item.Title,
                        DLLFileName = item.DllFileName,
                        Parameters = item.Parameters,
                        Type = item.Type,
                        IsMax = item.IsMax,
                        DownloadAddress = item.DownloadAddress,
                        Authority = item.Authority,
                        Level = item.Level,
                        CommodityId = item.FK_Commodity,
                        fk_material = item.FK_Material,
                        PluginVersion = item.PluginVersion,
                        LocalPluginVersion = localPluginVersion,
                        ClientMinVersion = item.ClientMinVersion,
                        Summary = item.Summary
                    });
                }

                // The single save; its return value becomes the method's result unless an
                // exception was thrown earlier.
                result = AddDesktopCategoryAndIconPositionById(userId, lstDesktopCategory, lstIconPositionInfo, lstAppObjInfo);

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from building the lists or saving is logged and reported as false
                // rather than rethrown.
                LogHelper.ErrorLog(null, ex);
                result = false;
            }

            return result;

        }


        private string LoadPicture(string iconName)
        {
            // Blank names and the two built-in default icon names are returned unchanged and never
            // downloaded.
            if (string.IsNullOrWhiteSpace(iconName) || iconName == "default_client.png" || iconName == "default_web.png")
            {
                return iconName;
            }

            // Only the last '/' segment is kept as the local file name. For example,
            // "icons/app/tax.png" becomes "tax.png", stored as Resource\ICONS\Desktop\tax.png
            // under the application base directory. Different paths ending in the same file name
            // share one local file.
            string[] strPicPath = iconName.Split('/');
            string picName = strPicPath[strPicPath.Length - 1];
            string localfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource\\ICONS\\Desktop\\", picName);
            // Download happens only when the file is absent, so an existing file is never
            // refreshed.
            if (!File.Exists(localfile))
            {
                string picPath = iconName;
                if (!(picPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                        || picPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                        || picPath.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase)))
                {
                    // Relative names are resolved against the AppDownloadAddress parameter. The
                    // first returned entry is used, so the parameter must exist or the indexing
                    // throws.
                    string URL = systemParametersBLL.GetSystemParameters("AppDownloadAddress")[0].Value;//下载图片路径
                    picPath = URL + "/Resource/Pictures/appicon_new/" + picPath;//下载的图片路径
                }
                // The download result is ignored: the file name is returned whether or not the
                // file was fetched.
                DownloadPicture(picPath, localfile);
            }
            return picName;
        }

        private string DownloadPicture(string picturePath, string localFile)
        {
            string url = picturePath;
            string name = "";

            //判断是否包含文件名
            string[] slip = url.Split('/');
            if (slip.Length > 0)
            {
                name = slip[slip.Length - 1];
            }

            // The protocol is chosen by a case-sensitive substring search anywhere in the path,
            // with "ftp" checked before "http". A path containing neither returns an empty string
            // without downloading.
            if (picturePath.IndexOf("ftp") > -1)
            {
                FTPHelper f = new FTPHelper();
                // Both helpers signal success with the string "1". Success returns the last path
                // segment, and failure returns an empty string.
                if (f.DownloadFile(url, localFile) == "1")
                {
                    return name;
                }
                else
                {
                    return "";
                }
            }
            else if (picturePath.IndexOf("http") > -1)
            {
                if (DownloadHelper.HttpDownload(localFile, picturePath) == "1")
                {
                    return name;
                }
                else
                {
                    return "";
                }
            }
            return "";
        }

    }
}
