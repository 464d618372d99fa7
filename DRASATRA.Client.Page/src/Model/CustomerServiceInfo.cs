namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 客服（CustomerService 表）
    /// </summary>
    public class CustomerServiceInfo
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string qqAccount { get; set; }
        public string BusinessType { get; set; }
    }
}
