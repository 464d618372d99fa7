/*
 * Rebuilds the locally stored channel list for a user from server data. Alongside it, it keeps a
 * per-channel hint log that marks channels where the server has more icons than are stored
 * locally. UpdateChannel reads the local icon positions and hint log first, compares them with the
 * server lists channel by channel, then writes the hint entries and the channels. The GetChannel
 * overloads pass straight through to ChannelDal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRASATRA.Client.Page.BLL
{
    public class ChannelBLL
    {
        /// <summary>
        /// Source of the icon positions already stored for the user, which are compared with the
        /// server's.
        /// </summary>
        private IconPositionBLL iconPositionBLL = new IconPositionBLL();
        /// <summary>
        /// Read for existing hint entries and written with the rebuilt list.
        /// </summary>
        private AppHintLogBLL appHintLogBLL = new AppHintLogBLL();
        private DRASATRA.Client.Page.DAL.ChannelDal channelDal = new DRASATRA.Client.Page.DAL.ChannelDal();
        private SystemParametersBLL systemParametersBLL = new SystemParametersBLL();
        
        public List<DRASATRA.Client.Page.Model.Channel> GetChannel()
        {
            return channelDal.GetChannel();
        }
        public List<DRASATRA.Client.Page.Model.Channel> GetChannel(string userId)
        {
            return channelDal.GetChannel(userId);
        }

        //新增栏目
        private bool AddChannel(string userId, List<DRASATRA.Client.Page.Model.Channel> ChannelList)
        {
            return channelDal.AddChannel(userId, ChannelList);
        }
        public List<DRASATRA.Client.Page.Model.Channel> GetChannel(string userId, string chanlid)
        {
            return channelDal.GetChannel(userId,chanlid);
        }
        public bool UpdateChannel(string userId, List<DRASATRA.Common.Model.BusinessChannel> lstChannel, List<DRASATRA.Common.Model.IconPosition> lstIconPosition)
        {
            // If either list is null, the update is skipped entirely and success is reported.
            if (lstChannel == null || lstIconPosition == null)
            {
                return true;
            }

            bool rs = true;

            try
            {
                List<DRASATRA.Client.Page.Model.Channel> lstItem = new List<DRASATRA.Client.Page.Model.Channel>();

                // Both reads happen once, before the loop. A null icon list makes the per-channel
                // filter below throw, and the catch turns that into a false result.
                List<TemplatePlugin.Model.IconPosition> lillIconPosition = iconPositionBLL.GetIconPositionList(userId);
                List<DRASATRA.Client.Page.Model.AppHintLog> lstTemplateLog = appHintLogBLL.GetAppHintLog(userId);
                List<DRASATRA.Client.Page.Model.AppHintLog> lstlgetTemplateLog2 = new List<DRASATRA.Client.Page.Model.AppHintLog>();

                // An empty channel list skips both writes below, and the method returns true.
                if (lstChannel != null && lstChannel.Count > 0)
                {
                    foreach (DRASATRA.Common.Model.BusinessChannel item in lstChannel)
                    {
                        // Icons are matched to the channel by ChannelId on both sides; only the
                        // counts of the two filtered lists are compared.
                        List<DRASATRA.Common.Model.IconPosition> lstLocal = lstIconPosition.Where(o => o.ChannelId.Equals(item.Id)).ToList(); //该模块版本下该栏目下的图标    
                        List<TemplatePlugin.Model.IconPosition> lstLocalh = lillIconPosition.Where(o => o.ChannelId.Equals(item.Id)).ToList(); //该模块版本下该栏目下的图标    

                        bool isNewest = false;

                        // isNew is 0 when the channel has no icons stored locally yet and 1
                        // otherwise. For example, with 3 server icons, 0 local icons give 0 and 2
                        // local icons give 1.
                        int isNew = 1;

                        if (lstLocalh.Count == 0)
                        {
                            isNew = 0;
                        }
                        // A hint entry is built only when the server has more icons than are
                        // stored. An existing entry for the channel gets its isNew overwritten;
                        // otherwise a new entry is created.
                        if (lstLocal.Count > lstLocalh.Count)
                        {
                            if (lstTemplateLog != null && lstTemplateLog.Count > 0)
                            {
                                List<DRASATRA.Client.Page.Model.AppHintLog> lstlgetTemplateLog = lstTemplateLog.Where(o => o.channelId.Equals(item.Id)).ToList();
                                if (lstlgetTemplateLog != null && lstlgetTemplateLog.Count > 0)
                                {
                                    // This changes the object returned by GetAppHintLog directly,
                                    // and only the first matching entry is kept.
                                    lstlgetTemplateLog[0].isNew = isNew;
                                    lstlgetTemplateLog2.Add(lstlgetTemplateLog[0]);
                                }
                                else
                                {
                                    lstlgetTemplateLog2.Add(new DRASATRA.Client.Page.Model.AppHintLog()
                                    {
                                        userId = userId,
                                        channelId = item.Id,
                                        isNew = isNew
                                    });
                                }
                            }
                            else
                            {
                                lstlgetTemplateLog2.Add(new DRASATRA.Client.Page.Model.AppHintLog()
                                {
                                    userId = userId,
                                    channelId = item.Id,
                                    isNew = isNew
                                });
                            }
                        }
                        else
                        {
                            // With no new icons, an existing entry is carried over unchanged. A
                            // channel with no entry gets none in the list written below.
                            if (lstTemplateLog != null && lstTemplateLog.Count > 0)
                            {
                                List<DRASATRA.Client.Page.Model.AppHintLog> lstlgetTemplateLog = lstTemplateLog.Where(o => o.channelId.Equals(item.Id)).ToList();
                                if (lstlgetTemplateLog != null && lstlgetTemplateLog.Count > 0)
                                {
                                    lstlgetTemplateLog2.Add(lstlgetTemplateLog[0]);
                                }                                                               
                            }
                        }
                        // Every server channel is stored whatever its icon comparison gave, with
                        // the user id added to each.
                        lstItem.Add(new DRASATRA.Client.Page.Model.Channel()
                        {
                            id = item.Id,
                            userId = userId,
                            iconName = item.IconName,
                            isMax = item.IsMax,
                            title = item.Title,
                            isVisible = item.IsVisible,
                            sequence = item.Sequence,
                            sidebarMode = item.SidebarMode,
                            targetURL = item.TargetURL,
                            parameters = item.Parameters,
                            isNewest = isNewest
                        });
                     }
                    // Hint entries are written before the channels; the return value comes from
                    // AddChannel.
                    appHintLogBLL.AddAppHintLog(userId, lstlgetTemplateLog2);
                    rs = AddChannel(userId, lstItem);
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                rs = false;
            }

            return rs;
        }
        //如果栏目中logo下载
        private string LoadPicture(string picturePath, string localFile)
        {
            // Downloads a picture to localFile and returns the text after the last '/' in
            // picturePath. It returns "" when the download does not report "1" or the path
            // contains neither "ftp" nor "http". For example, a path ending in "/img/logo.png"
            // that downloads returns "logo.png".
            string pictureUrl = picturePath;          
            string imgName = "";
            string[] pictureArray = pictureUrl.Split('/');
            if (pictureArray.Length > 0)
            {
                imgName = pictureArray[pictureArray.Length - 1];
            }

            // "ftp" is tested first and anywhere in the string, so a path containing both "ftp"
            // and "http" goes to the FTP helper.
            if (picturePath.IndexOf("ftp") > -1)
            {
                DRASATRA.Client.Page.Common.FTPHelper fTPHelper = new Common.FTPHelper();
                if (fTPHelper.DownloadFile(pictureUrl, localFile) == "1")
                {
                    return imgName;
                }
                else
                {
                    return "";
                }
            }
            else if (picturePath.IndexOf("http") > -1)
            {
                if (DRASATRA.Client.Page.Common.DownloadHelper.HttpDownload(localFile, picturePath) == "1")
                {
                    return imgName;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
    }
}
