/*
 * Records a partition-code registration row in the yqoidreg table and logs the outcome. The insert
 * statement is built from escaped string arguments and run through DBHelper.DataHelper against the
 * ZHUJI target, and the result decides which text goes into a log block. That block always starts
 * with a timestamp line and is written to the shared myStreamWriter field, which must be open
 * before the call. Failures also raise a message box.
 */
using System;
using System.Data.SqlClient;
using System.Windows;


namespace TransData
{
    public partial class DealData
    {
        #region 存入分区码表
        
        /// <summary>
        /// Returns true only when AddData reports success; a false result and any exception both
        /// give false. newValue and parentId never reach the SQL and only appear in the logged
        /// text.
        /// </summary>
        private bool insertIntoReg(String name, String type, String coName, String coType, String domain,
                            String conPlate, String inDig, String outDig, String inDigLength, String outDigLength, String inDigAdd,
                            String outDigAdd, String inRuleOut, String preFix, DateTime iRowDate, int newValue, int parentId)
        {
            // Stays false unless the success branch runs, so every failure path returns false.
            bool boo = false;
            string AllMessage = "";
            // Header line stamped with the local time; each call appends exactly one detail line
            // beneath it.
            AllMessage += "出现公司配置错误时间：" + DateTime.Now.ToString() + System.Environment.NewLine;
            // Every string argument passes through EscapeSqlValue before being wrapped in single
            // quotes; iRowDate is formatted with the custom format string "NP" and appended as the
            // last value.
            string strSql = "insert into yqoidreg (originalname,originalrecount,yqoid,operdomain,partitiontype,databasefield,partnumlength,"
            + "datafiledesc,updatetime,databaseSQL,parentId,priorityId) values('" + EscapeSqlValue(name) + "','" + EscapeSqlValue(type) + "','"
            + EscapeSqlValue(coName) + "','" + EscapeSqlValue(coType) + "','" + EscapeSqlValue(domain) + "','" + EscapeSqlValue(conPlate) + "','"
            + EscapeSqlValue(inDig) + "','" + EscapeSqlValue(outDig) + "','" + EscapeSqlValue(inDigLength) + "','"
            + EscapeSqlValue(outDigLength) + "','" + EscapeSqlValue(inDigAdd) + "','" + EscapeSqlValue(outDigAdd) + "','"
            + EscapeSqlValue(inRuleOut) + "','" + EscapeSqlValue(preFix) + "','" + iRowDate.ToString("NP") + "')";
            try
            {
                // ZHUJI is passed as the second argument to choose where AddData writes.
                bool isValue = DBHelper.DataHelper.AddData(strSql, "ZHUJI");
                if (isValue)
                {
                    // The name "NP" switches the label for type from illegal company type to
                    // illegal file name; the same check repeats in the failure and exception
                    // branches.
                    if (name == "NP")
                    {
                        AllMessage += "        无对应文件内容行数：" + newValue + "    非法文件名：" + type + "    非法域：" + coName +
                                    "    自定义字段：" + parentId + System.Environment.NewLine;
                    }
                    else
                    {
                        AllMessage += "        无对应文件内容行数：" + newValue + "    非法公司类型：" + type + "    非法域："
                        + coName + "    自定义字段：" + parentId + System.Environment.NewLine;
                    }
                    boo = true;
                }
                else
                {
                    // On a false result the detail line gets a save-failed suffix and is shown in
                    // a modal message box, which blocks the calling thread until it is dismissed.
                    if (name == "NP")
                    {
                        AllMessage += "        无对应文件内容行数：" + newValue + "    非法文件名：" + type + "    非法域：" + coName +
                                   "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                        string str = "        无对应文件内容行数：" + newValue + "    非法文件名：" + type + "    非法域：" + coName +
                                   "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                        
                        MessageBox.Show(str);
                    }
                    else
                    {
                        AllMessage += "        无对应文件内容行数：" + newValue + "    非法公司类型：" + type + "    非法域："
                        + coName + "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                        string str2 = "        无对应文件内容行数：" + newValue + "    非法公司类型：" + type + "    非法域："
                                    + coName + "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                        
                        MessageBox.Show(str2);
                    }
                    boo = false;
                }
            }
            catch
            {
                // A bare catch treats any exception from AddData the same as a false result, so
                // the error itself is discarded and only the argument values are reported.
                if (name == "NP")
                {
                    AllMessage += "        无对应文件内容行数：" + newValue + "    非法文件名：" + type + "    非法域：" + coName +
                                "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                    string str3 = "        无对应文件内容行数：" + newValue + "    非法文件名：" + type + "    非法域：" + coName +
                                "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                    
                    MessageBox.Show(str3);
                }
                else
                {
                    AllMessage += "        无对应文件内容行数：" + newValue + "    非法公司类型：" + type + "    非法域："
                    + coName + "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                    string str4 = "        无对应文件内容行数：" + newValue + "    非法公司类型：" + type + "    非法域："
                                    + coName + "    自定义字段：" + parentId + "存表失败!!!" + System.Environment.NewLine;
                   
                    MessageBox.Show(str4);
                }
                boo = false;
            }
            // Runs on every path, success or failure; flushing right away puts each call's block
            // in the log even if the writer is never closed.
            myStreamWriter.Write(AllMessage);
            myStreamWriter.Flush();
            return boo;
        }
        #endregion
    }
}
