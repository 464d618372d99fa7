/*
 * Code-behind for a user control whose content is defined wholly in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using DRASATRA.Common.AutoSplitWordCategory.Entity;
using DRASATRA.Toolkit;
using DRASATRA.Common;

namespace TemplatePlugin.UserCtl
{
    /// <summary>
    /// 开票指引显示类别
    /// </summary>
    public partial class CategoryGuideUC : UserControl
    {
        public CategoryGuideUC()
        {
            // Loads that markup into this instance, so it must run before any named element is
            // used.
            InitializeComponent();
        }

    }
}
