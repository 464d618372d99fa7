/*
 * Fills a popup user control with service details for a user and opens a configured address on
 * click. The uid constructor puts the first SystemParameters row's Value into fzjg.Tag and copies
 * the first SrvCardInfo row for the user into the dqgs, srvAddr, tel and business fields. Clicking
 * fzjg then passes that Tag to the shell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Windows.Input;
using DRASATRA.Client.Page.Model;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.BLL;
using DBHelper;
using System.Collections.Generic;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// FreeCallsUserCtl.xaml 鐨勪氦浜掗€昏緫
    /// </summary>
    public partial class FreeCallsUserCtl : UserControl
    {
        private Popup _popup;

        SystemParametersBLL SystemParametersBll = new SystemParametersBLL();
        SrvCardInfoBLL SrvCardInfoBLL = new SrvCardInfoBLL();
        /// <summary>
        /// Stays "0" when the parameterless constructor is used.
        /// </summary>
        private string userid = "0";



        public FreeCallsUserCtl()
        {
            InitializeComponent();
        }
        public FreeCallsUserCtl(string uid, Popup popup)
        {
            InitializeComponent();
            _popup = popup;
            userid = uid;
            List<DRASATRA.Client.Page.Model.SystemParameters> Tempdt = SystemParametersBll.GetSystemParameters();
            // Only the first row is used; with a null or empty result fzjg.Tag keeps whatever
            // value it had.
            if (Tempdt != null && Tempdt.Count > 0)
            {
                fzjg.Tag = Tempdt[0].Value;
            }
            List<SrvCardInfo> listsrvinfo = SrvCardInfoBLL.GetSrvCardInfoList(uid);
            // A null or empty result leaves the text fields unchanged.
            if (listsrvinfo != null && listsrvinfo.Count > 0)
            {
                dqgs.Text = listsrvinfo[0].srvCompany;
                srvAddr.Text = listsrvinfo[0].srvAddr;
                tel.Text = listsrvinfo[0].Tel;
                business.Text = listsrvinfo[0].business;
            }
        }

        private void fzjg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast assumes the handler is attached to a TextBlock; a null Tag throws when
            // ToString is called.
            TextBlock tbx = (TextBlock)sender;
            // UseShellExecute = true lets the shell open the value with its registered handler,
            // such as the default browser for a web address.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tbx.Tag.ToString()) { UseShellExecute = true });
        }
    }
}
