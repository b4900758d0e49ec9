/*
 * Keeps a cart of receipt lines stored in the SQLite StaffTable and drives the page's buttons,
 * popups and search box. Tapping either card of a TwoCardsRow opens ShowPopup, which either tags
 * the matching row's FullName with " [colour/size]" through AddItemToReceipt or
 * AddItemToReceiptRight, or hands the line to Deleteselection. Typing in EntryFullName queries a
 * search service for name suggestions, and picking one fills the entry and runs Enterlist. Several
 * handlers share the static EnterList_Class.invoiceno, which is the key for deleting, copying and
 * saving rows, and is cleared after a save.
 */
using miraVan.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace miraVan
{
    public partial class Cloud_Savings : ContentPage
    {
        public async void ButtonDeleteAll_OnClicked(object sender, EventArgs e)
        {
             

            // DisplayAlert returns true only for "Yes", so "No" or dismissing the alert leaves
            // everything untouched.
            var confirmed = await DisplayAlert("Delete Record", "Delete all record", "Yes", "No");

            if (confirmed)
            {
                // The steps run in a fixed order: print_request is set to "Done" first, then a new
                // invoice number is generated, and only after that does Deleteall run.
                EnterList_Class.print_request = "Done";
                await GenerateRandomInvoiceNumber();
                await Deleteall();
            }
        }
        /// <summary>
        /// Does the same job as AddItemToReceipt, but for the right-hand card, so the row is found
        /// by FullName2.
        /// </summary>
        private async Task AddItemToReceiptRight(TwoCardsRow item, string color, string size)
        {
            try
            {
                // The lookup needs an exact match on FullName. If several rows share that text,
                // only the first row returned is tagged.
                var recordToUpdate = _sqLiteConnection.Table<StaffTable>()
                    .FirstOrDefault(r => r.FullName == item.FullName2);

                if (recordToUpdate == null)
                {
                    await DisplayAlert("Not found", "Could not find the selected line.", "OK");
                    return;
                }

                // Insert " [Color/Size]" after the name, ahead of the " x " quantity part.
                string line = recordToUpdate.FullName ?? string.Empty;
                const string qtyMarker = " x ";
                int qtyIdx = line.IndexOf(qtyMarker);

                string newLine;
                // For example, "Shirt x 2" tagged with Red and M gives qtyIdx 5, namePart "Shirt"
                // and rest " x 2", so the result is "Shirt [Red/M] x 2". A line that starts with "
                // x " has qtyIdx 0 and goes to the else branch, where the tag is added at the end.
                if (qtyIdx > 0)
                {
                    string namePart = line.Substring(0, qtyIdx);
                    string rest = line.Substring(qtyIdx);        // " x " and what follows
                    // Any '[' together with any ']' in the name counts as an existing tag, so
                    // "Shirt [Blue/L] x 2" is left as it is and the new colour and size are
                    // dropped.
                    newLine = namePart.Contains("[") && namePart.Contains("]")
                        ? namePart + rest                       // Color/Size already set - leave it
                        : namePart + " [" + color + "/" + size + "]" + rest;
                }
                else
                {
                    newLine = line.Contains("[") && line.Contains("]")
                        ? line                                  // Color/Size already set - leave it
                        : line + " [" + color + "/" + size + "]";
                }

                recordToUpdate.FullName = newLine;
                // The edited row is written back before RefreshListView runs, so the list shows
                // the new text.
                _sqLiteConnection.Update(recordToUpdate);
                await RefreshListView();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Failed to add color/size: " + ex.Message, "OK");
            }
        }
        /// <summary>
        /// Popup for the right-hand card. Picking an option tags the line through
        /// AddItemToReceiptRight, and deleting goes through Deleteselection with the line that was
        /// chosen.
        /// </summary>
        private async void OnSecondCardTapped(object sender, EventArgs e)
        {
            // Any sender that is not a TwoCardsRow is ignored. The price shown is the staff
            // currency followed by Price2.
            if (sender is TwoCardsRow item)
            {
                ShowPopup(
                    "Size Selected:",
                    "Colors:\n" +
                    $"{item.FRcolor1}\n" +
                    $"{item.FRcolor4}\n"  +
                    $"{item.FRcolor5}\n" +
                    $"{item.FRcolor6}\n"+
                    $"{item.FRcolor7}\n"+
                    $"{item.FRcolor8}\n"+
                    $"{item.FRcolor9}\n"+
                    $"{item.FRcolor10}\n"+
                    $"{item.FRcolor11}\n\n" +
                    "Sizes:\n" +
                    $"{item.FRsize1} | {item.FRsize4} | {item.FRsize5} | {item.FRsize6} | {item.FRsize7} | {item.FRsize8} | {item.FRsize9} | {item.FRsize10} | {item.FRsize11}",
                    async (color, size) => await AddItemToReceiptRight(item, color, size),
                    async (deletedLine) =>
                    await Deleteselection(deletedLine),
                    CompanyInfoClass.currencystaff +"" + item.Price2,
                    item.FullName2
                    );
            }
        }
        /// <summary>
        /// Works like OnSecondCardTapped, but uses the left-hand fields FullName1 and Price1 and
        /// tags the line through AddItemToReceipt.
        /// </summary>
        private async void OnFirstCardTapped(object sender, EventArgs e)
        {
            if (sender is TwoCardsRow item)
            {

                ShowPopup(
                    "Size Selected:",
                    "Colors:\n" +
                        $"{item.FRcolor1}" +
                        $"{item.FRcolor4}\n" +
                    $"{item.FRcolor5}\n" +
                    $"{item.FRcolor6}\n" +
                    $"{item.FRcolor7}\n" +
                    $"{item.FRcolor8}\n" +
                    $"{item.FRcolor9}\n" +
                    $"{item.FRcolor10}\n" +
                    $"{item.FRcolor11}\n\n" +
                    "Sizes:\n" +
                    $"{item.FRsize1} | {item.FRsize4} | {item.FRsize5} | {item.FRsize6} | {item.FRsize7} | {item.FRsize8} | {item.FRsize9} | {item.FRsize10} | {item.FRsize11}",
                    async (color, size) => await AddItemToReceipt(item, color, size),
                    async (deletedLine) =>
                    await Deleteselection(deletedLine),
                    CompanyInfoClass.currencystaff +"" + item.Price1,
                    item.FullName1
                    );
            }
        }

        /// <summary>
        /// Asks what to do with a receipt line: tag it with a colour and size, or delete it.
        /// </summary>
        private async void ShowPopup(string title, string message, Func<string, string, Task> onSelect, Func<string, Task> onDelete, string price, string line)
        {
            // DisplayActionSheet returns the text of the button that was pressed. Here the only
            // buttons are "Delete" and the title, and Cancel gives null, so cancelling does
            // nothing.
            var action = await DisplayActionSheet(line + " " + price, "Cancel", "Delete", title);
            if (action == "Delete")
            {
                await onDelete(line);
            }
            else if (action == title)
            {
                // Both prompts show the same colour and size list as guidance, but the user can
                // type any text.
                var color = await DisplayPromptAsync("Color", message);
                var size = await DisplayPromptAsync("Size", message);
                // Cancelling either prompt returns null, and then nothing is tagged.
                if (color != null && size != null)
                    await onSelect(color, size);
            }
        }
        /// <summary>
        /// Finds the left-hand card's row by FullName1 and inserts the colour and size tag before
        /// the " x " quantity marker. If the row is not found, or any step throws, an alert is
        /// shown instead.
        /// </summary>
        private async Task AddItemToReceipt(TwoCardsRow item, string color, string size)
        {
            try
            {
                var recordToUpdate = _sqLiteConnection.Table<StaffTable>()
                    .FirstOrDefault(r => r.FullName == item.FullName1);

                if (recordToUpdate == null)
                {
                    await DisplayAlert("Not found", "Could not find the selected line.", "OK");
                    return;
                }

                // Insert " [Color/Size]" after the name, ahead of the " x " quantity part.
                string line = recordToUpdate.FullName ?? string.Empty;
                const string qtyMarker = " x ";
                int qtyIdx = line.IndexOf(qtyMarker);

                string newLine;
                if (qtyIdx > 0)
                {
                    string namePart = line.Substring(0, qtyIdx);
                    string rest = line.Substring(qtyIdx);        // " x " and what follows
                    newLine = namePart.Contains("[") && namePart.Contains("]")
                        ? namePart + rest                       // Color/Size already set - leave it
                        : namePart + " [" + color + "/" + size + "]" + rest;
                }
                else
                {
                    newLine = line.Contains("[") && line.Contains("]")
                        ? line                                  // Color/Size already set - leave it
                        : line + " [" + color + "/" + size + "]";
                }

                recordToUpdate.FullName = newLine;
                _sqLiteConnection.Update(recordToUpdate);
                await RefreshListView();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Failed to add color/size: " + ex.Message, "OK");
            }
        }
   
        /// <summary>
        /// Sets totalUnitPrice from the text after the first '=' in deleteItemname. For example,
        /// "Shirt x 2 = 40" gives "40".
        /// </summary>
        public async Task Getitemname_deleted()
        {
            // A null or empty deleteItemname leaves totalUnitPrice as it was.
            if (string.IsNullOrEmpty(deleteItemname))
            {
                return;
            }

            string[] parts = deleteItemname.Split('=');

            // Text with no '=' sets the price to "0". With more than one '=', only the piece
            // between the first and second '=' is used.
            if (parts.Length >= 2)
            {
                totalUnitPrice = parts[1].Trim();
            }
            else
            {
                totalUnitPrice = "0";
            }

            await Task.CompletedTask;
        }
  
        /// <summary>
        /// A single static HttpClient is reused by every search request on every instance of the
        /// page.
        /// </summary>
        private static readonly HttpClient searchHttpClient = new HttpClient();

        /// <summary>
        /// This handler runs on each text change, so every keystroke sends its own request.
        /// </summary>
        private async void OnSearchEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // "Search" is treated as the entry's resting text and never triggers a request.
            if( EntryFullName.Text == "Search")
            {
                return;
            }

            string term1 = EntryFullName.Text;
            string term2 = CompanyInfoClass.companyxid_class;
            // The list of suggestions is hidden unless both the typed text and the company id have
            // a value.
            if (!string.IsNullOrEmpty(term1)&& !string.IsNullOrEmpty(term2))
            {
                try
                {
                    // Both query values are escaped with Uri.EscapeDataString, so spaces or '&' in
                    // a typed name can't split the query string.
                    var response = await searchHttpClient.GetAsync(CompanyInfoClass.ServerUrl("https://www.search-service.example/SeachHandler3y.ashx?term1=") + Uri.EscapeDataString(term1) + "&term2=" + Uri.EscapeDataString(term2));
                    // A response that is not a success leaves the list exactly as it was. Only a
                    // success that holds a non-empty JSON array of strings shows the list.
                    if (response.IsSuccessStatusCode)
                    {
                        nameSuggestions = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
                        if (nameSuggestions != null && nameSuggestions.Count > 0)
                        {
                            AutoCompleteListView.ItemsSource = nameSuggestions;
                            AutoCompleteListView.IsVisible = true;
                        }
                        else
                        {
                            AutoCompleteListView.IsVisible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
            else
            {
                AutoCompleteListView.IsVisible = false;
            }
        }
        /// <summary>
        /// The guard against "Search" keeps the resting text from being taken as a choice.
        /// </summary>
        private async Task OnAutoCompleteListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (EntryFullName.Text == "Search")
            {
                return;
            }

            if (e.SelectedItem != null)
            {
                string selectedName = (string)e.SelectedItem;
                EntryFullName.Text = selectedName;
                // Clearing SelectedItem raises the selection event again with a null item, and the
                // null check above stops that second event from doing anything.
                AutoCompleteListView.SelectedItem = null;
                AutoCompleteListView.IsVisible = false;

                await Enterlist();
            }
        }

        private async void discount_Clicked(object sender, EventArgs e)
        {
            await Discount_method();
        }

        private async void EntryFullName_Clicked(object sender, EventArgs e)
        {
            // print_request is set before blockpage_method runs, the same order used in
            // ButtonDeleteAll_OnClicked.
            EnterList_Class.print_request = "Done";
            await blockpage_method();
        }
      
        private void minusButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (qty.Text == "")
                {
                    varqty = 0;
                }

                // When the quantity is "0", the method returns early, so the count never goes
                // below zero through this button.
                if (qty.Text == "0")
                {
                    return;
                }
                varqty = int.Parse(qty.Text);

                varqty = varqty - 1;
                qty.Text = varqty.ToString();

            }
            catch (Exception ex)
            {
                // A parse error only goes to the console, and the quantity text is left unchanged.
                Console.WriteLine("Error: " + ex.Message);
            }


        }

        private async void customerlist_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new customer_list());
        }
        /// <summary>
        /// Deletes every row of pelvatra_acct_arrangement_save whose invoiceno equals the current
        /// EnterList_Class.invoiceno. The database work runs on a background thread.
        /// </summary>
        public async Task DeleteArrangementInvoiceno_Save()
        {
            int deleteCount = 0;
            await Task.Run(() =>
            {
                // Execute returns the number of rows affected, and that count decides which
                // console message is written.
                deleteCount = _sqLiteConnection.Execute("DELETE FROM pelvatra_acct_arrangement_save WHERE invoiceno = ?", EnterList_Class.invoiceno);

            });


            if (deleteCount > 0)
            {
                Console.WriteLine("Delete successful!");
            }
            else
            {
                Console.WriteLine("No records were deleted.");
            }
        }
        /// <summary>
        /// Removes StaffTable_save rows whose Address column holds the current invoice number.
        /// Address is the same key that CopyStaffRecordsToSaveTableAsync copies into that table.
        /// </summary>
        public async Task DeleteStaffTable_Save()
        {
            int deleteCount = 0;
            await Task.Run(() =>
            {
                deleteCount = _sqLiteConnection.Execute("DELETE FROM StaffTable_save WHERE Address = ?", EnterList_Class.invoiceno);
            });


            if (deleteCount > 0)
            {
                Console.WriteLine("Delete successful!");
            }
            else
            {
                Console.WriteLine("No records were deleted.");
            }
        }
        /// <summary>
        /// Copies the current invoice's StaffTable rows into StaffTable_save on a background
        /// thread. Only SerialNumber, Address and FullName are carried over.
        /// </summary>
        private async Task CopyStaffRecordsToSaveTableAsync()
        {
            try
            {
               await  Task.Run(() =>
               {
                   
                    // เลือกรายการทั้งหมดใน `StaffTable` ที่มี `Address` ตรงกับ `EnterList_Class.invoiceno`
                    var staffRecords = _sqLiteConnection.Table<StaffTable>()
                                                        .Where(x => x.Address == EnterList_Class.invoiceno)
                                                        .ToList();
                
                    // Each row is inserted one at a time, and nothing checks for rows already
                    // there. Running this twice for one invoice stores each line twice unless
                    // DeleteStaffTable_Save has cleared them first.
                    foreach (var record in staffRecords)
                    {
                        var newRecord = new StaffTable_save
                        {
                            SerialNumber = record.SerialNumber,
                            Address = record.Address,
                            FullName = record.FullName,

                        };

                        _sqLiteConnection.Insert(newRecord);
                    }
                });
            }
            catch (Exception)
            {
               // The exception is rethrown unchanged, so the caller deals with any database
               // failure.
               throw;
            }
        }

        private async void ExtraSwitch_Toggled(object sender, ToggledEventArgs e)
        {

            // e.Value is true when the switch has just been turned on. The handler only reports
            // the new state.
            if (e.Value)
            {
                await DisplayAlert("Switch", "Extra option enabled", "OK");
            }
            else
            {
                await DisplayAlert("Switch", "Extra option disabled", "OK");
            }

        }


        private async void save_record2_Clicked(object sender, EventArgs e)
        {
            // Saving needs a non-empty invoice number. A null or empty one shows an alert and
            // stops before save_records.
            if (EnterList_Class.invoiceno == null || EnterList_Class.invoiceno == string.Empty)
            {
                await DisplayAlert("Empty", "Empty Record c2", "ok");
                return;
            }

            await save_records();
            // The invoice number is cleared after the save, so pressing save again without a new
            // number shows the "Empty" alert.
            EnterList_Class.invoiceno = "";

        }

        private async void save_record3_Clicked(object sender, EventArgs e)
        {
            
                await Navigation.PushModalAsync(new Save_List_save());
            
        }
        private async void pay_later_Clicked(object sender, EventArgs e)
        {
            // The payment type is set to "Paylater" before paylater runs.
            EnterList_Class.paymenttype = "Paylater";

            await paylater();
        }

        /// <summary>
        /// Darkens the frame for 100 ms as press feedback, then restores the colour before running
        /// the menu action.
        /// </summary>
        private async void MenuButton_Tapped(object sender, EventArgs e)
        {
            // Change the background color to simulate a "press"
            MenuFrame.BackgroundColor = Color.FromHex("#2c5491"); // Dark blue when pressed

            // Wait for 100ms to simulate the press
            await Task.Delay(100);

            // Revert the background color back to normal
            MenuFrame.BackgroundColor = Color.FromHex("#3464a4"); // Normal color
            // The menu action gets the original sender and event args. It runs only after the 100
            // ms feedback has finished.
            ButtonMenu_OnClicked(sender, e);
        }

        private void uploadCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }
    }
}
