using System;
using System.IO;
using System.Net;
using System.Text;

namespace PostDataToFinancialManagement
{
    /// <summary>
    /// 与财务管理系统通信：把纳税人信息提交到对方接口，取回单点登录的数据
    /// </summary>
    public class MicroTaxCommunicateWithFinancialManagement
    {
        /// <summary>
        /// 以POST方式把逗号分隔的信息发给url
        /// </summary>
        /// <param name="response">对方返回的内容</param>
        /// <param name="error">失败原因</param>
        /// <returns>通信成功返回true</returns>
        public static bool CommunicateWithServeLet(string url, string csvBody, ref string response, ref string error)
        {
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(csvBody);
                WebRequest request = WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "text/plain; charset=utf-8";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse webResponse = request.GetResponse())
                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                {
                    response = reader.ReadToEnd();
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }

    /// <summary>
    /// 财务管理系统的返回：CS.JGBZ 结果标志（"1"成功），CS.JGXX 结果信息
    /// </summary>
    public class JsonToObject_FinancialManagementToMicroTax
    {
        public Result CS { get; set; }

        public class Result
        {
            public string JGBZ { get; set; }
            public string JGXX { get; set; }
        }
    }
}
