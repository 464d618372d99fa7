using System;
using System.Linq;

namespace DRASATRA.Common
{
    public class UserfulFuncs
    {
        /// <summary>
        /// A taxpayer number has 15, 18 or 20 characters, digits and capital letters only.
        /// </summary>
        public static bool IsTaxNo(string taxNo)
        {
            if (string.IsNullOrEmpty(taxNo) || (taxNo.Length != 15 && taxNo.Length != 18 && taxNo.Length != 20))
            {
                return false;
            }
            return taxNo.All(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'));
        }
    }
}
