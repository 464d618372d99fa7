/*
 * Code-behind for a user control whose layout comes from its XAML, with no logic of its own.
 */
using System.Windows;
using DRASATRA.Common.AutoSplitWordCategory.Entity;
using DRASATRA.Common;
using System.Windows.Controls;

namespace TemplatePlugin.UserCtl
{
    /// <summary>
    /// 水平或垂直的类别容器
    /// </summary>
    public partial class CategoryControl : UserControl
    {
        public CategoryControl()
        {
            // Builds the control tree from XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
