/*
 * Holds one set of invoice and item fields as static string properties. Any code in the app that
 * uses this class reads and writes the same single copy, and no instance is needed. A value stays
 * until something overwrites it.
 */
namespace miraVan
{
    public class save_table
    {

        /// <summary>
        /// Prices, quantities and totals are kept as text, so any sums need the values parsed
        /// first.
        /// </summary>
        public static string unitprice { get; set; }
        public static string unitqty { get; set; }
        public static string unittotal { get; set; }
        public static string totalpayable { get; set; }
        public static string description2 { get; set; }
        public static string raw_name { get; set; }

        public static string description { get; set; }


        /// <summary>
        /// Dates are also plain strings, with no format enforced here.
        /// </summary>
        public static string ddate { get; set; }
        public static string invoiceno { get; set; }
        public static string companyxid { get; set; }
        public static string users { get; set; }
        public static string clientname { get; set; }

        public static string companyx { get; set; }

        public static string account_type { get; set; }
        public static string costprice { get; set; }
        public static string price { get; set; }
        public static string barcode { get; set; }
        public static string accounttype { get; set; }

        public static string expiryDate { get; set; }

    }
}
