// Stand-in for the invoicing software's system library: reports whether that installation is
// present, as TaxDevice.ini says (FwkpInstalled=1; see DeviceSettings.cs).
namespace MISDA.InvoiceSystem.FwkpSys
{
    public class FwkpSys
    {
        /// <summary>
        /// 0 已安装开票软件，1 未安装
        /// </summary>
        public int RetCode { get; private set; }

        public FwkpSys()
        {
            RetCode = DeviceSettings.Get(DeviceSettings.Read(), "FwkpInstalled") == "1" ? 0 : 1;
        }
    }
}
