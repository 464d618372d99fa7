/*
 * Dialog content that lets a user change their password by typing the current password and the new
 * one twice. The OK handler runs changePassword, which checks the inputs locally and then asks
 * Linker to reset the password on the server. On success it stores the encrypted new password in
 * the user XML list, SysConfig.ini, the UserBll store and the Linker session, then closes the host
 * window. A failure whose message mentions "Unauthorized" may open a proxy settings form and retry
 * once. strClearTextPassword carries the new password from changePassword into ModifyUserXML, so
 * it must be set before that call.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Constant;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using DRASATRA.Client.Page.ViewModel;
using DRASATRA.Common;
using DRASATRA.Toolkit.NetProxyHelper;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 修改密码控件
    /// </summary>
    public partial class ChangePasswordDialog : UserControl
    {
        #region 私有变量
        /// <summary>
        /// INI file whose Password value receives the encrypted new password after a successful
        /// reset.
        /// </summary>
        string sysConfigpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\sys\\SysConfig.ini");
        /// <summary>
        /// User list; ModifyUserXML rewrites the UserPassword node beside each matching UserName
        /// element in it.
        /// </summary>
        string xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\user\\UserInfoList.xml");
        /// <summary>
        /// Name given by the caller, possibly with the bracketed suffix; changePassword strips the
        /// suffix only for the server call, while ModifyUserXML and updatepwd receive it as given.
        /// </summary>
        private string strUserName = "";
        /// <summary>
        /// New password in clear text; it is emptied at the start of each attempt and set only
        /// after the local checks pass. ModifyUserXML skips the XML write while it is empty.
        /// </summary>
        private string strClearTextPassword = string.Empty;
        LoginInformation.BLL.UserBll userbll = new LoginInformation.BLL.UserBll();

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChangePasswordDialog(string username)
        {
            InitializeComponent();
            strUserName = username;
        }

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts typing in the current-password box, the first field the checks read.
            this.pwb_CurPassword.Focus();
        }

        /// <summary>
        /// 获取当前控件所在的窗体
        /// </summary>
        /// <returns>当前控件的父窗体</returns>
        private Window GetWindow()
        {
            //获取父控件，即当前所在的窗体
            Grid parentGrid = this.Parent as Grid;
            // The control must sit inside a Grid. Nested Grids are climbed until the parent is
            // something else, and that element is returned cast to Window, or null if it is not a
            // Window.
            while (parentGrid.Parent is Grid)
            {
                parentGrid = parentGrid.Parent as Grid;
            }
            return parentGrid.Parent as Window;
        }

        /// <summary>
        /// 确定按钮单击
        /// </summary>
        private void btn_OKClick(object sender, EventArgs e)
        {
            // Validation problems do not throw; they only set the prompt text. Only failures from
            // the server call and the persistence steps reach the catch.
            try
            {
                changePassword();
            }
            catch (Exception ex)
            {

                // Only a failure whose message holds "Unauthorized" leads to the proxy prompt; any
                // other exception from changePassword is shown as a warning.
                if (ex.Message.IndexOf("Unauthorized") != -1)
                {
                    // Resolved against the process's current directory, which can differ from the
                    // base directory used for the other paths.
                    string networkSetIniPath = new DirectoryInfo("./").FullName + @"Config\sys\NetworkSet.ini";//自定义设置
                    string agentType = INIHelper.Read("agentType", "Value", networkSetIniPath);
                    String dditProtocol = "";
                    String dditProxy = "";
                    // The proxy form is offered only when agentType is not "1" and the system
                    // browser reports a proxy; otherwise the original message is shown.
                    if (!agentType.Equals("1") && NetProxyHelper.DidBrowserSetNetProxy(ref dditProtocol, ref dditProxy))
                    {  
                        BaseForm form = new BaseForm("网络设置");
                        Grid grid = form.GetGrid();
                        WebBrowserUPSet proxypage = new WebBrowserUPSet(form);
                        grid.Children.Add(proxypage);
                        form.Width = 400;
                        form.Height = 300;
                        // ShowDialog blocks until the settings form closes. changePassword then
                        // runs exactly once more, and a second failure is only shown, not retried.
                        form.ShowDialog();
                        try
                        {
                            changePassword();
                        }
                        catch (Exception exp)
                        {
                            System.Windows.Forms.MessageBox.Show(exp.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void changePassword()
        {
            // Clears the previous prompt and the clear-text copy so that a failed attempt leaves
            // no stale value for ModifyUserXML.
            this.txtblock_labelPrompt.Text = "";
            strClearTextPassword = "";
            
              string message = string.Empty;
        
            // The checks run in order and stop at the first failure, showing its message. For
            // example, "abc12" typed identically twice still fails the length check, because 5 <
            // 6.
            if (this.pwb_NewPassword.Password != this.pwb_NewPasswordAgain.Password)
            {
                this.txtblock_labelPrompt.Text = "两次输入的新密码不一致";
                return;
            }
            //新密码小于6位的时候
            if (pwb_NewPassword.Password.Length < 6)
            {
                this.txtblock_labelPrompt.Text = "新密码长度不能少于6位";
                return;
            }
            // Plain string equality, so a new password that differs from the old one only in case
            // passes this check.
            if (this.pwb_NewPassword.Password.Equals(this.pwb_CurPassword.Password))
            {
                this.txtblock_labelPrompt.Text = "当前输入的新密码和旧密码相同";
                return;
            }
            // The helper fills message with its reason; any level other than Normal blocks the
            // change.
            PassWordHelper.PasswordLevel level = PassWordHelper.JudgePasswordLevel(pwb_NewPassword.Password, out message);
            if (level != PassWordHelper.PasswordLevel.Normal)
            {
                this.txtblock_labelPrompt.Text = message;
                return;
            }
            // Leading and trailing spaces and the bracketed suffix are removed, so the server
            // receives the bare account name.
            string username = strUserName.Trim().Replace("(金税盘)", "");

            string newpwd = pwb_NewPassword.Password;
            strClearTextPassword = newpwd;

            // An empty current password stops here with the user-not-found prompt, after the
            // clear-text copy has already been set.
            if (string.IsNullOrEmpty(pwb_CurPassword.Password))
            {

                this.txtblock_labelPrompt.Text = string.Format("用户{0}不存在！", username);
                return;
            }
            try
            {
                int resetRes = 0;

                // A nonzero result means the server refused the change; the reason is read from
                // Linker's last error immediately after the call.
                resetRes = Linker.Linker.Instance.ResetPassword(username, pwb_CurPassword.Password, pwb_NewPassword.Password);
                
                string errorMessage = Linker.Linker.Instance.GetLastErrorMessage();
                if (!resetRes.Equals(0))
                {
                    this.txtblock_labelPrompt.Text = errorMessage; 
                    return;
                }
                else
                {
                    // The same encrypted value is written in this order: user XML (which encrypts
                    // again by itself), INI, UserBll, Linker session. A failure in one of the
                    // later steps leaves the earlier ones already written.
                    string decp = Linker.Linker.Instance.GetEncryptedPassword(this.strClearTextPassword);
                    ModifyUserXML(strUserName);

                    //写本地文件————Config/sys/SysConfig.ini
                    INIHelper.Write("Password", "Value", decp, sysConfigpath);

                    userbll.updatepwd(strUserName, decp);

                    Linker.Linker.Instance.UpdateUserPassword(decp);
                    System.Windows.Forms.MessageBox.Show("修改密码成功", "结果提示");

                    // Setting DialogResult closes the host window; WPF allows this only for a
                    // window opened with ShowDialog.
                    Window win = GetWindow();
                    win.DialogResult = true;
                }


            }
            catch (Exception ce)
            {

                // Passes the failure to btn_OKClick, which decides between the proxy prompt and a
                // warning.
                throw ce;
            }

        }
        /// <summary>
        /// 修改XML里面的密码
        /// </summary>
        /// <param name="Uname"></param>
        private void ModifyUserXML(string Uname)
        {
            try
            {
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched during Load.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(xmlPath);
                // Every UserName element at any depth is checked. A name matches with or without
                // the bracketed suffix, and each match gets the new value.
                XmlNodeList uNList = doc.SelectNodes("//UserName");
                if (uNList != null)
                {
                    foreach (XmlNode item in uNList)
                    {
                        if (item.InnerText.Equals(Uname) || item.InnerText.Equals(Uname + "(金税盘)"))
                        {
                            // UserPassword must be a sibling of UserName. If it is missing, the
                            // method returns without saving, so matches already changed in memory
                            // are discarded.
                            XmlNode pwdNode = item.ParentNode.SelectSingleNode("./UserPassword");
                            if (pwdNode == null)
                            {
                                System.Windows.Forms.MessageBox.Show("未在用户信息XML里找到当前用户信息", "用户登录信息XML文件异常");
                                return;
                            }
                            else
                            {
                                if (String.IsNullOrEmpty(strClearTextPassword) == false)
                                {
                                    pwdNode.InnerText = Linker.Linker.Instance.GetEncryptedPassword(this.strClearTextPassword);
                                }
                            }

                        }

                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("未在用户信息XML里找到所有用户信息", "用户登录信息XML文件异常");
                    return;
                }
                // Saved once, after all matches. Load or save errors are shown and not rethrown,
                // so changePassword goes on to write the INI file.
                doc.Save(xmlPath);
            }
            catch (Exception ce)
            {

                System.Windows.Forms.MessageBox.Show(ce.Message);
            }
        }

        /// <summary>
        /// 取消按钮单击
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            //获取父控件，即当前所在的窗体
            Window win = GetWindow();
            // Cancel also sets DialogResult to true, so the caller cannot tell a cancel from a
            // successful change by that value.
            win.DialogResult = true;


        }
    }
}
