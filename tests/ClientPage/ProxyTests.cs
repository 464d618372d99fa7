using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using DRASATRA.Client.Page.Common;
using Xunit;

namespace Tests.ClientPage
{
    /// <summary>
    /// The proxy check of the network settings: AgentHelper's SOCKS5 tunnel against a proxy on
    /// this machine that asks for a username and password.
    /// </summary>
    public class ProxyTests
    {
        [Fact]
        public void Socks5ProxyTakesTheUsernameAndPasswordThenConnects()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            byte[] login = null;
            Task proxy = Task.Run(() =>
            {
                using (Socket client = listener.AcceptSocket())
                {
                    byte[] buffer = new byte[100];
                    client.Receive(buffer);
                    client.Send(new byte[] { 5, 2 });
                    login = buffer.Take(client.Receive(buffer)).ToArray();
                    client.Send(new byte[] { 1, login[0] == 1 ? (byte)0 : (byte)0xFF });
                    client.Receive(buffer);
                    client.Send(new byte[] { 5, 0, 0, 1, 127, 0, 0, 1, 0, 80 });
                }
            });
            try
            {
                Type sockProxy = typeof(AgentHelper).GetNestedType("SockProxy", BindingFlags.NonPublic);
                object sp = Activator.CreateInstance(sockProxy, true);
                sockProxy.GetProperty("RequireAuthorize").SetValue(sp, true);
                sockProxy.GetProperty("Username").SetValue(sp, "ab");
                sockProxy.GetProperty("Password").SetValue(sp, "xyz");
                Socket socket = (Socket)sockProxy.GetMethod("GetSocket").Invoke(sp, new object[] { "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port });
                Assert.True((bool)sockProxy.GetMethod("ConnectProxyServer").Invoke(sp, new object[] { "127.0.0.1", 80, socket }));
                Assert.True(proxy.Wait(5000));
                Assert.Equal(new byte[] { 1, 2, (byte)'a', (byte)'b', 3, (byte)'x', (byte)'y', (byte)'z' }, login);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
