/*
 * Dialog content for changing a password without typing the current one: the old password comes
 * from the client user record held by Linker and is passed through its decryption call.
 * changePassword checks the two new-password entries, resets the password through Linker, then
 * stores the encrypted new password in the user XML, SysConfig.ini, the UserBll store and the
 * Linker session before closing the host window. btn_OKClick wraps this, offering the proxy
 * settings form and one retry when the failure mentions "Unauthorized". strClearTextPassword hands
 * the new password from changePassword to ModifyUserXML.
 */
using System;
using System.IO;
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
using System.Xml;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 修改密码控件
    /// </summary>
    public partial class ChangePasswordDialogForJSPUser : UserControl
    {
        #region 私有变量
        /// <summary>
        /// Its Password value is overwritten with the encrypted new password after a successful
        /// reset.
        /// </summary>
        string sysConfigpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\sys\\SysConfig.ini");
        /// <summary>
        /// ModifyUserXML updates the UserPassword node for each entry in this file whose UserName
        /// matches.
        /// </summary>
        string xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\user\\UserInfoList.xml");
        /// <summary>
        /// Caller's name, possibly with the bracketed suffix; only the server call receives it
        /// stripped.
        /// </summary>
        private string strUserName = "";
        /// <summary>
        /// Set after validation and read by ModifyUserXML; while empty, the XML node keeps its old
        /// value.
        /// </summary>
        private string strClearTextPassword = string.Empty;
        LoginInformation.BLL.UserBll userbll = new LoginInformation.BLL.UserBll();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChangePasswordDialogForJSPUser(string username)
        {
            InitializeComponent();
            strUserName = username;
        }

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the new-password box because this dialog has no current-password
            // field.
            this.pwb_NewPassword.Focus();
        }
        /// <summary>
        /// 获取当前控件所在的窗体
        /// </summary>
        /// <returns>当前控件的父窗体</returns>
        private Window GetWindow()
        {
            //获取父控件，即当前所在的窗体
            Grid parentGrid = this.Parent as Grid;
            // Assumes the control is inside a Grid. The outermost of the nested Grids supplies the
            // parent that is cast to Window.
            while (parentGrid.Parent is Grid)
            {
                parentGrid = parentGrid.Parent as Grid;
            }
            return parentGrid.Parent as Window;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void changePassword()
        {
            // Resetting both values first means a failed attempt cannot leave a previous
            // clear-text password for ModifyUserXML.
            this.txtblock_labelPrompt.Text = "";
            strClearTextPassword = "";
            string message = string.Empty;
            // The checks stop at the first failure and show its message. No check compares the new
            // password with the old one before the server call.
            if (this.pwb_NewPassword.Password != this.pwb_NewPasswordAgain.Password)
            {
                this.txtblock_labelPrompt.Text = "两次输入的新密码不一致";
                return;
            }
            if (pwb_NewPassword.Password.Length < 6)
            {
                this.txtblock_labelPrompt.Text = "新密码长度不能少于6位";
                return;
            }
            // Any strength level other than Normal blocks the change and shows the helper's
            // reason.
            PassWordHelper.PasswordLevel level = PassWordHelper.JudgePasswordLevel(pwb_NewPassword.Password, out message);
            if (level != PassWordHelper.PasswordLevel.Normal)
            {
                this.txtblock_labelPrompt.Text = message;
                return;
            }
            // Spaces and the bracketed suffix are removed only for the server call.
            string username = strUserName.Trim().Replace("(金税盘)", "");
            string newpwd = pwb_NewPassword.Password;
            strClearTextPassword = newpwd;
            if (string.IsNullOrEmpty(newpwd))
            {

                this.txtblock_labelPrompt.Text = string.Format("用户{0}不存在！", username);
                return;
            }
            try
            {

                // The stored user record supplies the old password, so the reset depends on Linker
                // already holding the logged-in user.
                DRASATRA.Common.Model.User user = Linker.Linker.Instance.GetClientUserInfo();
                string oldPW = Linker.Linker.Instance.GetDecryptedPassword(user.Password);
                // Zero means success; otherwise the server's reason is shown from Linker's last
                // error.
                int resetRes = Linker.Linker.Instance.ResetPassword(username, oldPW, newpwd);
                if (!resetRes.Equals(0))
                {
                    this.txtblock_labelPrompt.Text = Linker.Linker.Instance.GetLastErrorMessage();
                    return;
                }
                else
                {
                    // Persisted in order: XML, INI, UserBll, Linker session. A later failure
                    // leaves the earlier writes in place and is rethrown to btn_OKClick.
                    string decp = Linker.Linker.Instance.GetEncryptedPassword(this.strClearTextPassword);
                    ModifyUserXML(strUserName);

                    //写本地文件————Config/sys/SysConfig.ini
                    INIHelper.Write("Password", "Value", decp, sysConfigpath);
                    userbll.updatepwd(strUserName, decp);

                    Linker.Linker.Instance.UpdateUserPassword(decp);

                    System.Windows.Forms.MessageBox.Show("修改密码成功", "结果提示");

                    // Closing through DialogResult requires the host window to have been opened
                    // with ShowDialog.
                    Window win = GetWindow();
                    win.DialogResult = true;
                }


            }
            catch (Exception ce)
            {

                // Rethrown so that btn_OKClick can choose between the proxy prompt and a plain
                // warning.
                throw ce;
            }
        }

        /// <summary>
        /// 确定按钮单击
        /// </summary>
        private void btn_OKClick(object sender, RoutedEventArgs e)
        {
            // Only exceptions escape changePassword; validation messages stay in the prompt text.
            try
            {
                changePassword();
            }
            catch (Exception ex)
            {

                // Only "Unauthorized" failures lead to the proxy prompt and one retry; other
                // exceptions are shown to the user.
                if (ex.Message.IndexOf("Unauthorized") != -1)
                {
                    // Relative to the current working directory, not the application base
                    // directory.
                    string networkSetIniPath = new DirectoryInfo("./").FullName + @"Config\sys\NetworkSet.ini";//自定义设置
                    string agentType = INIHelper.Read("agentType", "Value", networkSetIniPath);
                    String dditProtocol = "";
                    String dditProxy = "";
                    // Proxy settings are offered only when agentType is not "1" and the browser
                    // has a proxy configured.
                    if (!agentType.Equals("1") && NetProxyHelper.DidBrowserSetNetProxy(ref dditProtocol, ref dditProxy))
                    {
                        BaseForm form = new BaseForm("网络设置");
                        Grid grid = form.GetGrid();
                        WebBrowserUPSet proxypage = new WebBrowserUPSet(form);
                        grid.Children.Add(proxypage);
                        form.Width = 400;
                        form.Height = 300;
                        // Blocks until the settings form closes, then tries the change exactly
                        // once more.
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
        /// 修改XML里面的密码
        /// </summary>
        /// <param name="Uname"></param>
        private void ModifyUserXML(string Uname)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Disables resolution of external resources while the file loads.
                doc.XmlResolver = null;
                doc.Load(xmlPath);
                XmlNodeList uNList = doc.SelectNodes("//UserName");
                if (uNList != null)
                {
                    foreach (XmlNode item in uNList)
                    {
                        // A stored name matches with or without the bracketed suffix.
                        if (item.InnerText.Equals(Uname) || item.InnerText.Equals(Uname + "(金税盘)"))
                        {
                            // If a matching entry lacks UserPassword, the method returns before
                            // saving, and all in-memory edits are dropped.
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
                // Written once after the loop; exceptions are shown and swallowed, so the caller
                // continues.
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
            // Cancel reports true as well, the same value as a successful change.
            win.DialogResult = true;


        }
    }
}
