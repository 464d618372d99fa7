/*
 * Reads and replaces a user's Mask rows with their MaskDetail rows, and updates a mask's
 * showCount, by formatting SQL text and running it through DataHelper.Instance against
 * "MicroTaxU". GetMaskByUserId loads the masks in sequence order and then fills each mask's
 * maskDetailList with one more query per mask, so three masks cost four queries. AddMask builds
 * one list of delete and insert statements and hands the whole list to GetExecteQuery in a single
 * call.
 */
using System;
using System.Collections.Generic;
using DBHelper;
using System.Data;
using DRASATRA.Client.Page.Common;
using System.Linq;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 蒙层操作类
    /// </summary>
    public class MaskDAL
    {
        /// <summary>
        /// 获取蒙层数据
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<DRASATRA.Client.Page.Model.Mask> GetMaskByUserId(string userId)
        {
            string sql = string.Format("select * from Mask where userId='{0}'  order by sequence", SqlText(userId));
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            // ConverToModel maps each row onto a Mask; the loop below fills these same objects
            // before ToList builds the returned list.
            IList<DRASATRA.Client.Page.Model.Mask> list = ReflectionClass<DRASATRA.Client.Page.Model.Mask>.ConverToModel(dt);
            foreach (DRASATRA.Client.Page.Model.Mask mask in list)
            {
                // Details are matched on the mask id alone, not on userId.
                string detailSql = string.Format("select * from MaskDetail where id='{0}' order by sequence", mask.id);
                DataTable detailTable = DataHelper.Instance.GetDataTable(detailSql, "MicroTaxU");
                IList<DRASATRA.Client.Page.Model.MaskDetail> details = ReflectionClass<DRASATRA.Client.Page.Model.MaskDetail>.ConverToModel(detailTable);
                mask.maskDetailList = details.ToList();
            }
            return list.ToList();
        }


        /// <summary>
        /// 添加蒙层数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="maskList"></param>
        /// <returns></returns>
        public bool AddMask(string userId, List<DRASATRA.Client.Page.Model.Mask> maskList)
        {
            // The order matters: the user's masks are deleted first, then each mask is inserted,
            // its old detail rows are deleted and its new ones inserted, so saving the same list
            // twice replaces rows instead of duplicating them.
            List<string> sqlList = new List<string>();
            string sql1 = string.Format("Delete from  Mask where userId='{0}'", SqlText(userId));
            sqlList.Add(sql1);

            foreach (DRASATRA.Client.Page.Model.Mask mask in maskList)
            {
                // Rows are written under each mask's own userId while the delete above uses the
                // userId argument, so old rows are replaced only when the two match.
                string sql2 = string.Format(@"INSERT INTO Mask (
                    userId ,
                    id ,
                    sequence ,
                    startTime ,
                    endTime ,
                    triggerEvent ,
                    triggerParam ,
                    triggerDelay ,
                    functionType ,
                    functionParam1 ,
                    functionParam2 ,
                    showCount )
                    VALUES ('{0}',{1},{2},'{3}','{4}',{5},'{6}',{7},{8},'{9}','{10}',{11})", SqlText(mask.userId), mask.id, mask.sequence, mask.startTime.ToString("yyyy-MM-dd HH:mm:ss"), mask.endTime.ToString("yyyy-MM-dd HH:mm:ss"), mask.triggerEvent, SqlText(mask.triggerParam), mask.triggerDelay, mask.functionType, SqlText(mask.functionParam1), SqlText(mask.functionParam2), mask.showCount);
                sqlList.Add(sql2);

                string sql3 = string.Format("Delete from  MaskDetail where id='{0}'", mask.id);
                sqlList.Add(sql3);
                // maskDetailList must not be null; foreach over null throws before any statement
                // has run.
                foreach (DRASATRA.Client.Page.Model.MaskDetail maskDetail in mask.maskDetailList)
                {
                    string sql4 = string.Format("INSERT INTO MaskDetail ( id ,sequence ,url ,showClose ) VALUES ({0},{1},'{2}',{3})", mask.id, maskDetail.sequence, SqlText(maskDetail.url), maskDetail.showClose);
                    sqlList.Add(sql4);
                }
            }
            // Returns true when GetExecteQuery reports 1 or more, otherwise false.
            int i = DataHelper.Instance.GetExecteQuery(sqlList, "MicroTaxU");
            if (i >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更新蒙层弹出次数
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="maskId"></param>
        /// <param name="showCount"></param>
        /// <returns></returns>
        public bool updateMaskCount(string userId, int maskId, int showCount)
        {
            // Overwrites showCount with the given value rather than adding to it.
            string sql2 = string.Format("update Mask set showCount = {2}  where userId='{0}' and id={1}", SqlText(userId), maskId, showCount);
            return DataHelper.Instance.Update(sql2, "MicroTaxU");
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string SqlText(object value)
        {
            // A null value stays null, which string.Format renders as empty, giving ''; it's
            // becomes it''s, which SQL reads back as it's.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
