/*
 * Converts enterprise service cards from the common model into SrvCardInfo rows for one user and
 * saves them through SrvCardInfoDAL. GetSrvCardInfoList reads them back unchanged.
 */
using System;
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;

namespace DRASATRA.Client.Page.BLL
{
    public class SrvCardInfoBLL
    {
        private SrvCardInfoDAL SrvCardInfoDAL = new SrvCardInfoDAL();

        public List<SrvCardInfo> GetSrvCardInfoList(string userid)
        {
            return SrvCardInfoDAL.GetSrvCardInfo(userid);
        }

        /// <summary>
        /// Private and used only by UpdateEnterpriseCard, which passes the whole mapped batch in
        /// one call.
        /// </summary>
        private bool AddSrvCardInfo(string userId, List<SrvCardInfo> SrvCardInfoList)
        {
            return SrvCardInfoDAL.AddSrvCardInfo(userId, SrvCardInfoList);
        }

        public bool UpdateEnterpriseCard(string userId, List<EnterpriseCardModel> lstEnterpriseCard)
        {
            bool result = true;
            try
            {
                List<SrvCardInfo> lstSrvCardInfo = new List<SrvCardInfo>();
                // A null list skips the save and returns true. An empty list still calls
                // AddSrvCardInfo with no rows.
                if (lstEnterpriseCard != null)
                {
                    foreach (var item in lstEnterpriseCard)
                    {
                        lstSrvCardInfo.Add(new SrvCardInfo
                        {
                            userId = userId,
                            srvCompany = item.ServiceCompany,
                            srvAddr = item.ServiceAddress,
                            business = item.Business,
                            Tel = item.TelephoneNumber
                        });
                    }
                    result = AddSrvCardInfo(userId, lstSrvCardInfo);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from mapping or saving are logged and turned into false.
                LogHelper.ErrorLog(null, ex);
                result = false;
            }

            return result;
        }
    }
}
