using System;
using System.Security.Cryptography;
using System.Text;

namespace GalneRia.Security
{
    /// <summary>
    /// DES 加密（CBC、PKCS7 填充，UTF-8 文本），结果为 Base64。Key、IV 为 8 个 ASCII 字符，
    /// 须与解密的服务端一致。
    /// </summary>
    public class DESEncrypt
    {
        private static readonly DESEncrypt instance = new DESEncrypt();

        public static DESEncrypt Instance
        {
            get { return instance; }
        }

        public string Key = "GalneRia";
        public string IV = "GalneRia";

        public string EncryptString(string text)
        {
            using (DES des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(Encoding.ASCII.GetBytes(Key), Encoding.ASCII.GetBytes(IV)))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
