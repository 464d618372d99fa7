namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 客服QQ
    /// </summary>
    public class QQServiceModel
    {
        public string Type { get; set; }
        public string CustomerServiceName { get; set; }
        public string QQNumber { get; set; }
    }
}
