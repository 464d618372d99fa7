/*
 * Builds notification queries against p_notification for one message type at a time and returns
 * the rows inside a RetMeg. Each public method picks a primaryType code (10, 20, 30 or 40) and a
 * select-column list. For types 10 to 30, system parameter 1003 is read through
 * SystemParameterCRUD before the column list is formed. The private four-argument GetMsg gets the
 * receiver's service ids and keeps rows that are still valid, have status 1, and are published to
 * 100000 or name one of those ids in pubScope. Errors are logged and reported as RetCode 0 with
 * the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRASATRA.Common;
using System.Data;

namespace DRASATRA.DAL
{
    public class MsgCRUD
    {
        private static RetMeg GetMsg(string uid, string userName, string type, string format, DateTime time)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "CALL sv_4client_infocenter(NULL, NULL, '{0}')";
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                // On failure Message receives the full exception text from ToString, including the
                // stack trace, not just ex.Message.
                rm.RetCode = 0;
                rm.Message = ex.ToString();
                rm.Data = null;
            }

            return rm;
        }

        private static RetMeg GetMsg(string userName, string type, string format, DateTime time)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // An empty id list still yields a valid query, limited to pubScope '100000'.
                List<int> serviceIds = Helper.QueryServiceIdByUserName(userName);

                // format is spliced in as the select list and type as the primaryType literal.
                // Only rows with status 1 and an invaildTime later than the database clock are
                // kept.
                StringBuilder strBud = new StringBuilder(
               string.Format(@"SELECT {0}
                FROM
                    p_notification
                WHERE
                    primaryType = '{1}' and invaildTime > SYSDATE() and status = 1
                AND (
                    pubScope = '100000'"
                     , format, type));
                foreach (int serviceIdTemp in serviceIds)
                {
                    // The REGEXP matches the id as a whole number inside pubScope, bounded by the
                    // string ends or by non-digits. For id 100005, "100000,100005" matches, but
                    // "1000050" does not, because the next character is a digit.
                    strBud.AppendFormat(" OR pubScope REGEXP '(^|[^0-9]){0}([^0-9]|$)'", serviceIdTemp);
                }
                // This closes the parenthesis opened after pubScope = '100000', so the OR terms
                // stay grouped and cannot bypass the type, time and status conditions.
                strBud.Append(")");
                DataTable dt = MysqlHelper.Query(strBud.ToString());
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.Message = ex.Message;
                rm.RetCode = 0;
            }

            return rm;
        }


        /// <summary>
        /// 获取国家税务总局下发的系统消息
        /// </summary>
        /// <param name="sendTime"></param>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        public static RetMeg GetSysInstantMsg(DateTime sendTime, string receiverName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // The parameter table must load before the column list is built; RetCode 0 stops
                // here with a fixed Message.
                rm = SystemParameterCRUD.GetSystemParameter();
                if (rm.RetCode == 0)
                {
                    rm.Message = "Get system parameter fail";
                    return rm;
                }
                DataTable dt_temp = rm.Data as DataTable;
                // Select returns an array; if no row has paramId 1003, the [0] index throws and
                // the catch reports the exception.
                DataRow dr = dt_temp.Select("paramId = 1003")[0];// 读取info的http前缀
                //(old)1004:精简版，(now)1003:精简版
                string format = string.Format(
                @"
                id AS id,
                cast(primaryType as signed) AS MsgType,
                originalUnit AS sender,
                inputTime AS sendTime,
                title AS content,
                isNeedLogin AS isNeedLogin
                ",
                 dr["Value"].ToString().EndsWith("/") ? dr["Value"] : dr["Value"] + "/");
                //if 消息类型 10 系统消息
                return GetMsg(receiverName, "10", format, new DateTime(2014, 1, 1, 0, 0, 0));

            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 获取政府通知消息
        /// </summary>
        /// <param name="sendTime"></param>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        public static RetMeg GetGovNotification(DateTime sendTime, string receiverName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                rm = SystemParameterCRUD.GetSystemParameter();
                // The parameter call's RetCode is not checked here. If Data is not a DataTable,
                // dt_temp is null and the Select below throws into the catch.
                DataTable dt_temp = rm.Data as DataTable;
                // For notiType 1002 the content is the link column. Otherwise it is the prefix,
                // given a trailing "/" if it lacks one, followed by richFileName, or an empty
                // string when richFileName is NULL or empty.
                DataRow dr = dt_temp.Select("paramId = 1003")[0];// 读取info的http前缀

                //(old)1004:精简版，(now)1003:精简版
                string format = string.Format(
                @"
                id,
                originalUnit AS sender,
                inputTime AS sendTime,
                title,
                infoType,
                priority as priority,
                cast(primaryType as signed) AS MsgType,
                (
                    CASE notiType
                    WHEN 1002 THEN
                    link
                    ELSE 
                    if( (ISNULL(richFileName) or richFileName=''),'', concat('{0}',richFileName) )
                    END
                ) AS content",
                  dr["Value"].ToString().EndsWith("/") ? dr["Value"] : dr["Value"] + "/");
                //if 消息类型 20 政府通知
                rm = GetMsg(receiverName, "20", format, new DateTime(2014, 1, 1, 0, 0, 0));
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 获取厂商通知
        /// </summary>
        /// <param name="sendTime"></param>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        public static RetMeg GetAlritecNotification(DateTime sendTime, string receiverName)
        {
            RetMeg rm = new RetMeg();
            try
            {
                rm = SystemParameterCRUD.GetSystemParameter();
                if (rm.RetCode == 0)
                {
                    rm.Message = "Get system parameter fail";
                    return rm;
                }
                DataTable dt_temp = rm.Data as DataTable;
                // Unlike the government variant, non-1002 content is CONCAT of the prefix and
                // richFileName with no empty check, so under MySQL's CONCAT rules a NULL
                // richFileName gives NULL content.
                DataRow dr = dt_temp.Select("paramId = 1003")[0];// 读取info的http前缀
                //(old)1004:精简版，(now)1003:精简版
                string format = string.Format(
                @"
                id,
                originalUnit AS sender,
                inputTime AS sendTime,
                title,
                priority,
                infoType,
                cast(primaryType as signed) AS MsgType,
                (
                    CASE notiType
                    WHEN 1002 THEN
                    link
                    ELSE 
                    concat('{0}',richFileName)
                    END
                ) AS content",
                dr["Value"].ToString().EndsWith("/") ? dr["Value"] : dr["Value"] + "/");
                //if 消息类型 30 厂商通知
                return GetMsg(receiverName, "30", format, new DateTime(2014, 1, 1, 0, 0, 0));
            }
            catch (Exception ex)
            {
                ex.WriteLog();
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }
            return rm;
        }

        /// <summary>
        /// 获取广告
        /// </summary>
        /// <param name="sendTime"></param>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        public static RetMeg GetAdvertisement(DateTime sendTime, string receiverName)
        {
            // No system parameter is read, since this column list needs no prefix. infoType '文字'
            // maps to type 1 and any other value to 2. advertisePos '上区' maps to position 1, '下区'
            // to 2, and other values to 0.
            return GetMsg(
                receiverName,
                "40",
                @"id AS id,
                (
                    CASE infoType
                    WHEN '文字' THEN
                        1
                    ELSE
                        2
                    END
                ) AS type,
                    title AS description,
                    link AS link,
                    attachment AS picture,
                    memo as text,
                (
                    CASE advertisePos
                    WHEN '上区' THEN
                        1
                    WHEN '下区' THEN
                        2
                    ELSE
                        0
                    END                
                ) AS position,
                    inputTime as updateTime",
                    new DateTime(2014, 1, 1, 0, 0, 0)); 
        }

        /// <summary>
        /// 获取消息编码列表，用于测试接口
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static RetMeg GetAllMsgCode(string userName, string password)
        {
            RetMeg rm = new RetMeg();
            try
            {
                string sql = "select * from p_msg_code ";
                DataTable dt = MysqlHelper.Query(sql);
                // Returns every p_msg_code row; exceptions are only logged, leaving RetCode as it
                // was before the throw.
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;
        }

        /// <summary>
        /// 获取通知-文字—授权—带附件
        /// </summary>
        /// <param name="sendTime">远程推送传入时间，前端则传10年前的时间</param>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        public static RetMeg GetNotifications(DateTime sendTime, string receiverName, int serviceId)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // The query has no WHERE clause, so all p_notification rows are returned, and an
                // empty table gives RetCode 0 with "No Data".
                string sql = string.Format(@"select * from p_notification");
                DataTable dt = MysqlHelper.Query(sql);
                Helper.ResultDispatcher(dt, ref rm);
            }
            catch (Exception ex)
            {
                ex.WriteLog();
            }
            return rm;

        }
    }
}
