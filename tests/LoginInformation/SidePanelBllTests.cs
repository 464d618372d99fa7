using System;
using System.Collections.Generic;
using System.Linq;
using DRASATRA.Common.Model;
using LoginInformation.BLL;
using Tests.ClientPage;
using Xunit;

namespace Tests.LoginInformation
{
    /// <summary>
    /// The side panel's (LoginInformationPage) own BLL classes on the local database, with the data
    /// stored as the sync after login stores it.
    /// </summary>
    [Collection("DataHelper")]
    public class SidePanelBllTests : DataHelperTest
    {
        private const string U = "u1";

        [Fact]
        public void Notices_are_read_and_marked_read_by_id_and_by_user_and_the_info_centre_title_comes_from_channel_9000()
        {
            new DRASATRA.Client.Page.BLL.NotificationInfoBLL().UpdateImportantNotice(U, new List<Notification>
            {
                new Notification { Id = 1, Title = "a", SendTime = new DateTime(2024, 1, 1) },
                new Notification { Id = 2, Title = "b", SendTime = new DateTime(2024, 2, 1) }
            });
            new DRASATRA.Client.Page.BLL.NotificationInfoBLL().UpdateImportantNotice("u2", new List<Notification> { new Notification { Id = 1, Title = "c" } });
            var bll = new ImportantInformationBll();
            Assert.Equal(new[] { 0, 0 }, bll.GetNotificaTionLiat(U).OrderBy(o => o.Id).Select(o => o.IsRead));

            Assert.True(bll.UpdateNotificaTionIsRead(U, 2));
            var notices = bll.GetNotificaTionLiat(U).OrderBy(o => o.Id).ToList();
            Assert.Equal(new[] { "a", "b" }, notices.Select(o => o.Title));
            Assert.Equal(new[] { 0, 1 }, notices.Select(o => o.IsRead));
            Assert.Equal(new DateTime(2024, 2, 1), notices[1].SendTime);

            Assert.True(bll.UpdateNotificaTionIsRead(U));
            Assert.All(bll.GetNotificaTionLiat(U), o => Assert.Equal(1, o.IsRead));
            Assert.Equal(0, bll.GetNotificaTionLiat("u2").Single().IsRead);

            Assert.Empty(bll.GetChannel(U, "9000"));
            new DRASATRA.Client.Page.BLL.ChannelBLL().UpdateChannel(U, new List<BusinessChannel> { new BusinessChannel { Id = 9000, Title = "资讯中心" } }, new List<IconPosition>());
            Assert.Equal("资讯中心", bll.GetChannel(U, "9000").Single().title);
        }

        [Fact]
        public void Messages_are_read_and_marked_read_by_id_and_by_user()
        {
            new DRASATRA.Client.Page.BLL.InstantMsgBLL().UpdateSystemBroadcast(U, new List<InstantMsg>
            {
                new InstantMsg { Id = 7, Content = "x", Sender = "s", MsgType = 3, SendTime = new DateTime(2024, 3, 1) },
                new InstantMsg { Id = 8, Content = "y", Sender = "s", SendTime = new DateTime(2024, 4, 1) }
            });
            var bll = new global::LoginInformation.BLL.InstantMsgBLL();
            var message = bll.GetInstantMsg(U).Single(o => o.id == 7);
            Assert.Equal(new object[] { "x", "s", 3, 0, new DateTime(2024, 3, 1) }, new object[] { message.content, message.sender, message.msgType, message.isRead, message.sendTime });

            Assert.True(bll.UpdateInstantMsgIsRead(U, 8));
            Assert.Equal(new[] { 0, 1 }, bll.GetInstantMsg(U).OrderBy(o => o.id).Select(o => o.isRead));
            Assert.True(bll.UpdateInstantMsgIsRead(U));
            Assert.All(bll.GetInstantMsg(U), o => Assert.Equal(1, o.isRead));
        }

        [Fact]
        public void Adverts_come_by_position_and_the_general_ones_fill_both_places()
        {
            var bll = new AdvertisementInfoBLL();
            // A new local database holds a general advert (user "0") for each place; the panel
            // takes [0] of each without a check.
            Assert.Equal(new[] { 1, 2 }, bll.GetAdvertisementInlist("0").Select(o => o.position).OrderBy(o => o));

            new DRASATRA.Client.Page.BLL.AdvertisementBLL().UpdateAdvertisement(U, new List<Advertisement>
            {
                new Advertisement { Id = 5, Type = 1, Picture = "a.gif", Link = "http://a.example/", Description = "d", Position = 2, UpdateTime = new DateTime(2024, 5, 1) }
            });
            var advert = bll.GetAdvertisementInlist(U).Single();
            Assert.Equal(new object[] { 5, 2, "a.gif", "http://a.example/", "d", new DateTime(2024, 5, 1) },
                new object[] { advert.id, advert.position, advert.picture, advert.link, advert.description, advert.updateTime });
        }
    }
}
