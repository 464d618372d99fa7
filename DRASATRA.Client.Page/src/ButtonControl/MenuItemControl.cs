using System.Windows.Controls;

namespace ButtonControl
{
    /// <summary>
    /// 应用图标的右键菜单项，记下它所属的应用
    /// </summary>
    public class MenuItemControl : MenuItem
    {
        public int ObjId { get; set; }
        public string MenuItemName { get; set; }
    }
}
