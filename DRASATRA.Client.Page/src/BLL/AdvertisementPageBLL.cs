/*
 * Maps server advertisement-page records to local AdvertisementPageInfo rows for one user and
 * hands the whole list to the data-access layer. Unlike the advertisement path, no item is
 * filtered out.
 */
using System;
using System.Collections.Generic;

namespace DRASATRA.Client.Page.BLL
{
    public class AdvertisementPageBLL
    {
        private DRASATRA.Client.Page.DAL.AdvertisementPageDAl advertisementPageDAl = new DRASATRA.Client.Page.DAL.AdvertisementPageDAl();

        /// <summary>
        /// Private; called only from UpdateAdvertisementPage.
        /// </summary>
        private bool AddAdvertisementPageInfo(string userId, List<DRASATRA.Client.Page.Model.AdvertisementPageInfo> AdvertisementInfoList)
        {
            return advertisementPageDAl.AddAdvertisementPageInfo(userId, AdvertisementInfoList);
        }

        public bool UpdateAdvertisementPage(string userId, List<DRASATRA.Common.Model.AdvertisementPage> lstAdvertisementPage)
        {
            // A null list leaves storage untouched and reports success.
            if (lstAdvertisementPage == null)
            {
                return true;
            }

            bool rs = true;

            try
            {
                List<DRASATRA.Client.Page.Model.AdvertisementPageInfo> lstItem = new List<DRASATRA.Client.Page.Model.AdvertisementPageInfo>();

                // An empty list still sends an empty list to AddAdvertisementPageInfo, whose
                // result becomes the return value.
                if (lstAdvertisementPage != null && lstAdvertisementPage.Count > 0)
                {
                    foreach (DRASATRA.Common.Model.AdvertisementPage item in lstAdvertisementPage)
                    {
                        // Every incoming page is copied field by field; ServiceID becomes
                        // serverId, and the user id is added to each row.
                        lstItem.Add(new DRASATRA.Client.Page.Model.AdvertisementPageInfo()
                        {
                            serverId = item.ServiceID,
                            UserId = userId,
                            id = item.ID,                           
                            description = item.Description,
                            type = item.Type,
                            url = item.URL,
                            sequence = item.Sequence,
                            keepTime = item.KeepTime,
                            createTime = item.CreateTime,
                            expireTime = item.ExpireTime,
                            flag = item.Flag,
                            link = item.Link,
                            jumpObjId = item.JumpObjId
                        });
                    }
                }

                // Exceptions are logged and false is returned.
                rs = AddAdvertisementPageInfo(userId, lstItem);
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                rs = false;
            }

            return rs;
        }
    }
}
