/*
 * Forwards one system log entry to SysLogDAL and returns its success flag.
 */
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.BLL
{
    public class SysLogBLL
    {
        private SysLogDAL sysLogDAL = new SysLogDAL();
        public bool AddSysLog(SysLog sysLogInfo)
        {
            return sysLogDAL.AddSysLog(sysLogInfo);
        }
    }
}
