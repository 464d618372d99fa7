// Stand-in support: reads TaxDevice.ini, the settings file that describes the tax devices of this
// machine for the GoldTaxDisk and FwkpSys stand-ins. The file is not shipped: put one in
// stubs/ (it is copied beside the program) to describe a disk; without it there is no disk.
// One "Key=Value" a line: TaxCode, CompanyName, MachineNO, RegionZone, OldTaxCode, DiskNO
// (the tax disk), FwkpInstalled (1 when the invoicing software is installed).
using System;
using System.Collections.Generic;
using System.IO;

namespace MISDA.InvoiceSystem
{
    internal static class DeviceSettings
    {
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TaxDevice.ini"); }
        }

        /// <summary>
        /// 读取设备配置，文件不存在时返回null
        /// </summary>
        public static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int index = line.IndexOf('=');
                if (index > 0 && !line.StartsWith(";"))
                {
                    values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
            return values;
        }

        public static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values != null && values.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
