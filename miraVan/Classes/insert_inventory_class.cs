/*
 * Static string properties, so one shared set of values exists per process and each starts null.
 */
using miraVan.Classes;

namespace miraVan.Classes
{
    public class insert_inventory_class
    {
        public static string ddate { get; set; }
        public static string description2 { get; set; }
        public static string invoiceno { get; set; }
        public static string customer_id { get; set; }
        public static string account_type { get; set; }
        public static string costprice { get; set; }
        public static string price { get; set; }
        public static string unitqty { get; set; }
        public static string barcode { get; set; }
        public static string totalpayable { get; set; }
		/// <summary>
		/// This is a separate property from account_type; setting one leaves the other unchanged.
		/// </summary>
		public static string accounttype { get; set; }
		public static string forpop { get; set; }
    }
}
