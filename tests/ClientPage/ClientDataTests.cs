using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DBHelper;
using DRASATRA.Client.Page.BLL;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Common.Model;
using Xunit;
using PageModel = DRASATRA.Client.Page.Model;

namespace Tests.ClientPage
{
    /// <summary>
    /// Test classes that use DBHelper.DataHelper join this collection: they run one at a time, each
    /// test with its own program folder (DataHelper.DataFolder) and so its own database files.
    /// </summary>
    [CollectionDefinition("DataHelper")]
    public class DataHelperCollection
    {
    }

    /// <summary>
    /// Gives each test of a class in that collection its own program folder, removed after it.
    /// </summary>
    public abstract class DataHelperTest : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "clientpage-" + Guid.NewGuid().ToString("N"));

        protected DataHelperTest()
        {
            DataHelper.DataFolder = folder;
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }

    [Collection("DataHelper")]
    public class ClientDataTests : DataHelperTest
    {
        private const string U = "u1";

        private static List<IconPosition> Icons(int channelId, int count)
        {
            return Enumerable.Range(1, count).Select(i => new IconPosition { Id = channelId * 100 + i, ChannelId = channelId, CategoryId = 1, LabelIndex = i, ObjId = channelId * 100 + i, Sequence = i }).ToList();
        }

        private static bool StoreDesktop(List<IconPosition> icons, List<AppObj> apps, int[] materialIds = null)
        {
            var categories = new List<DesktopIconCategory> { new DesktopIconCategory { ChannelId = 1, CategoryId = 1, Category = "常用" } };
            return new DesktopCategoryBll().UpdateAppObj(U, categories, icons, apps, materialIds);
        }

        [Fact]
        public void Channels_are_stored_and_read_by_user_and_id()
        {
            var channels = new List<BusinessChannel>
            {
                new BusinessChannel { Id = 2, Title = "模板", Sequence = 2, TargetURL = "TemplatePlugin", IsMax = 1, IsVisible = 1 },
                new BusinessChannel { Id = 1, Title = "首页", Sequence = 1, TargetURL = "NewDesktop", IsVisible = 1 }
            };
            Assert.True(new ChannelBLL().UpdateChannel(U, channels, Icons(1, 1)));

            var bll = new ChannelBLL();
            Assert.Equal(new[] { "首页", "模板" }, bll.GetChannel(U).Select(o => o.title));
            var channel = bll.GetChannel(U, "2").Single();
            Assert.Equal("TemplatePlugin", channel.targetURL);
            Assert.Equal(1, channel.isMax);
            Assert.Empty(bll.GetChannel("other"));
        }

        [Fact]
        public void Channel_new_hints_follow_the_icon_counts()
        {
            var channelBll = new ChannelBLL();
            var hints = new AppHintLogBLL();
            var channels = new List<BusinessChannel> { new BusinessChannel { Id = 1, Title = "首页" }, new BusinessChannel { Id = 2, Title = "模板" } };
            var apps = new List<AppObj>();

            // First sync: no local icons yet, so a channel with icons gets a hint that is not new.
            channelBll.UpdateChannel(U, channels, Icons(1, 2));
            var hint = hints.GetAppHintLog(U).Single();
            Assert.Equal(1, hint.channelId);
            Assert.Equal(0, hint.isNew);

            // The desktop now holds 2 icons in channel 1; the server adds a third: new.
            StoreDesktop(Icons(1, 2), apps);
            channelBll.UpdateChannel(U, channels, Icons(1, 3));
            Assert.Equal(1, hints.GetAppHintLog(U, 1).Single().isNew);

            // Seen, then a sync with no more icons keeps the hint as it is.
            Assert.True(hints.updateAddAppHintLog(U, 1));
            channelBll.UpdateChannel(U, channels, Icons(1, 2));
            Assert.Equal(0, hints.GetAppHintLog(U, 1).Single().isNew);
        }

        [Fact]
        public void Desktop_is_stored_and_keeps_local_level_link_authority_and_plugin_version()
        {
            // UpdateAppObj writes the local values into the server items, so each sync gets fresh ones.
            Func<string, List<AppObj>> server = objLink => new List<AppObj>
            {
                new AppObj { ObjId = 101, Type = 2, Title = "文件", ObjLink = objLink, Authority = "Trial", FK_Material = 5, IconName = "default_client.png" },
                new AppObj { ObjId = 102, Type = 3, Title = "插件", DllFileName = "b.dll", PluginVersion = "2.0", IconName = "default_client.png" }
            };
            Assert.True(StoreDesktop(Icons(1, 2), server("file-a")));
            Assert.Equal("常用", new DesktopCategoryBll().GetDesktopCategoryById(1, U).Single().Category);
            var placed = new IconPositionBLL().GetAppObjByUid(U, 1);
            Assert.Equal(new[] { 101, 102 }, placed.Select(o => o.ObjId));
            Assert.Equal(2, placed[1].LabelIndex);

            // What the client changed locally: the level, a registered file, an installed plug-in.
            DataHelper.Instance.Update("update AppObj set Level=2, Authority='Registered' where ObjId=101", "MicroTaxU");
            DataHelper.Instance.Update("update AppObj set LocalPluginVersion='1.0' where ObjId=102", "MicroTaxU");
            Assert.Equal("1.0", new IconPositionBLL().GetDicLocalPluginVersion()["b.dll"]);

            StoreDesktop(Icons(1, 2), server(null));
            var file = new IconPositionBLL().GetAppObjByUidAndObjid(U, 101).Single();
            Assert.Equal(2, file.Level);
            Assert.Equal("file-a", file.ObjLink);
            Assert.Equal("Registered", file.Authority);
            var plugin = new IconPositionBLL().GetAppObjByUidAndObjid(U, 102).Single();
            Assert.Equal("1.0", plugin.LocalPluginVersion);
            Assert.Equal("2.0", plugin.PluginVersion);

            // Once the material is among the purchased ones, the server's authority stands.
            StoreDesktop(Icons(1, 2), server(null), new[] { 5 });
            Assert.Equal("Trial", new IconPositionBLL().GetAppObjByUidAndObjid(U, 101).Single().Authority);
        }

        [Fact]
        public void Notices_are_stored_and_keep_their_read_flags_on_resync()
        {
            var bll = new NotificationInfoBLL();
            var notices = new List<Notification>
            {
                new Notification { Id = 1, Title = "a", Content = "text", MsgType = 2, SendTime = new DateTime(2024, 1, 1) },
                new Notification { Id = 2, Title = "b", Content = "text", size = "10", richFileName = "b.rtf", SendTime = new DateTime(2024, 2, 1) }
            };
            Assert.True(bll.UpdateImportantNotice(U, notices));
            var unread = bll.GetNotificationListNORead(U);
            Assert.Equal(new[] { 2, 1 }, unread.Select(o => o.Id));
            Assert.Equal("b.rtf", unread[0].Content);

            Assert.True(bll.UpdateNotificaTionIsRead(U, 2));
            bll.UpdateImportantNotice(U, notices);
            Assert.Equal(1, bll.GetNotificationListNORead(U).Single().Id);

            Assert.True(bll.UpdateAllNotificaTionIsRead(U));
            Assert.Empty(bll.GetNotificationListNORead(U));
        }

        [Fact]
        public void Messages_are_stored_and_keep_their_read_flags_on_resync()
        {
            var bll = new InstantMsgBLL();
            var messages = new List<InstantMsg>
            {
                new InstantMsg { Id = 7, Content = "x", Sender = "s", SendTime = new DateTime(2024, 3, 1) },
                new InstantMsg { Id = 8, Content = "y", Sender = "s", SendTime = new DateTime(2024, 4, 1) }
            };
            Assert.True(bll.UpdateSystemBroadcast(U, messages));
            Assert.Equal(new[] { 8, 7 }, bll.GetInstantMsgListNoRead(U).Select(o => o.Id));

            Assert.True(bll.UpdateInstantMsgIsRead(U, 8));
            bll.UpdateSystemBroadcast(U, messages);
            Assert.Equal("x", bll.GetInstantMsgListNoRead(U).Single().Content);

            Assert.True(bll.UpdateAllInstantMsgIsRead(U));
            Assert.Empty(bll.GetInstantMsgListNoRead(U));
        }

        [Fact]
        public void Adverts_keep_type_1_and_advert_pages_are_stored()
        {
            var adverts = new List<Advertisement>
            {
                new Advertisement { Id = 1, Type = 1, Picture = "a.png", Position = 2, UpdateTime = new DateTime(2024, 5, 1) },
                new Advertisement { Id = 2, Type = 3, Picture = "b.png" }
            };
            Assert.True(new AdvertisementBLL().UpdateAdvertisement(U, adverts));
            var stored = new AdvertisementBLL().GetAdvertisement(U, 1).Single();
            Assert.Equal(2, stored.picturePos);
            Assert.Equal(new DateTime(2024, 5, 1), stored.updateTime);

            var pages = new List<AdvertisementPage> { new AdvertisementPage { ID = 4, Type = 1, URL = "p.png", KeepTime = 5, JumpObjId = 101 } };
            Assert.True(new AdvertisementPageBLL().UpdateAdvertisementPage(U, pages));
            var row = DataHelper.Instance.GetDataTable("select * from AdvertisementPage where userId='u1'", "MicroTaxU").Rows[0];
            Assert.Equal("p.png", row["url"]);
            Assert.Equal(101L, row["jumpObjId"]);
        }

        [Fact]
        public void Customer_service_files_contacts_without_a_type_under_the_default_group()
        {
            var bll = new CustomerServiceBLL();
            var contacts = new List<QQServiceModel>
            {
                new QQServiceModel { CustomerServiceName = "甲", QQNumber = "1001" },
                new QQServiceModel { CustomerServiceName = "乙", QQNumber = "1002", Type = "技术支持" },
                new QQServiceModel { CustomerServiceName = "丙", QQNumber = "1003", Type = "技术支持" }
            };
            Assert.True(bll.UpdateCustomerService(U, contacts));
            Assert.Equal("客服人员", bll.GetCustomerService(U).Single(o => o.Name == "甲").BusinessType);
            Assert.Equal(new[] { "客服人员", "技术支持" }, bll.GetCustomerServiceGroupby(U).Select(o => o.BusinessType).OrderBy(o => o));
        }

        [Fact]
        public void Service_card_tax_web_addresses_app_store_and_system_log_are_stored()
        {
            Assert.True(new SrvCardInfoBLL().UpdateEnterpriseCard(U, new List<EnterpriseCardModel> { new EnterpriseCardModel { ServiceCompany = "服务单位", TelephoneNumber = "12366" } }));
            Assert.Equal("12366", new SrvCardInfoBLL().GetSrvCardInfoList(U).Single().Tel);

            Assert.True(new TaxWebURLBLL().AddTaxWebURL(U, new List<PageModel.TaxWebURL> { new PageModel.TaxWebURL { userID = U, id = 1, Title = "税务局", URL = "http://localhost/tax" } }));
            Assert.Equal("http://localhost/tax", new TaxWebURLDAL().GetSystemParameters(U).Single().URL);

            Assert.True(new AppstoreCategoryBLL().AddAppstore(U, new List<PageModel.Appstore> { new PageModel.Appstore { id = 3, name = "应用" } }));
            Assert.Equal("应用", new AppstoreCategoryBLL().GetAppstore().Single().name);

            Assert.True(new SysLogBLL().AddSysLog(new PageModel.SysLog { userId = U, logName = "login", value = "ok" }));
            Assert.Equal("ok", DataHelper.Instance.GetDataTable("select value from SysLog", "MicroTaxU").Rows[0][0]);
        }

        [Fact]
        public void System_parameters_are_read_by_id_100_and_by_name()
        {
            var bll = new SystemParametersBLL();
            Assert.Equal(100, bll.GetSystemParameters().Single().id);
            foreach (string name in new[] { "AppDownloadAddress", "InformationCenter", "RegisterUrl", "OnlineHelpURL" })
            {
                Assert.StartsWith("http://", bll.GetSystemParameters(name).Single().Value);
            }
        }

        [Fact]
        public void Masks_are_stored_with_their_details_and_count_down()
        {
            var dal = new MaskDAL();
            var masks = new List<PageModel.Mask>
            {
                new PageModel.Mask { userId = U, id = 9, sequence = 2, startTime = new DateTime(2024, 1, 1), endTime = new DateTime(2030, 1, 1), triggerEvent = 4, triggerParam = "101", showCount = 3, maskDetailList = new List<PageModel.MaskDetail> { new PageModel.MaskDetail { sequence = 2, url = "9\\b.png" }, new PageModel.MaskDetail { sequence = 1, url = "9\\a.png", showClose = 1 } } },
                new PageModel.Mask { userId = U, id = 8, sequence = 1, startTime = new DateTime(2024, 1, 1), endTime = new DateTime(2030, 1, 1), showCount = -1, maskDetailList = new List<PageModel.MaskDetail>() }
            };
            Assert.True(dal.AddMask(U, masks));
            var stored = dal.GetMaskByUserId(U);
            Assert.Equal(new[] { 8, 9 }, stored.Select(o => o.id));
            Assert.Equal(new[] { "9\\a.png", "9\\b.png" }, stored[1].maskDetailList.Select(o => o.url));
            Assert.Equal(new DateTime(2030, 1, 1), stored[1].endTime);

            Assert.True(dal.updateMaskCount(U, 9, stored[1].showCount - 1));
            Assert.Equal(2, dal.GetMaskByUserId(U)[1].showCount);
        }
    }
}
