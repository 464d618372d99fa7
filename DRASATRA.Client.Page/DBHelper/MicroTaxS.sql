-- MicroTaxS: system parameters (DBHelper.DataHelper runs this when it creates the file).
-- The addresses point at this machine; set them to the service's addresses where one is run.
CREATE TABLE System_Parameters (id INTEGER, Name TEXT, Description TEXT, Value TEXT, DataType TEXT, isEnabled INTEGER, Memo TEXT);
INSERT INTO System_Parameters VALUES (100, 'ServiceBranchURL', '服务机构网址', 'http://localhost/', 'string', 1, NULL);
INSERT INTO System_Parameters VALUES (101, 'AppDownloadAddress', '应用下载地址', 'http://localhost', 'string', 1, NULL);
INSERT INTO System_Parameters VALUES (102, 'InformationCenter', '信息中心地址', 'http://localhost/info/', 'string', 1, NULL);
INSERT INTO System_Parameters VALUES (103, 'RegisterUrl', '注册地址', 'http://localhost/register', 'string', 1, NULL);
INSERT INTO System_Parameters VALUES (104, 'OnlineHelpURL', '在线帮助地址', 'http://localhost/help', 'string', 1, NULL);
