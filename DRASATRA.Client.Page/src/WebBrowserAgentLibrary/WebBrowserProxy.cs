using System;
using System.Runtime.InteropServices;

namespace WebBrowserAgentLibrary
{
    /// <summary>
    /// Sets the proxy of the web browser controls in this process (WinInet session option).
    /// </summary>
    public static class WebBrowserProxy
    {
        private const int INTERNET_OPTION_PROXY = 38;
        private const int INTERNET_OPEN_TYPE_DIRECT = 1;
        private const int INTERNET_OPEN_TYPE_PROXY = 3;

        [StructLayout(LayoutKind.Sequential)]
        private struct INTERNET_PROXY_INFO
        {
            public int dwAccessType;
            public IntPtr proxy;
            public IntPtr proxyBypass;
        }

        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, IntPtr pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// "address:port", or null for a direct connection.
        /// </summary>
        public static void SetProxy(string proxy)
        {
            INTERNET_PROXY_INFO info = new INTERNET_PROXY_INFO
            {
                dwAccessType = string.IsNullOrEmpty(proxy) ? INTERNET_OPEN_TYPE_DIRECT : INTERNET_OPEN_TYPE_PROXY,
                proxy = Marshal.StringToHGlobalAnsi(proxy ?? string.Empty),
                proxyBypass = Marshal.StringToHGlobalAnsi("local")
            };
            int size = Marshal.SizeOf(info);
            IntPtr buffer = Marshal.AllocCoTaskMem(size);
            try
            {
                Marshal.StructureToPtr(info, buffer, false);
                UrlMkSetSessionOption(INTERNET_OPTION_PROXY, buffer, size, 0);
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
                Marshal.FreeHGlobal(info.proxy);
                Marshal.FreeHGlobal(info.proxyBypass);
            }
        }
    }
}
