/*
 * Changes the stored password from a dialog hosted in a frame window. OK compares the Base64 form
 * of the old password with the value in the INI file beside the executable. If they match and both
 * new entries agree, it saves the encoded new password and closes the frame. Otherwise it shows a
 * message and clears all three boxes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BaseForm;
using TransData;
using Utilities;

namespace LoginQueryStartUp
{
    /// <summary>
    /// Interaction logic for ChangePassword.xaml
    /// </summary>
    public partial class ChangePassword : UserControl
    {
        BaseForm.MainWindow _mainWindow;
        public ChangePassword(BaseForm.MainWindow _main)
        {
            InitializeComponent();
            _mainWindow = _main;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string strFilePath = AppDomain.CurrentDomain.BaseDirectory + StringTable.Get(0);
            IniFile iniqueryServer = new IniFile(strFilePath);
            Base64Codec codec = new Base64Codec();
            // The file holds the Base64 form, so the comparison is made on encoded text.
            if (codec.Encode(pswdBoxOld.Password) == iniqueryServer.ReadValue(StringTable.Get(24), StringTable.Get(24))
                && pswdBoxNew1.Password == pswdBoxNew2.Password)
            {
                iniqueryServer.WriteValue(StringTable.Get(24), StringTable.Get(24), codec.Encode(pswdBoxNew1.Password));
                MessageBox.Show(StringTable.Get(34));
                _mainWindow.Close();                               
            }
            else if(codec.Encode(pswdBoxOld.Password) != iniqueryServer.ReadValue(StringTable.Get(24), StringTable.Get(24)))
            {
                MessageBox.Show(StringTable.Get(52));
                pswdBoxOld.Clear();
                pswdBoxNew1.Clear();
                pswdBoxNew2.Clear();
            }
            else if (pswdBoxNew1.Password != pswdBoxNew2.Password)
            {
                MessageBox.Show(StringTable.Get(90));
                pswdBoxOld.Clear();
                pswdBoxNew1.Clear();
                pswdBoxNew2.Clear();
            }            
        }

        /// <summary>
        /// Closes the frame without writing anything.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _mainWindow.Close();
        }


    }
}
