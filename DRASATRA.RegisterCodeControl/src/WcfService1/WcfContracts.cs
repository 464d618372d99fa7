using System;
using System.ServiceModel;
using DRASATRA.Common.Model;

namespace DRASATRA.RegisterCodeControl.WcfService1
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "WcfService1.WcfContracts")]
    public interface WcfContracts
    {
        [OperationContract(Action = "http://tempuri.org/WcfContracts/RegistUser", ReplyAction = "http://tempuri.org/WcfContracts/RegistUserResponse")]
        string RegistUser(User user);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/Login", ReplyAction = "http://tempuri.org/WcfContracts/LoginResponse")]
        string Login(string userName,string password);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/LoginByTax", ReplyAction = "http://tempuri.org/WcfContracts/LoginByTaxResponse")]
        string LoginByTax(string taxNo, string compnayName, string verify, int machineNo);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetUser", ReplyAction = "http://tempuri.org/WcfContracts/GetUserResponse")]
        string GetUser(string userName,string password);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/ModifyUserInfos", ReplyAction = "http://tempuri.org/WcfContracts/ModifyUserInfosResponse")]
        string ModifyUserInfos(User user); 
        [OperationContract(Action = "http://tempuri.org/WcfContracts/ModifyUserTypeInfos", ReplyAction = "http://tempuri.org/WcfContracts/ModifyUserTypeInfosResponse")]
        string ModifyUserTypeInfos(User user);

        [OperationContract(Action = "http://tempuri.org/WcfContracts/ModifyPassword", ReplyAction = "http://tempuri.org/WcfContracts/ModifyPasswordResponse")]
        string ModifyPassword(string userName,string oldPassword,string newPassword);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/SetTempPassword", ReplyAction = "http://tempuri.org/WcfContracts/SetTempPasswordResponse")]
        string SetTempPassword(string userName, string newPassword);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/ModifyPasswordByTemp", ReplyAction = "http://tempuri.org/WcfContracts/ModifyPasswordByTempResponse")]
        string ModifyPasswordByTemp(string userName,string verifyCode,string newPassword);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/RebindEmail", ReplyAction = "http://tempuri.org/WcfContracts/RebindEmailResponse")]
        string RebindEmail(string userName,string password,string email);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/RebindPhoneNo", ReplyAction = "http://tempuri.org/WcfContracts/RebindPhoneNoResponse")]
        string RebindPhoneNo(string userName,string password,string phoneNo);

        [OperationContract(Action = "http://tempuri.org/WcfContracts/ActiveEmail", ReplyAction = "http://tempuri.org/WcfContracts/ActiveEmailResponse")]
        string ActiveEmail(string userName,string password);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/ActiveEmailTwo", ReplyAction = "http://tempuri.org/WcfContracts/ActiveEmailTwoResponse")]
        string ActiveEmailTwo(string userName, string password, string field, string value,bool byPassword);

        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetEmail", ReplyAction = "http://tempuri.org/WcfContracts/GetEmailResponse")]
        string GetEmail(string userName,string password);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/IsUserRegistered", ReplyAction = "http://tempuri.org/WcfContracts/IsUserRegisteredResponse")]
        bool IsUserRegistered(string userName);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/IsEmailRegistered", ReplyAction = "http://tempuri.org/WcfContracts/IsEmailRegisteredResponse")]
        bool IsEmailRegistered(string email);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/IsPhoneNoRegistered", ReplyAction = "http://tempuri.org/WcfContracts/IsPhoneNoRegisteredResponse")]
        bool IsPhoneNoRegistered(string phoneNo);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetProvince", ReplyAction = "http://tempuri.org/WcfContracts/GetProvinceResponse")]
        string GetProvince();
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetCity", ReplyAction = "http://tempuri.org/WcfContracts/GetCityResponse")]
        string GetCity(string provinceCode);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetCounty", ReplyAction = "http://tempuri.org/WcfContracts/GetCountyResponse")]
        string GetCounty(string cityCode);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetUserInstantMsg", ReplyAction = "http://tempuri.org/WcfContracts/GetUserInstantMsgResponse")]
        string GetUserInstantMsg(DateTime sendTime, string receiverName);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetSystemInstantMsg", ReplyAction = "http://tempuri.org/WcfContracts/GetSystemInstantMsgResponse")]
        string GetSystemInstantMsg(DateTime sendTime, string receiverName);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllMsgCode", ReplyAction = "http://tempuri.org/WcfContracts/GetAllMsgCodeResponse")]
        string GetAllMsgCode(string userName, string password);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetNotifications", ReplyAction = "http://tempuri.org/WcfContracts/GetNotificationsResponse")]
        string GetNotifications(DateTime sendTime, string receiverName, int serviceId);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAdvertisement", ReplyAction = "http://tempuri.org/WcfContracts/GetAdvertisementResponse")]
        string GetAdvertisement(int serviceId,DateTime sendTime);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAdvertisementByServiceId", ReplyAction = "http://tempuri.org/WcfContracts/GetAdvertisementByServiceIdResponse")]
        string GetAdvertisementByServiceId(int serviceId, int adCount);
 
        #region 应用图标配置列表
        //业务主通道
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllBusinessChannel", ReplyAction = "http://tempuri.org/WcfContracts/GetAllBusinessChannelResponse")]
        string GetAllBusinessChannel();
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetBusinessChannelByServiceId", ReplyAction = "http://tempuri.org/WcfContracts/GetBusinessChannelByServiceIdResponse")]
        string GetBusinessChannelByServiceId(int serviceId);
        //系统桌面图标栏目
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllDesktopIconCategory", ReplyAction = "http://tempuri.org/WcfContracts/GetAllDesktopIconCategoryResponse")]
        string GetAllDesktopIconCategory();
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetDesktopIconCategoryByServiceId", ReplyAction = "http://tempuri.org/WcfContracts/GetDesktopIconCategoryByServiceIdResponse")]
        string GetDesktopIconCategoryByServiceId(int serviceId);
        //系统桌面图标位置
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllIconPosition", ReplyAction = "http://tempuri.org/WcfContracts/GetAllIconPositionResponse")]
        string GetAllIconPosition();
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetIconPositionByServiceId", ReplyAction = "http://tempuri.org/WcfContracts/GetIconPositionByServiceIdResponse")]
        string GetIconPositionByServiceId(int serviceId);
        //应用程序
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllAppObj", ReplyAction = "http://tempuri.org/WcfContracts/GetAllAppObjResponse")]
        string GetAllAppObj();
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAppObjByServiceId", ReplyAction = "http://tempuri.org/WcfContracts/GetAppObjByServiceIdResponse")]
        string GetAppObjByServiceId(int serviceId);
        #endregion
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetPlugins", ReplyAction = "http://tempuri.org/WcfContracts/GetPluginsResponse")]
        string GetPlugins(DateTime publishDate);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAppStore", ReplyAction = "http://tempuri.org/WcfContracts/GetAppStoreResponse")]
        string GetAppStore(int currentPage, int number);
        
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAllAppStoreCategory", ReplyAction = "http://tempuri.org/WcfContracts/GetAllAppStoreCategoryResponse")]
        string GetAllAppStoreCategory();
        
        #region 注册码

        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetRegisterCodeModels", ReplyAction = "http://tempuri.org/WcfContracts/GetRegisterCodeModelsResponse")]
        string GetRegisterCodeModels(string taxCode, string machineNo);
        /// <summary>
        /// 根据企业税号、识别机器编号获取
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetRegCodeModelsByReader", ReplyAction = "http://tempuri.org/WcfContracts/GetRegCodeModelsByReaderResponse")]
        string GetRegCodeModelsByReader(string taxCode, string machineNo);
        /// <summary>
        /// 根据企业税号、识别机器编号、
        /// 程序类别、程序版本获取容器中对应的注册码信息。
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetSingleRegCodeMod", ReplyAction = "http://tempuri.org/WcfContracts/GetSingleRegCodeModResponse")]
        string GetSingleRegCodeMod(string taxCode, string machineNo,
                                   string appTypeCode, string appVer);
        /// <summary>
        /// 根据程序类别获取应用程序名称
        /// </summary>
         [OperationContract(Action = "http://tempuri.org/WcfContracts/GetAppName", ReplyAction = "http://tempuri.org/WcfContracts/GetAppNameResponse")]
        string GetAppName(string appTypeCode);

        /// <summary>
        /// 判断是否需要更新容器中的注册码。
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/WcfContracts/IsNeedToUpdate", ReplyAction = "http://tempuri.org/WcfContracts/IsNeedToUpdateResponse")]
        string IsNeedToUpdate(string regCodeModList);

        [OperationContract(Action = "http://tempuri.org/WcfContracts/UpdateRegCodeDownloadSign", ReplyAction = "http://tempuri.org/WcfContracts/UpdateRegCodeDownloadSignResponse")]
        string UpdateRegCodeDownloadSign(string retMeg);

        #endregion
        
        #region 插件服务
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetHighPriorityInfoByUser", ReplyAction = "http://tempuri.org/WcfContracts/GetHighPriorityInfoByUserResponse")]
        string GetHighPriorityInfoByUser(string userName,string password);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetLowPriorityInfoByUser", ReplyAction = "http://tempuri.org/WcfContracts/GetLowPriorityInfoByUserResponse")]
        string GetLowPriorityInfoByUser(string userName, string password,DateTime lastTime);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetServiceWebsite", ReplyAction = "http://tempuri.org/WcfContracts/GetServiceWebsiteResponse")]
        string GetServiceWebsite(string userName, string password);
        [OperationContract(Action = "http://tempuri.org/WcfContracts/GetUpdateInfo", ReplyAction = "http://tempuri.org/WcfContracts/GetUpdateInfoResponse")]
        string GetUpdateInfo();
        #endregion
    }
}
