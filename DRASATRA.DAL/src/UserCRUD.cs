/*
 * Reads and writes customer accounts in the MySQL tables p_cuser and p_cuser_extend, and looks up
 * region names and service IDs. Each method builds SQL text with string.Format, passes string
 * values through Escape, and runs it through MysqlHelper. Most wrap the outcome in a RetMeg whose
 * RetCode is 1 on success, 0 when nothing matched or the row count differs, and -1 when an
 * exception was logged. AddUser must run before the extend-table methods, because its second
 * insert and ModifyUserExtendInfoes find the extend row through the p_cuser id looked up by
 * username.
 */
using System;
using System.Collections;
using System.Linq;

using System.Data;
using MySql.Data.MySqlClient;

using DRASATRA.Common;
using DRASATRA.Common.Model;


namespace DRASATRA.DAL
{
    public class UserCRUD
    {
        /// <summary>
        /// Turns any value into its string form and escapes it with MySqlHelper.EscapeString so it
        /// can sit inside a single-quoted SQL literal. Null stays null, and string.Format renders a
        /// null argument as an empty string, so a null Email becomes ''.
        /// </summary>
        private static string Escape(object value)
        {
            return value == null ? null : MySqlHelper.EscapeString(value.ToString());
        }

        public static RetMeg AddUser(User user)
        {
            RetMeg rm = new RetMeg();

            // Placeholders {9} to {13}, {15} and {16} are inserted without quotes, so the ToString
            // form of those values must be valid SQL by itself. createTime is filled by the server
            // with NOW().
            string sqlcuser = @"INSERT INTO p_cuser (id,username,companyFullName,
                                    companyShortName,password,realName,email,phoneNo,
                                    countyCode,level,score,emailActived,
                                    phoneActived,status,taxCode,userType,createTime,serviceID) 
                                    VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}',
                                     '{7}','{8}',{9},{10},{11},{12},{13},'{14}',{15},NOW(),{16})";
            sqlcuser = string.Format(sqlcuser, Escape(user.id), Escape(user.UserName), Escape(user.CompanyFullName), Escape(user.CompanyShortName),
                Escape(user.Password), Escape(user.RealName), Escape(user.Email), Escape(user.PhoneNo), Escape(user.CountyCode),
                user.Level, user.Score, user.EmailActived, user.PhoneActived, user.Status,
                Escape(user.TaxCode), user.UserType,user.ServiceId);

            // The extend row takes the new user's id by selecting p_cuser on username and
            // password, so it relies on the first statement having inserted earlier in the same
            // transaction. If several rows share that username and password, one extend row is
            // inserted for each match.
            string sqlcextend = @"insert into p_cuser_extend  (id,sex) 
                                    select id,{0} from p_cuser where username='{1}' and password='{2}'";
            sqlcextend = string.Format(sqlcextend, user.Sex, Escape(user.UserName), Escape(user.Password));
            bool success = false;
            try
            {
                // The order matters: the p_cuser insert must come first. Only the boolean from
                // ExecuteSqlTran decides between RetCode 1 and RetCode 0.
                ArrayList sqlStings = new ArrayList { sqlcuser, sqlcextend };
                success = MysqlHelper.ExecuteSqlTran(sqlStings);
                if (success)
                {
                    rm.RetCode = 1;
                    rm.Data = null;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "Fail";
                }

            }
            catch (Exception ex)
            {
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;
                Extense.WriteLog(ex);
            }

            return rm;
        }

        /// <summary>
        /// Returns the raw joined DataTable rather than a RetMeg. When password is empty,
        /// byPassword is forced off, so no password condition is ever added for an empty password.
        /// </summary>
        public static DataTable GetUser(string userName, string password = "",bool byPassword=false)
        {
            RetMeg rm = new RetMeg();
            DataTable dt = null;

            // sql receives the WHERE condition, chosen by the shape of userName. A value
            // containing '@' is matched against email, an 11-character value starting with '1'
            // against phoneNo, and anything else against username. For example, '13800000000' goes
            // to phoneNo and 'alice' goes to username.
            string sql = "";


            if (password == "")
            {
                byPassword = false;
            }
            
            ///  根据 ‘@’ 来判断 是使用 邮箱登陆
            if (userName.Contains("@"))
            {
                if (byPassword)
                {
                    // When the password is checked, email login also requires emailActived = 1.
                    sql = "u.email='" + Escape(userName) + "' and u.emailActived = 1";
                }
                else
                {
                    sql = "u.email = '" + Escape(userName) + "'";
                }
                
            }
            else if(userName.Length==11 && userName[0]=='1')
            {
                if (byPassword)
                {
                    // When the password is checked, phone login requires phoneActived = 1.
                    sql = "u.phoneNo='" + Escape(userName) + "' and u.phoneActived = 1";
                }
                else
                {
                    sql = "u.phoneNo = '" + Escape(userName) + "'";
                }
                
            }
            else
            {
                if (byPassword)
                {
                    // When the password is checked, username login also requires emailActived = 1,
                    // the same flag that email login uses.
                    sql = "u.username='" + Escape(userName) + "' and u.emailActived = 1";
                }
                else
                {
                    sql = "u.username = '" + Escape(userName) + "'";
                }
                 
            }
            // The left joins keep the user row even when its county, city, province or extend row
            // is missing; those columns then come back as DBNull. Both u.* and ext.* contribute an
            // id column.
            string s = @"select u.*,cou.name countyname, city.code citycode,city.name cityname,
                    pro.code provincecode ,pro.name provincename, ext.*
                    from p_cuser u left join
                    p_county cou on(u.countycode = cou.code) 
                    left join p_city city  on (cou.citycode=city.code)
                    left join p_province pro on (city.provincecode = pro.code)
                    left join p_cuser_extend ext  on (u.id=ext.id)   
                    where {0} ";

            s = string.Format(s,sql);
            // The password condition is appended after the chosen condition, so it applies to
            // whichever of email, phone or username was matched.
            s = s+(byPassword ? string.Format(" and u.password='{0}' ", Escape(password)) : "");

            try
            {
               // If Query throws, the error is logged and dt keeps its initial null, so callers
               // get null rather than an empty table.
               dt=MysqlHelper.Query(s); 

               Helper.ResultDispatcher(dt, ref rm);                

            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;                 
            }

            return dt;
            
        }

        /// <summary>
        /// Sets lastLoginTime to the server's NOW() on every row with this username. The
        /// affected-row count is neither checked nor returned.
        /// </summary>
        public static void UpdateLastLoginTime(string username)
        {
            RetMeg rm = new RetMeg();
            string sql = string.Format(@"update p_cuser set lastLoginTime = NOW() where username = '{0}'",Escape(username));
            int ret = MysqlHelper.ExecuteSql(sql);
        }

        /// <summary>
        /// Input that fails UserfulFuncs.IsTaxNo returns RetCode 0 before the database is touched.
        /// </summary>
        public static RetMeg GetUserByTaxCode(string taxCode,int machineNo=0)
        {
            RetMeg rm = new RetMeg();
            DataTable dt = new DataTable("userInfoes");

            /// taxCode 不合法
            if (!UserfulFuncs.IsTaxNo(taxCode))
            {
                rm.Data = null;
                rm.RetCode = 0;
                rm.Message = "非法税号";
                return rm;
            }
            // The same {0} fills both the userName and the taxcode conditions, so the query finds
            // only accounts whose username equals their tax code.
            string sql = string.Format(@"select u.*,cou.name countyname, city.code citycode,city.name cityname,
                    pro.code provincecode ,pro.name provincename, ext.*
                    from p_cuser u left join
                    p_county cou on(u.countycode = cou.code) 
                    left join p_city city  on (cou.citycode=city.code)
                    left join p_province pro on (city.provincecode = pro.code)
                    left join p_cuser_extend ext  on (u.id=ext.id)   
                    where userName = '{0}' and taxcode = '{0}' ", Escape(taxCode));
            try
            {
                dt = MysqlHelper.Query(sql);

                // rm's code, message and data are set by Helper.ResultDispatcher from the query
                // result.
                Helper.ResultDispatcher(dt, ref rm);
 
            }
            catch(Exception ex)
            {
               Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;  
            }
            return rm;
        }


        /// <summary>
        /// 查询用户是否已被注册
        /// </summary>
        /// <param name="fieldName">待查找字段名</param>
        /// <param name="fieldValue">待查找字段值 需要主动添加引号,邮箱手机验证 需使用已激活查询</param>
        /// <returns>是否存在</returns>
        public static bool IsRegistered(string fieldName, string fieldValue, bool isActived=false,string activeField="")
        {
            try
            {             

                string sql = string.Format(@"select * from p_cuser where {0}={1}", fieldName,fieldValue);

                // activeField is read only when isActived is true; it adds a clause such as " and
                // emailActived=1 ".
                sql = sql + (isActived ? string.Format(" and {0}=1 ", activeField):"");

                DataTable dt = MysqlHelper.Query(sql);

                // Any matching row counts as registered.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;    
                }
                 
            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
                // An exception is logged and answered with true, so a failed query looks the same
                // to callers as an existing account.
                return true;
            }
            
        }


        /// <summary>
        /// 可以先查找是否存在该用户是否存在                           
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <param name="byPassword">是否需要验证用户密码</param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static RetMeg ModifyUserInfo(string userName,string field,string value,bool byPassword=false,string password = "")
        {
            RetMeg rm = new RetMeg();
            try
            {
                // field and value are placed into the SQL as given, so value must carry its own
                // quotes when it is a string. Only userName and password are escaped.
                string sql = string.Format(@"update p_cuser set {1}={2} where 
                                        userName='{0}'", Escape(userName),field,value);


                sql = sql + (byPassword ? string.Format(" and password='{0}'", Escape(password)) : "");
                int ret =MysqlHelper.ExecuteSql(sql);
                // Success requires exactly one updated row. Zero rows or more than one both give
                // RetCode 0 with the mismatch message.
                if (ret.Equals(1))
                {                     
                    rm.Data = null;
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "用户名密码不匹配";
                }
                 

            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;  
            }

            return rm;
        }

        
        /// <summary>
        /// 根据临时密码修改用户密码，用于用户忘记密码后自动生成的临时密码，11111 之类
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="tempPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public static RetMeg ModifyUserInfoByTempPassword(string userName,string tempPassword,string newPassword)
        {
            RetMeg rm = new RetMeg();

            try
            {
                // Clearing tempPassword in the same statement makes a temporary password work only
                // once: a second call with it matches no row.
                string sql = @"update p_cuser set password='{0}' , tempPassword='' 
                                where userName='{1}' and tempPassword='{2}'";

                sql = string.Format(sql, Escape(newPassword),Escape(userName),Escape(tempPassword));

                int ret = MysqlHelper.ExecuteSql(sql);
                // Exactly one updated row means success. Otherwise the user or temporary password
                // did not match, or the temporary password was already used.
                if (ret.Equals(1))
                {
                    rm.Data = null;
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "密码不匹配，或者已重置密码";
                }

            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
            }

            return rm;

        }

        /// <summary>
        ///  根据用户名 修改相应省份，城市，等等
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="byPassword"></param>
        /// <param name="password"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static RetMeg ModifyUserInfoes(string userName,bool byPassword=false,string password ="",params string[] para)
        {
            RetMeg rm = new RetMeg();

            try
            {
                string sqlparam = "";
                /// 原则上为偶数个
                for(int i=0;i<para.Length;i+=2)
                {
                    // para is read as name/value pairs. For example,
                    // ("countyCode","'110101'","level","2") builds countyCode='110101',level=2,,
                    // and the trailing comma is trimmed below. Values need their own quotes. With
                    // an odd count, para[i + 1] throws, and the catch turns that into RetCode -1.
                    sqlparam += para[i] + "=" + para[i + 1] + ",";
                }

                // An empty para leaves the SET clause empty, so the statement fails and ends in
                // the catch with RetCode -1.
                string sql = string.Format(@"update p_cuser set {1} where 
                                        userName='{0}'", Escape(userName), sqlparam.TrimEnd(new char[] { ',' }));
                sql = sql + (byPassword ? string.Format(" and password='{0}'",Escape(password)) : "");

                int ret = MysqlHelper.ExecuteSql(sql);
                if (ret.Equals(1))
                {                     
                    rm.Data = null;
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "Fail";
                }
                 

            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message; 
            }
             

            return rm;

        }


        public static RetMeg ModifyUserExtendInfoes(string userName,int cUserCount, params string[] para)
        {
            RetMeg rm = new RetMeg();

            try
            {
                /// extend params
                string exsqlparam = "";
                // p_cuser
                string cusqlparam = "";

                /// 原则上为偶数个
                for (int i = 0; i < para.Length; i += 2)
                {
                    // The first cUserCount pairs go to p_cuser and the rest to p_cuser_extend. For
                    // example, cUserCount 1 with ("email","'x'","sex","1") updates email on
                    // p_cuser and sex on p_cuser_extend.
                    if (cUserCount > 0)
                    {
                        cusqlparam += para[i] + "=" + para[i + 1] + ",";
                        cUserCount--;
                    }
                    else
                    {
                        exsqlparam += para[i] + "=" + para[i + 1] + ",";  
                    }
                     
                }

                // Both updates go out as one batch. The extend row is found through the id of the
                // p_cuser row with this username. If either group is empty, its SET clause is
                // empty.
                string sql = string.Format(@"update p_cuser set {1} where 
                                            username='{0}' ;
                                            update p_cuser_extend set {2} 
                                            where id=(select id from p_cuser where userName='{0}')", 
                                            Escape(userName), cusqlparam.TrimEnd(new char[] { ',' }),exsqlparam.TrimEnd(new char[]{','}));
               
                int ret = MysqlHelper.ExecuteSql(sql);
                // Any positive count from ExecuteSql counts as success.
                if (ret > 0)
                {
                    rm.Data = null;
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "Fail";
                }


            }
            catch (Exception ex)
            {
                Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;
            }


            return rm;

        }

        public static RetMeg GetInfoes(string userName,string password,params string[] para)
        {
                RetMeg rm = new RetMeg();

            try
            {
                string sql = "";

                // 只合并SqlParam
                string sqlParam = "";
                // para lists column names that are joined into the select list. For example,
                // ("email","phoneNo") gives select email,phoneNo.
                para.ToList().ForEach(x => sqlParam += x + ",");

                DataTable dt = new DataTable();

                // With a non-empty password, the row matches on either the stored password or the
                // temporary one.
                if (password == "")
                {
                    sql = string.Format("select {1} from p_cuser where username = '{0}'", Escape(userName), sqlParam.TrimEnd(new char[] { ',' }));                    
                }
                else
                {
                   sql = string.Format("select {1} from p_cuser where username = '{0}' and (password = '{2}' or tempPassword = '{2}')", Escape(userName), sqlParam.TrimEnd(new char[] { ',' }),Escape(password));
                }

                dt = MysqlHelper.Query(sql);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The table is renamed before ResultDispatcher fills rm. An empty or null
                    // result is reported here as RetCode 0 instead.
                    dt.TableName = "UserInfoes";
                    Helper.ResultDispatcher(dt, ref rm);                    
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "没有查找到数据";
                }

            }
            catch(Exception ex)
            {
                Extense.WriteLog(ex);
                rm.Data = null;
                rm.RetCode = -1;
                rm.Message = ex.Message;
            }
                   return rm;
        }


        public static RetMeg GetServiceCompanyByServiceID(string serviceID)
        {
            RetMeg rm = new RetMeg();
            try
            {
                // Only the company column of the first view row with this serviceId is returned,
                // placed in rm.Data.
                string sql = @"select company from v_allareasserviceid where serviceId = '{0}' limit 1";
                sql = string.Format(sql, Escape(serviceID));

                DataTable dt = MysqlHelper.Query(sql);
                if(dt != null && dt.Rows.Count > 0)
                {
                    rm.Data = dt.Rows[0]["company"] ;
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "未查询到相应服务单位名称";
                }
                  
            }
            catch(Exception ex)
            {
                // Errors here give RetCode 0 rather than -1 and are not logged.
                rm.Data = null;
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }

            return rm;
            
        }

        




        /// <summary>
        /// 优先级 ： 优先查找企业服务机构，然后县级服务机构，即匹配到前四位的企业服务机构，其次为县级服务机构
        /// 若没有则返回0 
        /// </summary>
        /// <param name="taxCode"></param>
        /// <returns></returns>
        public static RetMeg GetServiceIDByTaxCode(string taxCode)
        {
            RetMeg rm = new RetMeg();

            try
            {
                // The CASE first takes the serviceID of a p_company row with this exact tax code.
                // Failing that, it takes the serviceID of a p_county row whose code shares the
                // first four characters with the tax code. Otherwise it returns 0. For example,
                // tax code '1234...' matches a county code beginning '1234'.
                string sql = @"select 
                                        (case 
		                                    when (select serviceID from p_company where taxcode = '{0}' limit 1) is not null 
		                                    then (select serviceID from p_company where taxcode = '{0}' limit 1)
		                                    when (select serviceID from p_county where substr(`code`,1,4) = substr('{0}',1,4) limit 1) is not NULL		
		                                    then (select serviceID from p_county where substr(`code`,1,4) = substr('{0}',1,4) limit 1)
		                                    else 0
                                        end) as serviceID
                                    from p_cuser limit 1";
                sql = string.Format(sql, Escape(taxCode));

                DataTable dt = MysqlHelper.Query(sql);

                // The scalar CASE is selected from p_cuser only to produce one row. An empty
                // p_cuser table therefore returns no row and RetCode 0, even when a service ID
                // exists.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // rm.Data holds the chosen serviceID, or 0 when neither lookup matched.
                    rm.Data = dt.Rows[0][0];
                    rm.RetCode = 1;
                    rm.Message = "Success";
                }
                else
                {
                    rm.Data = null;
                    rm.RetCode = 0;
                    rm.Message = "未查询到相应的服务ID";
                }

            }
            catch(Exception ex)
            {
                // Errors give RetCode 0, the same code as "not found", and are not logged.
                rm.Data = null;
                rm.RetCode = 0;
                rm.Message = ex.Message;
            }

            return rm;
            
        }

        

    }
}
