namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 服务单位名片（SrvCardInfo 表）
    /// </summary>
    public class SrvCardInfo
    {
        public string userId { get; set; }
        public string srvCompany { get; set; }
        public string srvAddr { get; set; }
        public string Tel { get; set; }
        public string business { get; set; }
    }
}
