using System;
using System.Net;
using Microsoft.Win32;
using DRASATRA.Client.Page.Common;

namespace DRASATRA.Toolkit.NetProxyHelper
{
    /// <summary>
    /// The proxy for the client's own web requests: the one set in Config\sys\NetworkSet.ini, or
    /// the browser's (system) proxy.
    /// </summary>
    public static class NetProxyHelper
    {
        /// <summary>
        /// Whether the browser (Internet Settings of the current user) uses a proxy; if so, its
        /// address and port.
        /// </summary>
        public static bool DidBrowserSetNetProxy(ref string address, ref string port)
        {
            if (!OperatingSystem.IsWindows()) return false;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                if (key == null || !"1".Equals(Convert.ToString(key.GetValue("ProxyEnable")))) return false;
                string server = Convert.ToString(key.GetValue("ProxyServer"));
                if (string.IsNullOrEmpty(server)) return false;
                // "host:port", or per protocol "http=host:port;https=host:port"
                if (server.Contains("="))
                {
                    string http = Array.Find(server.Split(';'), e => e.StartsWith("http=", StringComparison.OrdinalIgnoreCase));
                    if (http == null) return false;
                    server = http.Substring(5);
                }
                int colon = server.LastIndexOf(':');
                address = colon > 0 ? server.Substring(0, colon) : server;
                port = colon > 0 ? server.Substring(colon + 1) : "80";
                return true;
            }
        }

        /// <summary>
        /// The HTTP proxy set in the network settings (agentType 1), with its account; else the
        /// system proxy.
        /// </summary>
        public static IWebProxy GetMyWebProxy()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + @"Config\sys\NetworkSet.ini";
            if (!"1".Equals(INIHelper.Read("agentType", "Value", path)))
                return WebRequest.GetSystemWebProxy();
            WebProxy proxy = new WebProxy(INIHelper.Read("serverAddress", "Value", path), int.Parse(INIHelper.Read("port", "Value", path)));
            string userName = INIHelper.Read("userName", "Value", path);
            if (!string.IsNullOrEmpty(userName))
                proxy.Credentials = new NetworkCredential(userName, INIHelper.Read("pwd", "Value", path), INIHelper.Read("domain", "Value", path));
            return proxy;
        }
    }
}
