namespace DRASATRA.RegisterCodeControl.WcfService1 {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    public class WcfContractsClient : ClientBase<WcfContracts>, WcfContracts {
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WcfContractsClient() {
        }
        
#if NETFRAMEWORK // .NET's ClientBase has no endpoint configuration (no app.config client section)
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WcfContractsClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WcfContractsClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WcfContractsClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
#endif
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WcfContractsClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string RegistUser(DRASATRA.Common.Model.User user) {
            return base.Channel.RegistUser(user);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Login(string userName, string password) {
            return base.Channel.Login(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string LoginByTax(string taxNo, string compnayName, string verify, int machineNo) {
            return base.Channel.LoginByTax(taxNo, compnayName, verify, machineNo);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetUser(string userName, string password) {
            return base.Channel.GetUser(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ModifyUserInfos(DRASATRA.Common.Model.User user) {
            return base.Channel.ModifyUserInfos(user);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ModifyUserTypeInfos(DRASATRA.Common.Model.User user) {
            return base.Channel.ModifyUserTypeInfos(user);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ModifyPassword(string userName, string oldPassword, string newPassword) {
            return base.Channel.ModifyPassword(userName, oldPassword, newPassword);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SetTempPassword(string userName, string newPassword) {
            return base.Channel.SetTempPassword(userName, newPassword);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ModifyPasswordByTemp(string userName, string verifyCode, string newPassword) {
            return base.Channel.ModifyPasswordByTemp(userName, verifyCode, newPassword);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string RebindEmail(string userName, string password, string email) {
            return base.Channel.RebindEmail(userName, password, email);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string RebindPhoneNo(string userName, string password, string phoneNo) {
            return base.Channel.RebindPhoneNo(userName, password, phoneNo);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ActiveEmail(string userName, string password) {
            return base.Channel.ActiveEmail(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ActiveEmailTwo(string userName, string password, string field, string value, bool byPassword) {
            return base.Channel.ActiveEmailTwo(userName, password, field, value, byPassword);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetEmail(string userName, string password) {
            return base.Channel.GetEmail(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsUserRegistered(string userName) {
            return base.Channel.IsUserRegistered(userName);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsEmailRegistered(string email) {
            return base.Channel.IsEmailRegistered(email);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsPhoneNoRegistered(string phoneNo) {
            return base.Channel.IsPhoneNoRegistered(phoneNo);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetProvince() {
            return base.Channel.GetProvince();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCity(string provinceCode) {
            return base.Channel.GetCity(provinceCode);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCounty(string cityCode) {
            return base.Channel.GetCounty(cityCode);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetUserInstantMsg(System.DateTime sendTime, string receiverName) {
            return base.Channel.GetUserInstantMsg(sendTime, receiverName);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetSystemInstantMsg(System.DateTime sendTime, string receiverName) {
            return base.Channel.GetSystemInstantMsg(sendTime, receiverName);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllMsgCode(string userName, string password) {
            return base.Channel.GetAllMsgCode(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetNotifications(System.DateTime sendTime, string receiverName, int serviceId) {
            return base.Channel.GetNotifications(sendTime, receiverName, serviceId);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAdvertisement(int serviceId, System.DateTime sendTime) {
            return base.Channel.GetAdvertisement(serviceId, sendTime);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAdvertisementByServiceId(int serviceId, int adCount) {
            return base.Channel.GetAdvertisementByServiceId(serviceId, adCount);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllBusinessChannel() {
            return base.Channel.GetAllBusinessChannel();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetBusinessChannelByServiceId(int serviceId) {
            return base.Channel.GetBusinessChannelByServiceId(serviceId);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllDesktopIconCategory() {
            return base.Channel.GetAllDesktopIconCategory();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDesktopIconCategoryByServiceId(int serviceId) {
            return base.Channel.GetDesktopIconCategoryByServiceId(serviceId);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllIconPosition() {
            return base.Channel.GetAllIconPosition();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetIconPositionByServiceId(int serviceId) {
            return base.Channel.GetIconPositionByServiceId(serviceId);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllAppObj() {
            return base.Channel.GetAllAppObj();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAppObjByServiceId(int serviceId) {
            return base.Channel.GetAppObjByServiceId(serviceId);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetPlugins(System.DateTime publishDate) {
            return base.Channel.GetPlugins(publishDate);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAppStore(int currentPage, int number) {
            return base.Channel.GetAppStore(currentPage, number);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAllAppStoreCategory() {
            return base.Channel.GetAllAppStoreCategory();
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetRegisterCodeModels(string taxCode, string machineNo) {
            return base.Channel.GetRegisterCodeModels(taxCode, machineNo);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetRegCodeModelsByReader(string taxCode, string machineNo) {
            return base.Channel.GetRegCodeModelsByReader(taxCode, machineNo);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetSingleRegCodeMod(string taxCode, string machineNo, string appTypeCode, string appVer) {
            return base.Channel.GetSingleRegCodeMod(taxCode, machineNo, appTypeCode, appVer);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAppName(string appTypeCode) {
            return base.Channel.GetAppName(appTypeCode);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string IsNeedToUpdate(string regCodeModList) {
            return base.Channel.IsNeedToUpdate(regCodeModList);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string UpdateRegCodeDownloadSign(string retMeg) {
            return base.Channel.UpdateRegCodeDownloadSign(retMeg);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetHighPriorityInfoByUser(string userName, string password) {
            return base.Channel.GetHighPriorityInfoByUser(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetLowPriorityInfoByUser(string userName, string password, System.DateTime lastTime) {
            return base.Channel.GetLowPriorityInfoByUser(userName, password, lastTime);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetServiceWebsite(string userName, string password) {
            return base.Channel.GetServiceWebsite(userName, password);
        }
        
        /// <remarks/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetUpdateInfo() {
            return base.Channel.GetUpdateInfo();
        }
    }
}
