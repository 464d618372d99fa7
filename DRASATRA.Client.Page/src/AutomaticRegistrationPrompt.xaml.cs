/*
 * Shows the password given at automatic registration and lets the user copy it. It can also open a
 * modal password-change dialog, owned by the main window, for the stored user name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 自动注册时提示密码
    /// </summary>
    public partial class AutomaticRegistrationPrompt : UserControl
    {
        private Window _win;
        private MainWindow _mainWindow;
        /// <summary>
        /// User name handed to the password-change control.
        /// </summary>
        private string _userName = "";

        public AutomaticRegistrationPrompt(Window win, MainWindow mainWindow, string userName, string passWord)
        {
            InitializeComponent();
            _userName = userName;
            this._win = win;
            this._mainWindow = mainWindow;
            txtPassword.Text = passWord;
        }

        private void lblCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the password with surrounding whitespace removed.
            Clipboard.SetDataObject(txtPassword.Text.Trim());
        }

        private void btnUpdataPwd_Click(object sender, RoutedEventArgs e)
        {
            // The prompt closes first; ShowDialog below then blocks until the change dialog is
            // closed.
            _win.Close();
            BaseForm win = new BaseForm("密码修改");
            Grid gridMd = win.GetGrid();
            ChangePasswordDialogForJSPUser control = new ChangePasswordDialogForJSPUser(this._userName);
            win.Owner = _mainWindow;
            win.ShowInTaskbar = false;
            gridMd.Children.Add(control);
            win.Height = 240;
            win.Width = 400;
            win.ShowDialog();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }
    }
}
