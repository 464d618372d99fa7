/*
 * Extends the WPF tab item so each tab can carry extra data: IDs, a name, a type, an address, a
 * signature and a start-page flag. Each value sits in a backing field behind a get/set property
 * with no checks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TemplatePlugin.UserCtl
{
    /// <summary>
    /// These are plain CLR properties, not dependency properties, so they raise no change
    /// notifications and cannot be binding targets.
    /// </summary>
    public class TabItemCtl : TabItem
    {
        private int channelId;          //菜单ID
        private string pluginName;   //菜单名称
        private int categoryID;        //板块ID
        private int pluginType;       //菜单类型
        private string address;      //地址
        private string signature;     //验证签名
        private bool isStartPage;     //是否启动页面


        public int ChannelId
        {
            get { return channelId; }
            set { channelId = value; }
        }
        public string PluginName
        {
            get { return pluginName; }
            set { pluginName = value; }
        }
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        public int PluginType
        {
            get { return pluginType; }
            set { pluginType = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }
        /// <summary>
        /// Stays false unless a caller sets it.
        /// </summary>
        public bool IsStartPage
        {
            get { return isStartPage; }
            set { isStartPage = value; }
        }
    }
}
