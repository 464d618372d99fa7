namespace TemplatePlugin.WcfService1 {
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WcfService1.WcfContracts")]
    internal interface WcfContracts {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetUserId", ReplyAction="http://tempuri.org/WcfContracts/GetUserIdResponse")]
        string GetUserId(string userName, System.DateTime dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/RegistUser", ReplyAction="http://tempuri.org/WcfContracts/RegistUserResponse")]
        string RegistUser(DRASATRA.Common.Model.User user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/Login", ReplyAction="http://tempuri.org/WcfContracts/LoginResponse")]
        string Login(string userName, string password, string clientVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/LoginEx", ReplyAction="http://tempuri.org/WcfContracts/LoginExResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetServiceWebsite_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetAppstoreInfo_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetLowPriorityInfoByUser_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetHighPriorityInfoByUser_Param_In))]
        string LoginEx(string userName, string password, object[] param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/LoginByTax", ReplyAction="http://tempuri.org/WcfContracts/LoginByTaxResponse")]
        string LoginByTax(string taxNo, string compnayName, string verify, string areaCode, int machineNo, string clientVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/LoginByTaxEx", ReplyAction="http://tempuri.org/WcfContracts/LoginByTaxExResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetLowPriorityInfoByUser_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetAppstoreInfo_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetHighPriorityInfoByUser_Param_In))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(DRASATRA.Common.Model.GetServiceWebsite_Param_In))]
        string LoginByTaxEx(string taxNo, string companyName, string verify, int machineNo, object[] param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetUser", ReplyAction="http://tempuri.org/WcfContracts/GetUserResponse")]
        string GetUser(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyUserInfos", ReplyAction="http://tempuri.org/WcfContracts/ModifyUserInfosResponse")]
        string ModifyUserInfos(DRASATRA.Common.Model.User user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyUserInfo", ReplyAction="http://tempuri.org/WcfContracts/ModifyUserInfoResponse")]
        string ModifyUserInfo(string userName, string columnName, string value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyUserTypeInfos", ReplyAction="http://tempuri.org/WcfContracts/ModifyUserTypeInfosResponse")]
        string ModifyUserTypeInfos(DRASATRA.Common.Model.User user);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyPassword", ReplyAction="http://tempuri.org/WcfContracts/ModifyPasswordResponse")]
        string ModifyPassword(string userName, string oldPassword, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyPasswordByClient", ReplyAction="http://tempuri.org/WcfContracts/ModifyPasswordByClientResponse")]
        string ModifyPasswordByClient(string username, string oldPassword, string newPassword, string isCheck);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/SetTempPassword", ReplyAction="http://tempuri.org/WcfContracts/SetTempPasswordResponse")]
        string SetTempPassword(string userName, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ModifyPasswordByTemp", ReplyAction="http://tempuri.org/WcfContracts/ModifyPasswordByTempResponse")]
        string ModifyPasswordByTemp(string userName, string verifyCode, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/RebindEmail", ReplyAction="http://tempuri.org/WcfContracts/RebindEmailResponse")]
        string RebindEmail(string userName, string password, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/RebindPhoneNo", ReplyAction="http://tempuri.org/WcfContracts/RebindPhoneNoResponse")]
        string RebindPhoneNo(string userName, string password, string phoneNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ActiveEmail", ReplyAction="http://tempuri.org/WcfContracts/ActiveEmailResponse")]
        string ActiveEmail(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/ActiveEmailTwo", ReplyAction="http://tempuri.org/WcfContracts/ActiveEmailTwoResponse")]
        string ActiveEmailTwo(string userName, string password, string field, string value, bool byPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetEmail", ReplyAction="http://tempuri.org/WcfContracts/GetEmailResponse")]
        string GetEmail(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/IsUserRegistered", ReplyAction="http://tempuri.org/WcfContracts/IsUserRegisteredResponse")]
        bool IsUserRegistered(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/IsEmailRegistered", ReplyAction="http://tempuri.org/WcfContracts/IsEmailRegisteredResponse")]
        bool IsEmailRegistered(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/IsPhoneNoRegistered", ReplyAction="http://tempuri.org/WcfContracts/IsPhoneNoRegisteredResponse")]
        bool IsPhoneNoRegistered(string phoneNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetServiceIdByUsername", ReplyAction="http://tempuri.org/WcfContracts/GetServiceIdByUsernameResponse")]
        string GetServiceIdByUsername(string username, string userID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetServiceIdByTaxCode", ReplyAction="http://tempuri.org/WcfContracts/GetServiceIdByTaxCodeResponse")]
        string GetServiceIdByTaxCode(string taxCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetServiceIDByAreaCode", ReplyAction="http://tempuri.org/WcfContracts/GetServiceIDByAreaCodeResponse")]
        string GetServiceIDByAreaCode(string areaCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAppStoreByUsername", ReplyAction="http://tempuri.org/WcfContracts/GetAppStoreByUsernameResponse")]
        string GetAppStoreByUsername(string username);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAppStoreByUsername_New", ReplyAction="http://tempuri.org/WcfContracts/GetAppStoreByUsername_NewResponse")]
        string GetAppStoreByUsername_New(DRASATRA.Common.Model.GetAppstoreInfo_Param_In parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/UpdateCompanyServiceID", ReplyAction="http://tempuri.org/WcfContracts/UpdateCompanyServiceIDResponse")]
        string UpdateCompanyServiceID(string taxCode, string serviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetProvince", ReplyAction="http://tempuri.org/WcfContracts/GetProvinceResponse")]
        string GetProvince();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetCity", ReplyAction="http://tempuri.org/WcfContracts/GetCityResponse")]
        string GetCity(string provinceCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetCounty", ReplyAction="http://tempuri.org/WcfContracts/GetCountyResponse")]
        string GetCounty(string cityCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetProvinceCodeByProvinceName", ReplyAction="http://tempuri.org/WcfContracts/GetProvinceCodeByProvinceNameResponse")]
        string GetProvinceCodeByProvinceName(string provinceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetCityCodeByCityName", ReplyAction="http://tempuri.org/WcfContracts/GetCityCodeByCityNameResponse")]
        string GetCityCodeByCityName(string cityName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetUserInstantMsg", ReplyAction="http://tempuri.org/WcfContracts/GetUserInstantMsgResponse")]
        string GetUserInstantMsg(System.DateTime sendTime, string receiverName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetSystemInstantMsg", ReplyAction="http://tempuri.org/WcfContracts/GetSystemInstantMsgResponse")]
        string GetSystemInstantMsg(System.DateTime sendTime, string receiverName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllMsgCode", ReplyAction="http://tempuri.org/WcfContracts/GetAllMsgCodeResponse")]
        string GetAllMsgCode(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetNotifications", ReplyAction="http://tempuri.org/WcfContracts/GetNotificationsResponse")]
        string GetNotifications(System.DateTime sendTime, string receiverName, int serviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAdvertisement", ReplyAction="http://tempuri.org/WcfContracts/GetAdvertisementResponse")]
        string GetAdvertisement(int serviceId, System.DateTime sendTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAdvertisementByServiceId", ReplyAction="http://tempuri.org/WcfContracts/GetAdvertisementByServiceIdResponse")]
        string GetAdvertisementByServiceId(int serviceId, int adCount);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllBusinessChannel", ReplyAction="http://tempuri.org/WcfContracts/GetAllBusinessChannelResponse")]
        string GetAllBusinessChannel();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetBusinessChannelByServiceId", ReplyAction="http://tempuri.org/WcfContracts/GetBusinessChannelByServiceIdResponse")]
        string GetBusinessChannelByServiceId(int serviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllDesktopIconCategory", ReplyAction="http://tempuri.org/WcfContracts/GetAllDesktopIconCategoryResponse")]
        string GetAllDesktopIconCategory();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetDesktopIconCategoryByServiceId", ReplyAction="http://tempuri.org/WcfContracts/GetDesktopIconCategoryByServiceIdResponse")]
        string GetDesktopIconCategoryByServiceId(int serviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllIconPosition", ReplyAction="http://tempuri.org/WcfContracts/GetAllIconPositionResponse")]
        string GetAllIconPosition();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetIconPositionByServiceId", ReplyAction="http://tempuri.org/WcfContracts/GetIconPositionByServiceIdResponse")]
        string GetIconPositionByServiceId(int serviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllAppObj", ReplyAction="http://tempuri.org/WcfContracts/GetAllAppObjResponse")]
        string GetAllAppObj();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAppObjByServiceId", ReplyAction="http://tempuri.org/WcfContracts/GetAppObjByServiceIdResponse")]
        string GetAppObjByServiceId(int serviceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetPlugins", ReplyAction="http://tempuri.org/WcfContracts/GetPluginsResponse")]
        string GetPlugins(System.DateTime publishDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAppStore", ReplyAction="http://tempuri.org/WcfContracts/GetAppStoreResponse")]
        string GetAppStore(int currentPage, int number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAllAppStoreCategory", ReplyAction="http://tempuri.org/WcfContracts/GetAllAppStoreCategoryResponse")]
        string GetAllAppStoreCategory();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetRegisterCodeModels", ReplyAction="http://tempuri.org/WcfContracts/GetRegisterCodeModelsResponse")]
        string GetRegisterCodeModels(string taxCode, string machineNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetRegCodeModelsByReader", ReplyAction="http://tempuri.org/WcfContracts/GetRegCodeModelsByReaderResponse")]
        string GetRegCodeModelsByReader(string taxCode, string machineNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetSingleRegCodeMod", ReplyAction="http://tempuri.org/WcfContracts/GetSingleRegCodeModResponse")]
        string GetSingleRegCodeMod(string taxCode, string machineNo, string appTypeCode, string appVer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetAppName", ReplyAction="http://tempuri.org/WcfContracts/GetAppNameResponse")]
        string GetAppName(string appTypeCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/IsNeedToUpdate", ReplyAction="http://tempuri.org/WcfContracts/IsNeedToUpdateResponse")]
        string IsNeedToUpdate(string regCodeModList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/UpdateRegCodeDownloadSign", ReplyAction="http://tempuri.org/WcfContracts/UpdateRegCodeDownloadSignResponse")]
        string UpdateRegCodeDownloadSign(string retMeg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetHighPriorityInfoByUser", ReplyAction="http://tempuri.org/WcfContracts/GetHighPriorityInfoByUserResponse")]
        string GetHighPriorityInfoByUser(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetHighPriorityInfoByUser_New", ReplyAction="http://tempuri.org/WcfContracts/GetHighPriorityInfoByUser_NewResponse")]
        string GetHighPriorityInfoByUser_New(DRASATRA.Common.Model.GetHighPriorityInfoByUser_Param_In parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetLowPriorityInfoByUser", ReplyAction="http://tempuri.org/WcfContracts/GetLowPriorityInfoByUserResponse")]
        string GetLowPriorityInfoByUser(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetLowPriorityInfoByUser_New", ReplyAction="http://tempuri.org/WcfContracts/GetLowPriorityInfoByUser_NewResponse")]
        string GetLowPriorityInfoByUser_New(DRASATRA.Common.Model.GetLowPriorityInfoByUser_Param_In parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetServiceWebsite", ReplyAction="http://tempuri.org/WcfContracts/GetServiceWebsiteResponse")]
        string GetServiceWebsite(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetServiceWebsite_New", ReplyAction="http://tempuri.org/WcfContracts/GetServiceWebsite_NewResponse")]
        string GetServiceWebsite_New(DRASATRA.Common.Model.GetServiceWebsite_Param_In parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetUpdateInfo", ReplyAction="http://tempuri.org/WcfContracts/GetUpdateInfoResponse")]
        string GetUpdateInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetOnlineServiceListByServiceID", ReplyAction="http://tempuri.org/WcfContracts/GetOnlineServiceListByServiceIDResponse")]
        string GetOnlineServiceListByServiceID(string serviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetEnterpriseCardByServiceID", ReplyAction="http://tempuri.org/WcfContracts/GetEnterpriseCardByServiceIDResponse")]
        string GetEnterpriseCardByServiceID(string serviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/GetQQListByServiceID", ReplyAction="http://tempuri.org/WcfContracts/GetQQListByServiceIDResponse")]
        string GetQQListByServiceID(string serviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/SetCommodityStatusWithObjId", ReplyAction="http://tempuri.org/WcfContracts/SetCommodityStatusWithObjIdResponse")]
        string SetCommodityStatusWithObjId(string username, string password, string commodityID, int processType, int objId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/WcfContracts/SetCommodityStatus", ReplyAction="http://tempuri.org/WcfContracts/SetCommodityStatusResponse")]
        string SetCommodityStatus(string username, string password, string commodityID, int processType);
    }
}
