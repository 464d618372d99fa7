using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Page.Common;

namespace LoginInformation
{
    /// <summary>
    /// 设置金税盘账户的密码（首次金税盘登录时）
    /// </summary>
    public partial class UpdataPwd : UserControl
    {
        private Window _win;
        /// <summary>
        /// 密码是否设置成功
        /// </summary>
        public bool isSuccess;
        /// <summary>
        /// 设置的明文密码
        /// </summary>
        public string _clearTextPassword = string.Empty;

        public UpdataPwd(Window win, string taxCode)
        {
            InitializeComponent();
            _win = win;
            tbTaxCode.Text = "税号：" + taxCode;
        }

        private void btn_OKClick(object sender, RoutedEventArgs e)
        {
            string message;
            if (pwb_Password.Password != pwb_PasswordAgain.Password)
            {
                txtblock_labelPrompt.Text = "两次输入的密码不一致";
                return;
            }
            if (pwb_Password.Password.Length < 6)
            {
                txtblock_labelPrompt.Text = "密码长度不能少于6位";
                return;
            }
            if (PassWordHelper.JudgePasswordLevel(pwb_Password.Password, out message) != PassWordHelper.PasswordLevel.Normal)
            {
                txtblock_labelPrompt.Text = message;
                return;
            }
            // 金税盘登录后的账户及其（空）密码
            DRASATRA.Common.Model.User user = Linker.Linker.Instance.GetClientUserInfo();
            string oldPwd = Linker.Linker.Instance.GetDecryptedPassword(user.Password);
            if (Linker.Linker.Instance.ResetPassword(user.UserName, oldPwd, pwb_Password.Password) != 0)
            {
                txtblock_labelPrompt.Text = Linker.Linker.Instance.GetLastErrorMessage();
                return;
            }
            _clearTextPassword = pwb_Password.Password;
            Linker.Linker.Instance.UpdateUserPassword(Linker.Linker.Instance.GetEncryptedPassword(_clearTextPassword));
            isSuccess = true;
            _win.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
