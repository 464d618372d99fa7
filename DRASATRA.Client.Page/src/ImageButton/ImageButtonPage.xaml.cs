using System.Windows.Controls;

namespace ImageButton
{
    /// <summary>
    /// 应用图标：图标按钮及其“试用”、“新”、“升级”标识和下载进度
    /// </summary>
    public partial class ImageButtonPage : UserControl
    {
        public ImageButtonPage()
        {
            InitializeComponent();
        }

        public ControlLibrary.ButtonControl GetButton()
        {
            return button;
        }
    }
}
