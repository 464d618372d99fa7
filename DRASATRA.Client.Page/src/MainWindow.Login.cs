using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Common.Model;
using LoginInformation;
using MISDA.InvoiceSystem.GoldTax;
using Newtonsoft.Json;

namespace DRASATRA.Client.Page
{
    /// <summary>
    /// 主窗体的侧边栏（登录信息页）、登录，以及登录、注销后当前用户数据的同步
    /// </summary>
    public partial class MainWindow
    {
        private LoginInformationPage loginInformationPage;

        /// <summary>
        /// 侧边栏：登录信息页在加载前先取得主窗体的三个区域和主窗体
        /// </summary>
        private void ShowLoginInformationPage()
        {
            loginInformationPage = new LoginInformationPage();
            loginInformationPage.setLoginInformationPageGrid(grid1, grid2, grid3, this);
            gridSide.Children.Add(loginInformationPage);
        }

        /// <summary>
        /// 侧边栏登录的用户为当前用户（未登录为"0"）：用户信息交给各页面，该用户的服务端数据经 Linker 存入本地库后刷新侧边栏
        /// </summary>
        private void SyncUserData()
        {
            if (loginInformationPage == null)
            {
                ShowLoginInformationPage();
            }
            User user = loginInformationPage._user;
            userId = string.IsNullOrEmpty(user.id) ? "0" : user.id;
            userName = user.UserName ?? string.Empty;
            userPwd = user.Password ?? string.Empty;
            userInfo = userId == "0" ? string.Empty : GetUserInfo(user);
            loginInformationPage._userInfo = userInfo;
            if (userId == "0")
            {
                return;
            }

            Linker.Linker linker = Linker.Linker.Instance;
            List<IconPosition> iconPositions = linker.GetIconPosition();
            new ChannelBLL().UpdateChannel(userId, linker.GetBusinessChannel(), iconPositions);
            new DesktopCategoryBll().UpdateAppObj(userId, linker.GetDesktopIconCategory(), iconPositions, linker.GetAppObj(), null, linker.GetAppIcon());
            new AdvertisementBLL().UpdateAdvertisement(userId, linker.GetAdvertisement());
            new AdvertisementPageBLL().UpdateAdvertisementPage(userId, linker.GetAdvertisementPage());
            new CustomerServiceBLL().UpdateCustomerService(userId, linker.GetCustomerService());
            new TemplatePlugin.BLL.BuyContactInformationBLL().UpdateServiceContact(userId, linker.GetServiceContact());
            new NotificationInfoBLL().UpdateImportantNotice(userId, linker.GetNotifications());
            new InstantMsgBLL().UpdateSystemBroadcast(userId, linker.GetSystemInstantMsg());
            new SrvCardInfoBLL().UpdateEnterpriseCard(userId, linker.GetEnterpriseCard());
            List<ServiceWebsite> websites = linker.GetServiceWebsite();
            if (websites != null)
            {
                new TaxWebURLBLL().AddTaxWebURL(userId, websites.Select((o, i) => new Model.TaxWebURL { userID = userId, id = i + 1, sequence = i + 1, Title = o.WebsiteName, URL = o.Website }).ToList());
            }
            List<AppstoreInfo> appstore = linker.GetAppStore();
            if (appstore != null)
            {
                // 同名字段（大小写不同）一一对应
                new AppstoreCategoryBLL().AddAppstore(userId, JsonConvert.DeserializeObject<List<Model.Appstore>>(JsonConvert.SerializeObject(appstore)));
            }
            // 侧边栏显示该用户的通知、短消息和广告
            loginInformationPage.load();
        }

        /// <summary>
        /// 页面读取的用户信息"Key=Value,..."，原税号取自金税盘
        /// </summary>
        private static string GetUserInfo(User user)
        {
            GoldTaxDisk goldTaxDisk = new GoldTaxDisk();
            string oldTaxCode = user.IstaxCard == 1 && goldTaxDisk.GetInfo() ? goldTaxDisk.OldTaxCode : string.Empty;
            return string.Join(",", "UserId=" + user.id, "UserName=" + user.UserName, "CompanyName=" + user.CompanyFullName,
                "CompanyShortName=" + user.CompanyShortName, "IstaxCard=" + user.IstaxCard, "TaxCode=" + user.TaxCode, "OldTaxCode=" + oldTaxCode,
                "CountyCode=" + user.CountyCode, "ServiceId=" + user.ServiceId, "Email=" + user.Email, "PhoneNumber=" + user.PhoneNo,
                "RealName=" + user.RealName, "UserType=" + user.UserType);
        }
    }
}
