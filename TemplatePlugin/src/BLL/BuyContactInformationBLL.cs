/*
 * Passes buyer contact details between callers and BuyContactInformationDAL, keyed by user id.
 * Reads go straight through. UpdateServiceContact maps a model list to stored records and saves
 * them through the private add method.
 */
using System.Collections.Generic;
using TemplatePlugin.Model;
using TemplatePlugin.DAL;
using DRASATRA.Common.Model.RelatedWithCommodity;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 购买联系人业务逻辑层
    /// </summary>

    public class BuyContactInformationBLL
    {
        /// <summary>
        /// Each instance creates its own DAL.
        /// </summary>
        BuyContactInformationDAL buyContactInformationDAL = new BuyContactInformationDAL();

        public List<BuyContactInformation> GetBuyContactInformationById(string userid)
        {
            return buyContactInformationDAL.GetBuyContactInformationById(userid);
        }

        /// <summary>
        /// Private, so outside callers save only through UpdateServiceContact.
        /// </summary>
        bool AddBuyContactInformation(string userid, List<BuyContactInformation> buyContactInformationList)
        {
            return buyContactInformationDAL.AddBuyContactInformation(userid, buyContactInformationList);
        }

        public bool UpdateServiceContact(string userId, List<BuyContactInformationModel> lstServiceContact)
        {
            bool result = true;
            List<BuyContactInformation> lstBuyContactInformation = new List<BuyContactInformation>();
            // A null list returns true without touching storage. An empty list is still passed on.
            if (lstServiceContact != null)
            {
                foreach (var item in lstServiceContact)
                {
                    lstBuyContactInformation.Add(new BuyContactInformation()
                    {
                        id = item.ID,
                        UserId= userId,
                        address = item.Address,
                        email = item.Email,
                        linkman = item.LinkMan,
                        mobile = item.Mobile,
                        otherWay = item.OtherWay,
                        qq = item.QQ,
                        tel = item.Tel,
                        weChat = item.WeChat
                    });
                }
                // The result is the DAL's return value for the whole list.
                result = AddBuyContactInformation(userId, lstBuyContactInformation);
            }
            return result;
        }
    }
}
