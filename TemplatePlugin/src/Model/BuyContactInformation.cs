namespace TemplatePlugin.Model
{
    /// <summary>
    /// 购买联系人（本地 BuyContactInformation 表）
    /// </summary>
    public class BuyContactInformation
    {
        public int id { get; set; }
        public string UserId { get; set; }
        public string address { get; set; }
        public string email { get; set; }
        public string linkman { get; set; }
        public string mobile { get; set; }
        public string otherWay { get; set; }
        public string qq { get; set; }
        public string tel { get; set; }
        public string weChat { get; set; }
    }
}
