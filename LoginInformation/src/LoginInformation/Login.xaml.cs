using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DRASATRA.Common.Model;
using LoginInformation.BLL;
using LoginInformation.Common;
using MISDA.InvoiceSystem.GoldTax;

namespace LoginInformation
{
    /// <summary>
    /// 用户登录：账号密码或金税盘登录，记住用户和自动登录，成功后关闭所在窗口
    /// </summary>
    public partial class Login : UserControl
    {
        private Window _win;
        private string sysConfigpath = AppDomain.CurrentDomain.BaseDirectory + @"config\sys\SysConfig.ini";
        private string xmlPath = AppDomain.CurrentDomain.BaseDirectory + @"config\user\UserInfoList.xml";
        private UserBll userbll = new UserBll();
        /// <summary>
        /// 登录的用户；UserName 为 null 表示未登录就关闭了窗口
        /// </summary>
        public User _user = new User();
        /// <summary>
        /// 是否金税盘登录
        /// </summary>
        public bool _isGoldenPlateLogin;

        public Login(Window win)
        {
            InitializeComponent();
            _win = win;
            // 带出上次登录的账号（金税盘登录的除外），记住密码时带出密码
            string userName = INIHelper.Read("UserName", "Value", sysConfigpath);
            string password = INIHelper.Read("Password", "Value", sysConfigpath);
            if (!userName.Contains("(金税盘)"))
            {
                tbUserName.Text = userName;
                cbRememberPassword.IsChecked = INIHelper.Read("ForgotPassword", "Value", sysConfigpath).Equals("True", StringComparison.CurrentCultureIgnoreCase);
                cbAutoLogin.IsChecked = INIHelper.Read("IsAutoLogin", "Value", sysConfigpath).Equals("True", StringComparison.CurrentCultureIgnoreCase);
                if (cbRememberPassword.IsChecked == true && password.Length > 0)
                {
                    pbPassword.Password = Linker.Linker.Instance.GetDecryptedPassword(password);
                }
            }
        }

        /// <summary>
        /// 账号密码登录
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            string userName = tbUserName.Text.Trim();
            if (userName.Length == 0 || pbPassword.Password.Length == 0)
            {
                tbPrompt.Text = "请输入用户名和密码";
                return;
            }
            if (Linker.Linker.Instance.Login(userName, pbPassword.Password) != 0)
            {
                tbPrompt.Text = Linker.Linker.Instance.GetLastErrorMessage();
                return;
            }
            User user = Linker.Linker.Instance.GetClientUserInfo();
            user.Password = Linker.Linker.Instance.GetEncryptedPassword(pbPassword.Password);
            user.IstaxCard = 0;
            bool autoLogin = cbAutoLogin.IsChecked == true;
            LoginSucceeded(user, userName, cbRememberPassword.IsChecked == true || autoLogin, autoLogin);
        }

        /// <summary>
        /// 金税盘登录；首次登录（返回 100）时先设置账户密码
        /// </summary>
        private void btnTaxLogin_Click(object sender, RoutedEventArgs e)
        {
            GoldTaxDisk goldTaxDisk = new GoldTaxDisk();
            if (!goldTaxDisk.GetInfo())
            {
                tbPrompt.Text = "未检测到金税盘";
                return;
            }
            int reInt = Linker.Linker.Instance.LoginTax(goldTaxDisk.TaxCode, goldTaxDisk.MachineNO.ToString(), goldTaxDisk.CompanyName,
                                                        goldTaxDisk.RegionZone, goldTaxDisk.OldTaxCode, goldTaxDisk.DiskNO);
            if (reInt != 0 && reInt != 100)
            {
                tbPrompt.Text = Linker.Linker.Instance.GetLastErrorMessage();
                return;
            }
            string clearTextPassword = null;
            if (reInt == 100)
            {
                BaseForm.MainWindow mainwindow = new BaseForm.MainWindow("设置金税盘账户密码");
                UpdataPwd swupdatapwd = new UpdataPwd(mainwindow, goldTaxDisk.TaxCode);
                mainwindow.GetGrid().Children.Add(swupdatapwd);
                mainwindow.Width = 360;
                mainwindow.Height = 300;
                mainwindow.ShowDialog();
                clearTextPassword = swupdatapwd.isSuccess ? swupdatapwd._clearTextPassword : string.Empty;
            }
            User user = Linker.Linker.Instance.GetClientUserInfo();
            if (clearTextPassword != null)
            {
                user.Password = Linker.Linker.Instance.GetEncryptedPassword(clearTextPassword);
            }
            user.IstaxCard = 1;
            _isGoldenPlateLogin = true;
            LoginSucceeded(user, goldTaxDisk.TaxCode + "(金税盘)", true, true);
        }

        /// <summary>
        /// 记住登录（SysConfig.ini、UserInfoList.xml）、写入本地用户表，然后关闭窗口
        /// </summary>
        private void LoginSucceeded(User user, string loginName, bool rememberPassword, bool autoLogin)
        {
            string pwd = rememberPassword ? user.Password : string.Empty;
            INIHelper.Write("UserName", "Value", loginName, sysConfigpath);
            INIHelper.Write("Password", "Value", pwd, sysConfigpath);
            INIHelper.Write("ForgotPassword", "Value", rememberPassword.ToString(), sysConfigpath);
            INIHelper.Write("IsAutoLogin", "Value", autoLogin.ToString(), sysConfigpath);
            INIHelper.Write("ServiceId", "Value", user.ServiceId.ToString(), sysConfigpath);
            INIHelper.Write("ServiceCompany", "Value", user.ServiceCompany, sysConfigpath);

            XDocument xmldoc = XDocument.Load(xmlPath);
            xmldoc.Root.Elements("UserInfo").Where(o => (string)o.Element("UserName") == loginName).Remove();
            xmldoc.Root.Add(new XElement("UserInfo", new XElement("UserName", loginName), new XElement("UserPassword", pwd),
                new XElement("IsAutoLogin", autoLogin.ToString()), new XElement("IsRememberPassword", rememberPassword.ToString())));
            xmldoc.Save(xmlPath);

            if (userbll.GetUserById(user.id).Count <= 0)
            {
                userbll.AddUser(user);
            }
            else
            {
                userbll.UpdateUser(user);
            }
            // 界面显示的金税盘账号带后缀，本地用户表中不带
            if (user.IstaxCard == 1)
            {
                user.UserName = user.UserName + "(金税盘)";
            }
            _user = user;
            _win.Close();
        }
    }
}
