namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 商品分组业务类（模板页只创建，不调用）
    /// </summary>
    public class commodityGroupBLL
    {
    }
}
