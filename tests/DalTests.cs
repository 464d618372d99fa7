using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using DRASATRA.Common;
using DRASATRA.Common.Model;
using DRASATRA.DAL;
using Xunit;

// DRASATRA.DAL against MariaDB (DRASATRA_MYSQL; .ci/run starts the server and loads DRASATRA.DAL/schema.sql).
// Each run uses its own branch ids and names, so runs do not see each other's rows.
public class DalTests
{
    static readonly int S = new Random().Next(300000, 399999);   // the user's branch
    static readonly int P = S + 600000;                          // its parent, below the root 100000
    static readonly string Name = "u" + S, Pwd = "pw" + S, Tax = "91" + S + "000000000M", Id = Guid.NewGuid().ToString();

    static DalTests()
    {
        Sql($"insert into p_servicebranch values ({S},{P},'branch'),({P},100000,'parent')");
        Assert.Equal(1, UserCRUD.AddUser(new User { id = Id, UserName = Name, Password = Pwd, EmailActived = 1, ServiceId = S, Sex = 1 }).RetCode);
    }

    static void Sql(string sql) => MysqlHelper.ExecuteSql(sql);
    static DataTable Table(RetMeg rm) => (DataTable)rm.Data;

    [Fact]
    public void RegisteredUserLogsInByNameAndByTaxCode()
    {
        Assert.Single(UserCRUD.GetUser(Name, Pwd, true).Rows);
        Assert.Empty(UserCRUD.GetUser(Name, "wrong", true).Rows);
        Assert.Empty(UserCRUD.GetUser(Name, Pwd.ToUpperInvariant(), true).Rows);   // passwords compare exactly

        var taxUser = new User { id = Guid.NewGuid().ToString(), UserName = Tax, TaxCode = Tax, Password = "p" };
        Assert.Equal(1, UserCRUD.AddUser(taxUser).RetCode);
        Assert.Equal(0, UserCRUD.AddUser(taxUser).RetCode);   // the same account twice fails
        Assert.Equal(Tax, Table(UserCRUD.GetUserByTaxCode(Tax)).Rows[0]["username"]);
        Assert.Equal("非法税号", UserCRUD.GetUserByTaxCode("12AB").Message);
    }

    [Fact]
    public void ModifyUserInfoNeedsThePassword()
    {
        Assert.Equal(0, UserCRUD.ModifyUserInfo(Name, "realName", "'Li'", true, "wrong").RetCode);
        Assert.Equal(1, UserCRUD.ModifyUserInfo(Name, "realName", "'Li'", true, Pwd).RetCode);
        Assert.Equal("Li", Table(UserCRUD.GetInfoes(Name, Pwd, "realName")).Rows[0][0]);
        Assert.Equal(-1, UserCRUD.ModifyUserInfo(Name, "noSuchColumn", "1").RetCode);
    }

    [Fact]
    public void IsRegisteredChecksTheFieldAndTreatsErrorsAsTaken()
    {
        Assert.True(UserCRUD.IsRegistered("username", "'" + Name + "'"));
        Assert.False(UserCRUD.IsRegistered("username", "'nobody" + S + "'"));
        Assert.False(UserCRUD.IsRegistered("username", "'" + Name + "'", true, "phoneActived"));
        Assert.True(UserCRUD.IsRegistered("noSuchColumn", "1"));
    }

    [Fact]
    public void ZonesGoFromProvinceToCounty()
    {
        Sql($"insert into p_province values ('P{S}','省{S}'); insert into p_city values ('C{S}','市','P{S}'); insert into p_county values ('X{S}','县','C{S}',{S})");
        Assert.Contains(Table(ZoneCRUD.GetProvince()).Rows.Cast<DataRow>(), r => (string)r["code"] == "P" + S);
        Assert.Equal("市", Table(ZoneCRUD.GetCity("P" + S)).Rows[0]["name"]);
        Assert.Equal("X" + S, Table(ZoneCRUD.GetCounty("C" + S)).Rows[0]["code"]);
    }

