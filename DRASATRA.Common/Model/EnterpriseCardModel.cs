namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 服务单位名片
    /// </summary>
    public class EnterpriseCardModel
    {
        public string ServiceCompany { get; set; }
        public string ServiceAddress { get; set; }
        public string Business { get; set; }
        public string TelephoneNumber { get; set; }
    }
}
