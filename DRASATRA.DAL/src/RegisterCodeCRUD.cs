/*
 * Reads software registration records from MySQL and returns them as text inside RetMeg results,
 * and marks records as downloaded once a client reports them. All three readers select pending
 * rows (downloadEnabled 1, isDownloaded 0) for a tax code and machine, keep only the latest
 * validEndDate per app type and version, map each row to a RegisterCodeModel, and join the
 * serialized models with '$'. The first reader works on a filled table; the other two stream
 * through a MySqlDataReader and also decode the licenseFile bytes. UpdateRegCodeDownloadSign takes
 * a JSON RetMeg whose Data lists such models and sets isDownloaded to 1 for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRASATRA.Common;
using MySql.Data.MySqlClient;
using DRASATRA.Common.Model;
using System.Data.Common;
using System.Data;

namespace DRASATRA.DAL
{
    public class RegisterCodeCRUD
    {
        /// <summary>
        /// Maps null to an empty string, so a null argument compares against '' instead of
        /// producing the text "null"; any other value goes through MySqlHelper.EscapeString before
        /// being spliced between quotes.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }

        #region 获取注册表记录集合(IDataReader)

        /// <summary>
        /// Table-based variant: Data holds each matching model's JSON, separated by '$', and
        /// RetCode is set to 1 even when nothing matches (Data is then an empty string).
        /// </summary>
        public static RetMeg GetRegisterCodeModels(string taxCode, string machineNo)
        {
            // The correlated subquery keeps, for each user, tax code, machine, app type, version
            // and flag combination, only the rows whose validEndDate equals the group maximum;
            // with two pending rows for the same app and version ending in different years, only
            // the later one comes back, and rows sharing that maximum all come back.
            string sql = @"select reg.*, pro.appName from p_registercode reg
                                    left join p_productTagList pro on pro.appTypeCode = reg.appTypeCode
                                where   reg.taxCode = '" + Escape(taxCode) + @"' 
                                    and reg.username = '" + Escape(taxCode) + @"'
                                    and reg.machineNo = '" + Escape(machineNo) + @"'
                                    and reg.downloadEnabled = 1
                                    and reg.isDownloaded = 0
                                    and reg.validEndDate = (select max(validEndDate) from p_registercode
                                                            where   username = reg.username
                                                                and taxCode = reg.taxCode
                                                                and machineNo = reg.machineNo
                                                                and appTypeCode = reg.appTypeCode
                                                                and appVer = reg.appVer
                                                                and downloadEnabled = reg.downloadEnabled
                                                                and isDownloaded = reg.isDownloaded)";
            // A null table or one with no rows skips the loop and leaves json empty.
            var dr = MysqlHelper.Query(sql);
            string json = "";
            if (dr != null && dr.Rows.Count > 0)
            {
                for (int i = 0; i < dr.Rows.Count; i++)
                {
                    var row = dr.Rows[i];
                    RegisterCodeModel regCodeMod = new RegisterCodeModel();
                    // Values are read through ToString, so a NULL column becomes an empty string
                    // here, while the int.Parse lines below need numeric text.
                    regCodeMod.UserName = row["userName"].ToString();
                    regCodeMod.TaxCode = row["taxCode"].ToString();
                    regCodeMod.AppTypeCode = row["appTypeCode"].ToString();
                    regCodeMod.AppVer = row["appVer"].ToString();
                    // AppCode is the plain concatenation of type code and version, e.g. "AB" and
                    // "2.0" give "AB2.0".
                    regCodeMod.AppCode = row["appTypeCode"].ToString() + row["appVer"].ToString();
                    regCodeMod.AppName = row["appName"].ToString();
                    regCodeMod.MachineNo = int.Parse(row["machineNo"].ToString());
                    regCodeMod.RegisterVersion = row["registerVersion"].ToString();
                    regCodeMod.ValidStartDate = row["validStartDate"].ToString();
                    regCodeMod.ValidEndDate = row["validEndDate"].ToString();
                    regCodeMod.EndDate = regCodeMod.ValidEndDate.ToString();
                    regCodeMod.CreateDate = row["createDate"].ToString();
                    regCodeMod.OperatorID = row["operatorID"].ToString();
                    regCodeMod.ModifyTime = row["modifyTime"].ToString();
                    regCodeMod.PinCode = row["pinCode"].ToString();
                    regCodeMod.LicenseCode = row["licenseCode"].ToString();
                    regCodeMod.LicenseFileName = row["licenseFileName"].ToString();
                    regCodeMod.LicenseFile = row["licenseFile"].ToString();
                    regCodeMod.ReleaseTime = row["releaseTime"].ToString();
                    regCodeMod.DownloadEnabled = int.Parse(row["downloadEnabled"].ToString());
                    regCodeMod.IsDownloaded = int.Parse(row["isDownloaded"].ToString());
                    regCodeMod.DataSource = int.Parse(row["dataSource"].ToString());
                    // '$' separates records in the returned text; callers split on it to recover
                    // the individual JSON objects.
                    json += Json.GetJSON<RegisterCodeModel>(regCodeMod) + "$";
                }
            }
            // TrimEnd drops the separator after the last record; serialized JSON ends in '}', so
            // no record text is trimmed. Two rows give "{...}${...}".
            return new RetMeg() {Data = json.TrimEnd('$'), RetCode = 1 };
        }

        /// <summary>
        /// Same query and output format as GetRegisterCodeModels, but rows are streamed through a
        /// reader, NULL columns map to "" or -1, and licenseFile is decoded from its bytes.
        /// </summary>
        public static RetMeg GetRegCodeModelsByReader(string taxCode, string machineNo)
        {
            string sql = @"select reg.*, pro.appName from p_registercode reg
                                    left join p_productTagList pro on pro.appTypeCode = reg.appTypeCode
                                where   reg.taxCode = '" + Escape(taxCode) + @"' 
                                    and reg.username = '" + Escape(taxCode) + @"'
                                    and reg.machineNo = '" + Escape(machineNo) + @"'
                                    and reg.downloadEnabled = 1
                                    and reg.isDownloaded = 0
                                    and reg.validEndDate = (select max(validEndDate) from p_registercode
                                                            where   username = reg.username
                                                                and taxCode = reg.taxCode
                                                                and machineNo = reg.machineNo
                                                                and appTypeCode = reg.appTypeCode
                                                                and appVer = reg.appVer
                                                                and downloadEnabled = reg.downloadEnabled
                                                                and isDownloaded = reg.isDownloaded)";
            // The out argument replaces this instance with the connection the reader runs on,
            // which stays open until it is closed after the loop.
            MySqlConnection conn = new MySqlConnection();
            MySqlDataReader dr = MysqlHelper.ExecuteReader(sql, out conn);
            string json = "";
            while (dr.Read())
            {
                RegisterCodeModel regCodeMod = new RegisterCodeModel();
                // Null checks use fixed ordinals while values are read by column name, so both
                // depend on reg.* returning p_registercode columns in their current order; adding
                // or reordering columns shifts which ordinal guards which field.
                regCodeMod.UserName = dr.IsDBNull(0) ? "" : dr.GetString("userName");
                regCodeMod.TaxCode = dr.IsDBNull(1) ? "" : dr.GetString("taxCode");
                regCodeMod.AppTypeCode = dr.IsDBNull(2) ? "" : dr.GetString("appTypeCode");
                regCodeMod.AppVer = dr.IsDBNull(3) ? "" : dr.GetString("appVer");
                regCodeMod.AppCode = dr.GetString("appTypeCode") + dr.GetString("appVer");
                // Ordinal 21 is where the joined appName is expected to land after the reg.*
                // columns; it is NULL when no p_productTagList row matches.
                regCodeMod.AppName = dr.IsDBNull(21) ? "" : dr.GetString("appName");
                // -1 stands for a NULL integer column in this model, for the machine number as
                // well as the flags below.
                regCodeMod.MachineNo = dr.IsDBNull(4) ? -1 : dr.GetInt32("machineNo");
                regCodeMod.RegisterVersion = dr.IsDBNull(5) ? "" : dr.GetString("registerVersion");
                regCodeMod.ValidStartDate = dr.IsDBNull(6) ? "" : dr.GetString("validStartDate");
                regCodeMod.ValidEndDate = dr.IsDBNull(7) ? "" : dr.GetString("validEndDate");
                regCodeMod.EndDate = dr.IsDBNull(7) ? "" : regCodeMod.ValidEndDate.ToString();
                regCodeMod.CreateDate = dr.IsDBNull(8) ? "" : dr.GetString("createDate");
                regCodeMod.OperatorID = dr.IsDBNull(9) ? "" : dr.GetString("operatorID");
                regCodeMod.ModifyTime = dr.IsDBNull(10) ? "" : dr.GetString("modifyTime");
                regCodeMod.PinCode = dr.IsDBNull(11) ? "" : dr.GetString("pinCode");
                regCodeMod.LicenseCode = dr.IsDBNull(12) ? "" : dr.GetString("licenseCode");
                regCodeMod.LicenseFileName = dr.IsDBNull(13) ? "" : dr.GetString("licenseFileName");
                // Calling GetBytes with a null buffer returns the field's total length, used to
                // size the array.
                int filesize = (int)dr.GetBytes(14, 0, null, 0, 0);
                Byte[] fileContent = new Byte[filesize];
                int offset = 0;
                // GetBytes may return fewer bytes than requested, so reading repeats from the
                // current offset until the array is full.
                while (offset < filesize)
                {
                    int readSize = (int)dr.GetBytes(14, offset, fileContent, offset, filesize - offset);
                    offset += readSize;
                }
                // The bytes are decoded as UTF-16 little-endian, two bytes per character, so a
                // 6-byte field yields a 3-character string.
                regCodeMod.LicenseFile = Encoding.Unicode.GetString(fileContent);
                regCodeMod.ReleaseTime = dr.IsDBNull(15) ? "" : dr.GetString("releaseTime");
                regCodeMod.DownloadEnabled = dr.IsDBNull(16) ? -1 : dr.GetInt32("downloadEnabled");
                regCodeMod.IsDownloaded = dr.IsDBNull(17) ? -1 : dr.GetInt32("isDownloaded");
                regCodeMod.DataSource = dr.IsDBNull(18) ? -1 : dr.GetInt32("dataSource");
                json += Json.GetJSON<RegisterCodeModel>(regCodeMod) + "$";
            }
            // The reader is closed before its connection, which the helper handed out through the
            // out parameter.
            dr.Close();
            dr.Dispose();
            conn.Close();
            conn.Dispose();
            return new RetMeg(){ Data = json.TrimEnd('$'), RetCode = 1};
        }

        /// <summary>
        /// Like GetRegCodeModelsByReader but narrowed to one app type and version; the result is
        /// still '$'-joined text, since rows tied on the latest validEndDate are all returned.
        /// </summary>
        public static RetMeg GetSingleRegCodeMod(string taxCode, string machineNo, string appTypeCode, string appVer)
        {

            string sql = @"select reg.*,pro.appName from p_registercode reg
                                    left join p_productTagList pro on pro.appTypeCode = reg.appTypeCode
                                    where   reg.taxCode = '" + Escape(taxCode) + @"'
                                        and reg.username = '" + Escape(taxCode) + @"'
                                        and reg.machineNo = '" + Escape(machineNo) + @"'
                                        and reg.appTypeCode = '" + Escape(appTypeCode) + @"'
                                        and reg.appVer = '" + Escape(appVer) + @"'
                                        and reg.downloadEnabled = 1
                                        and reg.isDownloaded = 0
                                        and reg.validEndDate = (select max(validEndDate) from p_registercode
                                                                where   username = reg.username
                                                                    and taxcode = reg.taxcode
                                                                    and machineNo = reg.machineNo
                                                                    and appTypeCode = reg.appTypeCode
                                                                    and appVer = reg.appVer
                                                                    and downloadEnabled = reg.downloadEnabled
                                                                    and isDownloaded = reg.isDownloaded)";
            MySqlConnection conn = new MySqlConnection();
            MySqlDataReader dr = MysqlHelper.ExecuteReader(sql, out conn);
            string json = "";
            while (dr.Read())
            {
                RegisterCodeModel regCodeMod = new RegisterCodeModel();
                regCodeMod.UserName = dr.IsDBNull(0) ? "" : dr.GetString("userName");
                regCodeMod.TaxCode = dr.IsDBNull(1) ? "" : dr.GetString("taxCode");
                regCodeMod.AppTypeCode = dr.IsDBNull(2) ? "" : dr.GetString("appTypeCode");
                regCodeMod.AppVer = dr.IsDBNull(3) ? "" : dr.GetString("appVer");
                regCodeMod.AppCode = dr.GetString("appTypeCode") + dr.GetString("appVer");
                regCodeMod.AppName = dr.IsDBNull(21) ? "" : dr.GetString("appName");
                regCodeMod.MachineNo = dr.IsDBNull(4) ? -1 : dr.GetInt32("machineNo");
                regCodeMod.RegisterVersion = dr.IsDBNull(5) ? "" : dr.GetString("registerVersion");
                regCodeMod.ValidStartDate = dr.IsDBNull(6) ? "" : dr.GetString("validStartDate");
                regCodeMod.ValidEndDate = dr.IsDBNull(7) ? "" : dr.GetString("validEndDate");
                regCodeMod.EndDate = dr.IsDBNull(7) ? "" : regCodeMod.ValidEndDate.ToString();
                regCodeMod.CreateDate = dr.IsDBNull(8) ? "" : dr.GetString("createDate");
                regCodeMod.OperatorID = dr.IsDBNull(9) ? "" : dr.GetString("operatorID");
                regCodeMod.ModifyTime = dr.IsDBNull(10) ? "" : dr.GetString("modifyTime");
                regCodeMod.PinCode = dr.IsDBNull(11) ? "" : dr.GetString("pinCode");
                regCodeMod.LicenseCode = dr.IsDBNull(12) ? "" : dr.GetString("licenseCode");
                regCodeMod.LicenseFileName = dr.IsDBNull(13) ? "" : dr.GetString("licenseFileName");
                int filesize = (int)dr.GetBytes(14, 0, null, 0, 0);
                Byte[] fileContent = new Byte[filesize];
                int offset = 0;
                while (offset < filesize)
                {
                    int readSize = (int)dr.GetBytes(14, offset, fileContent, offset, filesize - offset);
                    offset += readSize;
                }
                regCodeMod.LicenseFile = Encoding.Unicode.GetString(fileContent);
                regCodeMod.ReleaseTime = dr.IsDBNull(15) ? "" : dr.GetString("releaseTime");
                regCodeMod.DownloadEnabled = dr.IsDBNull(16) ? -1 : dr.GetInt32("downloadEnabled");
                regCodeMod.IsDownloaded = dr.IsDBNull(17) ? -1 : dr.GetInt32("isDownloaded");
                regCodeMod.DataSource = dr.IsDBNull(18) ? -1 : dr.GetInt32("dataSource");
                json += Json.GetJSON<RegisterCodeModel>(regCodeMod) + "$";
            }
            dr.Close();
            dr.Dispose();
            conn.Close();
            conn.Dispose();
            return new RetMeg() { Data = json.TrimEnd('$'), RetCode = 1 };
        }
        #endregion

        #region 获得单个注册码的软件名称

        /// <summary>
        /// Returns the product name for an app type code, or an empty string when the helper
        /// returns null.
        /// </summary>
        public static string GetAppName(string appTypeCode)
        {
            var sql = "select appName from p_productTagList where appTypeCode = '" + Escape(appTypeCode) + "'";
            var obj = MysqlHelper.GetSingle(sql);
            if (obj != null)
            {
                return obj.ToString();
            }
            return "";
        }

        #endregion

        #region 更新已下载标志

        /// <summary>
        /// Expects a serialized RetMeg whose Data is a JSON array of RegisterCodeModel, not the
        /// '$'-joined text the readers produce, and returns a serialized RetMeg reporting the
        /// outcome.
        /// </summary>
        public static string UpdateRegCodeDownloadSign(string retMeg)
        {
            // Parsing happens before the try block, so malformed input throws to the caller
            // instead of being reported in Data.
            var rm = Json.ParseFormByJson<RetMeg>(retMeg);
            List<RegisterCodeModel> regModel = Json.ParseFormByJson<List<RegisterCodeModel>>(rm.Data.ToString());
            try
            {
                foreach (RegisterCodeModel CodeModeI in regModel)
                {
                    // The isDownloaded = 0 and downloadEnabled = 1 conditions make a repeated call
                    // for the same model update nothing. MachineNo is an int and is appended
                    // without quotes.
                    var sql = @"update p_RegisterCode set isDownloaded = 1
                                    where   username = '" + Escape(CodeModeI.UserName) + @"' 
                                        and taxCode = '" + Escape(CodeModeI.TaxCode) + @"'
                                        and appTypeCode = '" + Escape(CodeModeI.AppTypeCode) + @"'
                                        and appVer = '" + Escape(CodeModeI.AppVer) + @"'
                                        and machineNo = " + CodeModeI.MachineNo + @"
                                        and isDownloaded = 0
                                        and downloadEnabled = 1";
                    // Each update runs as its own statement, so when one fails, the updates
                    // already executed for earlier models stay applied.
                    MysqlHelper.ExecuteSql(sql);
                }
                // Success clears Data and sets RetCode to 1.
                rm.Data = null;
                rm.RetCode = 1;
            }
            catch (Exception ex)
            {
                // On failure Data carries the exception text and RetCode keeps the value parsed
                // from the incoming message.
                rm.Data = ex.ToString();
            }
            return Json.GetJSON<RetMeg>(rm);
        }

        #endregion
    }
}
