/*
 * Discounts are kept as three parallel string lists, where one index selects a discount's number,
 * price and tax. Adding a discount appends to all three so later reads by that index line up.
 */
using System.Collections.Generic;

namespace InvoiceExport
{
    partial class DataSyncer
    {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		string GetDiscountPrice(List<string> discountNumber, List<string> discountPrice, List<string> discountTax, int index)
        {
            string price = "";
            // An index outside the price list's range throws ArgumentOutOfRangeException rather
            // than returning the empty default.
            price = discountPrice[index];
            return price;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		string GetDiscountTax(List<string> discountNumber, List<string> discountPrice, List<string> discountTax, int index)
        {
            string tax = "";
            // The same range rule applies to the tax list.
            tax = discountTax[index];
            return tax;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void AddDiscount(List<string> discountNumber, List<string> discountPrice, List<string> discountTax, int index, string price, string tax, int number)
        {
            // Appending to all three lists keeps their counts equal; the number is stored as text.
            discountNumber.Add(number.ToString());
            discountPrice.Add(price);
            discountTax.Add(tax);
        }
    }
}
