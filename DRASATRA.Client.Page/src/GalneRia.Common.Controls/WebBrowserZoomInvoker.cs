using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace GalneRia.Common.Controls
{
    /// <summary>
    /// Zooms the pages of a web browser control to the screen's display scaling.
    /// </summary>
    public static class WebBrowserZoomInvoker
    {
        private const int OLECMDID_OPTICAL_ZOOM = 63;
        private const int OLECMDEXECOPT_DONTPROMPTUSER = 2;

        [DllImport("user32.dll")]
        private static extern uint GetDpiForSystem();

        /// <summary>
        /// The display scaling of the system (1 at 96 DPI).
        /// </summary>
        public static double GetCurrentDPI()
        {
            return GetDpiForSystem() / 96.0;
        }

        /// <summary>
        /// Each page the browser loads is zoomed to the display scaling.
        /// </summary>
        public static void AddZoomInvoker(WebBrowser browser)
        {
            browser.LoadCompleted += (sender, e) =>
            {
                int percent = (int)Math.Round(GetCurrentDPI() * 100);
                if (percent == 100) return;
                object activeX = browser.GetType().InvokeMember("ActiveXInstance",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, browser, null);
                activeX?.GetType().InvokeMember("ExecWB", BindingFlags.InvokeMethod, null, activeX,
                    new object[] { OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT_DONTPROMPTUSER, percent, IntPtr.Zero });
            };
        }
    }
}
