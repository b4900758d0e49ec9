using miraVan.Model;
using Rg.Plugins.Popup.Services;
using SQLite;
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    // Kelas yg dipakai untuk menyimpan variable berupa static (Harus nembak pke (CompanyInfoClass.variable))
    public class CompanyInfoClass
    {
        /// <summary>
        /// Static, so one copy lives for the whole app run. Every page reads and overwrites the
        /// same value. Each starts null until some page sets it.
        /// </summary>
        public static string companyx_class { get; set; }
        public static string companyxid_class { get; set; }
        public static string email_class { get; set; }
        public static string telephone_class { get; set; }
        public static string address_class { get; set; }
        public static string status_class { get; set; }
        public static string barcode { get; set; }
        public static string itemName { get; set; }
        public static string itemName_delete { get; set; }
        public static string barcode_focus { get; set; }
        public static string shared_description2 { get; set; }
        public static string shared_merge_code { get; set; }
        /// <summary>
        /// Quantity is kept as a string, so readers must parse it themselves.
        /// </summary>
        public static string forqty { get; set; }
        /// <summary>
        /// The currency sign put before prices.
        /// </summary>
        public static string currencystaff { get; set; } = "N";
        /// <summary>
        /// The company web server's base address (scheme and host). Null keeps each request's own host.
        /// </summary>
        public static string server_url { get; set; }

        /// <summary>
        /// The request URL with its scheme and host taken from server_url, when that is set.
        /// </summary>
        public static string ServerUrl(string url)
        {
            if (string.IsNullOrEmpty(server_url))
                return url;
            return server_url.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
        }
    }
}
