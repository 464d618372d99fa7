using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using DBHelper;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Model;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 本地用户表（MicroTaxU.User）：登录后保存用户，修改密码后更新密码。
    /// 表中的账号不带"(金税盘)"后缀。
    /// </summary>
    public class UserBll
    {
        private const string Columns = "id, UserName, Password, CompanyFullName, CompanyShortName, TaxCode";

        public List<User> GetUserById(string id)
        {
            return ReflectionClass<User>.ConverToModel(DataHelper.Instance.GetDataTable("select " + Columns + " from User where id=@id", "MicroTaxU", new SQLiteParameter("@id", id))).ToList();
        }

        public bool AddUser(User user)
        {
            return DataHelper.Instance.Update("insert into User (" + Columns + ") values (@id, @UserName, @Password, @CompanyFullName, @CompanyShortName, @TaxCode)", "MicroTaxU", Parameters(user));
        }

        public bool UpdateUser(User user)
        {
            return DataHelper.Instance.Update("update User set UserName=@UserName, Password=@Password, CompanyFullName=@CompanyFullName, CompanyShortName=@CompanyShortName, TaxCode=@TaxCode where id=@id", "MicroTaxU", Parameters(user));
        }

        public bool updatepwd(string userName, string pwd)
        {
            return DataHelper.Instance.Update("update User set Password=@Password where UserName=@UserName", "MicroTaxU",
                new SQLiteParameter("@Password", pwd), new SQLiteParameter("@UserName", userName.Replace("(金税盘)", "")));
        }

        private static SQLiteParameter[] Parameters(User user)
        {
            return new[]
            {
                new SQLiteParameter("@id", user.id),
                new SQLiteParameter("@UserName", user.UserName),
                new SQLiteParameter("@Password", user.Password),
                new SQLiteParameter("@CompanyFullName", user.CompanyFullName),
                new SQLiteParameter("@CompanyShortName", user.CompanyShortName),
                new SQLiteParameter("@TaxCode", user.TaxCode)
            };
        }
    }
}
