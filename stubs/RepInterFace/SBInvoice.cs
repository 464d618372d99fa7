// Stands in for the tax card's invoice interface (RepInterFace.SBInvoice, the COM interface of the
// invoicing software's interface service, which can't be had here). Declared with the members that
// LoginQueryStartUp and TransData use; the real interface's IID is not known, so a real COM object does not cast to it.
using System;

namespace RepInterFace
{
    public interface SBInvoice
    {
        /// <summary>1 connected; 0 and 1001-1005 connection faults; 5001 the XML file was written.</summary>
        int RetCode { get; }
        void ConnectKP();
        void DisconnectKP();

        /// <summary>Kind of the invoices served: 0 special, 2 common, 11 freight, 12 motor vehicle.</summary>
        int InvKind { get; set; }
        /// <summary>Month of the invoices served, 1-12; 0 is the year.</summary>
        int Month { get; set; }
        int Count { get; }
        void MoveToPos(int pos);

        string TypeCode { get; }
        string InvNo { get; }
        DateTime InvDate { get; }
        string Buyer { get; }
        string BuyTaxCode { get; }
        string BuyerAddress { get; }
        string BuyerAccounts { get; }
        string Seller { get; }
        string SellerTaxCode { get; }
        string SellerAddress { get; }
        string SellerAccounts { get; }
        double Amount { get; }
        double TaxRate { get; }
        double Tax { get; }
        string Memo { get; }
        string MemoText { get; }
        string WareName { get; }

        int DetailCount { get; }
        void GetDetails(int pos);
        int Wares_LineType { get; }
        string Wares_WareName { get; }
        string Wares_TaxItem { get; }
        string Wares_Standard { get; }
        string Wares_Unit { get; }
        double Wares_TaxRate { get; }
        double Wares_Number { get; }
        double Wares_Price { get; }
        double Wares_Amount { get; }
        double Wares_Tax { get; }
        int Wares_TaxTag { get; }

        /// <summary>The folder that WriteSInvXML writes the month's invoices to.</summary>
        string XMLFilePath { get; set; }
        void WriteSInvXML();
    }
}
