/*
 * sqlite-net table keyed by an auto-increment ID. Prices, quantity, barcode and expiry date are
 * all text columns, so values are stored unparsed.
 */
using SQLite;

namespace miraVan.Models
{
    public class StaffTable
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string description { get; set; }
		public string description2 { get; set; }
        public string raw_name { get; set; }
        /// <summary>
        /// A plain int column; only ID is unique.
        /// </summary>
        public int SerialNumber { get; set; }

        public string FullName { get; set; }
        public string Address { get; set; }

        public string costprice { get; set; }
        public string sellingprice { get; set; }

        public string barcode { get; set; }

        public string quantity { get; set; }
        public string expiryDate { get; set; }
         

    }
}
