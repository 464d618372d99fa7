/*
 * Passes per-user hint-log reads and writes straight through to AppHintLogDAl. ChannelBLL uses it
 * to read the log and to store the entries it rebuilds.
 */
using System.Collections.Generic;

namespace DRASATRA.Client.Page.BLL
{
    public class AppHintLogBLL
    {
        private DRASATRA.Client.Page.DAL.AppHintLogDAl appHintLogDAl = new DRASATRA.Client.Page.DAL.AppHintLogDAl();

        public List<DRASATRA.Client.Page.Model.AppHintLog> GetAppHintLog(string userId)
        {
            return appHintLogDAl.GetAppHintLog(userId);
        }

        /// <summary>
        /// Same lookup, narrowed to one channel id.
        /// </summary>
        public List<DRASATRA.Client.Page.Model.AppHintLog> GetAppHintLog(string userId, int channelId)
        {
            return appHintLogDAl.GetAppHintLog(userId,channelId);
        }


        public bool AddAppHintLog(string userId, List<DRASATRA.Client.Page.Model.AppHintLog> AppHintLogList)
        {
            return appHintLogDAl.AddAppHintLog(userId, AppHintLogList);
        }
        //修改标示
        public bool updateAddAppHintLog(string userId, int channelId)
        {
            return appHintLogDAl.updateAddAppHintLog(userId, channelId);
        }
    }
}
