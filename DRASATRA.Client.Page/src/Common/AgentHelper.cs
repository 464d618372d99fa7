/*
 * Tests proxy settings by sending traffic through them and reporting the outcome in message boxes.
 * AgentHttp calls TestAgent, which routes an HTTP GET to a fixed public page through an HTTP proxy
 * with credentials and counts a reply that looks like that page as success. Agentsocks5 uses the
 * nested SockProxy to open a TCP socket to the proxy and run the SOCKS5 greeting,
 * username/password sub-negotiation and CONNECT to a fixed host on port 80. It then sends a raw
 * HTTP request over the tunnel and reads the reply until the connection closes.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace DRASATRA.Client.Page.Common
{
    public class AgentHelper
    {

        #region  http代理  版本2
        /// <summary>
        /// 测试代理设置是否正确
        /// </summary>
        public void AgentHttp(string serverAddressstr, string portstr, string domain, string userNamestr, string pwdstr)
        {
            // TestAgent is static and only returns a bool; this wrapper turns that result into a
            // message box.
            if (TestAgent(serverAddressstr, portstr, domain, userNamestr, pwdstr))
            {
                System.Windows.MessageBox.Show("网络已连接!", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else
            {
                System.Windows.MessageBox.Show("网络连接有误，请调整配置信息后重试", "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }



        }
        public static bool TestAgent(string serverAddressstr, string portstr, string domain, string userNamestr, string pwdstr)
        {
            // Stays empty if any step throws, and an empty result makes the method return false.
            string result = string.Empty;
            try
            {
                string destUrl = "http://www.baidu.com";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(destUrl);
                // Milliseconds, so the request waits up to 60 seconds.
                request.Timeout = 60000;
                WebProxy proxy = new WebProxy();
                proxy.Address = new Uri("http://" + serverAddressstr + ":" + portstr);
                // These credentials are for the proxy. UseDefaultCredentials below applies the
                // logged-on Windows account to the destination request.
                proxy.Credentials = new NetworkCredential(userNamestr, pwdstr);

                request.UseDefaultCredentials = true;
                request.Proxy = proxy;

                // GetResponse throws on network failure or an error status, and the empty catch
                // then leaves result empty.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader myStreamReader = new StreamReader(myResponseStream);
                result = myStreamReader.ReadToEnd();
                myStreamReader.Close();
                myResponseStream.Close();
                response.Close();
            }
            catch (Exception)
            {
            }
            // Success is judged only from the body: it must start with the HTML5 doctype or
            // contain the expected page text. Anything else, including an empty body, counts as
            // failure.
            if (result.StartsWith("<!DOCTYPE html>") || result.Contains("百度"))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Holds the authentication settings for one SOCKS5 handshake over a socket the caller
        /// supplies.
        /// </summary>
        private class SockProxy
        {




            /// <summary>
            /// Chooses which single method the greeting offers: 0x02 (username/password) when true,
            /// 0x00 (no authentication) when false.
            /// </summary>
            private bool m_RequireAuthorize;

            public bool RequireAuthorize
            {
                get { return m_RequireAuthorize; }
                set { m_RequireAuthorize = value; }
            }




            public String Username
            {
                get { return m_pass; }
                set { m_pass = value; }

            }




            public String Password
            {
                get { return m_user; }
                set { m_user = value; }

            }


            private string m_user = string.Empty;
            private string m_pass = string.Empty;

            /// <summary>
            /// 连接目标代理服务器（支持Socks5代理）
            /// </summary>
            /// <param name="strRemoteHost">目标地址</param>
            /// <param name="iRemotePort">目标端口</param>
            /// <param name="sProxyServer">代理Socket类实例</param>
            /// <returns>布尔值</returns>
            public bool ConnectProxyServer(string strRemoteHost, int iRemotePort, Socket sProxyServer)
            {
                //构造Socks5代理连接请求的第一阶段数据
                //VER：1字节，版本号
                //NMETHODS：1字节，身份验证种类
                //METHODS:xx字节，具体的身份验证方式
                byte[] bProxyCmd = new byte[10];
                bProxyCmd[0] = 0x05;
                bProxyCmd[1] = 0x01;
                // Only the first three bytes are sent: version 5, one method, and the chosen
                // method.
                bProxyCmd[2] = RequireAuthorize ? (byte)0x02 : (byte)0x00;

                //发送连接代理请求
                sProxyServer.Send(bProxyCmd, 3, SocketFlags.None);
                byte[] recData = new byte[0x0A];
                // The second reply byte is the method the server picked; reclen is checked only
                // after the optional sub-negotiation.
                int reclen = sProxyServer.Receive(recData, recData.Length, SocketFlags.None);
                // The greeting's reply carries version 5, the sub-negotiation's reply version 1.
                byte replyVersion = 0x05;

                //判断服务器是否要求身份验证
                if (recData[1] == 0x02 && RequireAuthorize == false)
                {
                    throw new Exception("代理服务器需要进行身份确认。");
                }
                // The server picked username/password, so credentials are sent and the reply read
                // below replaces the greeting reply.
                if (recData[1] == 0x02)  //进行身份验证
                {
                    byte[] user = System.Text.Encoding.Default.GetBytes(Username);
                    byte[] pass = System.Text.Encoding.Default.GetBytes(Password);
                    // Username/password sub-negotiation: version 1, name length, name, password
                    // length, password. Each length is cast to a byte, so it must be at most 255
                    // bytes; e.g. 5-byte name and 8-byte password make 3+5+8 = 16 bytes.
                    int iPackLen = 0x03 + user.Length + pass.Length;
                    bProxyCmd = new byte[iPackLen];
                    bProxyCmd[0] = 0x01;
                    bProxyCmd[1] = (byte)user.Length;
                    Array.Copy(user, 0, bProxyCmd, 2, user.Length);
                    bProxyCmd[(2 + user.Length)] = (byte)pass.Length;
                    Array.Copy(pass, 0, bProxyCmd, 3 + user.Length, pass.Length);
                    sProxyServer.Send(bProxyCmd, iPackLen, SocketFlags.None);

                    // A fresh 100-byte buffer receives the sub-negotiation reply; status byte 0x00
                    // there means accepted.
                    recData = new byte[0x64];
                    reclen = sProxyServer.Receive(recData, recData.Length, SocketFlags.None);
                    replyVersion = 0x01;
                }
                // Fewer than two bytes cannot hold version and status, so the socket is closed
                // before throwing.
                if (reclen < 0x02)
                {
                    sProxyServer.Close();
                    throw new Exception("不能获得代理服务器正确响应。");
                }
                // Any status other than 0x00 or 0x02 closes the socket and throws. A 0x02 passes
                // this check but raises the authorization error below without closing the socket.
                if (recData[0] != replyVersion || (recData[1] != 0x00 && recData[1] != 0x02))
                {
                    sProxyServer.Close();
                    throw new Exception("代理服务其返回的响应错误。");
                }
                // 0x00 means either no authentication was needed or the credentials were accepted,
                // so the CONNECT request follows.
                if (recData[1] == 0x00)
                {
                    bProxyCmd = new byte[10];
                    bProxyCmd[0] = 0x05;   //VER  版本号
                    bProxyCmd[1] = 0x01;   //CMD 连接方式
                    bProxyCmd[2] = 0x00;   //RSV  保留
                    bProxyCmd[3] = 0x01;   //ATYP 目的地址类型
                    //构造目标地址
                    //套接字通讯字节顺序：网络字节顺序（big-endian）
                    IPAddress remoteIP = System.Net.Dns.Resolve(strRemoteHost).AddressList[0];
                    String strIP = remoteIP.ToString();
                    String[] strSplits = strIP.Split(new char[] { '.' });
                    //将IP填入套节区
                    bProxyCmd[4] = Convert.ToByte(strSplits[0]);
                    bProxyCmd[5] = Convert.ToByte(strSplits[1]);
                    bProxyCmd[6] = Convert.ToByte(strSplits[2]);
                    bProxyCmd[7] = Convert.ToByte(strSplits[3]);
                    // The port is written big-endian as high byte then low byte; for example, 8080
                    // gives 31 (8080/256) and 144 (8080%256), and 80 gives 0 and 80.
                    bProxyCmd[8] = (byte)(iRemotePort / 0x100);
                    bProxyCmd[9] = (byte)(iRemotePort % 0x100);
                    //发送代理服务器连接远程服务器指令
                    sProxyServer.Send(bProxyCmd, bProxyCmd.Length, SocketFlags.None);
                    //接受代理服务器的响应
                    reclen = sProxyServer.Receive(recData, recData.Length, SocketFlags.None);
                    // The reply reuses recData, and only its version byte and status byte are
                    // checked.
                    if (recData[0] != 0x05 || recData[1] != 0x00)
                    {
                        sProxyServer.Close();
                        throw new Exception("第二次连接Socks5代理返回数据出错。");
                    }
                    return true;
                }
                else if (recData[1] == 0x02)
                {
                    throw new Exception("代理服务器需要进行身份确认。");
                }
                return false;
            }
            /// <summary>
            /// 通过IP地址和端口获取Socket
            /// </summary>
            /// <param name="strIpAdd">IP地址</param>
            /// <param name="iPort">端口</param>
            /// <returns>Socket</returns>
            public System.Net.Sockets.Socket GetSocket(string strIpAdd, int iPort)
            {
                try
                {
                    // Needs a literal IP address; a host name throws FormatException, which is
                    // rethrown to the caller.
                    IPAddress proxyIP = IPAddress.Parse(strIpAdd);
                    //定义网络端点
                    IPEndPoint ieProxy = new IPEndPoint(proxyIP, iPort);
                    // IPv4 TCP stream socket, connected synchronously to the proxy endpoint.
                    Socket socketProxy = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    //连接Socks5代理服务器
                    socketProxy.Connect(ieProxy);
                    return socketProxy;
                }
                catch (Exception err)
                {
                    throw err;
                }

            }

        }
        public void Agentsocks5(string serverAddressstr, string portstr, string domain, string userNamestr, string pwdstr)
        {


            string proxyIP = serverAddressstr;
            // Parsed before the try block, so a non-numeric port throws to the caller instead of
            // showing a message.
            int proxyPort = int.Parse(portstr);

            SockProxy sp = new SockProxy();
            // Always offers username/password authentication, so the greeting never proposes the
            // no-authentication method.
            sp.RequireAuthorize = true;
            sp.Username = userNamestr;
            sp.Password = pwdstr;

            System.Net.Sockets.Socket s = null;

            try
            {
                s = sp.GetSocket(proxyIP, proxyPort);
                // CONNECT to a fixed host on port 80; it returns only after the proxy reports
                // success, otherwise it throws into the catch below.
                sp.ConnectProxyServer("www.ip138.com", 80, s);
                // Each request line is sent separately, and the lone CRLF ends the headers.
                // Connection:close asks the server to close after replying, which ends the read
                // loop below.
                this.SendText("GET / HTTP/1.1\r\n", s);
                this.SendText("Connection:close\r\n", s);
                this.SendText("Host:www.ip138.com\r\n", s);
                this.SendText("User-agent:Mozilla/4.0\r\n", s);
                this.SendText("Accept-language:zh-cn\r\n", s);
                this.SendText("\r\n", s);

                byte[] bytes = new byte[1024];
                // Reads 1024-byte chunks until Receive returns 0 bytes (peer closed). The content
                // is discarded; only reaching the end counts as success.
                int i = s.Receive(bytes);
                string str = System.Text.Encoding.Default.GetString(bytes, 0, i);
                while (str.Length > 0)
                {
                    i = s.Receive(bytes);
                    str = System.Text.Encoding.Default.GetString(bytes, 0, i);
                }
                System.Windows.MessageBox.Show("连接成功!");
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        private void SendText(string text, Socket socket)
        {
            // Encoding.Default uses the system's ANSI code page, so non-ASCII text depends on the
            // machine's settings.
            byte[] bs = System.Text.Encoding.Default.GetBytes(text);
            socket.Send(bs);
        }


        #endregion

    }
}
