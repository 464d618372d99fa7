// Namespaces that the updater contracts' files name only in using lines; their types belong to the updater,
// which is not part of this repository.
namespace DRASATRA.Toolkit
{
    /// <summary>Progress of a download by IRemoteFileHandler.</summary>
    public delegate void DownloadProgressEvent(long done, long total);

    /// <summary>Progress of an upload by IRemoteFileHandler.</summary>
    public delegate void UploadProgressEvent(long done, long total);
}
namespace DRASATRA.Toolkit.Entity { }
namespace DRASATRA.Toolkit.Core { }
namespace DRASATRA.Client.Data.DataAccess { }
namespace DRASATRA.Client.Enterprise.Common { }
namespace DRASATRA.Client.Update.Common { }
namespace DRASATRA.Service.Proxy.FreeCaller { }