    [Fact]
    public void DesktopDataByServiceIdAndByUserFromTheNearestBranchThatHasIt()
    {
        Sql($@"insert into p_channel (id,serviceId,title) values (1,{P},'首页');
               insert into p_desktopcategory (categoryId,serviceId,channelId,category) values (7,{P},1,'常用');
               insert into p_iconposition (id,serviceId,channelId,categoryId,objId) values (1,{P},1,7,10001);
               insert into p_appobj (objId,serviceId,title,type) values (10001,{P},'App',2)");
        Assert.Equal("No Data", BusinessChannelCRUD.GetBusinessChannelsByServiceId(S).Message);
        Assert.Equal("首页", Table(BusinessChannelCRUD.GetBusinessChannelsByServiceId(P)).Rows[0]["title"]);
        Assert.Equal("首页", Table(BusinessChannelCRUD.GetBusinessChannelsByUser(Name)).Rows[0]["title"]);
        Assert.Equal("常用", Table(IconCRUD.GetDesktopIconCategoryByUserName(Name)).Rows[0]["category"]);
        Assert.Equal(10001, Table(IconCRUD.GetIconPositionByUserName(Name)).Rows[0]["objId"]);
        Assert.Equal("App", Table(AppCRUD.GetAppObjByUserName(Name)).Rows[0]["title"]);
        Assert.Equal(0, AppCRUD.GetAppObjByUserName("nobody" + S).RetCode);
    }

    [Fact]
    public void AdvertsByServiceAndTime()
    {
        Sql($"insert into p_advertisement (id,serviceId,type,description,updateTime) values (1,{S},1,'old','2024-01-01'),(2,{S},1,'new','2024-06-01')");
        var culture = CultureInfo.CurrentCulture;
        try
        {
            foreach (string name in new[] { "zh-CN", "en-US" })   // the client's culture does not change the time in the SQL
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                Assert.Equal(new object[] { "new" }, Table(AdvertisementCRUD.GetAdvertisement(S, new DateTime(2024, 3, 1))).Rows.Cast<DataRow>().Select(r => r["description"]));
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("new", Table(AdvertisementCRUD.GetAdvertisement(S, 1)).Rows.Cast<DataRow>().Single()["description"]);
        Assert.Equal(2, Table(AdvertisementCRUD.GetAdvertisement(Name)).Rows.Count);
    }

    [Fact]
    public void NotificationsOfTheUsersBranchesThatHaveNotExpired()
    {
        Sql("replace into p_system_parameters (paramId,Value) values (1003,'http://info.local/')");
        Sql($@"insert into p_notification (primaryType,title,notiType,richFileName,invaildTime,status,pubScope) values
               ('20','gov{S}',1,'a.html','2099-01-01',1,'{P}'), ('20','expired{S}',1,'b.html','2000-01-01',1,'{P}'),
               ('20','other{S}',1,'c.html','2099-01-01',1,'{S + 1}'), ('20','wider{S}',1,'e.html','2099-01-01',1,'{S}0'),
               ('10','sys{S}',1,'d.html','2099-01-01',1,'{S}')");
        var gov = Table(MsgCRUD.GetGovNotification(DateTime.Now, Name)).Rows.Cast<DataRow>().Where(r => r["title"].ToString().EndsWith(S.ToString()));
        Assert.Equal("http://info.local/a.html", gov.Single()["content"]);
        Assert.Contains(Table(MsgCRUD.GetSysInstantMsg(DateTime.Now, Name)).Rows.Cast<DataRow>(), r => (string)r["content"] == "sys" + S);
    }

    [Fact]
    public void ServiceWebsitesByServiceAndByUser()
    {
        Sql($"insert into p_service_website values ({S},'site','http://site.local/')");
        Assert.Equal("http://site.local/", Json.ParseFormByJson<List<ServiceWebsite>>((string)ServiceWebsiteCRUD.GetServiceWebsite(S).Data).Single().Website);
        Assert.Equal("site", Json.ParseFormByJson<List<ServiceWebsite>>((string)ServiceWebsiteCRUD.GetServiceWebsiteByUser(Id).Data).Single().WebsiteName);
    }

    [Fact]
    public void AppStoreByServiceIds()
    {
        Sql($"insert into p_appstore (id,serviceId,category,name,size,updateTime) values ({S},{P},3,'store app',5,'2024-01-01')");
        var apps = Json.ParseFormByJson<List<AppstoreInfo>>((string)AppCRUD.GetAppStoreByServiceId(S + "," + P).Data);
        Assert.Equal(("store app", 3), (apps.Single().Name, apps.Single().Category));
        Assert.Equal(0, AppCRUD.GetAppStoreByServiceId("x").RetCode);
    }

    [Fact]
    public void RegisterCodesForATaxCodeAreServedUntilMarkedDownloaded()
    {
        string tax = "92" + S + "000000000M";
        Sql($@"insert into p_productTagList values ('T{S}','开票软件');
               insert into p_registercode (userName,taxCode,appTypeCode,appVer,machineNo,validEndDate,createDate,licenseFile) values
               ('{tax}','{tax}','T{S}','1',0,'2030-01-01','2024-01-01',X'{Convert.ToHexString(Encoding.Unicode.GetBytes("许可"))}'),
               ('{tax}','{tax}','T{S}','1',0,'2029-01-01','2023-01-01',NULL)");
        var models = ((string)RegisterCodeCRUD.GetRegCodeModelsByReader(tax, "0").Data).Split('$').Select(Json.ParseFormByJson<RegisterCodeModel>).ToList();
        var m = models.Single();
        Assert.Equal(("开票软件", "T" + S + "1", "许可"), (m.AppName, m.AppCode, m.LicenseFile));
        Assert.Equal(m.ValidEndDate, m.EndDate);
        Assert.Equal(m.CreateDate, Json.ParseFormByJson<RegisterCodeModel>((string)RegisterCodeCRUD.GetSingleRegCodeMod(tax, "0", "T" + S, "1").Data).CreateDate);

        var answer = Json.ParseFormByJson<RetMeg>(RegisterCodeCRUD.UpdateRegCodeDownloadSign(Json.GetJSON(new RetMeg { Data = models })));
        Assert.Equal(1, answer.RetCode);
        Assert.Equal("", RegisterCodeCRUD.GetRegisterCodeModels(tax, "0").Data);   // the older row of that code too
    }

    [Fact]
    public void ServiceIdsRunFromTheUsersBranchToTheRootWith100000AsFallback()
    {
        Assert.Equal(new[] { S, P, 100000 }, Helper.QueryServiceIdByUserName(Name));
        UserCRUD.AddUser(new User { id = "n" + S, UserName = "nobranch" + S, Password = "p" });
        Assert.Equal(new[] { 100000 }, Helper.QueryServiceIdByUserName("nobranch" + S));
        Assert.Empty(Helper.QueryServiceIdByUserName("nobody" + S));
    }
}
