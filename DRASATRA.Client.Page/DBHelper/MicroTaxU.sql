-- MicroTaxU: per-user copy of the server data (DBHelper.DataHelper runs this when it creates the file)
CREATE TABLE Channel (userId TEXT, id INTEGER, sequence INTEGER, title TEXT, iconName TEXT, targetURL TEXT, isMax INTEGER, isVisible INTEGER, sidebarMode INTEGER, parameters TEXT, isNewest INTEGER);
CREATE TABLE AppHintLog (userId TEXT, channelId INTEGER, isNew INTEGER);
CREATE TABLE DesktopCategory (userId TEXT, channelId INTEGER, categoryID INTEGER, category TEXT);
CREATE TABLE IconPosition (userID TEXT, id INTEGER, channelId INTEGER, categoryID INTEGER, labelIndex INTEGER, objID INTEGER, sequence INTEGER);
CREATE TABLE AppObj (UserId TEXT, ObjId INTEGER, Level INTEGER, IconName TEXT, ObjLink TEXT, Title TEXT, DLLFileName TEXT, Parameters TEXT, Type INTEGER, IsMax INTEGER, DownloadAddress TEXT, Authority TEXT, CommodityId INTEGER, fk_material INTEGER, PluginVersion TEXT, LocalPluginVersion TEXT, ClientMinVersion TEXT, Summary TEXT);
CREATE TABLE Advertisement (userId TEXT, id INTEGER, description TEXT, link TEXT, text TEXT, picture TEXT, type INTEGER, updateTime DATETIME, picturePos INTEGER);
CREATE TABLE AdvertisementPage (serverId INTEGER, userId TEXT, id INTEGER, description TEXT, type INTEGER, url TEXT, sequence INTEGER, keepTime INTEGER, createTime DATETIME, expireTime DATETIME, flag INTEGER, link TEXT, jumpObjId INTEGER);
CREATE TABLE CustomerService (userId TEXT, Name TEXT, qqAccount TEXT, BusinessType TEXT);
CREATE TABLE InstantMsg (userId TEXT, id INTEGER, content TEXT, isRead INTEGER, msgType INTEGER, sender TEXT, sendTime DATETIME, size TEXT, richFileName TEXT);
CREATE TABLE NOTIFICATION (userId TEXT, id INTEGER, msgType INTEGER, sender TEXT, sendTime DATETIME, title TEXT, priority INTEGER, content TEXT, isRead INTEGER, size TEXT);
CREATE TABLE SrvCardInfo (userId TEXT, srvCompany TEXT, srvAddr TEXT, Tel TEXT, business TEXT);
CREATE TABLE TaxWebURL (userID TEXT, id INTEGER, sequence INTEGER, Title TEXT, URL TEXT);
CREATE TABLE Appstore (userId TEXT, id INTEGER, serviceId INTEGER, category INTEGER, icon TEXT, name TEXT, discription TEXT, objLink TEXT, appLink TEXT, size INTEGER, version TEXT, updateTime DATETIME, downloadCount INTEGER, rate INTEGER, level INTEGER);
CREATE TABLE SysLog (id INTEGER PRIMARY KEY AUTOINCREMENT, userId TEXT, logName TEXT, value TEXT);
CREATE TABLE Mask (userId TEXT, id INTEGER, sequence INTEGER, startTime DATETIME, endTime DATETIME, triggerEvent INTEGER, triggerParam TEXT, triggerDelay INTEGER, functionType INTEGER, functionParam1 TEXT, functionParam2 TEXT, showCount INTEGER);
CREATE TABLE MaskDetail (id INTEGER, sequence INTEGER, url TEXT, showClose INTEGER);
CREATE TABLE Commodity (UserId TEXT, id INTEGER, materialId INTEGER, isSupportTrial INTEGER, isPurchased INTEGER, useOutStartDate DATETIME, useOutEndDate DATETIME, overdueDay INTEGER);
CREATE TABLE BuyContactInformation (UserId TEXT, id INTEGER, address TEXT, email TEXT, linkman TEXT, mobile TEXT, otherWay TEXT, qq TEXT, tel TEXT, weChat TEXT);
CREATE TABLE User (id TEXT, UserName TEXT, Password TEXT, CompanyFullName TEXT, CompanyShortName TEXT, TaxCode TEXT);
-- The general adverts (user "0") of the side panel's two places, which it shows without a check; LoginInformation ships their pictures.
INSERT INTO Advertisement VALUES ('0', 1, NULL, NULL, NULL, 'AD_A_001.gif', 1, '2000-01-01 00:00:00', 1);
INSERT INTO Advertisement VALUES ('0', 2, NULL, NULL, NULL, 'AD_B_001.gif', 1, '2000-01-01 00:00:00', 2);
-- The home page (channel 1) of a user who has not logged in: the main window's only tab until a login.
INSERT INTO Channel VALUES ('0', 1, 1, '首页', NULL, NULL, 0, 1, 0, NULL, 0);
