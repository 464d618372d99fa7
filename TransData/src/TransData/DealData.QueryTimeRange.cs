/*
 * Turns a period code and a year into a start date and an end date, joined as two values that are
 * quoted apart from their outer quotes. The code is read in one of two ways. In month mode it
 * names a calendar month, or 0 for January through May. In season mode, when SeasonConfig.ini
 * exists and its stored Type equals the code, the range runs from a date built from the stored
 * values up to the current time. Every other case in season mode falls back to the month rules.
 */
using System;
using System.Windows;
using BaseForm;
using DBHelper;

namespace TransData
{
    public partial class DealData
    {
        /// <summary>
        /// Returns "start','end  23:59:59.997" with no outer quotes, so the caller must wrap it in
        /// quotes. When isCustom is true, both dates stay empty and only the separator and suffix
        /// come back.
        /// </summary>
        private string GetQueryTimeRange(short periodType, string year, bool byMonth, bool isCustom)
        {
            string result = "";
            string startTime = "";
            string endTime = "";
            // Month mode only. Month numbers are not zero-padded, so periodType 3 with year "2024"
            // gives start "2024-3-01" and end "2024-3-31".
            if (byMonth && !isCustom)
            {
                if (periodType == 0)
                {
                    startTime = year + "-01-01";
                    endTime = year + "-05-31";
                }
                else if (periodType == 1 || periodType == 3 || periodType == 5 || periodType == 7 || periodType == 8 || periodType == 10 || periodType == 12)
                {
                    startTime = year + "-" + periodType.ToString() + "-01";
                    endTime = year + "-" + periodType.ToString() + "-31";
                }
                else if (periodType == 2 && (Convert.ToInt32(year) % 4 == 0))
                {
                    // February's length depends only on year % 4. For example, "2024" ends on day
                    // 29 and "2023" on day 28. The year must parse as an integer here, or
                    // Convert.ToInt32 throws.
                    startTime = year + "-" + periodType.ToString() + "-01";
                    endTime = year + "-" + periodType.ToString() + "-29";
                }
                else if (periodType == 2 && (Convert.ToInt32(year) % 4 != 0))
                {
                    startTime = year + "-" + periodType.ToString() + "-01";
                    endTime = year + "-" + periodType.ToString() + "-28";
                }
                else
                {
                    // Codes 4, 6, 9 and 11 end on day 30, and so does any code not matched above,
                    // including values outside 1 to 12.
                    startTime = year + "-" + periodType.ToString() + "-01";
                    endTime = year + "-" + periodType.ToString() + "-30";
                }
            }
            else if (!byMonth && !isCustom)
            {
                string appPath = "";
                string beginTime = "";
                string tmpTime = "";
                string endPart = "";
                // The config file is looked up in the application's base directory. The handle is
                // created before the existence check.
                appPath = AppDomain.CurrentDomain.BaseDirectory + "SeasonConfig.ini";
                Ini.IniFileHandle seasonFile1 = new Ini.IniFileHandle(appPath);

                if (System.IO.File.Exists(appPath))
                {
                    // The stored Type is compared with periodType through Convert.ToInt16, which
                    // throws on text that is not numeric.
                    tmpTime = seasonFile1.getRootIniValueInt("SetTime", "Type");
                    
                    if (Convert.ToInt16(tmpTime) == periodType)
                    {
                        beginTime = seasonFile1.getRootIniValueInt("SetTime", "starttime");
                        tmpTime = seasonFile1.getRootIniValueInt("SetTime", "Type");
                        endPart = seasonFile1.getRootIniValueInt("SetTime", "endtime");

                        // The start is built as starttime-Type-endtime from the ini values, so the
                        // matched Type sits in the middle of the date. The end has its seconds
                        // fixed at 00, and its ':' keeps the end-of-day suffix from being added.
                        startTime = beginTime + "-" + tmpTime + "-" + endPart;
                        endTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:00");
                    }
                    else
                    {
                        // The stored Type differs from periodType, so the same month table as
                        // month mode applies.
                        if (periodType == 0)
                        {
                            startTime = year + "-01-01";
                            endTime = year + "-05-31";

                        }
                        else if (periodType == 1 || periodType == 3 || periodType == 5 || periodType == 7 || periodType == 8 || periodType == 10 || periodType == 12)
                        {
                            startTime = year + "-" + periodType.ToString() + "-01";
                            endTime = year + "-" + periodType.ToString() + "-31";

                        }
                        else if (periodType == 2 && (Convert.ToInt32(year) % 4 == 0))
                        {
                            startTime = year + "-" + periodType.ToString() + "-01";
                            endTime = year + "-" + periodType.ToString() + "-29";

                        }
                        else if (periodType == 2 && (Convert.ToInt32(year) % 4 != 0))
                        {
                            startTime = year + "-" + periodType.ToString() + "-01";
                            endTime = year + "-" + periodType.ToString() + "-28";

                        }
                        else
                        {
                            startTime = year + "-" + periodType.ToString() + "-01";
                            endTime = year + "-" + periodType.ToString() + "-30";

                        }
                    }
                }
                else
                {
                    // Without the config file, season mode uses the month table unchanged.
                    if (periodType == 0)
                    {
                        startTime = year + "-01-01";
                        endTime = year + "-05-31";

                    }
                    else if (periodType == 1 || periodType == 3 || periodType == 5 || periodType == 7 || periodType == 8 || periodType == 10 || periodType == 12)
                    {
                        startTime = year + "-" + periodType.ToString() + "-01";
                        endTime = year + "-" + periodType.ToString() + "-31";

                    }
                    else if (periodType == 2 && (Convert.ToInt32(year) % 4 == 0))
                    {
                        startTime = year + "-" + periodType.ToString() + "-01";
                        endTime = year + "-" + periodType.ToString() +"-29";

                    }
                    else if (periodType == 2 && (Convert.ToInt32(year) % 4 != 0))
                    {
                        startTime = year + "-" + periodType.ToString() + "-01";
                        endTime = year + "-" + periodType.ToString() + "-28";

                    }
                    else
                    {
                        startTime = year + "-" + periodType.ToString() + "-01";
                        endTime = year + "-" + periodType.ToString() + "-30";

                    }
                }
            }
            // "','" closes one quoted value and opens the next. The end of the day goes on the end
            // date, so the range takes in its first and last days; a season's end already has
            // the current time.
            result = startTime + "','" + endTime + (endTime.Contains(":") ? "" : "  23:59:59.997");
            // Traced example: byMonth true, year "2023" and periodType 2 return
            // "2023-2-01','2023-2-28  23:59:59.997". When isCustom is true, both dates are empty,
            // so only the separator and the suffix come back.
            return result;

        }
    }
}
