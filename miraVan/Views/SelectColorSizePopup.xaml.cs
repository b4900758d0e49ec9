/*
 * Shows a popup for one card of a GreetPage row where the user picks a color, size and quantity,
 * or deletes the card's record. The caller passes in a TaskCompletionSource, and the Ok, Cancel
 * and Delete handlers complete it before popping the page. Ok hands back (color, size, qty), while
 * Cancel and Delete hand back (null, null, 0). When the popup appears, the quantity is read from
 * the item label; the minus and plus buttons then change it and rewrite the label through
 * UpdateReceiptQuantity. Ok also builds a static description from the card's name, removes the
 * card's record and calls back into the parent page.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System;
using miraVan.Classes;
using System.Threading.Tasks;

namespace miraVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectColorSizePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Owned by the caller, which awaits it. TrySetResult is used, so a second completion
        /// attempt returns false instead of throwing.
        /// </summary>
        private TaskCompletionSource<(string Color, string Size, int Quantity)> _taskCompletion;
        private GreetPage.TwoCardsRow _row;
        private GreetPage _parentPage;
        /// <summary>
        /// When true, the second card of the row is used (FullName2, SerialNumber2); otherwise the
        /// first card is used.
        /// </summary>
        private bool _isRightCard;

        public SelectColorSizePopup(GreetPage parentPage, GreetPage.TwoCardsRow row, bool isRightCard, TaskCompletionSource<(string Color, string Size, int Quantity)> tcs)
        {
            InitializeComponent();
            _taskCompletion = tcs;
            _row = row;
            _parentPage = parentPage;
            _isRightCard = isRightCard;
        }

        private async void OnCancelClicked(object sender, EventArgs e)
        {
            // Completing the task before the pop lets the caller resume with the empty result. The
            // caller can tell it apart from Ok, because Ok always gives a quantity of at least 1.
            _taskCompletion.TrySetResult((null, null, 0));
            await PopupNavigation.Instance.PopAsync();
        }

        private async void OnOkClicked(object sender, EventArgs e)
        {
            try
            {
                string selectedColor = ColorPicker.SelectedItem?.ToString();
                string selectedSize = SizePicker.SelectedItem?.ToString();
                int qty = 1;
                // An unparsable entry makes TryParse leave qty at 0, and the next check turns that
                // back into 1, so both "abc" and "-3" give 1.
                if (!string.IsNullOrWhiteSpace(QtyEntry.Text))
                {
                    int.TryParse(QtyEntry.Text, out qty);
                    if (qty <= 0) qty = 1;
                }

                string desc = _isRightCard ? _row.FullName2 : _row.FullName1;

               int index = desc.IndexOf(". ");
                if (index >= 0)
                {
                    desc = desc.Substring(index + 2); // remove "1. "
                }


                // Clean up trailing or misformatted "-|-" (and nothing after it)
                int badSep = desc.IndexOf("-|-");
                if (badSep > 0)
                {
                    desc = desc.Substring(0, badSep).Trim();
                }


                // Worked example: "1. Widget -|- 12 x 4" loses its prefix and becomes "Widget -|-
                // 12 x 4". The text after the separator is "12 x 4", so length is "12", namePart
                // is "Widget" and description2 becomes "Widget -|- 12".
                string dims = _isRightCard ? _row.FullName2 : _row.FullName1;
 
                int indexof = dims.IndexOf(". ");
                if ( indexof >= 0)
                {
                    dims = dims.Substring(indexof + 2); // remove "1. "
                }

                // Stays "0" when no " x " follows the separator, which gives "Name -|- 0".
                string length = "0";

                int dimsSep = dims.IndexOf("-|-");

                if ( badSep >= 0)
                {
                    string afterSep = dims.Substring(dimsSep + 3).Trim();


                    int xIndex = afterSep.IndexOf(" x ");
                    if (xIndex > 0)
                    {
                        length = afterSep.Substring(0, xIndex).Trim();
                    }
                }

                string namePart = dims;
                if (dimsSep > 0)
                {
                    namePart = dims.Substring(0, dimsSep).Trim();
                }

                insert_inventory_class.description2 = namePart + " -|- " + length;



                int sernum = _isRightCard ? _row.SerialNumber2 : _row.SerialNumber1;

                // The card's record is removed by serial number first. Then description2, forpop
                // and the quantity are all set before Enterlist is awaited.
                await _parentPage.Deleteselection(sernum);

                insert_inventory_class.forpop = "yes";
                _parentPage.SetQuantity(qty);

                // The result reaches the caller before Enterlist runs, so the caller may resume
                // while the parent page is still working.
                _taskCompletion.TrySetResult((selectedColor, selectedSize, qty));
                await _parentPage.Enterlist();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                // On any failure only the alert is shown: the task is not completed and the popup
                // stays open, so the user can retry or cancel.
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Worked example: the label "Widget -|- 2.50 x 3 = 7.50" gives "3", the text between "
            // x " and "=", so the entry shows 3. If both markers are not present in that order, or
            // that text is not an integer, the entry shows 1.
            itemname.Text = CompanyInfoClass.itemName;
            // Try to extract the quantity in the label (assume "x N = ..." pattern)
            try
            {
                string txt = itemname.Text;
                // find the first " x " and the following number
                int idxX = txt.IndexOf(" x ");
                int idxEqual = txt.IndexOf("=");
                if (idxX > 0 && idxEqual > idxX)
                {
                    string qtyStr = txt.Substring(idxX + 3, idxEqual - (idxX + 3)).Trim();
                    int qty = 1;
                    if (int.TryParse(qtyStr, out qty))
                        QtyEntry.Text = qty.ToString();
                    else
                        QtyEntry.Text = "1";
                }
                else
                {
                    QtyEntry.Text = "1";
                }
            }
            catch
            {
                // Reached when the label text is null, because IndexOf throws on it.
                QtyEntry.Text = "1";
            }
        }
        private async void OnDeleteClicked(object sender, EventArgs e)
        {
            string desc = _isRightCard ? _row.FullName2 : _row.FullName1;
            var confirm = await DisplayAlert("Delete Record", $"Delete record: {desc}?", "Yes", "No");
            if (confirm)
            {
                int sernum = _isRightCard ? _row.SerialNumber2 : _row.SerialNumber1;
                await _parentPage.Deleteselection(sernum);
            }
            // Runs whether or not the user confirmed, so the popup always closes with the empty
            // result.
            _taskCompletion.TrySetResult((null, null, 0));
            await PopupNavigation.Instance.PopAsync();
        }

        private void QtyEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting the text here raises TextChanged again, but that call returns at once
            // because the value is no longer empty, so the entry never stays blank.
            if (string.IsNullOrWhiteSpace(QtyEntry.Text))
            {
                QtyEntry.Text = "1";
                return;
            }
        }


         /// <summary>
         /// Worked example: for "Widget -|- 1,200.50 x 2 = 2,401.00" with newQty 3, the price is
         /// "1200.50" and the result is "Widget -|- 1200.5 x 3 = 3,601.50". Text without "-|-" or
         /// without an 'x' after it is returned unchanged.
         /// </summary>
         public string UpdateReceiptQuantity(string itemText, int newQty)
        {
            try
            {
                // Find the " -|-" part
                int descEnd = itemText.IndexOf("-|-");
                if (descEnd < 0) return itemText; // format error fallback

                // Everything before and including " -|-"
                string descPart = itemText.Substring(0, descEnd + 3).Trim();

                // Everything after " -|-"
                string amountPart = itemText.Substring(descEnd + 3).Trim();

                // Remove commas from numbers for easier parsing
                string[] amountParts = amountPart.Split('x');
                if (amountParts.Length < 2)
                    return itemText; // fallback

                double price = 0;
                double.TryParse(amountParts[0].Replace(",", "").Trim(), out price);

                // The total is always recomputed from the unit price, so repeated presses never
                // compound a rounded total.
                double totalAmount = price * newQty;

                // Compose new string
                string updated = $"{descPart} {price} x {newQty} = {totalAmount:N2}";
                return updated;
            }
            catch
            {
                return itemText; // fallback for any errors
            }
        }


        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Invalid text leaves currentQty at 0 from TryParse. Starting from a valid value,
                // the decrement stops at 1.
                int currentQty = 1;
                if (!string.IsNullOrWhiteSpace(QtyEntry.Text))
                {
                    int.TryParse(QtyEntry.Text, out currentQty);
                }

                if (currentQty > 1)
                {
                    currentQty = currentQty - 1;
                }
                QtyEntry.Text = currentQty.ToString();

                // Update itemname.Text as well (if you display the total there)
                itemname.Text = UpdateReceiptQuantity(itemname.Text, currentQty);
            }
            catch { }
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                int currentQty = 1;
                if (!string.IsNullOrWhiteSpace(QtyEntry.Text))
                {
                    int.TryParse(QtyEntry.Text, out currentQty);
                }
                // Invalid or empty text counts as 0 or 1 respectively, so the first press shows 1
                // or 2.
                currentQty = currentQty + 1;
                QtyEntry.Text = currentQty.ToString();

                // Update itemname.Text as well (if you display the total there)
                itemname.Text = UpdateReceiptQuantity(itemname.Text, currentQty);
            }
            catch { }
        }
    }
}
