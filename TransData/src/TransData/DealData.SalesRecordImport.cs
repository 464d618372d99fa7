/*
 * Three private methods with identical bodies each take one text line and a month-like type code.
 * Each splits the line at its first comma, rebuilds the part after the comma from its first four
 * characters plus "6", the type and "00", and passes an INSERT for the 売上実績データ table to
 * DBHelper.DataHelper.DeleteInfo on the LimitNegotiate connection. Each then writes a timestamped
 * entry to the shared myStreamWriter, flushes it and returns whether the database call finished
 * without throwing.
 */
using System;
using System.Windows;
namespace TransData
{
    public partial class DealData
    {
        //VVVVVVVVVVVVVVVVVVVV    基幹システムに使用し    VVVVVVVVVVVVVVVVVVVV
        private bool ImportKekan(string LineData, Int16 type)
        {
            bool sign = false;
            string strSql = "";
            // If LineData has no comma, IndexOf returns -1 and Substring(0, -1) throws. This
            // happens before the try block, so the exception reaches the caller and nothing is
            // logged.
            int mm = LineData.IndexOf(",");
            string jj = LineData.Substring(0, mm);
            string kk = LineData.Substring(mm + 1, LineData.Length - mm - 1);
            // Every branch, including the two February cases whose leap test reads the current
            // clock year rather than the data, rebuilds kk the same way, so the result depends
            // only on type.
            if (type == 0)              //合計記号      合計行
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 01 || type == 03 || type == 05 || type == 07 || type == 08 || type == 10 || type == 12) //大の月  //                            大の月記号
            {
                // For example, kk "5678XY" with type 3 becomes "5678" + "6" + "3" + "00" =
                // "5678630". Type prints without a leading zero, so type 12 gives "5678612" +
                // "00". A kk shorter than four characters throws here.
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) == 0)//                                                                             小の月記号（閏年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) != 0)//                                                               小の月記号（平年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else//                                   その他月
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            // Only the first four characters of jj go in, followed by "6" and the type. Single
            // quotes are doubled so they stay inside the SQL string literals. For example, jj
            // "ABCD01" with type 3 gives 'ABCD63'. A jj shorter than four characters throws here,
            // outside the try block.
            strSql = "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店鋪名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj.Substring(0, 4).Replace("'", "''") + "6" + type + "','" + kk.Replace("'", "''") + "')";
            string strLog = "";
            // The timestamp and statement are appended without a line break, and Write below adds
            // none, so successive entries run together in the log.
            strLog = strLog + "[" + DateTime.Now.ToString() + "]";
            try
            {
                // An exception from this call is caught below and turns the result into false
                // instead of stopping the caller's import loop.
                DBHelper.DataHelper.DeleteInfo(strSql, "LimitNegotiate");
                // The log shows jj whole and kk unescaped, so it is not the exact text sent to the
                // database.
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                sign = true;
            }
            catch (System.Exception e)
            {
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                // MessageBox.Show blocks until the user dismisses it, so a failing line pauses the
                // import here.
                MessageBox.Show("INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')");
                sign = false;
            }
            myStreamWriter.Write(strLog);
            // Flushing after every line keeps the log current even if a later line throws out of
            // one of these methods.
            myStreamWriter.Flush();
            return sign;
        }
        //VVVVVVVVVVVVVVVVVVVV    大阪チームシステムに使用し    VVVVVVVVVVVVVVVVVVVV
        private bool ImportLangu(string LineData, Int16 type)
        {
            bool sign = false;
            string strSql = "";
            // The line is split the same way as in ImportKekan, with the same exception when it
            // has no comma.
            int mm = LineData.IndexOf(",");
            string jj = LineData.Substring(0, mm);
            string kk = LineData.Substring(mm + 1, LineData.Length - mm - 1);
            // The branches match ImportKekan, so type alone decides kk. For example, type 0 turns
            // "9999" into "9999600".
            if (type == 0)              //合計記号      合計行
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 01 || type == 03 || type == 05 || type == 07 || type == 08 || type == 10 || type == 12) //大の月  //                            大の月記号
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) == 0)//                                                                             小の月記号（閏年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) != 0)//                                                               小の月記号（平年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else//                                   その他月
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            // The first value is jj's first four characters, "6" and the type, with single quotes
            // doubled, as in ImportKekan.
            strSql = "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店鋪名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj.Substring(0, 4).Replace("'", "''") + "6" + type + "','" + kk.Replace("'", "''") + "')";
            string strLog = "";
            strLog = strLog + "[" + DateTime.Now.ToString() + "]";
            try
            {
                // A failure here is caught, shown to the user and reported as false.
                DBHelper.DataHelper.DeleteInfo(strSql, "LimitNegotiate");
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                sign = true;
            }
            catch (System.Exception e)
            {
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                MessageBox.Show("INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')");
                sign = false;
            }
            // The entry is written and flushed whether or not the insert succeeded.
            myStreamWriter.Write(strLog);
            myStreamWriter.Flush();
            return sign;
        }
        //VVVVVVVVVVVVVVVVVVVVVVVVVVV  売上データ  VVVVVVVVVVVVVVVVVVVVVVVVVVVV
        private bool ImportDemo(string LineData, Int16 type)
        {
            bool sign = false;
            string strSql = "";
            // A missing comma or a part shorter than four characters throws outside the try block,
            // as in the two methods above.
            int mm = LineData.IndexOf(",");
            string jj = LineData.Substring(0, mm);
            string kk = LineData.Substring(mm + 1, LineData.Length - mm - 1);
            // kk becomes its first four characters + "6" + type + "00" in every branch.
            if (type == 0)              //合計記号      合計行
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 01 || type == 03 || type == 05 || type == 07 || type == 08 || type == 10 || type == 12) //大の月  //                            大の月記号
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) == 0)//                                                                             小の月記号（閏年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else if (type == 02 && (Convert.ToInt32(DateTime.Now.ToString("yyyy")) % 4) != 0)//                                                               小の月記号（平年）
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            else//                                   その他月
            {
                kk = kk.Substring(0, 4) + "6" + type + "00";
            }
            // With jj "ABCD01" and type 10 the first value is 'ABCD610'.
            strSql = "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店鋪名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj.Substring(0, 4).Replace("'", "''") + "6" + type + "','" + kk.Replace("'", "''") + "')";
            string strLog = "";
            strLog = strLog + "[" + DateTime.Now.ToString() + "]";
            try
            {
                // Exceptions from the database call end in the catch block with a false result.
                DBHelper.DataHelper.DeleteInfo(strSql, "LimitNegotiate");
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                sign = true;
            }
            catch (System.Exception e)
            {
                strLog = strLog + "INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')";
                // The message shows the parsed jj and kk rather than the escaped statement.
                MessageBox.Show("INSERT INTO [LimitNegotiate].[dbo].[売上実績データ]([店鋪コード],[店舗名],[機種名],[入庫日],[予約番号]) VALUES ('" + jj + "','" + kk + "')");
                sign = false;
            }
            myStreamWriter.Write(strLog);
            // Flushing per line means each entry is on disk before the method returns its result.
            myStreamWriter.Flush();
            return sign;
        }
    }
}
