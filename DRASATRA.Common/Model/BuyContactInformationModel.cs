namespace DRASATRA.Common.Model.RelatedWithCommodity
{
    /// <summary>
    /// 服务端的购买联系人
    /// </summary>
    public class BuyContactInformationModel
    {
        public int ID { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string LinkMan { get; set; }
        public string Mobile { get; set; }
        public string OtherWay { get; set; }
        public string QQ { get; set; }
        public string Tel { get; set; }
        public string WeChat { get; set; }
    }
}
