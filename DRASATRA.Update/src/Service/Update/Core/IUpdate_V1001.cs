/*
 * Defines a WCF contract where each call reports a Status code, and address and update results
 * come back through out parameters rather than return values.
 */
using System.Collections.Generic;
using System.ServiceModel;
using DRASATRA.Update.ClassDefinition;

namespace DRASATRA.Service.Update.Core
{
    [ServiceContract]
    public interface IUpdate_V1001
    {
        [OperationContract]
        Status SayHi(ClientInfo info);

        [OperationContract]
        Status SayGoodbye();

        [OperationContract]
        Status AskForDownloadAddress(int type,out string address);

        [OperationContract]
        Status AskForUpdates(List<UpdateFileInfo> inList, out List<UpdateFileInfo> outList);
    }

    /// <summary>
    /// UnknownError is -1 and Success 0; the remaining values count up from 1, so NoLongerSupported
    /// is 6.
    /// </summary>
    public enum Status { UnknownError = -1, Success = 0, NetworkError, ConnectionIsEmpty, ConnectionIsFull, DownloadAddressError, UserNotRegistered, NoLongerSupported }
}
