// Stand-in for the client's link to the maker's servers (Linker), which can't be had. Accounts and
// the server data of the logged-in user go through the CRUD classes of DRASATRA.DAL on MariaDB;
// the session (user, token, encrypted password) is kept in this class. What DRASATRA.DAL does not
// serve (masks, recommended goods, news, app icons, advert pages, customer service, service contacts,
// app tokens, the default cache, the buy address) is what LinkerData.json beside the program holds (empty
// lists as shipped; the buy address points at this machine). Networked (SaaS) apps answer "not
// ready", the licence error is never empty and a commodity is not purchased and offers no trial,
// unless a test's own call sets them.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using DRASATRA.Common;
using DRASATRA.Common.Model;
using DRASATRA.Common.Model.RelatedWithCommodity;
using DRASATRA.DAL;
using Linker.Models;
using Newtonsoft.Json;

namespace Linker
{
    public class Linker
    {
        private static readonly Linker instance = new Linker();
        private static readonly byte[] passwordKey = SHA256.HashData(Encoding.UTF8.GetBytes("Linker.LocalPassword"));
        private static readonly byte[] passwordIV = new byte[16];
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private User user;
        private string userName = string.Empty;
        private string token = string.Empty;
        private string lastError = string.Empty;
        private LinkerData data;

        public static Linker Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 已开通的联网应用的物料ID，默认为空
        /// </summary>
        public List<int> SaaSReadyMaterials { get; } = new List<int>();

        /// <summary>
        /// 已购买或试用的商品订购记录，默认为空（未购买）
        /// </summary>
        public List<CommodityPurchaseRecord> CommodityPurchases { get; } = new List<CommodityPurchaseRecord>();

        /// <summary>
        /// 授权错误信息，默认未注册
        /// </summary>
        public string LicenceError { get; set; } = "未注册";

        public DateTime ServerTime
        {
            get { return DateTime.Now; }
        }

        public string CommodityBuyAddress
        {
            get { return Data.CommodityBuyAddress; }
        }

