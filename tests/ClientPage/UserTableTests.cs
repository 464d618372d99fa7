using System.Linq;
using DRASATRA.Common.Model;
using LoginInformation.BLL;
using Xunit;

namespace Tests.ClientPage
{
    [Collection("DataHelper")]
    public class UserTableTests : DataHelperTest
    {

        /// <summary>
        /// Login stores the user once by id and updates it later; a password change by the
        /// displayed name (with the tax-disk suffix) reaches the stored name without it.
        /// </summary>
        [Fact]
        public void Login_stores_the_user_and_a_password_change_reaches_it()
        {
            var bll = new UserBll();
            Assert.Empty(bll.GetUserById("7"));
            Assert.True(bll.AddUser(new User { id = "7", UserName = "91320000X", Password = "p1", TaxCode = "91320000X" }));
            Assert.True(bll.UpdateUser(new User { id = "7", UserName = "91320000X", Password = "p2", CompanyShortName = "示例" }));
            Assert.True(bll.updatepwd("91320000X(金税盘)", "p3"));

            var user = bll.GetUserById("7").Single();
            Assert.Equal("p3", user.Password);
            Assert.Equal("示例", user.CompanyShortName);
        }
    }
}
