/*
 * Part of the greeting page: it defines the row types the card list binds to, sends card taps to
 * HandleCardTapped with a flag for which of the row's two cards was tapped, deletes saved invoice
 * rows, and totals the current invoice's amounts from StaffTable into the subtotal and total
 * labels.
 */
using miraVan.Models;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using Xamarin.Essentials;

using Rg.Plugins.Popup.Services;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace miraVan
{
    public partial class GreetPage : ContentPage
    {
        /// <summary>
        /// Each row carries the values for two cards side by side; both tap handlers read it from
        /// the tapped Frame's BindingContext.
        /// </summary>
        public class TwoCardsRow
        {
            public int SerialNumber1 { get; set; }
            public string FullName1 { get; set; }
            public string Address1 { get; set; }
            public int SerialNumber2 { get; set; }
            public string FullName2 { get; set; }
            public string Address2 { get; set; }
        }

        public class SaleItem
        {
            public string _sn { get; set; }
        }

        async Task DeleteSavedInvoiceRows()
        {
            try
            {
                // Only rows for selectedInvoiceNo2_save whose accounttype is "started" or "done"
                // are removed; any exception is swallowed, so callers continue either way.
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                .Where(x => x.invoiceno == selectedInvoiceNo2_save &&
                (x.accounttype == "started" ||
                 x.accounttype == "done"
                )
                ).Delete();
            }
            catch (Exception)
            {
            }
        }

        private async void Card_Tapped(object sender, EventArgs e)
        {
            if (sender is Frame frame && frame.BindingContext is TwoCardsRow clickedItem)
            {
                // The second argument is false here and true in Card2_Tapped.
                await HandleCardTapped(clickedItem, false);
            }
        }

        private async void Card2_Tapped(object sender, EventArgs e)
        {
            if (sender is Frame frame && frame.BindingContext is TwoCardsRow clickedItem)
            {
                await HandleCardTapped(clickedItem, true);
            }
        }

        async Task CalculateSubtotal()
        {
            double total = 0;
            try
            {
                var items = _sqLiteConnection.Table<StaffTable>().Where(x => x.Address == EnterList_Class.invoiceno).ToList();
                foreach (var item in items)
                {
                    // FullName is read as "label=amount", and only the text after the first '=' is
                    // used. For example, "Rice=1,250.50" adds 1250.5, while a row with no '=' or
                    // an unparsable amount adds nothing.
                    string[] parts = (item.FullName ?? "").Split('=');
                    if (parts.Length >= 2)
                    {
                        double amount;
                        if (double.TryParse(parts[1].Replace(",", "").Trim(), out amount))
                        {
                            total += amount;
                        }
                    }
                }
                // The "N" format adds group separators and two decimals, so 1250.5 is shown as
                // "1,250.50" in an English culture.
                subtotal.Text = total.ToString("N");
                this.total.Text = total.ToString("N");
            }
            catch
            {
                // ignore
            }
        }
    }
}
