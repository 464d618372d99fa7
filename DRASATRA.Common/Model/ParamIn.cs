namespace DRASATRA.Common.Model
{
    // 服务接口 *_New 操作的请求参数（014的WcfService1代理声明它们为已知类型；客户端没有调用）

    public class GetAppstoreInfo_Param_In
    {
    }

    public class GetHighPriorityInfoByUser_Param_In
    {
    }

    public class GetLowPriorityInfoByUser_Param_In
    {
    }

    public class GetServiceWebsite_Param_In
    {
    }
}
