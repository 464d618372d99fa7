/*
 * Edits the proxy settings kept in NetworkSet.ini and closes the hosting window when done. The
 * constructor reads seven keys, selects the stored agent type, and fills the address, port and
 * credentials only for type index 1. Switching the type clears all fields and enables or disables
 * them; the text-change handlers filter the port and address to allowed characters, cap their
 * lengths and decide whether the test button is usable. Testing calls AgentHelper.AgentHttp with
 * the current values, and saving writes every key back before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Toolkit;
using LoginInformation.Common;

namespace LoginInformation
{
    /// <summary>
    /// NetworkSet.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkSet
    {
        /// <summary>
        /// The window that hosts this panel; both the cancel and save handlers close it, so it must
        /// be the real host and not null.
        /// </summary>
        private Window _win;
        /// <summary>
        /// Shared by the constructor and the save handler, so the same file is read and written;
        /// each setting is stored under its own name with "Value" as the second argument.
        /// </summary>
        string networkSetpath = AppDomain.CurrentDomain.BaseDirectory + "\\Config\\sys\\NetworkSet.ini";

        public NetworkSet(Window win)
        {
            InitializeComponent();
            _win = win;
            string agentTypeStr = INIHelper.Read("agentType", "Value", networkSetpath);
            var agentTypename = INIHelper.Read("agentTypename", "Value", networkSetpath);
            string serverAddressStr = INIHelper.Read("serverAddress", "Value", networkSetpath);
            string portStr = INIHelper.Read("port", "Value", networkSetpath);
            string userNameStr = INIHelper.Read("userName", "Value", networkSetpath);
            string pwdStr = INIHelper.Read("pwd", "Value", networkSetpath);
            string domainStr = INIHelper.Read("domain", "Value", networkSetpath);

            if (!String.IsNullOrEmpty(agentTypeStr))
            {
                // A stored value that is not an integer makes int.Parse throw; "1", for example,
                // selects the second item.
                agentType.SelectedIndex = int.Parse(agentTypeStr);
            }
            // Setting SelectedIndex just above can raise ComboBox_SelectionChanged, which clears
            // every field, so the stored values are filled in only after the selection is made.
            if (agentType.SelectedIndex == 1)
            {
                serverAddress.Text = serverAddressStr;
                port.Text = portStr;
                userName.Text = userNameStr;
                pwd.Password = pwdStr;
                domain.Text = domainStr;
            }

            // Assigning the text boxes raises their TextChanged handlers, which also toggle
            // networkTest; this final check sets the button from the loaded values regardless of
            // what those handlers left.
            if (!String.IsNullOrEmpty(serverAddress.Text) && !String.IsNullOrEmpty(port.Text))
            {
                networkTest.IsEnabled = true;
            }
            else
            {
                networkTest.IsEnabled = false;
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the text boxes
            // exist, so nothing is touched until they do.
            if (serverAddress != null)
            {
                // Every switch of type discards what was typed, including values loaded from the
                // ini file.
                serverAddress.Clear();
                port.Clear();
                userName.Clear();
                pwd.Clear();
                domain.Clear();

                if (agentType.SelectedIndex == 0)
                {
                    serverAddress.IsEnabled = false;
                    port.IsEnabled = false;
                    userName.IsEnabled = false;
                    pwd.IsEnabled = false;
                    domain.IsEnabled = false;

                    // The fields were just cleared, so the address is empty here and this branch
                    // disables the test button.
                    if (string.IsNullOrEmpty(serverAddress.Text.Trim()))
                    {
                        networkTest.IsEnabled = false;
                    }
                    else
                    {
                        networkTest.IsEnabled = true;
                    }
                }
                else if (agentType.SelectedIndex == 1)
                {
                    serverAddress.IsEnabled = true;
                    port.IsEnabled = true;
                    // Pre-fills port 8080; the assignment raises portTextChange, which leaves the
                    // button off because the address is still empty.
                    port.Text = "8080";
                    userName.IsEnabled = true;
                    pwd.IsEnabled = true;
                    domain.IsEnabled = true;

                    if (string.IsNullOrEmpty(serverAddress.Text.Trim()))
                    {
                        networkTest.IsEnabled = false;
                    }
                    else
                    {
                        networkTest.IsEnabled = true;
                    }
                }
            }
        }

        private void networkTest_Click(object sender, RoutedEventArgs e)
        {
            AgentHelper agentHelper = new AgentHelper();

            string agentIPStr = serverAddress.Text.Trim();
            string agentPortStr = port.Text.Trim();
            string agentUserNameStr = userName.Text;
            string agentPasswordStr = pwd.Password;

            // Only type index 1 is tested; for any other type the click does nothing.
            if (agentType.SelectedIndex == 1)
            {
                int agentPort = 0;
                // The port must parse as an int, but the trimmed string, not the parsed number, is
                // what gets passed on.
                if (int.TryParse(agentPortStr, out agentPort))
                {
                    // Address and port are trimmed, while domain, user name and password are
                    // passed exactly as typed.
                    agentHelper.AgentHttp(agentIPStr, agentPortStr, domain.Text, agentUserNameStr, agentPasswordStr);
                }
                else
                {
                    MessageBox.Show("端口未填写整数，不能执行网络测试", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Type index 1 requires a non-empty address and port before saving; on either failure
            // the window stays open with the values unsaved.
            if (agentType.SelectedIndex == 1)
            {
                if (string.IsNullOrEmpty(serverAddress.Text.Trim()))
                {
                    MessageBox.Show("代理服务器的IP地址不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    if (string.IsNullOrEmpty(port.Text.Trim()))
                    {
                        MessageBox.Show("代理服务器的端口不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        INIHelper.Write("agentType", "Value", agentType.SelectedIndex.ToString(), networkSetpath);
                        // Saves the string form of the selected item next to its index; only the
                        // index is used when loading.
                        INIHelper.Write("agentTypename", "Value", agentType.SelectedItem.ToString(), networkSetpath);
                        INIHelper.Write("serverAddress", "Value", serverAddress.Text, networkSetpath);
                        INIHelper.Write("port", "Value", port.Text, networkSetpath);
                        INIHelper.Write("userName", "Value", userName.Text, networkSetpath);
                        INIHelper.Write("pwd", "Value", pwd.Password, networkSetpath);
                        INIHelper.Write("domain", "Value", domain.Text, networkSetpath);
                        _win.Close();
                    }
                }
            }
            else
            {
                // Other types save without checks, so the fields cleared by the type switch
                // overwrite the stored address, port and credentials with empty text.
                INIHelper.Write("agentType", "Value", agentType.SelectedIndex.ToString(), networkSetpath);
                INIHelper.Write("agentTypename", "Value", agentType.SelectedItem.ToString(), networkSetpath);
                INIHelper.Write("serverAddress", "Value", serverAddress.Text, networkSetpath);
                INIHelper.Write("port", "Value", port.Text, networkSetpath);
                INIHelper.Write("userName", "Value", userName.Text, networkSetpath);
                INIHelper.Write("pwd", "Value", pwd.Password, networkSetpath);
                INIHelper.Write("domain", "Value", domain.Text, networkSetpath);
                _win.Close();
            }
        }

        /// <summary>
        /// Runs on each edit of the port: empty text disables testing; any character outside 0 to 9
        /// clears the box; otherwise testing is enabled when an address exists and the text is cut
        /// to five characters.
        /// </summary>
        private void portTextChange(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(port.Text.Trim()))
            {
                networkTest.IsEnabled = false;
                return;
            }
            string portStr = port.Text;
            for (int i = 0; i < portStr.Length; i++)
            {
                char cc = portStr[i];
                // Compares character codes, so only ASCII digits pass; " 80" passes the trimmed
                // empty check above but fails here on the space and is cleared.
                if (cc > '9' || cc < '0')
                {
                    MessageBox.Show("输入有误，本处只能输入数字", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // Clearing the text raises this handler again, which stops at the empty check
                    // and returns.
                    port.Text = "";
                    networkTest.IsEnabled = false;
                    return;
                }
            }

            if (!string.IsNullOrEmpty(serverAddress.Text))
            {
                networkTest.IsEnabled = true;
            }

            //控制最大长度
            if (port.Text.Length > 5)
            {
                // Typing "123456" becomes "12345"; replacing Text re-raises this handler, which
                // then finds five characters and stops, and Select puts the caret back at the end.
                port.Text = port.Text.Substring(0, 5);
                port.Select(port.Text.Length, 0);
            }
        }

        private void serverAddress_TextChange(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(serverAddress.Text.Trim()))
            {
                networkTest.IsEnabled = false;
                return;
            }


            string serverAddressStr = serverAddress.Text;
            for (int i = 0; i < serverAddressStr.Length; i++)
            {
                char cc = serverAddressStr[i];
                // A dot is accepted by doing nothing and moving to the next character.
                if (cc == '.')
                {

                }
                else
                {
                    if (cc > '9' || cc < '0')
                    {
                        MessageBox.Show("输入有误，本处只能输入数字和 . ", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        serverAddress.Text = "";
                        networkTest.IsEnabled = false;
                        return;
                    }
                }
            }

            // Testing becomes available only when a port is also filled in.
            if (!string.IsNullOrEmpty(port.Text))
            {
                networkTest.IsEnabled = true;
            }

            //控制最大长度
            if (serverAddress.Text.Length > 15)
            {
                serverAddress.Text = serverAddress.Text.Substring(0, 15);
                // Truncation re-raises this handler once; the caret is then moved to the end of
                // the shortened text.
                serverAddress.Select(serverAddress.Text.Length, 0);
            }
        }
    }
}
