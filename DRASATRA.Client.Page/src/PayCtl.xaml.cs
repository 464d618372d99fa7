/*
 * Window that shows a web page in a WebBrowser control. The constructor hooks Navigating and then
 * navigates to the given URL. Before each navigation the handler sets the underlying COM browser's
 * Silent property through reflection. When the page finishes loading, its document's scrollbars
 * are hidden. The close button just closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Client.Provider;
using DRASATRA.Common;
using mshtml;
using System.Reflection.Emit;
using System.Reflection;
using System.Windows.Threading;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// Interaction logic for PayCtl.xaml
    /// </summary>
    public partial class PayCtl : Window
    {
        public PayCtl(string url)
        {
            InitializeComponent();
            this.web.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(web_Navigating);
            // RelativeOrAbsolute lets both absolute and relative strings through; text that is not
            // a valid URI still throws here.
            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
            this.web.Navigate(uri);
        }
        private void web_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Silent = false leaves the browser's own dialog boxes, such as script error prompts,
            // enabled.
            this.SetWebBrowserSilent(sender as System.Windows.Controls.WebBrowser, false);
        }
        private void SetWebBrowserSilent(System.Windows.Controls.WebBrowser webBrowser, bool silent)
        {
            // Reads the control's non-public COM browser field by name; if that field does not
            // exist, fi is null and the method does nothing.
            var fi = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi != null)
            {
                var objComWebBrowser = fi.GetValue(webBrowser);
                if (objComWebBrowser != null)
                {
                    // Late-bound property set, since the field's object is only known at run time
                    // as a COM instance.
                    objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { silent });
                }
            }
        }
        private void x_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void web_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Setting overflow on the root element and scroll="no" on the body together remove the
            // page scrollbars in the embedded browser.
            HTMLDocument doc = (HTMLDocument)this.web.Document;
            doc.documentElement.style.overflow = "hidden";
            doc.body.setAttribute("scroll", "no", 1);
        }
    }
}
