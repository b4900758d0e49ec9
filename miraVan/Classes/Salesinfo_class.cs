/*
 * Static string properties, so one process-wide set of sale values is shared by every reader and
 * writer, and each starts null until set.
 */
namespace miraVan.Classes
{
    public class Salesinfo_class
    {
        public static string _invoiceno { get; set; }
        public static string date { get; set; }
        public static string quantity { get; set; }
        public static string _companyxid { get; set; }
        /// <summary>
        /// SalesUploader uses this as every uploaded line's clientname, and sends "General
        /// Customer" instead when it is null or empty.
        /// </summary>
        public static string _customername { get; set; }
        public static string description2 { get; set; }
        public static string total_payable { get; set; }
        public static string total_paid { get; set; }
        public static string previous_balance { get; set; }
        public static string total_balance { get; set; }
        public static string current_balance { get; set; }
        public static string Discount { get; set; }
        public static string _paymentType { get; set; }
        public static string _users { get; set; }
    }
}
