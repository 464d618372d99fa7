-- Server database of DRASATRA.DAL (MySQL / MariaDB): the tables, view, functions and procedure
-- that the CRUD classes name, with the columns they read and write. The server must run with
-- lower_case_table_names=1: the code names both p_RegisterCode and p_registercode.
-- Load with: mysql --default-character-set=utf8mb4 <database> < schema.sql

SET NAMES utf8mb4;

DROP VIEW IF EXISTS v_allareasserviceid;
DROP TABLE IF EXISTS p_system_parameters, p_province, p_city, p_county, p_company, p_servicebranch,
    p_cuser, p_cuser_extend, p_notification, p_msg_code, p_channel, p_advertisement,
    p_desktopcategory, p_iconposition, p_appobj, p_appstore, p_appstorecategory,
    p_service_website, p_registercode, p_producttaglist;

CREATE TABLE p_system_parameters (
    paramId INT NOT NULL PRIMARY KEY,
    name VARCHAR(100),
    Value VARCHAR(500)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_province (
    code VARCHAR(20) NOT NULL PRIMARY KEY,
    name VARCHAR(100)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_city (
    code VARCHAR(20) NOT NULL PRIMARY KEY,
    name VARCHAR(100),
    provincecode VARCHAR(20)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_county (
    code VARCHAR(20) NOT NULL PRIMARY KEY,
    name VARCHAR(100),
    citycode VARCHAR(20),
    serviceID INT
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_company (
    taxcode VARCHAR(20) NOT NULL PRIMARY KEY,
    serviceID INT
) DEFAULT CHARSET=utf8mb4;

-- Service branches: each branch names its parent; 100000 is the root that serves everyone.
CREATE TABLE p_servicebranch (
    serviceId INT NOT NULL PRIMARY KEY,
    parentId INT,
    company VARCHAR(200)
) DEFAULT CHARSET=utf8mb4;

CREATE VIEW v_allareasserviceid AS SELECT company, serviceId FROM p_servicebranch;

CREATE TABLE p_cuser (
    id VARCHAR(64) NOT NULL PRIMARY KEY,
    username VARCHAR(100) NOT NULL UNIQUE,
    companyFullName VARCHAR(200),
    companyShortName VARCHAR(100),
    password VARCHAR(100) COLLATE utf8mb4_bin,
    realName VARCHAR(100),
    email VARCHAR(100),
    phoneNo VARCHAR(20),
    countyCode VARCHAR(20),
    level INT DEFAULT 0,
    score INT DEFAULT 0,
    emailActived INT DEFAULT 0,
    phoneActived INT DEFAULT 0,
    status INT DEFAULT 0,
    taxCode VARCHAR(20),
    userType INT DEFAULT 0,
    createTime DATETIME,
    serviceID INT,
    lastLoginTime DATETIME,
    tempPassword VARCHAR(100) COLLATE utf8mb4_bin
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_cuser_extend (
    id VARCHAR(64) NOT NULL PRIMARY KEY,
    sex INT DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_notification (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    primaryType VARCHAR(10),
    originalUnit VARCHAR(200),
    inputTime DATETIME,
    title VARCHAR(500),
    isNeedLogin INT DEFAULT 0,
    infoType VARCHAR(20),
    priority INT DEFAULT 0,
    notiType INT,
    link VARCHAR(500),
    richFileName VARCHAR(200),
    attachment VARCHAR(500),
    memo VARCHAR(500),
    advertisePos VARCHAR(20),
    invaildTime DATETIME,
    status INT DEFAULT 1,
    pubScope VARCHAR(500)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_msg_code (
    code INT NOT NULL PRIMARY KEY,
    name VARCHAR(100)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_channel (
    id INT NOT NULL,
    serviceId INT NOT NULL,
    title VARCHAR(100),
    iconName VARCHAR(200),
    isMax INT DEFAULT 0,
    isVisible INT DEFAULT 1,
    sequence INT DEFAULT 0,
    sidebarMode INT DEFAULT 0,
    targetURL VARCHAR(500),
    parameters VARCHAR(500),
    PRIMARY KEY (id, serviceId)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_advertisement (
    id INT NOT NULL,
    serviceId INT NOT NULL,
    type INT,
    description VARCHAR(500),
    link VARCHAR(500),
    text VARCHAR(500),
    picture VARCHAR(500),
    position INT DEFAULT 0,
    updateTime DATETIME,
    PRIMARY KEY (id, serviceId)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_desktopcategory (
    categoryId INT NOT NULL,
    serviceId INT NOT NULL,
    channelId INT,
    category VARCHAR(100),
    PRIMARY KEY (categoryId, serviceId)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_iconposition (
    id INT NOT NULL,
    serviceId INT NOT NULL,
    channelId INT,
    categoryId INT,
    labelIndex INT DEFAULT 0,
    objId INT,
    sequence INT DEFAULT 0,
    PRIMARY KEY (id, serviceId)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_appobj (
    objId INT NOT NULL,
    serviceId INT NOT NULL,
    title VARCHAR(200),
    type INT,
    level INT DEFAULT 0,
    isMax INT DEFAULT 0,
    iconName VARCHAR(200),
    objLink VARCHAR(500),
    dllFileName VARCHAR(200),
    parameters VARCHAR(500),
    authority VARCHAR(100),
    downloadAddress VARCHAR(500),
    fk_material INT DEFAULT 0,
    fk_commodity INT DEFAULT 0,
    pluginVersion VARCHAR(50),
    clientMinVersion VARCHAR(50),
    summary VARCHAR(500),
    PRIMARY KEY (objId, serviceId)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_appstore (
    id INT NOT NULL PRIMARY KEY,
    serviceId INT NOT NULL,
    category INT NOT NULL,
    icon VARCHAR(500),
    name VARCHAR(200),
    discription VARCHAR(1000),
    objLink VARCHAR(500),
    appLink VARCHAR(500),
    size INT NOT NULL DEFAULT 0,
    version VARCHAR(50),
    updateTime DATETIME NOT NULL,
    downloadCount INT NOT NULL DEFAULT 0,
    rate INT NOT NULL DEFAULT 0,
    level INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_appstorecategory (
    id INT NOT NULL PRIMARY KEY,
    name VARCHAR(100)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_service_website (
    serviceId INT NOT NULL,
    website_name VARCHAR(200),
    website_url VARCHAR(500)
) DEFAULT CHARSET=utf8mb4;

-- The readers take the columns of reg.* by ordinal: these 21 columns stay in this order.
CREATE TABLE p_registercode (
    userName VARCHAR(100) NOT NULL,
    taxCode VARCHAR(20) NOT NULL,
    appTypeCode VARCHAR(20) NOT NULL,
    appVer VARCHAR(20) NOT NULL,
    machineNo INT NOT NULL,
    registerVersion VARCHAR(50),
    validStartDate DATETIME,
    validEndDate DATETIME,
    createDate DATETIME,
    operatorID VARCHAR(50),
    modifyTime DATETIME,
    pinCode VARCHAR(100),
    licenseCode VARCHAR(500),
    licenseFileName VARCHAR(200),
    licenseFile BLOB,
    releaseTime DATETIME,
    downloadEnabled INT DEFAULT 1,
    isDownloaded INT DEFAULT 0,
    dataSource INT DEFAULT 0,
    reserved1 VARCHAR(100),
    reserved2 VARCHAR(100)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE p_productTagList (
    appTypeCode VARCHAR(20) NOT NULL PRIMARY KEY,
    appName VARCHAR(200)
) DEFAULT CHARSET=utf8mb4;

DROP FUNCTION IF EXISTS qryServiceIdByCUserId;
DROP FUNCTION IF EXISTS qryParentServicebranch;
DROP PROCEDURE IF EXISTS sv_4client_infocenter;

DELIMITER //

-- The user's service branch: the user's own serviceID, else the one of the user's county;
-- NULL when neither is known.
CREATE FUNCTION qryServiceIdByCUserId(userId VARCHAR(64)) RETURNS INT
READS SQL DATA
BEGIN
    DECLARE sid INT DEFAULT NULL;
    SELECT COALESCE(NULLIF(u.serviceID, 0), c.serviceID) INTO sid
        FROM p_cuser u LEFT JOIN p_county c ON c.code = u.countyCode
        WHERE u.id = userId LIMIT 1;
    RETURN sid;
END //

-- The branch and its parents up to the root, nearest first: "$,100005,100000".
CREATE FUNCTION qryParentServicebranch(sid INT) RETURNS VARCHAR(1000)
READS SQL DATA
BEGIN
    DECLARE chain VARCHAR(1000) DEFAULT '$';
    DECLARE depth INT DEFAULT 0;
    WHILE sid IS NOT NULL AND depth < 20 DO
        SET chain = CONCAT(chain, ',', sid);
        SET sid = (SELECT parentId FROM p_servicebranch WHERE serviceId = sid);
        SET depth = depth + 1;
    END WHILE;
    RETURN chain;
END //

-- Active, unexpired notices of one primary type.
CREATE PROCEDURE sv_4client_infocenter(IN cuserId VARCHAR(64), IN userName VARCHAR(100), IN msgType VARCHAR(10))
READS SQL DATA
BEGIN
    SELECT * FROM p_notification
        WHERE primaryType = msgType AND status = 1 AND invaildTime > SYSDATE();
END //

DELIMITER ;
