// Stand-in for the tax disk (金税盘) device library: reports the disk that TaxDevice.ini describes
// (see DeviceSettings.cs), and no disk when that file is absent.
using System;
using System.Collections.Generic;

namespace MISDA.InvoiceSystem.GoldTax
{
    public class GoldTaxDisk
    {
        public string TaxCode { get; private set; }
        public string CompanyName { get; private set; }
        public int MachineNO { get; private set; }
        public string RegionZone { get; private set; }
        public string OldTaxCode { get; private set; }
        public string DiskNO { get; private set; }

        /// <summary>
        /// 0 读盘成功，1 未检测到金税盘
        /// </summary>
        public int RetCode { get; private set; }

        /// <summary>
        /// 读取金税盘信息
        /// </summary>
        /// <returns>检测到金税盘时为true</returns>
        public bool GetInfo()
        {
            Dictionary<string, string> values = DeviceSettings.Read();
            if (values == null)
            {
                RetCode = 1;
                return false;
            }
            TaxCode = DeviceSettings.Get(values, "TaxCode");
            CompanyName = DeviceSettings.Get(values, "CompanyName");
            int machineNo;
            int.TryParse(DeviceSettings.Get(values, "MachineNO"), out machineNo);
            MachineNO = machineNo;
            RegionZone = DeviceSettings.Get(values, "RegionZone");
            OldTaxCode = DeviceSettings.Get(values, "OldTaxCode");
            DiskNO = DeviceSettings.Get(values, "DiskNO");
            RetCode = 0;
            return true;
        }
    }
}
