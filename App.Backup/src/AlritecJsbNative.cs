/*
 * Declares entry points in the native AlritecJsbDll.dll for connecting, creating directories,
 * listing files, checking existence, and writing, reading and deleting named data in a hidden
 * store. It adds managed methods that call none of these functions. Each managed method returns a
 * constant and sets any out parameter to null or false.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

namespace App.Backup
{
    class AlritecJsbNative
    {
        #region 开票电脑函数
        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_Connect();

        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_CreateDir(string path);

        [DllImport(@"AlritecJsbDll.dll")]
        public static extern int Alritec_GetListLength(string path);

        /// <summary>
        /// The native side writes the list into the caller-allocated pList array, so the array must
        /// exist before the call.
        /// </summary>
        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_GetFileList(string path, byte[] pList);

        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_IsExist(string path);

        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_WriteDataToHidden(string strName, string strCont);

        /// <summary>
        /// Marshaling writes the read text into pReadBuf, so callers must create the StringBuilder
        /// with enough capacity beforehand.
        /// </summary>
        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_ReadDataFromHidden(string strName, System.Text.StringBuilder pReadBuf);

        [DllImport(@"AlritecJsbDll.dll")]
        public static extern bool Alritec_DeleteDataInHidden(string strName);

        #endregion

        #region 客户端开票接口

        public static bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// Reports success but leaves i null, so callers must null-check it before use.
        /// </summary>
        public static bool TryListFiles(out string[] i)
        {
            i = null;
            return true;
        }

        public static bool Verify()
        {
            return true;
        }

        /// <summary>
        /// Always returns 0 with i set to false.
        /// </summary>
        public static int GetStatus(out bool i)
        {
            i = false;
            return 0;
        }
        #endregion

        #region 服务器函数
        public static bool ValidateHandle(object i)
        {
            return true;
        }

        public static bool CheckHandle(object i)
        {
            return true;
        }

        public static bool CloseHandle(object i)
        {
            return true;
        } 
        #endregion
    }

}
