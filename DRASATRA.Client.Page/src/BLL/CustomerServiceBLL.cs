/*
 * Maps server customer-service contacts (name, QQ number, type) into local rows for one user and
 * stores them through CustomerServiceDAL. It also reads them back, either in full or grouped by
 * type.
 */
using System;
using System.Collections.Generic;

namespace DRASATRA.Client.Page.BLL
{
    public class CustomerServiceBLL
    {
        private DRASATRA.Client.Page.DAL.CustomerServiceDAL customerServiceDAL = new DRASATRA.Client.Page.DAL.CustomerServiceDAL();


        //获取客服列表
        public List<DRASATRA.Client.Page.Model.CustomerServiceInfo> GetCustomerService(string userid)
        {
            return customerServiceDAL.GetCustomerService(userid);
        }

        //获取客服所属类型
        public List<DRASATRA.Client.Page.Model.CustomerServiceInfo> GetCustomerServiceGroupby(string userid)
        {
            return customerServiceDAL.GetCustomerServiceGroupby(userid);
        }
        /// <summary>
        /// 新增客服
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="CustomerServiceList"></param>
        /// <returns></returns>             
        private bool AddCustomerService(string userId, List<DRASATRA.Client.Page.Model.CustomerServiceInfo> CustomerServiceList)
        {
            return customerServiceDAL.AddCustomerService(userId, CustomerServiceList);
        }

        public bool UpdateCustomerService(string userId, List<DRASATRA.Common.Model.QQServiceModel> lstCustomerService)
        {
            // There is no early null check: a null list stores nothing and still returns true.
            bool rs = true;

            try
            {
                List<DRASATRA.Client.Page.Model.CustomerServiceInfo> lstItem = new List<DRASATRA.Client.Page.Model.CustomerServiceInfo>();

                // An empty, non-null list still reaches AddCustomerService as an empty list.
                if (lstCustomerService != null)
                {
                    foreach (DRASATRA.Common.Model.QQServiceModel item in lstCustomerService)
                    {
                        // A blank type is replaced with a default label on the caller's own item,
                        // so the caller sees the change too.
                        if (string.IsNullOrEmpty(item.Type))
                        {
                            item.Type = "客服人员";
                        }

                        // QQNumber maps to qqAccount and CustomerServiceName to Name; the user id
                        // is added to each row.
                        lstItem.Add(new DRASATRA.Client.Page.Model.CustomerServiceInfo()
                        {
                            UserId = userId,
                            Name = item.CustomerServiceName,
                            qqAccount = item.QQNumber,
                            BusinessType = item.Type
                        });
                    }

                    // Exceptions are logged and false is returned.
                    rs = AddCustomerService(userId, lstItem);
                }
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
