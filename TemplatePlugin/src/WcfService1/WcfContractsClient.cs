namespace TemplatePlugin.WcfService1 {
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal class WcfContractsClient : System.ServiceModel.ClientBase<global::TemplatePlugin.WcfService1.WcfContracts>, global::TemplatePlugin.WcfService1.WcfContracts {
        
        public WcfContractsClient() {
        }
        
#if NETFRAMEWORK // .NET's ClientBase has no endpoint configuration (no app.config client section)
        public WcfContractsClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WcfContractsClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WcfContractsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
#endif
        
        public WcfContractsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetUserId(string userName, System.DateTime dt) {
            return base.Channel.GetUserId(userName, dt);
        }
        
        public string RegistUser(DRASATRA.Common.Model.User user) {
            return base.Channel.RegistUser(user);
        }
        
        public string Login(string userName, string password, string clientVersion) {
            return base.Channel.Login(userName, password, clientVersion);
        }
        
        public string LoginEx(string userName, string password, object[] param) {
            return base.Channel.LoginEx(userName, password, param);
        }
        
        public string LoginByTax(string taxNo, string compnayName, string verify, string areaCode, int machineNo, string clientVersion) {
            return base.Channel.LoginByTax(taxNo, compnayName, verify, areaCode, machineNo, clientVersion);
        }
        
        public string LoginByTaxEx(string taxNo, string companyName, string verify, int machineNo, object[] param) {
            return base.Channel.LoginByTaxEx(taxNo, companyName, verify, machineNo, param);
        }
        
        public string GetUser(string userName, string password) {
            return base.Channel.GetUser(userName, password);
        }
        
        public string ModifyUserInfos(DRASATRA.Common.Model.User user) {
            return base.Channel.ModifyUserInfos(user);
        }
        
        public string ModifyUserInfo(string userName, string columnName, string value) {
            return base.Channel.ModifyUserInfo(userName, columnName, value);
        }
        
        public string ModifyUserTypeInfos(DRASATRA.Common.Model.User user) {
            return base.Channel.ModifyUserTypeInfos(user);
        }
        
        public string ModifyPassword(string userName, string oldPassword, string newPassword) {
            return base.Channel.ModifyPassword(userName, oldPassword, newPassword);
        }
        
        public string ModifyPasswordByClient(string username, string oldPassword, string newPassword, string isCheck) {
            return base.Channel.ModifyPasswordByClient(username, oldPassword, newPassword, isCheck);
        }
        
        public string SetTempPassword(string userName, string newPassword) {
            return base.Channel.SetTempPassword(userName, newPassword);
        }
        
        public string ModifyPasswordByTemp(string userName, string verifyCode, string newPassword) {
            return base.Channel.ModifyPasswordByTemp(userName, verifyCode, newPassword);
        }
        
        public string RebindEmail(string userName, string password, string email) {
            return base.Channel.RebindEmail(userName, password, email);
        }
        
        public string RebindPhoneNo(string userName, string password, string phoneNo) {
            return base.Channel.RebindPhoneNo(userName, password, phoneNo);
        }
        
        public string ActiveEmail(string userName, string password) {
            return base.Channel.ActiveEmail(userName, password);
        }
        
        public string ActiveEmailTwo(string userName, string password, string field, string value, bool byPassword) {
            return base.Channel.ActiveEmailTwo(userName, password, field, value, byPassword);
        }
        
        public string GetEmail(string userName, string password) {
            return base.Channel.GetEmail(userName, password);
        }
        
        public bool IsUserRegistered(string userName) {
            return base.Channel.IsUserRegistered(userName);
        }
        
        public bool IsEmailRegistered(string email) {
            return base.Channel.IsEmailRegistered(email);
        }
        
        public bool IsPhoneNoRegistered(string phoneNo) {
            return base.Channel.IsPhoneNoRegistered(phoneNo);
        }
        
        public string GetServiceIdByUsername(string username, string userID) {
            return base.Channel.GetServiceIdByUsername(username, userID);
        }
        
        public string GetServiceIdByTaxCode(string taxCode) {
            return base.Channel.GetServiceIdByTaxCode(taxCode);
        }
        
        public string GetServiceIDByAreaCode(string areaCode) {
            return base.Channel.GetServiceIDByAreaCode(areaCode);
        }
        
        public string GetAppStoreByUsername(string username) {
            return base.Channel.GetAppStoreByUsername(username);
        }
        
        public string GetAppStoreByUsername_New(DRASATRA.Common.Model.GetAppstoreInfo_Param_In parameter) {
            return base.Channel.GetAppStoreByUsername_New(parameter);
        }
        
        public string UpdateCompanyServiceID(string taxCode, string serviceID) {
            return base.Channel.UpdateCompanyServiceID(taxCode, serviceID);
        }
        
        public string GetProvince() {
            return base.Channel.GetProvince();
        }
        
        public string GetCity(string provinceCode) {
            return base.Channel.GetCity(provinceCode);
        }
        
        public string GetCounty(string cityCode) {
            return base.Channel.GetCounty(cityCode);
        }
        
        public string GetProvinceCodeByProvinceName(string provinceName) {
            return base.Channel.GetProvinceCodeByProvinceName(provinceName);
        }
        
        public string GetCityCodeByCityName(string cityName) {
            return base.Channel.GetCityCodeByCityName(cityName);
        }
        
        public string GetUserInstantMsg(System.DateTime sendTime, string receiverName) {
            return base.Channel.GetUserInstantMsg(sendTime, receiverName);
        }
        
        public string GetSystemInstantMsg(System.DateTime sendTime, string receiverName) {
            return base.Channel.GetSystemInstantMsg(sendTime, receiverName);
        }
        
        public string GetAllMsgCode(string userName, string password) {
            return base.Channel.GetAllMsgCode(userName, password);
        }
        
        public string GetNotifications(System.DateTime sendTime, string receiverName, int serviceId) {
            return base.Channel.GetNotifications(sendTime, receiverName, serviceId);
        }
        
        public string GetAdvertisement(int serviceId, System.DateTime sendTime) {
            return base.Channel.GetAdvertisement(serviceId, sendTime);
        }
        
        public string GetAdvertisementByServiceId(int serviceId, int adCount) {
            return base.Channel.GetAdvertisementByServiceId(serviceId, adCount);
        }
        
        public string GetAllBusinessChannel() {
            return base.Channel.GetAllBusinessChannel();
        }
        
        public string GetBusinessChannelByServiceId(int serviceId) {
            return base.Channel.GetBusinessChannelByServiceId(serviceId);
        }
        
        public string GetAllDesktopIconCategory() {
            return base.Channel.GetAllDesktopIconCategory();
        }
        
        public string GetDesktopIconCategoryByServiceId(int serviceId) {
            return base.Channel.GetDesktopIconCategoryByServiceId(serviceId);
        }
        
        public string GetAllIconPosition() {
            return base.Channel.GetAllIconPosition();
        }
        
        public string GetIconPositionByServiceId(int serviceId) {
            return base.Channel.GetIconPositionByServiceId(serviceId);
        }
        
        public string GetAllAppObj() {
            return base.Channel.GetAllAppObj();
        }
        
        public string GetAppObjByServiceId(int serviceId) {
            return base.Channel.GetAppObjByServiceId(serviceId);
        }
        
        public string GetPlugins(System.DateTime publishDate) {
            return base.Channel.GetPlugins(publishDate);
        }
        
        public string GetAppStore(int currentPage, int number) {
            return base.Channel.GetAppStore(currentPage, number);
        }
        
        public string GetAllAppStoreCategory() {
            return base.Channel.GetAllAppStoreCategory();
        }
        
        public string GetRegisterCodeModels(string taxCode, string machineNo) {
            return base.Channel.GetRegisterCodeModels(taxCode, machineNo);
        }
        
        public string GetRegCodeModelsByReader(string taxCode, string machineNo) {
            return base.Channel.GetRegCodeModelsByReader(taxCode, machineNo);
        }
        
        public string GetSingleRegCodeMod(string taxCode, string machineNo, string appTypeCode, string appVer) {
            return base.Channel.GetSingleRegCodeMod(taxCode, machineNo, appTypeCode, appVer);
        }
        
        public string GetAppName(string appTypeCode) {
            return base.Channel.GetAppName(appTypeCode);
        }
        
        public string IsNeedToUpdate(string regCodeModList) {
            return base.Channel.IsNeedToUpdate(regCodeModList);
        }
        
        public string UpdateRegCodeDownloadSign(string retMeg) {
            return base.Channel.UpdateRegCodeDownloadSign(retMeg);
        }
        
        public string GetHighPriorityInfoByUser(string userName, string password) {
            return base.Channel.GetHighPriorityInfoByUser(userName, password);
        }
        
        public string GetHighPriorityInfoByUser_New(DRASATRA.Common.Model.GetHighPriorityInfoByUser_Param_In parameter) {
            return base.Channel.GetHighPriorityInfoByUser_New(parameter);
        }
        
        public string GetLowPriorityInfoByUser(string userName, string password) {
            return base.Channel.GetLowPriorityInfoByUser(userName, password);
        }
        
        public string GetLowPriorityInfoByUser_New(DRASATRA.Common.Model.GetLowPriorityInfoByUser_Param_In parameter) {
            return base.Channel.GetLowPriorityInfoByUser_New(parameter);
        }
        
        public string GetServiceWebsite(string userName, string password) {
            return base.Channel.GetServiceWebsite(userName, password);
        }
        
        public string GetServiceWebsite_New(DRASATRA.Common.Model.GetServiceWebsite_Param_In parameter) {
            return base.Channel.GetServiceWebsite_New(parameter);
        }
        
        public string GetUpdateInfo() {
            return base.Channel.GetUpdateInfo();
        }
        
        public string GetOnlineServiceListByServiceID(string serviceID) {
            return base.Channel.GetOnlineServiceListByServiceID(serviceID);
        }
        
        public string GetEnterpriseCardByServiceID(string serviceID) {
            return base.Channel.GetEnterpriseCardByServiceID(serviceID);
        }
        
        public string GetQQListByServiceID(string serviceID) {
            return base.Channel.GetQQListByServiceID(serviceID);
        }
        
        public string SetCommodityStatusWithObjId(string username, string password, string commodityID, int processType, int objId) {
            return base.Channel.SetCommodityStatusWithObjId(username, password, commodityID, processType, objId);
        }
        
        public string SetCommodityStatus(string username, string password, string commodityID, int processType) {
            return base.Channel.SetCommodityStatus(username, password, commodityID, processType);
        }
    }
}
