/*
 * Shows a user name and password in text boxes, lets the user copy the password, and closes the
 * host window after a 10-second countdown. The constructor fills the fields and starts a
 * one-second DispatcherTimer. Each tick counts up and updates the remaining-seconds label until
 * the limit closes the window.
 */
using System.Windows;
using DRASATRA.Client.Channel.Manager;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Service;
using System.Windows.Controls;
using System;
using System.Windows.Threading;
using System.Data.SQLite;
using DRASATRA.Common;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// PasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordView : UserControl
    {
    	/// <summary>
    	/// Total seconds before the host window is closed; time counts the ticks elapsed so far.
    	/// </summary>
    	private const int Time = 10;
    	private int time;
		private string _userName = "";
        private string _passWord = "";
        private Window _win = new Window();
		private DispatcherTimer DTimer = new DispatcherTimer();
        public PasswordView(Window win,string userName,string passWord)
        {
            InitializeComponent();
            _userName = userName;
            _passWord = passWord;
            _win = win;
	        // Each call to refreshtime adds another Tick handler, so it is called once, here.
	        refreshtime();                  
        }
        private void lblCopy_Click(object sender, RoutedEventArgs e)
        {
        	Clipboard.SetDataObject(this.txtPassword.Text.Trim());
        }

        #region 内部方法

		private void refreshtime() {
		    txtUsername.Text = _userName;
		    txtPassword.Text = _passWord;
		    txtTime.Content = Time;
		    DTimer.Tick += new EventHandler(DTimer_Tick);
		    DTimer.Interval = new TimeSpan(0, 0, 1);
		    DTimer.Start();
		}
		
		/// <summary>
		/// Example: tick 1 makes time 1 and shows 9; tick 10 makes time 10, stops the timer and
		/// closes the window before the label changes.
		/// </summary>
		private void DTimer_Tick(object sender, EventArgs e)
		{
		    time++;				
		    if (time >= Time)	
		    {
	            DTimer.Stop();
		        this._win.Close();
		        return;
		    }
		    txtTime.Content = String.Format("{0}", Time-time);	
		}
		#endregion
    }
}
