/*
 * Reads desktop icon categories from p_desktopcategory and icon positions from p_iconposition.
 * Each can be read for all services, for one service id, or for a user name. The user-name methods
 * get service ids from Helper.QueryServiceIdByUserName and return the first per-id result that
 * passes their test, otherwise the last one tried. Per-id queries go through
 * Helper.ResultDispatcher, while GetAllDesktopIconCategory sets RetCode 1 directly whatever the
 * row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Common;
using System.Data;
namespace DRASATRA.DAL
{
    public class IconCRUD
    {
        #region IconCategory


        /// <summary>
        /// 获取所有版本的桌面图标分类
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetAllDesktopIconCategory()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_desktopcategory";
                DataTable dt = MysqlHelper.Query(sql);
                // Success is reported even for an empty table, and Message stays unset.
                rm.Data = dt;
                rm.RetCode = 1;
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 根据版本ServiceID来查询桌面图标分类
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public static RetMeg GetDesktopIconCategoryByServiceId(int serviceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = string.Format("select * from p_desktopcategory where serviceId = {0}", serviceId);
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                // The exception message is copied, but RetCode is not reset, so it holds whatever
                // was set before the throw.
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 根据chUserName查询桌面图标分类
        /// </summary>
        /// <param name="userName"></param>
        public static RetMeg GetDesktopIconCategoryByUserName(string userName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // With no service ids the loop never runs and the new RetMeg is returned
                // unchanged.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);
                for (int i = 0; i < serviceIds.Count; i++)
                {
                    rm = GetDesktopIconCategoryByServiceId(serviceIds[i]);
                    // A result is accepted only when RetCode is 1 and Message differs from
                    // "NoData". A dispatcher success always carries "Successful", so every such
                    // result passes the second test.
                    if (rm.RetCode == 1 && rm.Message.CompareTo("NoData") != 0)
                    {
                        return rm;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Message = ex.Message;
            }
            return rm;
        }


        #endregion

        #region IconPosition

        /// <summary>
        /// 获取所有版本的图标位置
        /// </summary>
        /// <returns></returns>
        public static RetMeg GetAllIconPosition()
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_iconposition";
                DataTable dt = MysqlHelper.Query(sql);
                // Unlike GetAllDesktopIconCategory, an empty table here gives RetCode 0 with "No
                // Data".
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 根据serviceId取得图标位置
        /// </summary>
        /// <param name="serviceId"></param>
        /// <returns></returns>
        public static RetMeg GetIconPositionByServiceId(int serviceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = string.Format("select * from p_iconposition where serviceId = {0}", serviceId);
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                // The message is copied while RetCode is left as set before the failure.
                rm.Message = ex.Message;
            }
            return rm;
        }

        public static RetMeg GetIconPositionByUserName(string userName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // This is the same first-success search over the user's service ids as the
                // category lookup, but it checks only RetCode.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);
                for (int i = 0; i < serviceIds.Count; i++)
                {
                    rm = GetIconPositionByServiceId(serviceIds[i]);
                    if (rm.RetCode == 1)
                    {
                        return rm;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Message = ex.Message;
            }
            return rm;
        }
        #endregion
    }
}
