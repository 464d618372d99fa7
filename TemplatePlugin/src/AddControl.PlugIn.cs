using System;
using System.IO;
using System.Windows;
using System.Xml;
using NewDesktop.Model;

namespace TemplatePlugin
{
    /// <summary>
    /// 首页的自定义添加：把本地应用程序或网页链接加入当前用户的桌面工具列表
    /// （Config\user\PlugInList.xml）
    /// </summary>
    public partial class AddControl
    {
        /// <summary>
        /// 本对话框添加的桌面工具（取消时为null）
        /// </summary>
        public static PlugIn Item;

        private string xmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\user\PlugInList.xml");

        public AddControl(Window win)
        {
            InitializeComponent();
            Item = null;
            winctl = win;
            category.Visibility = Visibility.Collapsed;
            categoryName.Visibility = Visibility.Collapsed;
        }

        private void AddPlugIn()
        {
            PlugIn item = new PlugIn { PlugInType = PlugInTypeStr, PlugInName = plugInName.Text.Trim(), PlugInAddress = txtboxaddress.Text.Trim(), PlugInImage = txtImage.Text.Trim(), IsFormXML = true };

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(xmlPath);
            XmlNode node = xmldoc.CreateNode(XmlNodeType.Element, "PlugIn", "");
            string[][] values = { new[] { "PlugInType", item.PlugInType }, new[] { "PlugInName", item.PlugInName }, new[] { "PlugInAddress", item.PlugInAddress },
                new[] { "PlugInImage", item.PlugInImage }, new[] { "PlugInUserName", Linker.Linker.Instance.GetClientUserName() } };
            foreach (string[] value in values)
            {
                XmlNode child = xmldoc.CreateNode(XmlNodeType.Element, value[0], "");
                child.InnerText = value[1];
                node.AppendChild(child);
            }
            xmldoc.DocumentElement.AppendChild(node);
            xmldoc.Save(xmlPath);

            Item = item;
            txtboxaddress.Tag = item.PlugInAddress;
            isOk = true;
            MessageBox.Show("添加成功!");
            winctl.Close();
        }
    }
}
