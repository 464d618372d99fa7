/*
 * Lists the result codes reported by an automatic update run, from failures at each stage to
 * non-error states.
 */
using System.Data.SQLite;
using DRASATRA.Client.Data.DataAccess;
using DRASATRA.Toolkit;
using DRASATRA.Toolkit.Entity;
using DRASATRA.Update.ClassDefinition;
using DRASATRA.Client.Enterprise.Common;
using DRASATRA.Client.Update.Common;
using DRASATRA.Toolkit.Core;
using DRASATRA.Service.Proxy.FreeCaller;

namespace DRASATRA.Client.Update.GUI.Core
{
    /// <summary>
    /// UnknowError is -1 and Success 0; the other values count up from 1, so DeprecatedError is 10.
    /// </summary>
    public enum AutoUpdateStatus { UnknowError = -1, Success = 0, NetworkError, LocalDatabaseError, CheckingUpdateError, DownloadingError, InstallError, RollbackError, WaitInQueue, UpdateToDate, FilesNeedUpdate, DeprecatedError }
}
