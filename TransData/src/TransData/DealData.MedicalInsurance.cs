/*
 * Inserts one medical insurance settlement record into CSML_HOSPITAL_REPORT_ZHXX_DTWORK and logs
 * the outcome. DealDataWork builds an insert statement from its string arguments, escaping each
 * with SqlText, and runs it through DataHelper.AddData. It then appends a success or failure line
 * to the class's shared myStreamWriter and flushes it. Failures also raise a message box.
 */
using System;
using System.Windows;
using DBHelper;

namespace TransData {

    public partial class DealData {

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="YJZT">预决算状态</param>
        /// <param name="XM">姓名</param>
        /// <param name="SFZH">身份证号</param>
        /// <param name="YLDJH">医疗登记号</param>
        /// <param name="YBKH">医保卡号</param>
        /// <param name="XZDM">险种代码</param>
        /// <param name="ZHLX">账户类型</param>
        /// <param name="TCDM">统筹代码</param>
        /// <param name="YBDM">医保代码</param>
        /// <param name="YLLB">医疗类别</param>
        /// <param name="YBJG">医保机构</param>
        /// <param name="DWDM">单位代码</param>
        /// <param name="KLX">费用类型</param>
        /// <param name="KSZB">科室指标</param>
        /// <param name="KDYS">开单医生</param>
        /// <param name="JZRQ">结账日期</param>
        /// <param name="XH">序号</param>
        /// <param name="LCSH">流程审核节点</param>
        private bool DealDataWork(String YJZT, String XM, String SFZH, String YLDJH, String YBKH, String XZDM, String ZHLX, String TCDM, String YBDM, String YLLB, String YBJG, String DWDM, String KLX, String KSZB, String KDYS, DateTime JZRQ, int XH, int LCSH) {
            bool flag = false;

            // The log row starts as marker, current time, marker, and each outcome appends text
            // ending in another marker, e.g. "#RXSX#<now>#RXSX#第3条预结算,姓名:…,流程:2,成功#RXSX#".
            string myRow = "#RXSX#" + DateTime.Now.ToString() + "#RXSX#";

            // Supplies 16 positional values: 15 escaped strings followed by JZRQ as yyyy-MM-dd. XH
            // and LCSH are not stored and appear only in the log. A null argument becomes ''
            // because string concatenation treats null as empty.
            String sql_insert = "insert into CSML_HOSPITAL_REPORT_ZHXX_DTWORK values ("
                + "'" + SqlText(YJZT)
                + "','" + SqlText(XM)
                + "','" + SqlText(SFZH)
                + "','" + SqlText(YLDJH)
                + "','" + SqlText(YBKH)
                + "','" + SqlText(XZDM)
                + "','" + SqlText(ZHLX)
                + "','" + SqlText(TCDM)
                + "','" + SqlText(YBDM)
                + "','" + SqlText(YLLB)
                + "','" + SqlText(YBJG)
                + "','" + SqlText(DWDM)
                + "','" + SqlText(KLX)
                + "','" + SqlText(KSZB)
                + "','" + SqlText(KDYS)
                + "','" + JZRQ.ToString("yyyy-MM-dd")
                + "')";

            try {
                // The "Default" argument is passed through unchanged, and the boolean from AddData
                // alone decides success or failure here.
                flag = DataHelper.AddData(sql_insert, "Default");

                if (flag) {
                    // Only YJZT equal to "A" is labelled 预结算. Any other value, including null, is
                    // labelled 结算.
                    if (YJZT == "A") {
                        myRow = myRow + "第" + XH.ToString() + "条预结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",成功#RXSX#";
                    }
                    else {
                        myRow = myRow + "第" + XH.ToString() + "条结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",成功#RXSX#";
                    }

                    flag = true;
                }
                else {
                    if (YJZT == "A") {
                        myRow = myRow + "第" + XH.ToString() + "条预结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#";
                        // The message box blocks until the user dismisses it, so a run with many
                        // failing rows stops at each one.
                        MessageBox.Show("第" + XH.ToString() + "条预结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#");
                    }
                    else {
                        myRow = myRow + "第" + XH.ToString() + "条结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#";
                        MessageBox.Show("第" + XH.ToString() + "条结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#");
                    }

                    flag = false;
                }
            }
            catch {
                // Any exception from AddData gets the same failure text and message box as a false
                // result; the exception itself is not recorded.
                if (YJZT == "A") {
                    myRow = myRow + "第" + XH.ToString() + "条预结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#";
                    MessageBox.Show("第" + XH.ToString() + "条预结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#");
                }
                else {
                    myRow = myRow + "第" + XH.ToString() + "条结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#";
                    MessageBox.Show("第" + XH.ToString() + "条结算,姓名:" + XM + ",身份证号:" + SFZH + ",流程:" + LCSH.ToString() + ",失败#RXSX#");
                }

                flag = false;
            }

            //写入流
            myStreamWriter.Write(myRow);

            //刷新
            myStreamWriter.Flush();

            // The log row is written and flushed on every path before returning. The result is
            // true only when AddData reported success.
            return flag;
        }

        /// <summary>
        /// Doubles single quotes so a value such as O'Neil becomes O''Neil inside its quoted
        /// literal; null is returned as null.
        /// </summary>
        private static string SqlText(string value) {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
