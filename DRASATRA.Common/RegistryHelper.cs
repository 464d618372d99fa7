using System;
using System.IO;
using Microsoft.Win32;

namespace DRASATRA.Common
{
    public class RegistryHelper
    {
        /// <summary>
        /// 从注册表取应用程序路径。regEntry为“根键\子键\值名”（如
        /// HKEY_LOCAL_MACHINE\SOFTWARE\X\InstallPath），先查32位、再查64位视图；值为文件夹时，
        /// parameters为其中的程序文件名。regEntry本身是程序文件（用户添加的本地应用）时即返回它。
        /// 取不到时返回空串。
        /// </summary>
        public static string GetRegistry(string regEntry, string parameters)
        {
            if (File.Exists(regEntry))
            {
                return regEntry;
            }
            int first = regEntry.IndexOf('\\');
            int last = regEntry.LastIndexOf('\\');
            if (!OperatingSystem.IsWindows() || first <= 0 || last <= first)
            {
                return string.Empty;
            }
            RegistryHive hive;
            switch (regEntry.Substring(0, first).ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    hive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    hive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    hive = RegistryHive.ClassesRoot;
                    break;
                default:
                    return string.Empty;
            }
            foreach (RegistryView view in new[] { RegistryView.Registry32, RegistryView.Registry64 })
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(hive, view).OpenSubKey(regEntry.Substring(first + 1, last - first - 1)))
                {
                    string value = key == null ? null : key.GetValue(regEntry.Substring(last + 1)) as string;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        continue;
                    }
                    value = value.Trim().Trim('"');
                    if (Directory.Exists(value) && !string.IsNullOrEmpty(parameters))
                    {
                        value = Path.Combine(value, parameters);
                    }
                    return value;
                }
            }
            return string.Empty;
        }
    }
}
