/*
 * Settings dialog for two things: what closing does, stored as CloseSetting 0 or 1 in
 * SysConfig.ini, and the proxy used by the app's web browser, stored in NetworkSet.ini. The
 * constructor loads both files into the controls. Selection and text handlers keep the proxy
 * fields and the network test button consistent. Saving writes both files, closes the host window
 * and then applies the proxy by reading the saved values back. The two checkboxes are kept
 * mutually exclusive by their Checked handlers.
 */
using System.Windows;
using DRASATRA.Client.Page.Common;
using System.IO;
using System;
using System.Windows.Controls;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// SystemSettings.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettings : UserControl
    {
        /// <summary>
        /// Host window passed in by the caller; both the cancel and save buttons close it.
        /// </summary>
        private Window _win;
        /// <summary>
        /// Both ini paths are built from the application base directory, not the current working
        /// directory.
        /// </summary>
        private string networkSetpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\sys\\NetworkSet.ini");
        private string SysConfigpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\sys\\SysConfig.ini");
        public SystemSettings(Window win)
        {
            InitializeComponent();
            _win = win;
            // 0 checks cb1 and 1 checks cb2; any other stored value falls back to the same state
            // as 0.
            string bclose = INIHelper.Read("CloseSetting", "value", SysConfigpath);
            if (bclose.Equals("0"))
            {
                cb1.IsChecked = true;
                cb2.IsChecked = false;
            }
            else if (bclose.Equals("1"))
            {
                cb1.IsChecked = false;
                cb2.IsChecked = true;
            }
            else
            {
                cb1.IsChecked = true;
                cb2.IsChecked = false;
            }

            string agentType = INIHelper.Read("agentType", "Value", networkSetpath);
            string agentTypename = INIHelper.Read("agentTypename", "Value", networkSetpath);
            string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
            string port = INIHelper.Read("port", "Value", networkSetpath);
            string userName = INIHelper.Read("userName", "Value", networkSetpath);
            string pwd = INIHelper.Read("pwd", "Value", networkSetpath);
            string domain = INIHelper.Read("domain", "Value", networkSetpath);
            // A non-numeric stored agentType makes int.Parse throw here.
            if (!string.IsNullOrEmpty(agentType))
            {
                this.agentType.SelectedIndex = (int.Parse(agentType));
            }
            // If setting SelectedIndex above raised SelectionChanged, that handler's clearing and
            // 8080 default ran first, and the stored values assigned here overwrite them.
            if (this.agentType.SelectedIndex == 1)
            {
                this.serverAddress.Text = serverAddress;
                this.port.Text = port;
                this.userName.Text = userName;
                this.pwd.Password = pwd;
                this.domain.Text = domain;
            }
            // The test button needs both an address and a port.
            if (!string.IsNullOrEmpty(this.serverAddress.Text) && !string.IsNullOrEmpty(this.port.Text))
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
            // Guards against calls that arrive while the XAML is still loading and the named
            // fields are not yet assigned.
            if (this.serverAddress != null)
            {
                // Every selection change clears all proxy fields, so switching away and back loses
                // what was typed.
                this.serverAddress.Clear();
                this.port.Clear();
                this.userName.Clear();
                this.pwd.Clear();
                this.domain.Clear();
                if (this.agentType.SelectedIndex == 0)
                {
                    this.serverAddress.IsEnabled = (false);
                    this.port.IsEnabled = (false);
                    this.userName.IsEnabled = (false);
                    this.pwd.IsEnabled = (false);
                    this.domain.IsEnabled = (false);
                    // The address was just cleared, so this check always disables the test button.
                    if (string.IsNullOrEmpty(this.serverAddress.Text.Trim()))
                    {
                        networkTest.IsEnabled = false;
                    }
                    else
                    {
                        networkTest.IsEnabled = true;
                    }
                }
                else if (this.agentType.SelectedIndex == 1)
                {
                    this.serverAddress.IsEnabled = (true);
                    this.port.IsEnabled = (true);
                    // Switching to index 1 pre-fills port 8080. This runs portTextChange, which
                    // leaves the test button disabled because the address is still empty.
                    this.port.Text = ("8080");
                    this.userName.IsEnabled = (true);
                    this.pwd.IsEnabled = (true);
                    this.domain.IsEnabled = (true);
                    if (string.IsNullOrEmpty(this.serverAddress.Text.Trim()))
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

        /// <summary>
        /// Only index 1 does anything. The port must parse as an integer, but it is passed on as
        /// the trimmed string. The user name and domain are passed untrimmed.
        /// </summary>
        private void networkTest_Click(object sender, RoutedEventArgs e)
        {
            AgentHelper agentHelper = new AgentHelper();
            string serverAddress = this.serverAddress.Text.Trim();
            string port = this.port.Text.Trim();
            string userName = this.userName.Text;
            string pwd = this.pwd.Password;

            if (agentType.SelectedIndex == 1)
            {
                int portNumber = 0;
                if (! int.TryParse(port, out portNumber))
                {
                    MessageBox.Show("端口未填写整数，不能执行网络测试", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                agentHelper.AgentHttp(serverAddress, port, domain.Text, userName, pwd);
            }
        }

        /// <summary>
        /// Closes without writing anything.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _win.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // cb1 wins if both are checked; if neither is checked, CloseSetting is left as it was.
            if((bool)this.cb1.IsChecked)
            {
                INIHelper.Write("CloseSetting", "value", "0", SysConfigpath);
            }
            else if (((bool)this.cb2.IsChecked))
            {
                INIHelper.Write("CloseSetting", "value", "1", SysConfigpath);
            }

            // This validation runs after CloseSetting is already written, so a rejected proxy
            // still keeps the close choice.
            if (this.agentType.SelectedIndex == 1)
            {
                if(string.IsNullOrEmpty(this.serverAddress.Text.Trim()))
                {
                    MessageBox.Show("代理服务器的IP地址不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if(string.IsNullOrEmpty(this.port.Text.Trim()))
                {
                    MessageBox.Show("代理服务器的端口不能为空", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
          
             
            // The index is stored so that the constructor can restore it with int.Parse. With
            // index 0, the fields were cleared, so empty strings are written.
            INIHelper.Write("agentType", "Value", this.agentType.SelectedIndex.ToString(), networkSetpath);
            INIHelper.Write("agentTypename", "Value", this.agentType.SelectedItem.ToString(), networkSetpath);
            INIHelper.Write("serverAddress", "Value", this.serverAddress.Text, networkSetpath);
            INIHelper.Write("port", "Value", this.port.Text, networkSetpath);
            INIHelper.Write("userName", "Value", this.userName.Text, networkSetpath);
            INIHelper.Write("pwd", "Value", this.pwd.Password, networkSetpath);
            INIHelper.Write("domain", "Value", this.domain.Text, networkSetpath);

            // The dialog closes first; the proxy is then applied from the values just written to
            // the file.
            _win.Close();

            UpdateWebBrowserAgent();
        }

        /// <summary>
        /// With agentType "1", the stored address A and port 8080 become "A:8080". Otherwise, the
        /// system browser proxy is used if the helper reports one, else the proxy is cleared with
        /// null.
        /// </summary>
        private void UpdateWebBrowserAgent()
        {
            string agentType = INIHelper.Read("agentType", "Value", networkSetpath);

            if (agentType.Equals("1"))
            {
                string serverAddress = INIHelper.Read("serverAddress", "Value", networkSetpath);
                string port = INIHelper.Read("port", "Value", networkSetpath);

                WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(serverAddress + ":" + port);
            }
            else
            {
                string strIp = null;
                string strPort = null;

                // The helper fills strIp and strPort through the ref arguments when it reports a
                // proxy.
                if (Toolkit.NetProxyHelper.NetProxyHelper.DidBrowserSetNetProxy(ref strIp, ref strPort))
                {
                    WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(strIp + ":" + strPort);
                }
                else
                {
                    WebBrowserAgentLibrary.WebBrowserProxy.SetProxy(null);
                }
            }
        }
        //代理端口文本变化时发生
        private void portTextChange(object sender, TextChangedEventArgs e)
        {
            // An empty or whitespace port always disables the test button.
            if (string.IsNullOrEmpty(this.port.Text.Trim()))
            {
                this.networkTest.IsEnabled = false;
            }
            else
            {
                // Any non-digit clears the whole field with a warning. Example: typing "8a" shows
                // the message, and clearing re-runs this handler, which disables the test button.
                foreach (char c in this.port.Text)
                {
                    if(c > '9' || c < '0')
                    {
                        MessageBox.Show("输入有误，本处只能输入数字", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.port.Text = "";
                        this.networkTest.IsEnabled = false;
                        return;
                    }
                }
                // Enables the test button when an address is present, but does not disable it when
                // the address is empty.
                if(! string.IsNullOrEmpty(this.serverAddress.Text))
                {
                    this.networkTest.IsEnabled = true;
                }
                // Trims to 5 digits and puts the caret at the end. Assigning Text re-enters this
                // handler, which then sees a valid value: "123456" becomes "12345".
                if(this.port.Text.Length > 5)
                {
                    this.port.Text = this.port.Text.Substring(0, 5);
                    this.port.Select(this.port.Text.Length, 0);
                }
            }
            
           
        }
        //代理服务器IP地址文本变化时发生
        private void serverAddress_TextChange(object sender, TextChangedEventArgs e)
        {
            // An empty or whitespace address always disables the test button.
            if (string.IsNullOrEmpty(this.serverAddress.Text.Trim()))
            {
                this.networkTest.IsEnabled = false;
            }
            else
            {
                // Only digits and dots are accepted; any other character clears the field after a
                // warning.
                foreach (char c in this.serverAddress.Text)
                {
                    if (c != '.')
                    {
                        if (c > '9' || c < '0')
                        {
                            MessageBox.Show("输入有误，本处只能输入数字和 . ", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                            this.serverAddress.Text = "";
                            this.networkTest.IsEnabled = false;
                            return;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(this.port.Text))
                {
                    this.networkTest.IsEnabled = true;
                }
                if(this.serverAddress.Text.Length > 15)
                {
                    this.serverAddress.Text = this.serverAddress.Text.Substring(0, 15);
                    this.serverAddress.Select(this.serverAddress.Text.Length, 0);
                }
            }

        }

        /// <summary>
        /// Checking one box unchecks the other, so at most one is checked at a time. Setting itself
        /// to true again does not re-raise Checked, and unchecking the other raises Unchecked, so
        /// the two handlers do not call each other.
        /// </summary>
        private void cb2_Checked(object sender, RoutedEventArgs e)
        {
            cb2.IsChecked = true;
            cb1.IsChecked = false;
        }

        private void cb1_Checked(object sender, RoutedEventArgs e)
        {
            cb2.IsChecked = false;
            cb1.IsChecked = true;
        }
      
    }
     
}
