/*
 * Turns one SBInvoice record into a single delimited text line and returns it, picking one of
 * three layouts from invATr: 11 uses the freight fields, 12 uses the fields with the _JDC suffix,
 * and every other value uses the buyer/seller fields. Fields common to all layouts are read first;
 * each branch then runs its own text fields through CleanCode. Each branch may also write a log
 * line with the same field order when an INI key matches one of two configured values. It then
 * assembles the result as a header entry, a separator-joined field list and a closing entry, all
 * taken from StringTable. The freight branch also stores its rate in the instance member TaxRate,
 * so that value stays on the object after the call returns.
 */
using FormerYearsInvoiceManagement;
using InvoiceExport2;
using RepInterFace;
using ResourceStrings;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace InvoiceExport
{
	internal partial class DataSyncer
	{
		/// <summary>
		/// The attribute stops the JIT from inlining this method, so it always runs in its own
		/// stack frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string BuildInvoiceText(SBInvoice sBInvoice, short invATr, string invoiceData, short intDebug, int id, bool AutoPrintEnable, bool sendCloud, DealINI dealIni2, string selectedCode)
		{
			// The three branch conditions below cover every short value: not 11 and not 12, then
			// 11, then 12. Exactly one branch runs and replaces this empty start value before the
			// return.
			string xujSend = "";
			InvoiceLogWriter logWriter = new InvoiceLogWriter();
			// These header values are shared by all three layouts, so they are read once before
			// branching. Every layout places typeCode, invNo and machineNum right after its kind
			// label.
			string typeCode = sBInvoice.TypeCode;
			string invNo = sBInvoice.InvNo;
			DateTime invDate = sBInvoice.InvDate;
			// Memo goes through CleanCode like the other free-text fields, but it sits in a
			// different slot per layout. In the general layout it follows the tax value; in the
			// other two it comes just before the date.
			string memo = this.CleanCode(sBInvoice.Memo);
			// zfbz, machineNum and xfbz are rendered with their default ToString and no format
			// argument. Their output depends on the runtime type and the current culture.
			string zfbz = sBInvoice.Zfbz.ToString();
			string machineNum = sBInvoice.MachineNum.ToString();
			// reserved1 and reserved2 stay empty. They still take a slot in every layout, so each
			// produces two adjacent separators with nothing between them.
			string reserved1 = "";
			string reserved2 = "";
			string KPR = sBInvoice.KPR;
			string xfbz = sBInvoice.Xfbz.ToString();
			// reserved3 is the last field in all three layouts and is also empty. The joined text
			// therefore ends with a separator directly followed by the closing entry.
			string reserved3 = "";
			// Everything other than 11 and 12 lands here, including 0, negative values and any
			// unlisted code.
			if (invATr != 11 && invATr != 12)
			{
				string invoiceKind = "";
				short invoiceType = invATr;
				// Only the value 0 selects the first kind label; any other value reaching this
				// branch, such as 1 or -3, gets the second label.
				if (invoiceType == 0)
				{
					invoiceKind = ResourceStrings.StringTable.P2jajGuC7a(23610);
				}
				else
				{
					invoiceKind = ResourceStrings.StringTable.P2jajGuC7a(27926);
				}
				// Text fields are cleaned before they are concatenated, so whatever CleanCode
				// strips or replaces never reaches the separator-joined output.
				string buyer = this.CleanCode(sBInvoice.Buyer);
				string buyerTaxCode = this.CleanCode(sBInvoice.BuyTaxCode);
				string buyerAddress = this.CleanCode(sBInvoice.BuyerAddress);
				string buyerAccounts = this.CleanCode(sBInvoice.BuyerAccounts);
				string seller = this.CleanCode(sBInvoice.Seller);
				string sellerTaxCode = this.CleanCode(sBInvoice.SellerTaxCode);
				string sellerAddress = this.CleanCode(sBInvoice.SellerAddress);
                string sellerAccounts = this.CleanCode(sBInvoice.SellerAccounts);
				// The amount, rate and tax values use their default ToString with no format
				// string. Changing the culture can change the decimal mark that appears inside a
				// field.
				string amount = sBInvoice.Amount.ToString();
				string taxRate = sBInvoice.TaxRate.ToString();
				string tax = sBInvoice.Tax.ToString();
				this.CleanCode(sBInvoice.WareName);
                string skr = this.CleanCode(sBInvoice.SKR);
				string fhr = this.CleanCode(sBInvoice.FHR);
				// Only the general layout carries these two extra empty slots, placed between xfbz
				// and reserved3. This gives it 27 fields against 32 for freight and 36 for
				// vehicles.
				string reserved4 = "";
				string reserved5 = "";
				// The same section/key pair is read twice, once for each of the two accepted
				// values. The string == comparison is exact and case-sensitive, so any other text,
				// including an empty result, skips the log line.
				if (dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
				{
					// The log line uses entry 23114 between fields and entry 28802 as its prefix.
					// The returned text uses entry 23592 and a branch-specific header, so the two
					// outputs share the same field order but not the same delimiters.
					InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(28802) + invoiceKind + ResourceStrings.StringTable.P2jajGuC7a(23114) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23114) + buyer + ResourceStrings.StringTable.P2jajGuC7a(23114) + buyerTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + buyerAddress + ResourceStrings.StringTable.P2jajGuC7a(23114) + buyerAccounts + ResourceStrings.StringTable.P2jajGuC7a(23114) + seller + ResourceStrings.StringTable.P2jajGuC7a(23114) + sellerTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + sellerAddress + ResourceStrings.StringTable.P2jajGuC7a(23114) + sellerAccounts + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23114) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23114) + amount + ResourceStrings.StringTable.P2jajGuC7a(23114) + taxRate + ResourceStrings.StringTable.P2jajGuC7a(23114) + tax + ResourceStrings.StringTable.P2jajGuC7a(23114) + memo + ResourceStrings.StringTable.P2jajGuC7a(23114) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23114) + skr + ResourceStrings.StringTable.P2jajGuC7a(23114) + fhr + ResourceStrings.StringTable.P2jajGuC7a(23114) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved4 + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved5 + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved3);
				}
				// The header entry differs per layout: 36362 here, 37174 for freight and 38106 for
				// vehicles. Entry 3966 then comes before the kind label in all three.
				xujSend = ResourceStrings.StringTable.P2jajGuC7a(36362);
				// The field list is kind, typeCode, invNo, machineNum, four buyer fields, four
				// seller fields, reserved1, reserved2, date, amount, taxRate, tax, memo, KPR, skr,
				// fhr, zfbz, xfbz, reserved4, reserved5 and reserved3. Each of these is followed
				// by entry 23592, and entry 23602 closes the line. That makes 27 separators for 27
				// fields.
				xujSend = xujSend + ResourceStrings.StringTable.P2jajGuC7a(3966) + invoiceKind + ResourceStrings.StringTable.P2jajGuC7a(23592) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23592) + buyer + ResourceStrings.StringTable.P2jajGuC7a(23592) + buyerTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + buyerAddress + ResourceStrings.StringTable.P2jajGuC7a(23592) + buyerAccounts + ResourceStrings.StringTable.P2jajGuC7a(23592) + seller + ResourceStrings.StringTable.P2jajGuC7a(23592) + sellerTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + sellerAddress + ResourceStrings.StringTable.P2jajGuC7a(23592) + sellerAccounts + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23592) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23592) + amount + ResourceStrings.StringTable.P2jajGuC7a(23592) + taxRate + ResourceStrings.StringTable.P2jajGuC7a(23592) + tax + ResourceStrings.StringTable.P2jajGuC7a(23592) + memo + ResourceStrings.StringTable.P2jajGuC7a(23592) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23592) + skr + ResourceStrings.StringTable.P2jajGuC7a(23592) + fhr + ResourceStrings.StringTable.P2jajGuC7a(23592) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved4 + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved5 + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved3 + ResourceStrings.StringTable.P2jajGuC7a(23602);
			}
			// The freight layout replaces the buyer/seller block with drawee, receiver, deliverer
			// and carrier names and tax codes, followed by the route and cargo fields.
			if (invATr == 11)
			{
				string freightKind = ResourceStrings.StringTable.P2jajGuC7a(30598);
				string draweeName = this.CleanCode(sBInvoice.DraweeName);
				string draweeTaxCode = this.CleanCode(sBInvoice.DraweeTaxCode);
				string receiverName = this.CleanCode(sBInvoice.ReceiverName);
				string receiverTaxCode = this.CleanCode(sBInvoice.ReceiverTaxCode);
				string deliverName = this.CleanCode(sBInvoice.DeliverName);
				string deliverTaxCode = this.CleanCode(sBInvoice.DeliverTaxCode);
				string carrierName = this.CleanCode(sBInvoice.CarrierName);
				string carrierTaxCode = this.CleanCode(sBInvoice.CarrierTaxCode);
				string stations = this.CleanCode(sBInvoice.Stations);
				string cargoDescription = this.CleanCode(sBInvoice.CargoDescription);
				string cargoNumber = this.CleanCode(sBInvoice.CargoNumber);
				string cargoLoad = this.CleanCode(sBInvoice.CargoLoad);
				// The tax office name and code come from the _HY members. The vehicle branch reads
				// its own _JDC pair instead, so the two layouts never share these values.
				string taxOfficeName = this.CleanCode(sBInvoice.SWJGMC_HY);
				string taxOfficeCode = this.CleanCode(sBInvoice.SWJGDM_HY);
				string machine = this.CleanCode(sBInvoice.Machine);
				// Amount and tax come from AmountHY and TaxHY rather than from Amount and Tax.
				// Filling only the general-layout members leaves these freight slots showing
				// whatever the _HY members hold.
				string freightAmount = sBInvoice.AmountHY.ToString();
				// Unlike every other value here, the rate is written to the instance member
				// TaxRate rather than to a local. Both the log line and the returned text read it
				// back from there, and it stays set on this object after the call.
				this.TaxRate = sBInvoice.Rate.ToString();
				string freightTax = sBInvoice.TaxHY.ToString();
				// These values come from the same SKR and FHR members as skr and fhr in the
				// general branch; separate locals are needed only because that branch's variables
				// are out of scope here.
				string freightSkr = this.CleanCode(sBInvoice.SKR);
				string freightFhr = this.CleanCode(sBInvoice.FHR);
				// The logging gate is the same INI test as in the general branch: the line is
				// written only for the two exact accepted values.
				if (dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
				{
					// The freight log uses the same field order as the returned text below. Here
					// memo appears before the date, and the amount, rate and tax follow the date.
					InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(28802) + freightKind + ResourceStrings.StringTable.P2jajGuC7a(23114) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23114) + draweeName + ResourceStrings.StringTable.P2jajGuC7a(23114) + draweeTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + receiverName + ResourceStrings.StringTable.P2jajGuC7a(23114) + receiverTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + deliverName + ResourceStrings.StringTable.P2jajGuC7a(23114) + deliverTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + carrierName + ResourceStrings.StringTable.P2jajGuC7a(23114) + carrierTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + stations + ResourceStrings.StringTable.P2jajGuC7a(23114) + cargoDescription + ResourceStrings.StringTable.P2jajGuC7a(23114) + cargoNumber + ResourceStrings.StringTable.P2jajGuC7a(23114) + cargoLoad + ResourceStrings.StringTable.P2jajGuC7a(23114) + taxOfficeName + ResourceStrings.StringTable.P2jajGuC7a(23114) + taxOfficeCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + machine + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23114) + memo + ResourceStrings.StringTable.P2jajGuC7a(23114) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23114) + freightAmount + ResourceStrings.StringTable.P2jajGuC7a(23114) + this.TaxRate + ResourceStrings.StringTable.P2jajGuC7a(23114) + freightTax + ResourceStrings.StringTable.P2jajGuC7a(23114) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23114) + freightSkr + ResourceStrings.StringTable.P2jajGuC7a(23114) + freightFhr + ResourceStrings.StringTable.P2jajGuC7a(23114) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved3);
				}
				// The freight header entry replaces the general one; entry 3966 and the closing
				// entry 23602 are the same as in the other layouts.
				xujSend = ResourceStrings.StringTable.P2jajGuC7a(37174);
				// The 32 freight fields run from the kind label through reserved3, each followed
				// by entry 23592. Slot positions differ from the general layout, so anything
				// reading this text must choose its parser by the kind label or header.
				xujSend = xujSend + ResourceStrings.StringTable.P2jajGuC7a(3966) + freightKind + ResourceStrings.StringTable.P2jajGuC7a(23592) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23592) + draweeName + ResourceStrings.StringTable.P2jajGuC7a(23592) + draweeTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + receiverName + ResourceStrings.StringTable.P2jajGuC7a(23592) + receiverTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + deliverName + ResourceStrings.StringTable.P2jajGuC7a(23592) + deliverTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + carrierName + ResourceStrings.StringTable.P2jajGuC7a(23592) + carrierTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + stations + ResourceStrings.StringTable.P2jajGuC7a(23592) + cargoDescription + ResourceStrings.StringTable.P2jajGuC7a(23592) + cargoNumber + ResourceStrings.StringTable.P2jajGuC7a(23592) + cargoLoad + ResourceStrings.StringTable.P2jajGuC7a(23592) + taxOfficeName + ResourceStrings.StringTable.P2jajGuC7a(23592) + taxOfficeCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + machine + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23592) + memo + ResourceStrings.StringTable.P2jajGuC7a(23592) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23592) + freightAmount + ResourceStrings.StringTable.P2jajGuC7a(23592) + this.TaxRate + ResourceStrings.StringTable.P2jajGuC7a(23592) + freightTax + ResourceStrings.StringTable.P2jajGuC7a(23592) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23592) + freightSkr + ResourceStrings.StringTable.P2jajGuC7a(23592) + freightFhr + ResourceStrings.StringTable.P2jajGuC7a(23592) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved3 + ResourceStrings.StringTable.P2jajGuC7a(23602);
			}
			// The vehicle layout takes its party, vehicle and tax office data from the members
			// ending in _JDC. It has no skr or fhr slots.
			if (invATr == 12)
			{
				// A fixed kind label is used here, just as in the freight branch. Only the general
				// layout chooses between two labels based on invATr.
				string vehicleKind = ResourceStrings.StringTable.P2jajGuC7a(33318);
				string vehicleBuyer = this.CleanCode(sBInvoice.GFMC_JDC);
				string vehicleTaxCode = this.CleanCode(sBInvoice.NSRSBH_JDC);
				string idNumber = this.CleanCode(sBInvoice.SFZHM_JDC);
				string phone = this.CleanCode(sBInvoice.DH_JDC);
				string account = this.CleanCode(sBInvoice.ZH_JDC);
				string address = this.CleanCode(sBInvoice.DZ_JDC);
				string bankName = this.CleanCode(sBInvoice.KHYHMC_JDC);
				string vehicleType = this.CleanCode(sBInvoice.CLLX_JDC);
				string model = this.CleanCode(sBInvoice.CPXH_JDC);
				string origin = this.CleanCode(sBInvoice.CD_JDC);
				string certificateNo = this.CleanCode(sBInvoice.HGZH_JDC);
				string importCertificateNo = this.CleanCode(sBInvoice.JKZMSH_JDC);
				string inspectionNo = this.CleanCode(sBInvoice.SJDH_JDC);
				string engineNo = this.CleanCode(sBInvoice.FDJHM_JDC);
				string vin = this.CleanCode(sBInvoice.CJHM_JDC);
				string manufacturer = this.CleanCode(sBInvoice.SCCJMC_JDC);
				string vehicleTaxOfficeName = this.CleanCode(sBInvoice.SWJGMC_JDC);
				string vehicleTaxOfficeCode = this.CleanCode(sBInvoice.SWJGDM_JDC);
				// Tonnage, seats and machine number are cleaned as text like the other _JDC
				// fields, so they are placed into the output exactly as CleanCode returns them.
				string tonnage = this.CleanCode(sBInvoice.DW_JDC);
				string seats = this.CleanCode(sBInvoice.XCRS_JDC);
				string machineNo = this.CleanCode(sBInvoice.JQBH_JDC);
				// The amount is not read directly; it is derived by subtracting HJSE_JDC from
				// JSHJ_JDC. For example, 11300 minus 1300 gives 10000, while the tax slot below
				// shows the 1300. A maintainer who changes either member changes both slots.
				string vehicleAmount = (sBInvoice.JSHJ_JDC - sBInvoice.HJSE_JDC).ToString();
				// The rate uses SLV_JDC here; the general branch uses TaxRate and the freight
				// branch uses Rate. Each layout therefore reads a different source member for the
				// same kind of value.
				string vehicleTaxRate = sBInvoice.SLV_JDC.ToString();
				string vehicleTax = sBInvoice.HJSE_JDC.ToString();
				// The same exact-match INI test gates this log line.
				if (dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23050) || dealIni2.INIReadValue(ResourceStrings.StringTable.P2jajGuC7a(5268), ResourceStrings.StringTable.P2jajGuC7a(5282)) == ResourceStrings.StringTable.P2jajGuC7a(23058))
				{
					// The vehicle log lists 36 fields, from the kind label through reserved3.
					// After KPR come zfbz and xfbz directly, because this layout has no skr or fhr
					// slots.
					InvoiceLogWriter.WriteLog(ResourceStrings.StringTable.P2jajGuC7a(28802) + vehicleKind + ResourceStrings.StringTable.P2jajGuC7a(23114) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleBuyer + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + idNumber + ResourceStrings.StringTable.P2jajGuC7a(23114) + phone + ResourceStrings.StringTable.P2jajGuC7a(23114) + account + ResourceStrings.StringTable.P2jajGuC7a(23114) + address + ResourceStrings.StringTable.P2jajGuC7a(23114) + bankName + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleType + ResourceStrings.StringTable.P2jajGuC7a(23114) + model + ResourceStrings.StringTable.P2jajGuC7a(23114) + origin + ResourceStrings.StringTable.P2jajGuC7a(23114) + certificateNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + importCertificateNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + inspectionNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + engineNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + vin + ResourceStrings.StringTable.P2jajGuC7a(23114) + manufacturer + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleTaxOfficeName + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleTaxOfficeCode + ResourceStrings.StringTable.P2jajGuC7a(23114) + tonnage + ResourceStrings.StringTable.P2jajGuC7a(23114) + seats + ResourceStrings.StringTable.P2jajGuC7a(23114) + machineNo + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23114) + memo + ResourceStrings.StringTable.P2jajGuC7a(23114) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleAmount + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleTaxRate + ResourceStrings.StringTable.P2jajGuC7a(23114) + vehicleTax + ResourceStrings.StringTable.P2jajGuC7a(23114) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23114) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23114) + reserved3);
				}
				// The vehicle header entry comes first; the closing entry is shared, so only the
				// header and field order set this layout apart.
				xujSend = ResourceStrings.StringTable.P2jajGuC7a(38106);
				// Each of the 36 vehicle fields is followed by entry 23592, and entry 23602 ends
				// the line, matching the framing used by the other two layouts.
				xujSend = xujSend + ResourceStrings.StringTable.P2jajGuC7a(3966) + vehicleKind + ResourceStrings.StringTable.P2jajGuC7a(23592) + typeCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + invNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + machineNum + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleBuyer + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleTaxCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + idNumber + ResourceStrings.StringTable.P2jajGuC7a(23592) + phone + ResourceStrings.StringTable.P2jajGuC7a(23592) + account + ResourceStrings.StringTable.P2jajGuC7a(23592) + address + ResourceStrings.StringTable.P2jajGuC7a(23592) + bankName + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleType + ResourceStrings.StringTable.P2jajGuC7a(23592) + model + ResourceStrings.StringTable.P2jajGuC7a(23592) + origin + ResourceStrings.StringTable.P2jajGuC7a(23592) + certificateNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + importCertificateNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + inspectionNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + engineNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + vin + ResourceStrings.StringTable.P2jajGuC7a(23592) + manufacturer + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleTaxOfficeName + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleTaxOfficeCode + ResourceStrings.StringTable.P2jajGuC7a(23592) + tonnage + ResourceStrings.StringTable.P2jajGuC7a(23592) + seats + ResourceStrings.StringTable.P2jajGuC7a(23592) + machineNo + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved1 + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved2 + ResourceStrings.StringTable.P2jajGuC7a(23592) + memo + ResourceStrings.StringTable.P2jajGuC7a(23592) + invDate.ToString(ResourceStrings.StringTable.P2jajGuC7a(22752)) + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleAmount + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleTaxRate + ResourceStrings.StringTable.P2jajGuC7a(23592) + vehicleTax + ResourceStrings.StringTable.P2jajGuC7a(23592) + KPR + ResourceStrings.StringTable.P2jajGuC7a(23592) + zfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + xfbz + ResourceStrings.StringTable.P2jajGuC7a(23592) + reserved3 + ResourceStrings.StringTable.P2jajGuC7a(23602);
			}
			// The result is the text from whichever branch ran. It is never written to the log
			// here; only the separately built log lines are, and only when the INI test matched.
			return xujSend;
		}
	}
}
