/*
 * Defines a WCF service contract through which clients submit a file list for update checking and
 * ask for an FTP server address.
 */
using System.Collections.Generic;
using DRASATRA.Update.ClassDefinition;
using System.ServiceModel;

namespace DRASATRA.Service.Update.Core
{
    [ServiceContract]
    public interface IUpdate
    {
        /// <summary>
        /// Takes the client's file list and returns another UpdateFileInfo list.
        /// </summary>
        [OperationContract]
        List<UpdateFileInfo> RetrieveUpdateList(List<UpdateFileInfo> updateList);

        [OperationContract]
        string GetFtpServerAddress();

        [OperationContract]
        string GetFtpServerAddressByServiceId(int serviceId);

        [OperationContract]
        string GetFtpServerAddressByUserId(string userName);
    }
}
