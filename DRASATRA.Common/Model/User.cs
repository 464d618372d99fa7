using System;

namespace DRASATRA.Common.Model
{
    /// <summary>
    /// A client user account (p_cuser with p_cuser_extend).
    /// </summary>
    public class User
    {
        public string id { get; set; }
        public string UserName { get; set; }
        public string CompanyFullName { get; set; }
        public string CompanyShortName { get; set; }
        public string Password { get; set; }
        public string RealName { get; set; }
        public string Email { get; set; }
        public string PhoneNo { get; set; }
        public string CountyCode { get; set; }
        public string TaxCode { get; set; }
        public int Level { get; set; }
        public int Score { get; set; }
        public int EmailActived { get; set; }
        public int PhoneActived { get; set; }
        public int Status { get; set; }
        public int UserType { get; set; }
        public int ServiceId { get; set; }
        public int Sex { get; set; }
        /// <summary>
        /// 1 金税盘登录，0 账号登录（客户端）
        /// </summary>
        public int IstaxCard { get; set; }
        /// <summary>
        /// 服务单位名称（客户端）
        /// </summary>
        public string ServiceCompany { get; set; }
    }
}
