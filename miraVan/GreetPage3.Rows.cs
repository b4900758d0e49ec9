/*
 * Holds row-shape types for this page and two cleanup routines for the local database. One removes
 * the selected invoice's arrangement rows in the started or done states. The other empties the
 * staff table and zeroes the total labels. Both use the page's shared SQLite connection and ignore
 * any failure.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using miraVan.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using miraVan.Views;
using System.Threading.Tasks;
using miraVan.Services;

namespace miraVan
{
    public partial class GreetPage3 : ContentPage
    {
        /// <summary>
        /// Shape of a JSON record; the two JsonProperty attributes fix those serialized key names
        /// to exactly these spellings, while the other properties use Json.NET's default name
        /// mapping.
        /// </summary>
        private class CloudRecord
        {
            [JsonProperty("Companyxid")]
            public string Companyxid { get; set; }
            [JsonProperty("Companyixd")]
            public string Companyixd { get; set; }
            public string Clientname { get; set; }
            public string Users { get; set; }
            public string Invoiceno { get; set; }
            public string Ddate { get; set; }
            public string Totalpayable { get; set; }
            public string PaymentType { get; set; }
        }
        public class SaleItem
        {
            public string Description { get; set; }
            public string SQL { get; set; }
            public string _date { get; set; }
            public string _sn { get; set; }
            public string _clientname { get; set; }
            public string _invoiceno { get; set; }
            public string _totalpaid { get; set; }
            public string _companyxid { get; set; }
        }
        public class TwoCardsRow
        {
            public string FullName1 { get; set; }
            public string Address1 { get; set; }
            public string FullName2 { get; set; }
            public string Address2 { get; set; }
        }
        /// <summary>
        /// Has no await, so the delete runs synchronously before the returned task completes.
        /// </summary>
        private async Task ClearCarts()
        {
            try
            {
                // Only rows matching both the selected invoice number and one of the two account
                // types are removed; other types on that invoice stay.
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>().Where(x => x.invoiceno == selectedInvoiceNo2_save && (x.accounttype == "started" || x.accounttype == "done")).Delete();
            }
            catch (Exception)
            {

            }
        }
        private async Task Deleteall()
        {

            try
            {
                // If this throws, the labels below keep their old values, because the reset sits
                // inside the same try.
                _sqLiteConnection.DeleteAll<StaffTable>();
                total.Text = "00.00";
                subtotal.Text = "0.00"; others.Text = "0.00";

            }
            catch (Exception)
            {

            }
        }
    }
}
