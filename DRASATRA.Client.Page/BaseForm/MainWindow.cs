namespace BaseForm
{
    /// <summary>
    /// 通用对话框窗体，即 DRASATRA.Client.Page.BaseForm1
    /// </summary>
    public class MainWindow : DRASATRA.Client.Page.BaseForm1
    {
        public MainWindow(string titleStr) : base(titleStr)
        {
        }
    }
}
