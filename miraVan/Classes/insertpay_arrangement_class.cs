/*
 * Static string properties forming one process-wide set of values. Every caller shares the same
 * copy, and each starts null.
 */
using miraVan.Classes;
using SQLite;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using miraVan.SQLite;
using miraVan.Models;

namespace miraVan.Classes
{
    public class insertpay_arrangement_class
    {
        public static string users { get; set; }
        public static string companyxid { get; set; }
        public static string invoiceno { get; set; }
        public static string total_paid { get; set; }
        /// <summary>
        /// invoiceno2 and total_paid2 are independent of invoiceno and total_paid; writing one pair
        /// does not touch the other.
        /// </summary>
        public static string invoiceno2 { get; set; }
        public static string total_paid2 { get; set; }
        public static string totalpayable { get; set; }
		 public static string clientname { get; set; }
        public static string accounttype { get; set; }
    }
}
