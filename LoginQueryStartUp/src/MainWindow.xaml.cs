/*
 * Acts as a login panel hosted inside a BaseForm.MainWindow, checking the typed password against a
 * Base64-encoded entry in an INI file beside the executable. The constructor may first rewrite
 * that stored entry, but only when a second INI file holds two expected values. A matching
 * password sets isLoginSuccess and runs current-year data initialization. The host window closes
 * only when that initialization returns one expected status; other statuses are turned into
 * message boxes by showErrorCode. The remaining buttons open modal host windows holding the
 * password-change, former-years and sending-out pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TransData;
using Utilities;



namespace LoginQueryStartUp
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : UserControl
    {
        /// <summary>
        /// Host window that btnLogin_Click and btnCancel_Click close. It is assigned after
        /// PasswordExist runs in the constructor, so the startup check must not rely on it.
        /// </summary>
        private BaseForm.MainWindow main = null;
        /// <summary>
        /// Becomes true as soon as the password matches, even if data initialization then fails.
        /// Nothing in this class sets it back to false.
        /// </summary>
        public bool isLoginSuccess = false;
        public MainWindow(BaseForm.MainWindow _main)
        {
            InitializeComponent();
            PasswordExist();
            this.main = _main;
        }
        /// <summary>
        /// Writes only when PasswordExistence returns true and the INI file already exists. It
        /// stores the encoded table string under the same section and key that btnLogin_Click
        /// reads, so that string becomes the password accepted at login.
        /// </summary>
        private void PasswordExist()
        {
            if (PasswordExistence())
            {
                string path = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(0);
                IniFile tr = new IniFile(path);
                Base64Codec codec = new Base64Codec();
                if (System.IO.File.Exists(path))
                {
                    tr.WriteValue(StringTable.Get(24), StringTable.Get(24), codec.Encode(StringTable.Get(236)));

                }
            }
        }
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            string path = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(0);
            IniFile tr = new IniFile(path);
            Base64Codec codec = new Base64Codec();
            // Both sides are compared in encoded form, which works because Base64 encoding is
            // deterministic: the same typed text always yields the same stored string.
            if (codec.Encode(pswdBox.Password) == tr.ReadValue(StringTable.Get(24), StringTable.Get(24)))
            {
                this.isLoginSuccess = true;
                // Starts empty so the catch block still has a value to pass. If
                // InitializeCurrentYearData throws, status is still "" when showErrorCode receives
                // it.
                string status = "";
                try
                {
                    status = TransData.TransData_FormerYears_Launcher.InitializeCurrentYearData();
                    // Only this status clears the box and closes the host. Any other status leaves
                    // the panel open so the user can retry.
                    if (status == StringTable.Get(252))
                    {
                        pswdBox.Clear();
                        main.Close();
                    }
                    else
                    {
                        showErrorCode(status);

                    }
                }
                catch (Exception)
                {
                    showErrorCode(status);

                }
            }
            else
            {
                // A wrong password clears the box and keeps the window open; no initialization is
                // attempted.
                MessageBox.Show(StringTable.Get(264));
                pswdBox.Clear();
                return;
            }
        }
        /// <summary>
        /// Compares status with each table string in turn, and the first match shows its paired
        /// message. One status returns without any message, and a status matching none gets a
        /// catch-all message.
        /// </summary>
        private void showErrorCode(string status)
        {
            if (status == StringTable.Get(300))
            {
                MessageBox.Show(StringTable.Get(306));
            }
            else if (status == StringTable.Get(330))
            {
                MessageBox.Show(StringTable.Get(342));
            }
            else if (status == StringTable.Get(364))
            {
                MessageBox.Show(StringTable.Get(376));
            }
            else if (status == StringTable.Get(396))
            {
                MessageBox.Show(StringTable.Get(408));
            }
            else if (status == StringTable.Get(428))
            {
                MessageBox.Show(StringTable.Get(440));
            }
            else if (status == StringTable.Get(460))
            {
                MessageBox.Show(StringTable.Get(472));
            }
            else if (status == StringTable.Get(500))
            {
                MessageBox.Show(StringTable.Get(512));
            }
            else if (status == StringTable.Get(536))
            {
                return;
            }
            else
            {
                MessageBox.Show(StringTable.Get(548));
            }
        }



        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            main.Close();
        }

        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes. The page receives the dialog instance it
            // is hosted in.
            BaseForm.MainWindow dialog = new BaseForm.MainWindow(StringTable.Get(562));
            Grid dialogGrid = dialog.GetGrid();
            ChangePassword page = new ChangePassword(dialog);
            dialogGrid.Children.Add(page);
            dialog.Height = 300;
            dialog.Width = 300;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Reads a separate INI file from the one used for login. It returns true only when that
        /// file exists and both the first and second values read equal their expected table
        /// strings; a missing file returns false.
        /// </summary>
        private bool PasswordExistence()
        {
            bool result = false;
            string path = "";
            string encrptyPassword = "";
            string defaultPasswordEncypt = "";
            string CodeVersion = "";
            string startcommand = "";
            string defaultCodeVersion = "";
            path = System.AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(574);
            IniFile tr = new IniFile(path);

            if (System.IO.File.Exists(path))
            {
                encrptyPassword = tr.ReadValue(StringTable.Get(606), StringTable.Get(626));
                defaultPasswordEncypt = tr.ReadValue(StringTable.Get(646), StringTable.Get(668));
                CodeVersion = tr.ReadValue(StringTable.Get(690), StringTable.Get(708));
                startcommand = tr.ReadValue(StringTable.Get(606), StringTable.Get(726));
                defaultCodeVersion = tr.ReadValue(StringTable.Get(646), StringTable.Get(754));

                if (encrptyPassword == StringTable.Get(784) && defaultPasswordEncypt == StringTable.Get(300))
                {
                    result = true;
                }
                else
                {
                    result = false;

                }
            }
            return result;
        }

        private void btnFormerData_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal host sized 750 by 500 holding the former-years page; control returns
            // here only after it closes.
            BaseForm.MainWindow dialog = new BaseForm.MainWindow(StringTable.Get(796));
            MainForm.FormerYearsInvoiceManagement page = new MainForm.FormerYearsInvoiceManagement();
            Grid dialogGrid = dialog.GetGrid();
            dialogGrid.Children.Add(page);
            dialog.Height = 500;
            dialog.Width = 750;
            dialog.ShowDialog();
        }

        private void btnSendingOut_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as btnFormerData_Click, but hosts the sending-out page at 650 by 450.
            BaseForm.MainWindow dialog = new BaseForm.MainWindow(StringTable.Get(812));
            MainForm.InvoiceSendingDataOut page = new MainForm.InvoiceSendingDataOut();
            Grid dialogGrid = dialog.GetGrid();
            dialogGrid.Children.Add(page);
            dialog.Height = 450;
            dialog.Width = 650;
            dialog.ShowDialog();
        }
    }
}
