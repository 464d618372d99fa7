namespace GlobalVariables
{
    public static class NatureGlobals
    {
        /// <summary>
        /// The DataHelper database that the freight invoices' log and details go to.
        /// </summary>
        public static string strConn = "Invoice";
    }
}
namespace GeneralInfo
{
    public static class XMLInfo
    {
        /// <summary>
        /// The file name that each freight invoice detail is recorded under.
        /// </summary>
        public static string DetailInfoFile = "DetailInfo.xml";
    }
}
namespace TransData
{
    public static class PubVariable
    {
        /// <summary>
        /// The characters placed before and after a field name in the Paradox queries.
        /// </summary>
        public const string CONSTANT_FIRST_FINGER = "[";
        public const string CONSTANT_AFTER_FINGER = "]";
    }
}
// Namespaces that the files name in using lines only; no type of theirs is used.
namespace XMLInvoice { }
namespace TaxUSBKey { }
namespace InvoiceUseInfo { }
namespace GoldTaxCardCheckPwd { }
namespace GoldTaxCard { }
namespace CommClass { }
namespace TransData.SaleDataTableAdapters { }
