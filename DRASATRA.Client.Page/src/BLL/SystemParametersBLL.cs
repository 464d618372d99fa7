/*
 * Reads system parameters through SystemParametersDAL, either all of them or those matching one
 * name. DesktopCategoryBll takes the first AppDownloadAddress match as its icon download base.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.BLL
{
    public class SystemParametersBLL
    {
        private SystemParametersDAL SystemParametersDAL = new SystemParametersDAL();

        public List<SystemParameters> GetSystemParameters()
        {
            return SystemParametersDAL.GetSystemParameters();
        }

        public List<SystemParameters> GetSystemParameters(string Name)
        {
            return SystemParametersDAL.GetSystemParameters(Name);
        }
    }
}
