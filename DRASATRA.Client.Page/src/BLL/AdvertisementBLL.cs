/*
 * Converts server advertisement records into local AdvertisementInfo rows tagged with the user id
 * and hands them to the data-access layer for storage. It also reads stored advertisements back by
 * user and type.
 */
using System;
using System.Collections.Generic;

namespace DRASATRA.Client.Page.BLL
{
    public class AdvertisementBLL
    {
        private DRASATRA.Client.Page.DAL.AdvertisementDAl advertisementDAl = new DRASATRA.Client.Page.DAL.AdvertisementDAl();

        //获取ad广告
        public List<DRASATRA.Client.Page.Model.AdvertisementInfo> GetAdvertisement(string userid, int type)
        {
            return advertisementDAl.GetAdvertisement(userid, type);
        }

        /// <summary>
        /// Private; reached only through UpdateAdvertisement.
        /// </summary>
        private bool AddAdvertisementInfo(string userId, List<DRASATRA.Client.Page.Model.AdvertisementInfo> AdvertisementInfoList)
        {
            return advertisementDAl.AddAdvertisementInfo(userId, AdvertisementInfoList);
        }

        public bool UpdateAdvertisement(string userId, List<DRASATRA.Common.Model.Advertisement> lstAdvertisement)
        {
            // A null list means nothing to update: storage is left as it is and success is
            // reported.
            if (lstAdvertisement == null)
            {
                return true;
            }

            bool rs = true;

            try
            {
                List<DRASATRA.Client.Page.Model.AdvertisementInfo> lstItem = new List<DRASATRA.Client.Page.Model.AdvertisementInfo>();

                // An empty list skips the loop, but the empty result is still passed to
                // AddAdvertisementInfo below, and its result becomes the return value.
                if (lstAdvertisement != null && lstAdvertisement.Count > 0)
                {
                    foreach (DRASATRA.Common.Model.Advertisement item in lstAdvertisement)
                    {
                        // Only type-1 advertisements are kept and others are dropped, so the
                        // stored type is always 1.
                        if (item.Type == 1)
                        {
                            // Position maps to picturePos, and Type is turned into an int through
                            // its string form.
                            lstItem.Add(new DRASATRA.Client.Page.Model.AdvertisementInfo()
                            {
                                UserId = userId,
                                id = item.Id,
                                description = item.Description,
                                link = item.Link,
                                text = item.Text,
                                picture = item.Picture,
                                type = int.Parse(item.Type.ToString()),
                                updateTime = item.UpdateTime,
                                picturePos = item.Position
                            });
                        }
                    }
                }

                // Any failure is logged and false is returned.
                rs = AddAdvertisementInfo(userId, lstItem);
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
