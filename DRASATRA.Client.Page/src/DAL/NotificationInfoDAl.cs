/*
 * Stores and reads a user's NOTIFICATION rows. AddNotificationInfo replaces them by collecting a
 * delete plus one insert per item as SQLiteParameter-bound statements in a dictionary and passing
 * it to ExecuteSqlTran in one call. The query and update methods instead format escaped text into
 * SQL and go through GetDataTable or Update. Reads come back as Notification models built by
 * ReflectionClass, and the two UpdateNotificaTionIsRead overloads mark either one notification or
 * all of a user's notifications as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using DRASATRA.Common.Model;
using DBHelper;
using DRASATRA.Client.Page.Common;
using System.Windows;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// Holds no state; each call builds its own statements, so one instance can serve any user.
    /// </summary>
    public class NotificationInfoDAl
    {
        /// <summary>
        /// 涓氬姟閫氱煡 娣诲姞
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="NotificationInfoList"></param>
        /// <returns></returns>
        public bool AddNotificationInfo(string userId, List<DRASATRA.Client.Page.Model.NotificationInfo> NotificationInfoList)
        {
            // Keys are the statement text and values its parameters; Dictionary.Add throws on a
            // repeated key, so every statement text has to differ.
            Dictionary<string, SQLiteParameter[]> sqlDic = new Dictionary<string, SQLiteParameter[]>();
            // index numbers the statements and their parameter names: the delete uses 1
            // (@userid1), and the first notification gets 2 (@userId2, @id2 and so on).
            int index = 0;
            SQLiteParameter[] para = { new SQLiteParameter(string.Format("@userid{0}", index + 1), userId) };
            string sqlDel = string.Format("Delete from  NOTIFICATION where userId=?{0}", index + 1);


            sqlDic.Add(sqlDel, para);
            index++;

            foreach (DRASATRA.Client.Page.Model.NotificationInfo notification in NotificationInfoList)
            {
                // The index appended after the VALUES list is what keeps each insert's text, and
                // so its dictionary key, distinct; without it a second notification would collide
                // with the first.
                string sqlInsert = string.Format("INSERT INTO NOTIFICATION ( userId ,id ,msgType ,sender ,sendTime ,title ,priority ,content ,isRead,size ) VALUES (?,?,?,?,?,?,?,?,?,?){0}", index + 1);
                // Parameters follow the same order as the ten ? placeholders; sendTime is stored
                // as zero-padded 24-hour yyyy-MM-dd HH:mm:ss text.
                SQLiteParameter[] paras = {
                                        new SQLiteParameter(string.Format("@userId{0}",index+1),notification.userId),
                                        new SQLiteParameter(string.Format("@id{0}",index+1),notification.id),
                                        new SQLiteParameter(string.Format("@msgType{0}",index+1),notification.msgType),
                                        new SQLiteParameter(string.Format("@sender{0}",index+1),notification.sender),
                                        new SQLiteParameter(string.Format("@sendTime{0}",index+1),notification.sendTime.ToString("yyyy-MM-dd HH:mm:ss")),
                                        new SQLiteParameter(string.Format("@title{0}",index+1),notification.title),
                                        new SQLiteParameter(string.Format("@priority{0}",index+1),notification.priority),
                                        new SQLiteParameter(string.Format("@content{0}",index+1),notification.content),
                                        new SQLiteParameter(string.Format("@isRead{0}",index+1),notification.isRead),
                                        new SQLiteParameter(string.Format("@size{0}",index+1),notification.size)
                                    };
                sqlDic.Add(sqlInsert, paras);
                index++;
            }
            
            // True is returned once ExecuteSqlTran comes back, without reading any result from it;
            // an exception from it reaches the caller.
            DataHelper.Instance.ExecuteSqlTran(sqlDic, "MicroTaxU");
            return true;
            
        }

        /// <summary>
        /// 浠巌oticationinfo琛ㄦ煡璇㈡墍鏈変笟鍔￠€氱煡淇℃伅
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<Notification> GetNotificationListByUid(string uid)
        {
            string sqlQuery = string.Format("select * from NOTIFICATION where userId='{0}'", SqlText(uid));
            DataTable dt = DataHelper.Instance.GetDataTable(sqlQuery, "MicroTaxU");
            // The cast works only when ConverToModel returns an actual List<Notification>; any
            // other IList implementation throws InvalidCastException.
            return (List<Notification>)ReflectionClass<Notification>.ConverToModel(dt);
        }

        /// <summary>
        /// 浠巒otificationinfo琛ㄦ煡璇笟鍔￠€氱煡淇℃伅鏈瀹屾垚閮ㄥ垎
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<Notification> GetNotificationListNORead(string uid)
        {
            // isRead=0 keeps only unread notifications, newest sendTime first.
            string sqlQuery = string.Format("select * from NOTIFICATION where userId='{0}' and isRead=0  order by sendTime DESC", SqlText(uid));
            DataTable dt = DataHelper.Instance.GetDataTable(sqlQuery, "MicroTaxU");
            return (List<Notification>)ReflectionClass<Notification>.ConverToModel(dt);
        }

        /// <summary>
        /// 鏇存柊鏁版嵁
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool UpdateNotificaTionIsRead(string userId, int id)
        {
            // Marks one notification read, matched on both user and notification id; the bool
            // comes straight from DataHelper.Update.
            string sqlUpdate = string.Format("update NOTIFICATION set isRead = 1 where userId ='{0}' and id= {1}", SqlText(userId), id);
            return DataHelper.Instance.Update(sqlUpdate, "MicroTaxU");
        }


        /// <summary>
        /// 鏇存柊鏁版嵁
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool UpdateNotificaTionIsRead(string userId)
        {
            // Same update without the id filter, so every notification of the user is marked read.
            string sqlUpdate = string.Format("update NOTIFICATION set isRead = 1 where userId ='{0}'", SqlText(userId));
            return DataHelper.Instance.Update(sqlUpdate, "MicroTaxU");
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string SqlText(object value)
        {
            // Used only by the formatted queries; the parameterised insert path does not need it.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