        public string LocalMACAddress
        {
            get
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(
                    n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return nic == null ? string.Empty : string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
        }

        #region 账号与会话

        /// <summary>
        /// 账号密码登录，0 成功
        /// </summary>
        public int Login(string userName, string clearPwd)
        {
            if (string.IsNullOrEmpty(clearPwd))
            {
                return Fail("请输入密码");
            }
            DataTable dt = UserCRUD.GetUser(userName, clearPwd, true);
            if (dt == null || dt.Rows.Count == 0)
            {
                return Fail("用户名或密码错误");
            }
            StartSession(dt, clearPwd);
            return 0;
        }

        /// <summary>
        /// 金税盘登录，0 成功，100 金税盘账户尚未设置密码
        /// </summary>
        public int LoginTax(string taxCode, string machineNo, string companyName, string zoneCode, string oldTaxCode, string diskNo)
        {
            int machine;
            int.TryParse(machineNo, out machine);
            RetMeg rm = UserCRUD.GetUserByTaxCode(taxCode, machine);
            if (rm.RetCode != 1)
            {
                return Fail(rm.Message);
            }
            DataTable dt = (DataTable)rm.Data;
            string password = dt.Rows[0]["password"] as string;
            StartSession(dt, password);
            return string.IsNullOrEmpty(password) ? 100 : 0;
        }

        /// <summary>
        /// 修改密码，0 成功
        /// </summary>
        public int ResetPassword(string userName, string oldPwd, string newPwd)
        {
            RetMeg rm = UserCRUD.ModifyUserInfo(userName, "password", "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(newPwd ?? string.Empty) + "'", true, oldPwd ?? string.Empty);
            if (rm.RetCode != 1)
            {
                return Fail(rm.Message);
            }
            lastError = string.Empty;
            return 0;
        }

        public void Logout()
        {
            user = null;
            userName = string.Empty;
            token = string.Empty;
        }

        public string GetLastErrorMessage()
        {
            return lastError;
        }

        public User GetClientUserInfo()
        {
            return user;
        }

        public string GetClientUserName()
        {
            return userName;
        }

        public string GetToken()
        {
            return token;
        }

        public void UpdateUserPassword(string encryptedPassword)
        {
            if (user != null)
            {
                user.Password = encryptedPassword;
            }
        }

        public string GetEncryptedPassword(string clearPwd)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = passwordKey;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(clearPwd ?? string.Empty), passwordIV));
            }
        }

        public string GetDecryptedPassword(string encryptedPwd)
        {
            if (string.IsNullOrEmpty(encryptedPwd))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = passwordKey;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(encryptedPwd), passwordIV));
            }
        }

        private void StartSession(DataTable dt, string clearPwd)
        {
            user = JsonConvert.DeserializeObject<List<User>>(JsonConvert.SerializeObject(dt), jsonSettings)[0];
            user.Password = GetEncryptedPassword(clearPwd);
            user.ServiceCompany = UserCRUD.GetServiceCompanyByServiceID(user.ServiceId.ToString()).Data as string;
            userName = user.UserName;
            token = Guid.NewGuid().ToString("N");
            lastError = string.Empty;
            UserCRUD.UpdateLastLoginTime(user.UserName);
        }

        private int Fail(string message)
        {
            lastError = message ?? string.Empty;
            return 1;
        }

        #endregion

        #region 当前用户的服务端数据（登录后同步到本地库）

        public List<BusinessChannel> GetBusinessChannel()
        {
            return ToList<BusinessChannel>(BusinessChannelCRUD.GetBusinessChannelsByUser(GetClientUserName()));
        }

        public List<DesktopIconCategory> GetDesktopIconCategory()
        {
            return ToList<DesktopIconCategory>(IconCRUD.GetDesktopIconCategoryByUserName(GetClientUserName()));
        }

        public List<IconPosition> GetIconPosition()
        {
            return ToList<IconPosition>(IconCRUD.GetIconPositionByUserName(GetClientUserName()));
        }

        public List<AppObj> GetAppObj()
        {
            return ToList<AppObj>(AppCRUD.GetAppObjByUserName(GetClientUserName()));
        }

        public List<Advertisement> GetAdvertisement()
        {
            return ToList<Advertisement>(AdvertisementCRUD.GetAdvertisement(GetClientUserName()));
        }

        /// <summary>
        /// 重要通知：政府通知与厂商通知
        /// </summary>
        public List<Notification> GetNotifications()
        {
            List<Notification> gov = ToList<Notification>(MsgCRUD.GetGovNotification(DateTime.Now, GetClientUserName()));
            List<Notification> vendor = ToList<Notification>(MsgCRUD.GetAlritecNotification(DateTime.Now, GetClientUserName()));
            return gov == null || vendor == null ? null : gov.Concat(vendor).ToList();
        }

        public List<InstantMsg> GetSystemInstantMsg()
        {
            return ToList<InstantMsg>(MsgCRUD.GetSysInstantMsg(DateTime.Now, GetClientUserName()));
        }

        public List<EnterpriseCardModel> GetEnterpriseCard()
        {
            RetMeg rm = UserCRUD.GetServiceCompanyByServiceID(user == null ? string.Empty : user.ServiceId.ToString());
            return rm.RetCode != 1 ? null : new List<EnterpriseCardModel> { new EnterpriseCardModel { ServiceCompany = rm.Data.ToString() } };
        }

        public List<ServiceWebsite> GetServiceWebsite()
        {
            return ToList<ServiceWebsite>(ServiceWebsiteCRUD.GetServiceWebsiteByUser(user == null ? string.Empty : user.id));
        }

        public List<AppstoreInfo> GetAppStore()
        {
            return ToList<AppstoreInfo>(AppCRUD.GetAppStoreByServiceId(string.Join(",", Helper.QueryServiceIdByUserName(GetClientUserName()))));
        }

        /// <summary>
        /// 服务端结果转为列表：无数据为空列表，失败为null（错误信息见GetLastErrorMessage）
        /// </summary>
        private List<T> ToList<T>(RetMeg rm)
        {
            if (rm.RetCode != 1)
            {
                lastError = rm.Message ?? string.Empty;
                return rm.Message == "No Data" ? new List<T>() : null;
            }
            string json = rm.Data as string ?? JsonConvert.SerializeObject(rm.Data);
            return JsonConvert.DeserializeObject<List<T>>(json, jsonSettings);
        }

        #endregion

        #region 广告、销售与应用令牌（LinkerData.json）

        public List<MaskModel> GetMasks()
        {
            return Data.Masks;
        }

        public List<RecommendCommodity> GetRecommendCommodity()
        {
            return Data.RecommendCommodity;
        }

        public List<ComprehensiveNews> GetComprehensiveNews()
        {
            return Data.ComprehensiveNews;
        }

        public List<AppIcon> GetAppIcon()
        {
            return Data.AppIcons;
        }

        public List<AdvertisementPage> GetAdvertisementPage()
        {
            return Data.AdvertisementPages;
        }

        public List<QQServiceModel> GetCustomerService()
        {
            return Data.CustomerService;
        }

        public List<BuyContactInformationModel> GetServiceContact()
        {
            return Data.ServiceContact;
        }

        /// <summary>
        /// 该税号对所问商品的订购记录：未购买、不提供试用，除非 CommodityPurchases 中有该商品
        /// </summary>
        public List<CommodityPurchaseRecord> GetCommodityPurchase(string taxCode, int commodityId, int materialId, DateTime time)
        {
            List<CommodityPurchaseRecord> records = CommodityPurchases.Where(o => o.commodityId == commodityId).ToList();
            return records.Count > 0 ? records : new List<CommodityPurchaseRecord> { new CommodityPurchaseRecord { commodityId = commodityId, materialId = materialId, isSupportTrial = 1 } };
        }

        public void GetDefaultInfo(out CacheDataModel defaultData, out string licError)
        {
            defaultData = Data.DefaultInfo;
            licError = LicenceError;
        }

        public string GetAppToken(int objId)
        {
            string appToken;
            return Data.AppTokens.TryGetValue(objId, out appToken) ? appToken : string.Empty;
        }

        /// <summary>
        /// 联网应用是否已开通，0 已开通
        /// </summary>
        public int CheckSaaSReady(int materialId)
        {
            return SaaSReadyMaterials.Contains(materialId) ? 0 : Fail("应用未开通");
        }

        private LinkerData Data
        {
            get
            {
                if (data == null)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LinkerData.json");
                    data = File.Exists(path) ? JsonConvert.DeserializeObject<LinkerData>(File.ReadAllText(path)) : new LinkerData();
                }
                return data;
            }
        }

        private class LinkerData
        {
            public List<MaskModel> Masks = new List<MaskModel>();
            public List<RecommendCommodity> RecommendCommodity = new List<RecommendCommodity>();
            public List<ComprehensiveNews> ComprehensiveNews = new List<ComprehensiveNews>();
            public List<AppIcon> AppIcons = new List<AppIcon>();
            public List<AdvertisementPage> AdvertisementPages = new List<AdvertisementPage>();
            public List<QQServiceModel> CustomerService = new List<QQServiceModel>();
            public List<BuyContactInformationModel> ServiceContact = new List<BuyContactInformationModel>();
            public CacheDataModel DefaultInfo = new CacheDataModel { RecommendCommodity = new List<RecommendCommodity>(), ComprehensiveNews = new List<ComprehensiveNews>() };
            public Dictionary<int, string> AppTokens = new Dictionary<int, string>();
            public string CommodityBuyAddress = string.Empty;
        }

        #endregion
    }
}
