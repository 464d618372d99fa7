using System.Runtime.Serialization;

namespace DRASATRA.Update.ClassDefinition
{
    /// <summary>
    /// A file that the update service lists for a client (data contract of IUpdate).
    /// </summary>
    [DataContract]
    public class UpdateFileInfo
    {
    }

    /// <summary>
    /// The client that greets the update service (data contract of IUpdate_V1001.SayHi).
    /// </summary>
    [DataContract]
    public class ClientInfo
    {
    }
}
