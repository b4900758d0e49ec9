/*
 * Clears the selected invoice's saved "started" and "done" arrangement rows from the local SQLite
 * table, defines the row model that shows two product cards side by side, and handles taps on
 * either card. A tap writes the card's name into deleteItemname, awaits Getitemname_deleted, then
 * reads deleteItemname and selectedInvoiceNo2_save back. The item is added to the receipt only
 * when both values are non-blank.
 */
using miraVan.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Linq;
using System.Xml.XPath;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using System.Net.Http;
using miraVan.Services;

namespace miraVan
{
    public partial class Cloud_Savings : ContentPage
    {


        /// <summary>
        /// Deletes through the SQLite table query directly and awaits nothing, so the work runs
        /// synchronously on the caller. Any exception is caught and discarded, so callers cannot
        /// tell whether rows were removed.
        /// </summary>
        private async Task ClearSavedArrangements()
        {
            try
            {
                // Remove the started or finished arrangements of the selected invoice
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>().Where(x => x.invoiceno == selectedInvoiceNo2_save && (x.accounttype == "started" || x.accounttype == "done")).Delete();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// One list row carrying two cards: the tap handlers read FullName1 for the left card and
        /// FullName2 for the right.
        /// </summary>
        public class TwoCardsRow
        {
            public string FullName1 { get; set; }
            public string Address1 { get; set; }

            public string FullName2 { get; set; }
            public string Address2 { get; set; }
            public string Price1 { get; set; }
            public string Price2 { get; set; }
            public string FRcolor1 { get; set; }
            public string FRcolor4 { get; set; }
            public string FRcolor5 { get; set; }
            public string FRcolor6 { get; set; }
            public string FRcolor7 { get; set; }
            public string FRcolor8 { get; set; }
            public string FRcolor9 { get; set; }
            public string FRcolor10 { get; set; }
            public string FRcolor11 { get; set; }
            public string FRsize1 { get; set; }
            public string FRsize4 { get; set; }
            public string FRsize5 { get; set; }
            public string FRsize6 { get; set; }
            public string FRsize7 { get; set; }
            public string FRsize8 { get; set; }
            public string FRsize9 { get; set; }
            public string FRsize10 { get; set; }
            public string FRsize11 { get; set; }
        }
        public class SaleItem
        {
            public string _sn { get; set; }


        }
    

        /// <summary>
        /// Does nothing unless the tapped Frame's BindingContext is a TwoCardsRow.
        /// </summary>
        private async void Frame_Left_Tapped(object sender, EventArgs e)
        {
            // Handle the tap event for the left frame
            if ((sender as Frame)?.BindingContext is TwoCardsRow tappedRow)
            {
                // The name must be stored before Getitemname_deleted runs, because the result is
                // read from this field afterwards.
                deleteItemname = tappedRow.FullName1;
                await Getitemname_deleted();

                // Reads both shared fields on a thread-pool thread after the lookup has finished,
                // so any value Getitemname_deleted wrote is what gets used.
                var result = await Task.Run(() =>
                {
                    // Return the result of the method
                    return (itemname: deleteItemname, id: selectedInvoiceNo2_save);
                });
              
                string pname = result.itemname;
                string sn = result.id;

                // For example, if the lookup leaves deleteItemname empty, or no invoice is
                // selected, the tap adds nothing.
                if (!string.IsNullOrWhiteSpace(pname) && !string.IsNullOrWhiteSpace(sn))
                {
                    // Add the tapped item to the receipt
                    await AddItemToReceipt(tappedRow, pname, sn);

                }
            }
        }

        /// <summary>
        /// Mirrors the left handler, using FullName2 and AddItemToReceiptRight for the right-hand
        /// card.
        /// </summary>
        private async void Frame_Right_Tapped(object sender, EventArgs e)
        {
            // Handle the tap event for the right frame
            if ((sender as Frame)?.BindingContext is TwoCardsRow tappedRow)
            {
                deleteItemname = tappedRow.FullName2;
                await Getitemname_deleted();

                var result = await Task.Run(() =>
                {
                    // Return the result of the method
                    return (itemname: deleteItemname, id: selectedInvoiceNo2_save);

                });

                string pname = result.itemname;
                string sn = result.id;

                if (!string.IsNullOrWhiteSpace(pname) && !string.IsNullOrWhiteSpace(sn))
                {
                    // Add the tapped item to the receipt
                    await AddItemToReceiptRight(tappedRow, pname, sn);
                }
            }
        }
    }
}
