/*
 * Passes a user id and a list of TaxWebURL items straight to TaxWebURLDAL.AddTaxWebURL and returns
 * its boolean result unchanged.
 */
using DRASATRA.Client.Page.Model;
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;

namespace DRASATRA.Client.Page.BLL
{
    public class TaxWebURLBLL
    {
        TaxWebURLDAL AddTaxWebURLDAL = new TaxWebURLDAL();
        public bool AddTaxWebURL(string userid, List<TaxWebURL> TaxWebURLList)
        {
            return AddTaxWebURLDAL.AddTaxWebURL(userid, TaxWebURLList);
        }
    }
}
