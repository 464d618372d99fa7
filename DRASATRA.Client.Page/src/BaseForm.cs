namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 通用对话框窗体，即 BaseForm1
    /// </summary>
    public class BaseForm : BaseForm1
    {
        public BaseForm(string titleStr) : base(titleStr)
        {
        }
    }
}
