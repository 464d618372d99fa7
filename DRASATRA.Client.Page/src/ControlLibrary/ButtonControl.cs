using System.Windows;
using System.Windows.Controls;

namespace ControlLibrary
{
    /// <summary>
    /// 应用图标按钮：一个应用的图标、名称及其打开所需的信息。
    /// 不派生自ButtonBase，否则MouseLeftButtonUp被按钮处理，打开应用的事件收不到。
    /// </summary>
    public class ButtonControl : ContentControl
    {
        public int ObjId { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// 应用类型 1：本地应用程序 2：网页 3：插件
        /// </summary>
        public int PluginType { get; set; }
        public int IsMax { get; set; }
        public int commodityId { get; set; }
        public int materialId { get; set; }

        public string Address { get; set; }
        public string PluginName { get; set; }
        public string Summary { get; set; }
        public string Parameters { get; set; }
        public string IconPath { get; set; }
        public string DLLFileName { get; set; }
        public string PluginVersion { get; set; }
        public string LocalPluginVersion { get; set; }
        public string ClientMinVersion { get; set; }
        public string DownloadAddress { get; set; }
        public string Authority { get; set; }
        public string CategoryName { get; set; }

        public bool IsInstalled { get; set; }
        public bool NeedUpdate { get; set; }
        public bool NeedClientUpdate { get; set; }
        /// <summary>
        /// 来自用户桌面工具列表（PlugInList.xml）
        /// </summary>
        public bool IsFormXML { get; set; }

        /// <summary>
        /// “试用”标签，可见时按试用规则打开
        /// </summary>
        public FrameworkElement NewLabel { get; set; }
        /// <summary>
        /// “新”标识
        /// </summary>
        public FrameworkElement RedPoint { get; set; }
        /// <summary>
        /// “升级”标识
        /// </summary>
        public FrameworkElement BluePoint { get; set; }
        public FrameworkElement DownloadProcessMask { get; set; }
        public ProgressBar progressBar { get; set; }
    }
}
