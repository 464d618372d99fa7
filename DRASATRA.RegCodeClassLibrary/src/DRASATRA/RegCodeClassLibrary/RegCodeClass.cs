/*
 * Finds, reads, parses, compares and writes registration code files (".k.j" files with an
 * RF_HX.txt companion) and reads related registry and XML settings. Local files are parsed into
 * RegisterCodeModel objects by GetRegCodeInfoFromLocal through ParseRegisterFile and GetFileName.
 * These can be compared with server models by ContrastLocalAndServerRegInfo and narrowed by
 * GetRegFileInfoNeedDownload. DownloadResultProcess then writes each model to disk through
 * WriteBinaryFile. GetLatestRegFile picks the newest ".k.j" file by creation time via
 * GetLatestCreatedFile. Every member is static, and the class holds no state; the directory paths
 * and thresholds come from ConfigurationManager keys.
 */
using Microsoft.Win32;
using DRASATRA.Common;
using DRASATRA.Common.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace DRASATRA.RegCodeClassLibrary
{
    /// <summary>
    /// 版本注册码自动升级功能类
    /// </summary>
    public class RegCodeClass
    {
        /// <summary>
        /// 获取根据RF_HX.txt文件生成的最新版本注册码文件路径
        /// </summary>
        /// <param name="regFilePath">注册码文件路径（桌面路径）</param>
        /// <returns>表示最新版本注册码文件的路径</returns>
        public static string GetLatestRegFile(string regFilePath)
        {
            // Stays empty if no ".k.j" file exists or anything below throws, so callers must treat
            // an empty string as "no file".
            string latestRegFilePath = string.Empty;
            try
            {
                MyLog.WriteLog("ab", "start to get latest register file");
                // Searches only the top level of the directory; a missing directory throws here
                // and lands in the catch below.
                string[] allEncryRegFilePath = Directory.GetFiles(regFilePath, "*.k.j");
                //当前文件夹中只有一个文件时，该文件即为最新版本的注册码文件。以解决RF_HX.txt文件被破坏后适配器无法解密注册码文件的问题
                if (allEncryRegFilePath.Length >= 1)
                {
                    latestRegFilePath = GetLatestCreatedFile(allEncryRegFilePath.ToList());
                }
                else
                {
                    MyLog.WriteLog(MyLog.LogType.Error, "No registe file was found.");
                }

                // Logged after either branch, so it also appears when nothing was found.
                MyLog.WriteLog("ab", "latest register file has been found.");
            }
            catch (Exception ex)
            {
                MyLog.WriteLog(ex);
            }

            return latestRegFilePath;
        }

        /// <summary>
        /// 根据注册码同时生成RF_HX.txt和KP60JS.txt文件为前提，从注册码文件路径列表筛选出RF_HX.txt文件路径列表
        /// </summary>
        /// <param name="filePathArray">注册码文件路径Array</param>
        /// <returns></returns>
        public static List<string> GetRFHXFilePathList(string[] filePathArray)
        {
            // Keeps a path when the part after its last backslash has exactly the configured
            // length. For example, with a configured length of 9, "D:\Reg\RF_HX.txt" is kept
            // because "RF_HX.txt" has 9 characters.
            List<string> RFHXPathList = new List<string>();
            int fileNameLength = ConfigurationManager.GetConfigFromKeyValue("RFHXFileNameLength").ConvertToInt();
            foreach (string str in filePathArray)
            {
                string substr = str.Substring(str.LastIndexOf("\\") + 1);
                if (substr.Length == fileNameLength)
                {
                    RFHXPathList.Add(str);
                }
            }
            return RFHXPathList;
        }

        /// <summary>
        /// 根据注册码文件生成的RF_HX.txt文件列表，筛选出KP60JS.txt文件列表
        /// </summary>
        /// <param name="RFHXPathList">RF_HX.txt文件列表</param>
        /// <returns>表示KP60JS.txt文件列表的集合</returns>
        public static List<string> GetKP60JSFilePathList(List<string> RFHXPathList)
        {
            List<string> KP60JSPathList = new List<string>();
            string RFHXFilePath = string.Empty;
            string KP60JSFilePath = string.Empty;
            foreach (string str in RFHXPathList)
            {
                RFHXFilePath = str;
                // Replace acts on the whole path, so a directory name containing "RF_HX" is
                // rewritten too. For example, "D:\Reg\RF_HX.txt" becomes "D:\Reg\KP60JS.txt",
                // which is listed only if that file exists.
                KP60JSFilePath = RFHXFilePath.Replace("RF_HX", "KP60JS");
                if (File.Exists(KP60JSFilePath))
                {
                    KP60JSPathList.Add(KP60JSFilePath);
                }
            }
            return KP60JSPathList;
        }

        /// <summary>
        /// 获取最新创建的注册码有效文件
        /// 由于原先计划将KP60JS.txt文件（jp60进程验证适配器注册码返回的文件）作为适配器注册码有效性的判断依据，故其为长字符串
        /// 变更之后改成以RF_HX.txt文件为判断依据
        /// </summary>
        /// <param name="filePathList">解密适配器注册码文件路径列表</param>
        /// <returns>最新创建的注册码有效文件</returns>
        public static string GetLatestCreatedFile(List<string> filePathList)
        {
            // Maps each path to its creation time; Dictionary.Add throws on a duplicate path,
            // which the catch absorbs.
            Dictionary<string, DateTime> createTimeList = new Dictionary<string, DateTime>();
            string firstFilePath = string.Empty;
            DateTime firstCreatedTime = new DateTime();
            try
            {
                foreach (string filePath in filePathList)
                {
                    createTimeList.Add(filePath, File.GetCreationTime(filePath));
                }
                // An empty list makes First throw, so the method returns an empty string. The same
                // happens on a duplicate path or an unreadable file, because the dictionary is
                // filled before this assignment.
                firstFilePath = createTimeList.Keys.First();
                firstCreatedTime = createTimeList[firstFilePath];
                foreach (var item in createTimeList)
                {
                    // A negative difference means the item was created later. For example, with A
                    // at 10:00 and B at 11:00, B replaces A. On equal times the earlier entry is
                    // kept.
                    if (firstCreatedTime.Subtract(item.Value) < TimeSpan.Zero)
                    {
                        firstCreatedTime = item.Value;
                        firstFilePath = item.Key;
                    }
                }
            }
            catch (Exception ex)
            {
                MyLog.WriteLog(ex);
            }

            return firstFilePath;
        }

        /// <summary>
        /// 解析适配器注册码文件，生成适配器注册码模型
        /// </summary>
        /// <param name="regFilePath">注册码文件路径</param>
        /// <returns>适配器注册码模型</returns>
        public static RegisterCodeModel ParseRegisterFile(string regFilePath)
        {
            string fileName = RegCodeClass.GetFileName(regFilePath);
            // The version number is the file name without ".k.j", e.g. "12.k.j" gives "12".
            // GetFileName returns an empty string for a path with no backslash, which leaves the
            // version number empty.
            string fileVersionNum = fileName.Replace(".k.j", "");
            RegisterCodeModel regCodeMod = new RegisterCodeModel() { FileVersionNumber = fileVersionNum };

            string dataList = FileOperationClass.ReadFile(regFilePath);
            // Requires the file to contain at least one CRLF; without one, IndexOf returns -1 and
            // Substring throws, which GetRegCodeInfoFromLocal catches and logs.
            string firstLine = dataList.Substring(0, dataList.IndexOf("\r\n"));
            if (firstLine.Contains("sd_number"))
            {
                // In the sd_number format the HX number comes from the companion file whose path
                // has KP60JS replaced with RF_HX, else from RF_HX.txt beside the registration file.
                string rfhxFilePath = regFilePath.Contains("KP60JS") ? regFilePath.Replace("KP60JS", "RF_HX") : regFilePath.Substring(0, regFilePath.LastIndexOf(@"\") + 1) + "RF_HX.txt";
                string hxNumber = FileOperationClass.ReadFile(rfhxFilePath).Trim();
                regCodeMod.FileVersionHXNumber = hxNumber;
            }
            else
            {
                // The other format is space-separated: token 6 is the HX number and token 7 onward
                // is HD.
                string[] dataArray = dataList.Split(' ');
                if (dataArray.Length > 7)
                {
                    // Joins every token after index 7 onto token 7 without spaces. For example,
                    // with 10 tokens t0..t9, HD becomes "t7t8t9". With 8 tokens nothing is joined,
                    // and with fewer than 8 tokens only the version number is set.
                    for (int i = 1; i < dataArray.Length - 7; i++)
                    {
                        dataArray[7] += dataArray[7 + i];
                    }
                }
                if (dataArray.Length > 7)
                {
                    regCodeMod.FileVersionHXNumber = dataArray[6];
                    regCodeMod.HD = dataArray[7];
                }
            }

            return regCodeMod;
        }

        /// <summary>
        /// 获取适配器注册码模型
        /// </summary>
        /// <param name="path">注册码文件路径</param>
        /// <returns></returns>
        public static List<RegisterCodeModel> GetRegCodeInfoFromLocal(string path)
        {
            // These timestamps are milliseconds since 1970 on the local clock; they bracket only
            // the list creation, not the file scan.
            DateTime startTime = DateTime.Now;
            MyLog.WriteLog(MyLog.LogType.Debug, "set start time: " + ((long)startTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            List<RegisterCodeModel> modelList = new List<RegisterCodeModel>();
            DateTime endTime = DateTime.Now;
            MyLog.WriteLog(MyLog.LogType.Debug, "set end time: " + ((long)endTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            string[] fileNameArray = Directory.GetFiles(path);
            MyLog.WriteLog(MyLog.LogType.Debug, "file array length: " + fileNameArray.Length);
            foreach (string fname in fileNameArray)
            {
                // The check ignores case; each matching file is parsed on its own, so one bad file
                // is logged and skipped without stopping the rest.
                if (fname.ToLower().Contains(".k.j") && !fname.Contains(@".\"))
                {
                    try
                    {
                        string filePath = fname.Replace(@".\", path + @"\");
                        RegisterCodeModel tempMod = RegCodeClass.ParseRegisterFile(filePath);
                        if (tempMod != null)
                        {
                            modelList.Add(tempMod);
                        }
                    }
                    catch (Exception ex)
                    {
                        MyLog.WriteLog(ex);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <param name="regFilePath">注册码文件路径（桌面路径）</param>
        /// <returns>注册码文件名</returns>
        public static string GetFileName(string regFilePath)
        {
            string fileName = string.Empty;
            // Returns an empty string for null, empty, or slash-free paths; only backslash
            // separators are recognised, so "D:/Reg/7.k.j" yields an empty name.
            if (string.IsNullOrEmpty(regFilePath))
            {
                MyLog.WriteLog(MyLog.LogType.Error, "The file path is null");
            }
            else if (!regFilePath.Contains(@"\"))
            {
                MyLog.WriteLog(MyLog.LogType.Error, "The file path is not a right type");
                Console.WriteLine(regFilePath);
            }
            else
            {
                int startIndex = regFilePath.LastIndexOf(@"\");
                fileName = regFilePath.Substring(startIndex + 1);
            }
            return fileName;
        }

        /// <summary>
        /// 判断适配器版本注册码状态
        /// </summary>
        /// <param name="regCodeMod">适配器版本注册码</param>
        /// <returns>适配器版本注册码状态</returns>
        public static string GetRegisterCodeStatus(RegisterCodeModel regCodeMod)
        {
            string regCodeStatus = string.Empty;
            DateTime startTime;

            // Convert.ToInt32 turns a null string into 0, which gives "Error"; non-numeric text
            // throws FormatException to the caller.
            if (Convert.ToInt32(regCodeMod.FileVersionNumber) == 0)
            {
                regCodeStatus = "Error";
            }
            else if (Convert.ToInt32(regCodeMod.FileVersionNumber) == 1)
            {
                startTime = Convert.ToDateTime("2013/2/21 13:27:00");
                // Version 1 is measured against a fixed start time; whole elapsed days of 20 or
                // more give "Invalid".
                regCodeStatus = DateTime.Now.Subtract(startTime).Days >= 20 ? "Invalid" : "Normal";
            }
            else
            {
                startTime = Convert.ToDateTime(regCodeMod.CreateDate);
                // Every other version counts from the model's CreateDate. Days is truncated, so
                // 362 days and 23 hours is still "Normal", while 363 days is "Invalid".
                regCodeStatus = DateTime.Now.Subtract(startTime).Days > 362 ? "Invalid" : "Normal";
            }
            return regCodeStatus;
        }

        /// <summary>
        /// 对比本地及服务器上注册码模型的不同，获取本地无注册码模型
        /// </summary>
        /// <param name="localModels">本地已有的注册码模型列表</param>
        /// <param name="serverModels">从服务器获取的注册码模型列表</param>
        /// <returns>本地无注册码模型</returns>
        public static List<RegisterCodeModel> ContrastLocalAndServerRegInfo(List<RegisterCodeModel> localModels, List<RegisterCodeModel> serverModels)
        {
            List<RegisterCodeModel> newModelList = new List<RegisterCodeModel>();
            foreach (RegisterCodeModel serverMod in serverModels)
            {
                // Matching is exact string equality on FileVersionNumber, so "012" and "12" count
                // as different. A server version repeated in the list is added once per
                // occurrence.
                if (localModels.Where(item => item.FileVersionNumber == serverMod.FileVersionNumber).Count() <= 0)
                {
                    newModelList.Add(serverMod);
                }
            }

            return newModelList;
        }

        /// <summary>
        /// 获取需要下载的注册码文件
        /// </summary>
        /// <param name="modelList">本地缺失的注册码模型列表</param>
        /// <returns>需要下载的注册码文件</returns>
        public static List<RegisterCodeModel> GetRegFileInfoNeedDownload(List<RegisterCodeModel> modelList)
        {
            DateTime startTime = DateTime.Now;
            MyLog.WriteLog(MyLog.LogType.Debug, "set start time: " + ((long)startTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            List<RegisterCodeModel> regList = new List<RegisterCodeModel>();
            foreach (RegisterCodeModel model in modelList)
            {
                // The threshold is re-read from configuration for every model and the comparison
                // is strict. For example, with VersionFilter 5, version 6 is kept and 5 is
                // dropped. A non-numeric version throws out of the method.
                if (Convert.ToInt32(model.FileVersionNumber) > ConfigurationManager.GetConfigFromKeyValue("VersionFilter").ConvertToInt())
                {
                    regList.Add(model);
                }
            }
            DateTime endTime = DateTime.Now;
            MyLog.WriteLog(MyLog.LogType.Debug, "set end time: " + ((long)endTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            return regList;
        }

        /// <summary>
        /// 处理从服务器下载的注册码文件流
        /// </summary>
        /// <param name="modelList">从服务器下载的注册码文件流</param>
        /// <returns>处理下载的注册码文件结果</returns>
        public static string DownloadResultProcess(List<RegisterCodeModel> modelList)
        {
            // Each model is written to "<RegisterCodeFilePath>\<version>.k.j", plus RF_HX.txt in
            // the same directory.
            string regFilePathToDown = ConfigurationManager.GetConfigFromKeyValue("RegisterCodeFilePath");
            regFilePathToDown += @"\";

            List<RegisterCodeModel> exceptionModel = new List<RegisterCodeModel>();
            foreach (RegisterCodeModel mod in modelList)
            {
                try
                {
                    WriteBinaryFile(mod, regFilePathToDown);
                }
                catch (Exception ex)
                {
                    exceptionModel.Add(mod);
                    MyLog.WriteLog("dl", "write exception, file version number: " + mod.FileVersionNumber);
                    MyLog.WriteLog(ex);
                }
            }

            // Models that threw on the first pass get exactly one more attempt; a second failure
            // is only logged.
            foreach (RegisterCodeModel mod in exceptionModel)
            {
                try
                {
                    MyLog.WriteLog("dl", "rewrite exception, file version number: " + mod.FileVersionNumber);
                    WriteBinaryFile(mod, regFilePathToDown);
                }
                catch (Exception ex)
                {
                    MyLog.WriteLog(MyLog.LogType.Error, "rewrite exception, file version number: " + mod.FileVersionNumber);
                    MyLog.WriteLog(ex);
                }
            }

            // The return value is an empty string in every case, so results are visible only
            // through the log and the files.
            return "";
        }

        /// <summary>
        /// 将解压之后的文件流写成.k.j（注册码）和RF_HX.txt文件
        /// </summary>
        /// <param name="regCodeMod">适配器版本注册码模型</param>
        /// <param name="regFilePathToDown">文件路径</param>
        /// <returns>写文件之后的注册码模型</returns>
        public static RegisterCodeModel WriteBinaryFile(RegisterCodeModel regCodeMod, string regFilePathToDown)
        {
            // An SD_Number containing a backslash gets only the ".k.j" file, and neither flag is
            // updated. A null SD_Number throws here, which DownloadResultProcess catches.
            if (regCodeMod.SD_Number.Contains(@"\"))
            {
                FileOperationClass.WriteBinaryFile(regFilePathToDown + regCodeMod.FileVersionNumber + ".k.j", regCodeMod.FileBinaryData);
            }
            else
            {
                FileOperationClass.WriteBinaryFile(regFilePathToDown + regCodeMod.FileVersionNumber + ".k.j", regCodeMod.FileBinaryData);
                // RF_HX.txt has a fixed name, so each model written overwrites it with that
                // model's HX number; after a batch it holds the last written model's value.
                FileOperationClass.WriteTextFile(regFilePathToDown + @"RF_HX.txt", regCodeMod.FileVersionHXNumber);

                // The flags change only when both files are present afterwards. For example, for
                // version "7" and directory "D:\Reg\", it checks "D:\Reg\7.k.j" and
                // "D:\Reg\RF_HX.txt".
                if (File.Exists(regFilePathToDown + regCodeMod.FileVersionNumber + ".k.j") && File.Exists(regFilePathToDown + @"RF_HX.txt"))
                {
                    regCodeMod.FileIsExsit = true;
                    regCodeMod.DownLoad = false;
                    MyLog.WriteLog("dl", "file version number: " + regCodeMod.FileVersionNumber + " was written");
                }
                else
                {
                    MyLog.WriteLog(MyLog.LogType.Error, "file version number: " + regCodeMod.FileVersionNumber + " was not written");
                }
            }

            return regCodeMod;
        }

        /// <summary>
        /// 移除jp60进程生成过的注册码
        /// </summary>
        /// <param name="regCodeModList">适配器注册码模型列表</param>
        /// <returns>移除之后的适配器注册码模型列表</returns>
        public static List<RegisterCodeModel> RemoveKP60JSRegCodeMod(List<RegisterCodeModel> regCodeModList)
        {
            List<RegisterCodeModel> newModelList = new List<RegisterCodeModel>();
            foreach (RegisterCodeModel item in regCodeModList)
            {
                // Models whose SD_Number has 150 or more characters are dropped, and the rest keep
                // their order. A null SD_Number throws.
                if (item.SD_Number.Length < 150)
                {
                    newModelList.Add(item);
                }
            }

            return newModelList;
        }

        /// <summary>
        /// Binds the C runtime's _controlfp, which reads or sets the floating-point control word:
        /// bits in mask are replaced by those in n, and the resulting word is returned.
        /// </summary>
        [DllImport("msvcr120.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        #region 注册码自动升级获取服务时所用的信息
        /// <summary>
        /// 获取本地注册表下对应项的值（可根据项名寻找注册表值，亦可根据项名获取所有相关注册表）
        /// </summary>
        /// <param name="regPath">注册表路径</param>
        /// <param name="regName">项名称（可选）</param>
        /// <returns>注册表值</returns>
        public static string GetValueFromRegistry(string regPath, string regName)
        {
            // Lookups are always relative to HKEY_CURRENT_USER.
            RegistryKey rk = Registry.CurrentUser;
            if (!regPath.Contains(@"\"))
            {
                MyLog.WriteLog(MyLog.LogType.Error, "registre path error: " + regPath);
                // A path without a backslash is logged as an error but still used with a trailing
                // backslash appended.
                regPath = regPath + @"\";
            }
            // Opened read-only; a missing key gives null, and the method then returns the literal
            // text "null" instead of an empty string.
            RegistryKey rk2 = rk.OpenSubKey(regPath, false);
            if (rk2 == null)
            {
                MyLog.WriteLog(MyLog.LogType.Error, "registre key error: " + regPath);
                return "null";
            }
            string regBackValue = string.Empty;
            if (string.IsNullOrEmpty(regName))
            {
                // With no value name, the result is RegistryKey.ToString, which gives the key's
                // full name rather than a stored value.
                regBackValue = rk2.ToString();
            }
            else
            {
                // A missing value falls back to the "" default, so an absent value and an empty
                // one look the same.
                regBackValue = rk2.GetValue(regName, "").ToString();
            }
            // Closed only on this path; the early return happens before any key besides
            // HKEY_CURRENT_USER was opened.
            rk2.Close();
            return regBackValue;
        }

        /// <summary>
        /// 获取注册码自动升级程序配置文件（XML文件）的值
        /// </summary>
        /// <param name="path">配置文件路径（装置ReS目录）</param>
        /// <param name="key">查找的项标记</param>
        /// <returns>项对应的值</returns>
        public static string GetXMLConfig(string path, string key)
        {
            string value = "";
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument dom = new XmlDocument();
                    // With a null resolver, external resources referenced by the XML document are
                    // not fetched during Load.
                    dom.XmlResolver = null;
                    dom.Load(path);
                    XmlElement element = dom.DocumentElement;
                    // Searches all descendants of the root element, so the tag may appear at any
                    // depth; only the first match in document order is used.
                    XmlNodeList nl = element.GetElementsByTagName(key);
                    if (nl.Count > 0)
                    {
                        XmlElement ele = (XmlElement)nl.Item(0);
                        value = ele.InnerText;
                    }
                    else
                    {
                        MyLog.WriteLog(MyLog.LogType.Error, "没有找到所搜索的项：" + key);
                    }
                }
                catch (Exception ex)
                {
                    MyLog.WriteLog(ex);
                }
            }
            else
            {
                MyLog.WriteLog(MyLog.LogType.Error, "没有找到配置文件：" + path);
            }
            // Returns an empty string when the file is missing, the tag is absent or loading
            // fails, so callers cannot tell these cases from an empty element.
            return value;
        }
        #endregion
    }
}
