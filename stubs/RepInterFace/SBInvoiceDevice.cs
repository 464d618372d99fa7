// Stand-in for the tax card behind RepInterFace.SBInvoice (the tax device and its invoicing
// software can't be had here). It serves the invoices that a data file describes
// (RepInterFace\SBInvoice.xml beside the program unless a path is given): ConnectKP answers the
// file's RetCode (1004, no disk, when the file is absent); Count, MoveToPos and GetDetails walk the
// invoices of the kind and month set; WriteSInvXML writes the month's invoices (0: the year's) into
// the folder XMLFilePath and answers 5001. The program reaches it through Create where no COM class
// stands behind the card's CLSID.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace RepInterFace
{
    public class SBInvoiceDevice : SBInvoice
    {
        private readonly string dataFile;
        private XElement device;
        private XElement invoice;
        private XElement detail;

        public SBInvoiceDevice() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RepInterFace", "SBInvoice.xml"))
        {
        }

        public SBInvoiceDevice(string dataFile)
        {
            this.dataFile = dataFile;
        }

        /// <summary>
        /// The card of the COM class that Type.GetTypeFromCLSID gave; this stand-in when there is
        /// none (null off Windows, or a class that is not registered).
        /// </summary>
        public static SBInvoice Create(Type comClass)
        {
            try
            {
                return (SBInvoice)Activator.CreateInstance(comClass);
            }
            catch (Exception e) when (e is ArgumentNullException || e is COMException)
            {
                return new SBInvoiceDevice();
            }
        }

        public int RetCode { get; private set; }
        public int InvKind { get; set; }
        public int Month { get; set; }
        public string XMLFilePath { get; set; }

        public void ConnectKP()
        {
            XElement file = File.Exists(dataFile) ? XElement.Load(dataFile) : null;
            RetCode = file == null ? 1004 : (int?)file.Attribute("RetCode") ?? 1;
            device = RetCode == 1 ? file : null;
        }

        public void DisconnectKP()
        {
            device = null;
        }

        /// <summary>
        /// The connected device's invoices of the month set (all months for 0 when whole is set),
        /// of the kind set unless anyKind.
        /// </summary>
        private List<XElement> Invoices(bool whole, bool anyKind)
        {
            if (device == null)
            {
                return new List<XElement>();
            }
            return device.Elements("Invoice").Where(o => (anyKind || (int)o.Attribute("InvKind") == InvKind)
                && ((whole && Month == 0) || (int)o.Attribute("Month") == Month)).ToList();
        }

        public int Count => Invoices(false, false).Count;

        public void MoveToPos(int pos)
        {
            invoice = Invoices(false, false)[pos - 1];
        }

        public void GetDetails(int pos)
        {
            detail = invoice.Elements("Detail").ElementAt(pos - 1);
        }

        private static string Text(XElement e, string name)
        {
            return (string)e.Attribute(name) ?? "";
        }

        private static double Number(XElement e, string name)
        {
            return double.Parse(e.Attribute(name)?.Value ?? "0", CultureInfo.InvariantCulture);
        }

        public string TypeCode => Text(invoice, "TypeCode");
        public string InvNo => Text(invoice, "InvNo");
        public DateTime InvDate => DateTime.Parse(Text(invoice, "InvDate"), CultureInfo.InvariantCulture);
        public string Buyer => Text(invoice, "Buyer");
        public string BuyTaxCode => Text(invoice, "BuyTaxCode");
        public string BuyerAddress => Text(invoice, "BuyerAddress");
        public string BuyerAccounts => Text(invoice, "BuyerAccounts");
        public string Seller => Text(invoice, "Seller");
        public string SellerTaxCode => Text(invoice, "SellerTaxCode");
        public string SellerAddress => Text(invoice, "SellerAddress");
        public string SellerAccounts => Text(invoice, "SellerAccounts");
        public double Amount => Number(invoice, "Amount");
        public double TaxRate => Number(invoice, "TaxRate");
        public double Tax => Number(invoice, "Tax");
        public string Memo => Text(invoice, "Memo");
        public string MemoText => Text(invoice, "MemoText");
        public string WareName => Text(invoice, "WareName");
        public int DetailCount => invoice.Elements("Detail").Count();

        public int Wares_LineType => (int)Number(detail, "LineType");
        public string Wares_WareName => Text(detail, "WareName");
        public string Wares_TaxItem => Text(detail, "TaxItem");
        public string Wares_Standard => Text(detail, "Standard");
        public string Wares_Unit => Text(detail, "Unit");
        public double Wares_TaxRate => Number(detail, "TaxRate");
        public double Wares_Number => Number(detail, "Number");
        public double Wares_Price => Number(detail, "Price");
        public double Wares_Amount => Number(detail, "Amount");
        public double Wares_Tax => Number(detail, "Tax");
        public int Wares_TaxTag => (int)Number(detail, "TaxTag");

        public void WriteSInvXML()
        {
            if (device == null)
            {
                return;
            }
            try
            {
                new XElement("Invoices", new XAttribute("Month", Month), Invoices(true, true))
                    .Save(Path.Combine(XMLFilePath, "SInv" + Month.ToString("00") + ".xml"));
                RetCode = 5001;
            }
            catch (Exception)
            {
                // The file could not be written: RetCode stays as it was, which is not 5001.
            }
        }
    }
}
