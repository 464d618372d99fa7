using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Common.Model;
using NewDesktopPage.BLL;
using Xunit;
using TemplateBLL = TemplatePlugin.BLL;
using TemplateDAL = TemplatePlugin.DAL;

namespace Tests.ClientPage
{
    /// <summary>
    /// The template channel's (TemplatePlugin) and the home desktop's (NewDesktop) local data as their pages use it.
    /// </summary>
    [Collection("DataHelper")]
    public class TemplateDesktopTests : DataHelperTest
    {
        private const string U = "u1";

        public TemplateDesktopTests()
        {
            // The login sync stores the user's desktop: a web page without address, a plug-in, a SaaS page.
            var apps = new List<AppObj>
            {
                new AppObj { ObjId = 101, Type = 2, Level = 1, Title = "网页", IconName = "default_web.png" },
                new AppObj { ObjId = 102, Type = 3, Title = "插件", ObjLink = "Reg", DllFileName = "Reg.dll", PluginVersion = "2.0", IconName = "default_client.png" },
                new AppObj { ObjId = 103, Type = 2, Title = "SaaS", ObjLink = "http://saas/", Authority = "Unregistered", FK_Material = 7, IconName = "default_web.png" }
            };
            var icons = apps.Select((o, i) => new IconPosition { Id = i, ChannelId = 2, CategoryId = 1, ObjId = o.ObjId, Sequence = i }).ToList();
            var categories = new List<DesktopIconCategory> { new DesktopIconCategory { ChannelId = 2, CategoryId = 1, Category = "常用" } };
            Assert.True(new DesktopCategoryBll().UpdateAppObj(U, categories, icons, apps));
        }

        private static TemplatePlugin.Model.AppObj App(int objId)
        {
            return new TemplateBLL.DesktopCategoryBLL().GetAppObjByUidAndObjid(U, objId).Single();
        }

        [Fact]
        public void Opening_clears_the_new_dot_and_a_custom_address_is_kept()
        {
            var bll = new TemplateBLL.DesktopCategoryBLL();
            Assert.Equal(3, bll.GetAppObjList(U).Count);
            Assert.Equal(new[] { 101, 102, 103 }, bll.GetAppObjByUidservice(U, 2).Select(o => o.ObjId));

            Assert.True(bll.UpdateAppObjLevel(U, 101));
            Assert.Equal(0, App(101).Level);
            Assert.True(bll.updateAppOBj("http://mine/", U, "101"));
            Assert.Equal("http://mine/", App(101).ObjLink);
            Assert.False(bll.updateAppOBj("http://other/", "u2", "101"));
        }

        [Fact]
        public void Install_registration_and_purchase_state_are_written_back()
        {
            // After an install the local version is that of the app, so no update is offered.
            Assert.True(new TemplateBLL.DesktopCategoryBLL().UpdateLocalPluginVersionbyDllFileName("Reg.dll", "2.0"));
            Assert.Equal("2.0", App(102).LocalPluginVersion);

            var dal = new TemplateDAL.DesktopCategoryDAL();
            Assert.True(dal.UpdateSaaSAppAuthority(U, 7, "Registered"));
            Assert.Equal("Registered", App(103).Authority);
            Assert.True(dal.UpdateAppObjCommodityId(U, new Dictionary<int, int> { { 103, 55 }, { 101, 56 } }));
            Assert.Equal(55, App(103).CommodityId);
            Assert.Equal(56, App(101).CommodityId);
        }

        [Fact]
        public void Purchase_records_come_unpaid_unless_bought_and_are_usable_only_in_their_period()
        {
            var bll = new TemplateBLL.CommodityBLL();
            var purchases = Linker.Linker.Instance.CommodityPurchases;
            try
            {
                // The page asks the sales side for each app's commodity: not bought, no trial.
                Assert.True(bll.UpdateCommodity(U, "tax", 55, 7, DateTime.Now));
                var unpaid = bll.GetMaterialidList(U, 0, 7).Single();
                Assert.Equal(new[] { 55, 0, 1 }, new[] { unpaid.id, unpaid.isPurchased, unpaid.isSupportTrial });
                Assert.False(bll.CommodityCanUse(unpaid));

                purchases.Add(new Linker.Models.CommodityPurchaseRecord { commodityId = 55, materialId = 7, isPurchased = 1, useOutStartDate = DateTime.Now.AddDays(-1), useOutEndDate = DateTime.Now.AddDays(30) });
                purchases.Add(new Linker.Models.CommodityPurchaseRecord { commodityId = 60, materialId = 8, isPurchased = 1, useOutStartDate = DateTime.Now.AddDays(-10), useOutEndDate = DateTime.Now.AddDays(-1) });
                Assert.True(bll.UpdateCommodity(U, "tax", 55, 7, DateTime.Now));
                Assert.True(bll.UpdateCommodity(U, "tax", 60, 8, DateTime.Now));
                Assert.True(bll.CommodityCanUse(bll.GetMaterialidList(U, 55, 0).Single()));
                Assert.False(bll.CommodityCanUse(bll.GetMaterialidList(U, 60, 0).Single()));
                Assert.Empty(bll.GetMaterialidList("u2", 55, 7));
            }
            finally
            {
                purchases.Clear();
            }
        }

        [Fact]
        public void Home_advert_pages_are_read_back_in_order_for_their_user()
        {
            var pages = new List<AdvertisementPage>
            {
                new AdvertisementPage { ID = 2, Type = 1, URL = "b.png", Sequence = 2, KeepTime = 8, Link = "http://b/" },
                new AdvertisementPage { ID = 1, Type = 1, URL = "a.png", Sequence = 1, KeepTime = 5, JumpObjId = 101 }
            };
            Assert.True(new AdvertisementPageBLL().UpdateAdvertisementPage(U, pages));

            var read = new AdvertisementPageBll().GetAdvertisementPage(U);
            Assert.Equal(new[] { 1, 2 }, read.Select(o => o.id));
            Assert.Equal(new[] { 5, 8 }, read.Select(o => o.keepTime));
            Assert.Equal(101, read[0].jumpObjId);
            Assert.Equal("http://b/", read[1].link);
            Assert.Empty(new AdvertisementPageBll().GetAdvertisementPage("u2"));
        }
    }
}
