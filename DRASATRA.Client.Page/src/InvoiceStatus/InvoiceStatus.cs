using System.Windows;
using System.Windows.Controls;
using GalneRia.Common;
using MISDA.InvoiceSystem.FwkpSys;
using MISDA.InvoiceSystem.GoldTax;

namespace InvoiceStatus
{
    /// <summary>
    /// 开票机状态：当前企业的金税盘是否在位、开票软件是否已安装
    /// </summary>
    public class InvoiceStatus
    {
        private string taxCode;
        private TextBlock statusText = new TextBlock { Margin = new Thickness(15), FontSize = 14, TextWrapping = TextWrapping.Wrap, MaxWidth = 300 };

        /// <summary>
        /// 0正常，1警告，2异常
        /// </summary>
        public int Status { get; private set; }

        /// <summary>
        /// 状态面板；param[5]为用户信息（Key=Value,...），取其中的TaxCode
        /// </summary>
        public UserControl GetPluginWindow(object[] param)
        {
            taxCode = StringUtility.GetSpecifiedValue(param[5] as string, "TaxCode");
            RefreshWindow();
            return new UserControl { Content = statusText };
        }

        /// <summary>
        /// 重新读取金税盘和开票软件的状态
        /// </summary>
        public void RefreshWindow()
        {
            GoldTaxDisk taxDisk = new GoldTaxDisk();
            if (!taxDisk.GetInfo())
            {
                Status = 2;
                statusText.Text = "开票机异常：未检测到金税盘";
            }
            else if (taxDisk.TaxCode != taxCode)
            {
                Status = 1;
                statusText.Text = "金税盘税号" + taxDisk.TaxCode + "与当前企业税号" + taxCode + "不一致";
            }
            else if (new FwkpSys().RetCode != 0)
            {
                Status = 1;
                statusText.Text = "本机尚未安装开票软件";
            }
            else
            {
                Status = 0;
                statusText.Text = "开票机正常：" + taxDisk.CompanyName + "（机器号" + taxDisk.MachineNO + "）";
            }
        }
    }
}
