using System;
using System.Runtime.InteropServices;

namespace TemplatePlugin.Common
{
    public class IEhelper
    {
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        /// <summary>
        /// 结束浏览器会话，清除会话Cookie，下次打开网页时重新登录
        /// </summary>
        public static void ResetSession()
        {
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }
    }
}
