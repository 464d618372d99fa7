namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 商品图片业务类（模板页只创建，不调用）
    /// </summary>
    public class CommodityPicBLL
    {
    }
}
