/*
 * Holds shared values in static properties on two classes, so whatever one part of the program
 * assigns is what every later reader sees, with one copy per process. Prices and totals are kept
 * as strings, so callers must parse them. Unset strings read as null and unset dates as
 * DateTime.MinValue.
 */
using System;

namespace miraVan
{
    /// <summary>
    /// Has no instance members, so every property belongs to the type, not to an object.
    /// </summary>
    public  class employee
    {

        public static string account_type { get; set; }

        public static string costprice { get; set; }
        public static string price { get; set; }
        public static string barcode { get; set; }
        /// <summary>
        /// Separate from account_type; setting one leaves the other unchanged.
        /// </summary>
        public static string accounttype { get; set; }
        public static string unitprice { get; set; }
        public static string unitqty { get; set; }
        public static string unittotal { get; set; }
        public static string totalpayable { get; set; }
        public static string description { get; set; }
        public static string description2 { get; set; }
        public static DateTime ddate { get; set; }
        public static string invoiceno { get; set; }
        public static string companyxid { get; set; }
        public static string users { get; set; }
        public static string clientname { get; set; }
        public static string companyx { get; set; }
        public static string status { get; set; }
        public static string totalpaid { get; set; }
        public static string subfileno { get; set; }
        public static string balance { get; set; }
        /// <summary>
        /// Independent of the DateTime ddate.
        /// </summary>
        public static string date { get; set; }
        public static string accountid { get; set; }

    }
    /// <summary>
    /// unittotal, invoiceno, totalpayable and clientname here are stored apart from the same-named
    /// properties on employee.
    /// </summary>
    public class EnterList_Class
    {
        public static string save_to_cloud { get; set; }
        public static string unittotal { get; set; }
        public static string invoiceno { get; set; }
        public static DateTime currentDate { get; set; }
        public static string paymenttype { get; set; }
        public static string total_paid { get; set; }
        public static string totalpayable { get; set; }
        public static string clientname { get; set; }
        public static string print_request { get; set; }
        public static string total { get; set; }
        public static string paymenttype_category { get; set; }
        public static string printer_type { get; set; }
    }

}
