// Stand-in for the tax filing client's SDK: the system version is the SysVersion that
// TaxDevice.ini holds (see DeviceSettings.cs), empty when the file is absent.
using MISDA.InvoiceSystem;

namespace DRASATRA.Toolkit
{
    public class WsptSdkA
    {
        /// <summary>
        /// 获取客户端版本号，如 V1.0SP1
        /// </summary>
        public static string GetSysVersion(string sysName)
        {
            return DeviceSettings.Get(DeviceSettings.Read(), "SysVersion");
        }
    }
}
