/*
 * Thin wrapper over AppstoreCategoryDAL: it reads all app store entries with no user filter and
 * stores a list for a given user.
 */
using System.Collections.Generic;

namespace DRASATRA.Client.Page.BLL
{
    public class AppstoreCategoryBLL
    {
        private DRASATRA.Client.Page.DAL.AppstoreCategoryDAL AppstoreCategoryDAL = new DRASATRA.Client.Page.DAL.AppstoreCategoryDAL();

        public List<DRASATRA.Client.Page.Model.Appstore> GetAppstore()
        {
            return AppstoreCategoryDAL.GetAppstore();
        }

        public bool AddAppstore(string userId, List<DRASATRA.Client.Page.Model.Appstore> AppstoreList)
        {
            return AppstoreCategoryDAL.AddAppstore(userId, AppstoreList);
        }
    }
}
