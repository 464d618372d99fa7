/*
 * Shows a draggable hint dialog whose two actions, opening online help or skipping, both end by
 * setting DialogResult to true. The constructor replaces the built-in help address with the Value
 * of the OnlineHelpURL system parameter read from "MicroTaxS".
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Markup;
using DBHelper;
using DRASATRA.Client.Page.Common;
namespace DRASATRA.Client.Page
{
    /// <summary>
    /// HintWindow.xaml 鐨勪氦浜掗€昏緫
    /// </summary>
    public partial class HintWindow : Window
    {
        //鍦ㄧ嚎甯姪
        private string OnlineHelpURL = "http://help.example";
        /// <summary>
        /// 鏋勯€犳柟娉?
        /// </summary>
        public HintWindow()
        {
            InitializeComponent();
            string sql = "SELECT Value FROM System_Parameters WHERE Name = 'OnlineHelpURL'";
            DataTable dt = DataHelper.Instance.GetDataTable(sql, "MicroTaxS");
            // The built-in address is kept when the query gives null, no row or several rows; only
            // exactly one row replaces it.
            if (dt!=null )
            {
                if (dt.Rows.Count.Equals(1))
                {
                    OnlineHelpURL = dt.Rows[0][0].ToString();
                }
            }
        }
        /// <summary>
        /// 榧犳爣鎸変笅绉诲姩绐椾綋
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left button stays down, so the whole surface
            // works like a title bar.
            this.DragMove();
        }

        /// <summary>
        /// 鍦ㄧ嚎甯姪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts the executable named here with the help address as its argument, then reuses
            // the skip handler to close the dialog; null event args are fine because that handler
            // never reads them.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("IEXPLORE.EXE", OnlineHelpURL) { UseShellExecute = true });
            lblSkip_MouseDown(this, null);
        }

      
        /// <summary>
        /// 璺宠繃
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblSkip_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true; WPF throws InvalidOperationException if the window was opened with
            // Show.
            this.DialogResult = true;
        }

    }
}
