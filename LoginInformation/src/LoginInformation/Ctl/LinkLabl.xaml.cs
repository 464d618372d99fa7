/*
 * A user control with no logic beyond loading its XAML-defined layout.
 */
namespace LoginInformation.Ctl
{
    /// <summary>
    /// LinkLabl.xaml 的交互逻辑
    /// </summary>
    public partial class LinkLabl : System.Windows.Controls.UserControl
    {
        public LinkLabl()
        {
            // Loads the markup; named child elements stay null until this runs.
            InitializeComponent();
        }
    }
}
