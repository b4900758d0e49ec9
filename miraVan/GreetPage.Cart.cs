using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using miraVan.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using miraVan.Classes;
using miraVan.Views;
using Rg.Plugins.Popup.Services;
using SQLite;
using Newtonsoft.Json.Linq;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;

namespace miraVan
{
    public partial class GreetPage : ContentPage
    {
        ///////////////////                  COPY SAVED RECORDS                I N   StaffTable                 ///////////////////////
        private async Task insertstafftable()
        {
            // Restores a saved receipt: every StaffTable_save row whose Address equals the current
            // invoice number is copied into StaffTable with the same SerialNumber, Address and
            // FullName. It is the reverse of CopyStaffRecordsToSaveTableAsync, and the query and
            // inserts run on a pool thread.
            try
            {
                // Query the database for records where invoiceno matches EnterList_Class.invoiceno
                await Task.Run(() =>
                {
                    var records = _sqLiteConnection.Table<StaffTable_save>()
                        .Where(x => x.Address == EnterList_Class.invoiceno)
                        .ToList();

                    foreach (var record  in records)
                    {
                        var newRecord = new StaffTable
                        {
                            SerialNumber = record.SerialNumber,
                            Address = record.Address,
                            FullName = record.FullName
                        };

                        // Insert the new record into StaffTable
                        _sqLiteConnection.Insert(newRecord);

                        // The label updates are queued to the UI thread once per copied row, so
                        // the description of the last row wins. UPdateStaffTable_save writes the
                        // receipt total into description, and that is why it is read back here. A
                        // null description shows "0.00", and no saved rows leaves the labels
                        // untouched.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            total.Text = record.description ?? "0.00";
                            subtotal.Text = record.description ?? "0.00";
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public void DeletePelvatra_Arrangement()
        {
        }

        private async void ButtonDelete_OnClicked(object sender, EventArgs e)
        {
            // Copies the displayed total into the shared EnterList_Class.total before opening
            // MenuPage. Navigation errors are swallowed.
            try
            {
                EnterList_Class.total = total.Text;
                await Navigation.PushAsync(new MenuPage());
            }

            catch (Exception ex)
            {
            }
        }

        public async Task SavePelvatra_Arrangement()
        {
            // The object initializer reads the Entry and label texts on the calling thread. Only
            // the Insert below runs on a pool thread, so the values are captured before the
            // background work starts.
            pelvatra_acct_arrangement pelvatra_arrangement = new pelvatra_acct_arrangement
            {
                companyx = CompanyInfoClass.companyx_class,
                clientname = clientname.Text,
                users = UserInfo_Class.username,
                companyxid = CompanyInfoClass.companyxid_class,
                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text,
                totalpayable = total.Text,
                description2 = itemname.Text,
                unitprice = unitprice.Text
            };

            // Adds a new header row on every call, without checking for an existing row with the
            // same invoiceno; the count returned by Insert is discarded.
            await Task.Run((() => { return _sqLiteConnection.Insert(pelvatra_arrangement); }));
        }

        public async Task SavePelvatra_Arrangement_save()
        {
            // Holds the same field values as SavePelvatra_Arrangement but targets the _save table,
            // which UpdatePelvatra_Arrangement_save and DeleteArrangementInvoiceno_Save address by
            // invoiceno.
            pelvatra_acct_arrangement_save pelvatra_arrangement = new pelvatra_acct_arrangement_save
            {
                companyx = CompanyInfoClass.companyx_class,
                clientname = clientname.Text,
                users = UserInfo_Class.username,
                companyxid = CompanyInfoClass.companyxid_class,
                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text,
                totalpayable = total.Text,
                description2 = itemname.Text,
                unitprice = unitprice.Text
            };

            await Task.Run((() => { return _sqLiteConnection.Insert(pelvatra_arrangement); }));
        }


        ///////////////////////////   UPDATE SAVE DONE   /////////////////////////

        public async Task UpdatePelvatra_Arrangement()
        {
            // Marks every header row of the current invoice as finished: the payment type goes
            // into the barcode column, accounttype becomes "done" and totalpayable takes the
            // current total label text.
            await Task.Run((() =>
            {
                List<pelvatra_acct_arrangement> existingrecords =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                        .Where(x => x.invoiceno == EnterList_Class.invoiceno).ToList();

                foreach (var record in existingrecords)
                {
                    // The barcode column holds the payment type here, for example "Paylater" as
                    // set by the pay-later handlers.
                    record.barcode = EnterList_Class.paymenttype;
                    record.accounttype = "done";
                    record.totalpayable = total.Text;
                }

                // UpdateAll writes all changed rows in one call and returns the number updated. An
                // empty list gives 0, and that is not reported.
                return _sqLiteConnection.UpdateAll(existingrecords);
            }));
        }

        ///////////////////////////   UPDATE SAVE STARTED   /////////////////////////

        public async Task UpdatePelvatra_Arrangement_beforeposting()
        {
            // Filters on selectedInvoiceNo2 rather than EnterList_Class.invoiceno, so the selected
            // invoice's headers are marked "started" while the other columns are left unchanged.
            await Task.Run((() =>
            {
                List<pelvatra_acct_arrangement> existingrecords =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                        .Where(x => x.invoiceno == selectedInvoiceNo2).ToList();

                foreach (var record in existingrecords)
                {
                    record.accounttype = "started";
                }

                return _sqLiteConnection.UpdateAll(existingrecords);
            }));
        }

        public async Task UpdatePelvatra_Arrangement_save()
        {
            // Same changes as UpdatePelvatra_Arrangement applied to the _save table. The count
            // returned by UpdateAll decides only which console message is printed.
            if (await Task.Run((() =>
            {
                List<pelvatra_acct_arrangement_save> existingrecords =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == EnterList_Class.invoiceno).ToList();

                foreach (var record in existingrecords)
                {
                    record.barcode = EnterList_Class.paymenttype;
                    record.accounttype = "done";
                    record.totalpayable = total.Text;
                }

                return _sqLiteConnection.UpdateAll(existingrecords);
            })) > 0)
            {
                Console.WriteLine("Update successful!");
            }
            else
            {
                Console.WriteLine("No records were updated.");
            }
        }

        public async Task UPdateStaffTable_save()
        {
            // Stores the current total label text in the description of each saved line of this
            // invoice. insertstafftable later shows that value in the total and subtotal labels
            // when the receipt is restored.
            if (await Task.Run((() =>
            {
                List<StaffTable_save> existingrecords =
                    _sqLiteConnection.Table<StaffTable_save>().Where(x => x.Address == EnterList_Class.invoiceno)
                        .ToList();

                foreach (var record in existingrecords)
                {
                    record.description = total.Text;
                    record.Address = EnterList_Class.invoiceno;
                }

                return _sqLiteConnection.UpdateAll(existingrecords);
            })) > 0)
            {
                Console.WriteLine("Update successful!");
            }
            else
            {
                Console.WriteLine("No records were updated.");
            }
        }

        ///////////////////////////   SAVE INFORMATION / ROW    /////////////////////////

        public async Task SavePelvatra_Arrangement2()
        {
            // Third copy of the same header fields, written to pelvatra_acct_arrangement2; nothing
            // in this code reads that table back.
            pelvatra_acct_arrangement2 pelvatra_arrangement2 = new pelvatra_acct_arrangement2
            {
                companyx = CompanyInfoClass.companyx_class,
                clientname = clientname.Text,
                users = UserInfo_Class.username,
                companyxid = CompanyInfoClass.companyxid_class,

                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text,
                totalpayable = total.Text,
                description2 = itemname.Text,
                unitprice = unitprice.Text
            };

            await Task.Run((() => { return _sqLiteConnection.Insert(pelvatra_arrangement2); }));
        }

        /// ////////////////////////////    SAVE  ITEM  IN THE RECEIPT   //////////////
        private async Task AddItemToReceiptLeft(TwoCardsRow item, string color, string size, int qty)
        {
            // Rebuilds a left-card receipt line with a variant. The FullName is parsed before
            // Deleteselection removes the row, because the row can no longer be read afterwards.
            // Any exception is shown as an alert, not rethrown.
            try
            {
                var product = _sqLiteConnection.Table<StaffTable>().FirstOrDefault(r => r.SerialNumber == item.SerialNumber1);
                // An unknown serial number returns quietly with nothing changed.
                if (product == null) return;

                string fullName = product.FullName ?? "";

                // Remove serial number + dot
                int dotIndex = fullName.IndexOf(".");
                // Drops everything up to the first dot. For "3. PIE -|- 1.99 x 1 = 1.99" this
                // gives "PIE -|- 1.99 x 1 = 1.99"; without a numeric prefix the first dot could be
                // the one inside the price.
                if (dotIndex >= 0)
                    fullName = fullName.Substring(dotIndex + 1).Trim();

                // Remove anything like "x 1 = ..." from full name
                int multIndex = fullName.IndexOf(" x ");
                // Uses > 0, so a name that starts with " x " is kept whole. "PIE -|- 1.99 x 1 =
                // 1.99" becomes "PIE -|- 1.99".
                if (multIndex > 0)
                    fullName = fullName.Substring(0, multIndex).Trim();

                // Now fullName is like: "PIE -|- 1.99"
                string[] parts = fullName.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);
                // Returning here happens before any deletion, so a line whose name lacks the "-|-"
                // separator stays on the receipt unchanged.
                if (parts.Length < 2) return;

                // With "PIE -|- 1.99" the parts are "PIE" and "1.99"; with Red and M the new
                // description is "PIE [Red/M] -|- 1.99".
                string productName = parts[0].Trim();
                string unitPrice = parts[1].Trim();

                // Delete the old row first
                await Deleteselection(item.SerialNumber1);

                // Prepare for adding to receipt
                insert_inventory_class.description2 = productName + " [" + color + "/" + size + "] -|- " + unitPrice;
                // this. is needed because the qty parameter hides the qty Entry field.
                this.qty.Text = qty.ToString();

                // Copy to Entry for AddTOReceipt logic
                EntryFullName.Text = insert_inventory_class.description2;

                // The description, quantity and EntryFullName are all set before Enterlist is
                // awaited, so it sees the new variant values.
                await Enterlist();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async Task AddItemToReceiptRight(TwoCardsRow item, string color, string size, int qty)
        {
            try
            {
                // Mirror of AddItemToReceiptLeft that reads the right-hand card's SerialNumber2,
                // with identical parsing and order of steps.
                var product = _sqLiteConnection.Table<StaffTable>().FirstOrDefault(r => r.SerialNumber == item.SerialNumber2);
                if (product == null) return;

                string fullName = product.FullName ?? "";

                // Remove serial number + dot
                int dotIndex = fullName.IndexOf(".");
                if (dotIndex >= 0)
                    fullName = fullName.Substring(dotIndex + 1).Trim();

                // Remove anything like "x 1 = ..." from full name
                int multIndex = fullName.IndexOf(" x ");
                if (multIndex > 0)
                    fullName = fullName.Substring(0, multIndex).Trim();

                // Now fullName is like: "PIE -|- 1.99"
                string[] parts = fullName.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) return;

                string productName = parts[0].Trim();
                string unitPrice = parts[1].Trim();

                // Delete the old row first
                await Deleteselection(item.SerialNumber2);

                // Prepare for adding to receipt
                insert_inventory_class.description2 = productName + " [" + color + "/" + size + "] -|- " + unitPrice;
                this.qty.Text = qty.ToString();

                // Copy to Entry for AddTOReceipt logic
                EntryFullName.Text = insert_inventory_class.description2;

                await Enterlist();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }



        //////////Select double///
        
        // Button/card click handler
        private async Task HandleCardTapped(TwoCardsRow row, bool isRightCard)
        {
            // Shared path for both card taps. It records the tapped card's FullName in
            // deleteItemname and in CompanyInfoClass.itemName, derives totalUnitPrice from it,
            // then waits for the colour, size and quantity chosen in a popup.
            try
            {
                // Remember the name of the tapped item
                deleteItemname = isRightCard ? row.FullName2 : row.FullName1;
                CompanyInfoClass.itemName = deleteItemname;

                await Getitemname_deleted(); // This sets totalUnitPrice

                // Wait for popup result
                var tcs = new TaskCompletionSource<(string color, string size, int qty)>();
                // The popup receives this page, the row, the side and the TaskCompletionSource.
                // The await below finishes only when that source gets a result, so a popup closed
                // without setting one leaves this method waiting.
                await PopupNavigation.Instance.PushAsync(new SelectColorSizePopup(this, row, isRightCard, tcs));
                var (color, size, qty) = await tcs.Task;

                // An empty colour or size counts as cancel, and the receipt is left untouched.
                if (string.IsNullOrWhiteSpace(color) || string.IsNullOrWhiteSpace(size))
                    return;

                if (isRightCard)
                    await AddItemToReceiptRight(row, color, size, qty);
                else
                    await AddItemToReceiptLeft(row, color, size, qty);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        
        private async void OnSecondCardTapped(object sender, EventArgs e)
        {
            // Only taps on a Frame whose BindingContext is a TwoCardsRow are handled; other
            // senders are ignored.
            if (sender is Frame frame && frame.BindingContext is TwoCardsRow row)
                await HandleCardTapped(row, true);
        }   

        private async void OnFirstCardTapped(object sender, EventArgs e)
        {
            if (sender is Frame frame && frame.BindingContext is TwoCardsRow row)
                await HandleCardTapped(row, false);
        }


        private async Task RefreshListView()
        {
            // Builds the two-column card list from StaffTable, newest row first by ID.
            var tbl_data = _sqLiteConnection.Table<StaffTable>()
                .OrderByDescending(x => x.ID)
                .ToList();

            var twoCardsList = new List<TwoCardsRow>();

            // Pairs rows two at a time: with 5 rows, i takes 0, 2 and 4, giving 3 TwoCardsRow
            // items, and the last one has only a left card.
            for (int i = 0; i < tbl_data.Count; i += 2)
            {
                // Left card always pulls the first item
                var row = new TwoCardsRow
                {
                    FullName1 = tbl_data[i].FullName,
                    SerialNumber1 = tbl_data[i].SerialNumber,
                    Address1 = tbl_data[i].Address
                };

                // Right card uses next item if it exists, or a blank
                if (i + 1 < tbl_data.Count)
                {
                    row.FullName2 = tbl_data[i + 1].FullName;
                    row.SerialNumber2 = tbl_data[i + 1].SerialNumber;
                    row.Address2 = tbl_data[i + 1].Address;
                }
                else
                {
                    // No second item? Blank card
                    row.FullName2 = "";
                    // A blank right card gets empty strings for its name and address, while
                    // SerialNumber2 keeps whatever value a new TwoCardsRow starts with.
                    row.Address2 = "";
                }

                twoCardsList.Add(row);
            }

            // The list is built synchronously on the caller's thread; this is the method's only
            // await.
            await Task.CompletedTask;

            // Sets the list on the UI thread and sizes it at 85 units per row, so 3 rows ask for
            // 255 and an empty list for 1.
            Device.BeginInvokeOnMainThread(() =>
            {
                MyListView.ItemsSource = twoCardsList;
                // Approx. height per row
                MyListView.HeightRequest = Math.Max(1, twoCardsList.Count * 85);

                // Hides the receipt area when StaffTable has no rows.
                ReceiptContainer.IsVisible = twoCardsList.Any();
            });
        }



        public async Task Deleteselection(int serialNumber)
        {
            try
            {
                // Deletes the first line with this serial number; a missing serial deletes nothing
                // but still recalculates and refreshes.
                var item = _sqLiteConnection.Table<StaffTable>()
                    .FirstOrDefault(r => r.SerialNumber == serialNumber);

                if (item != null)
                {
                    _sqLiteConnection.Delete(item);
                }
                
                // Totals are recalculated before the list is rebuilt, and both run after the
                // delete so they see the reduced table.
                await RecalculateTotals();
                await RefreshListView();
           }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"Failed to delete record: {ex.Message}", "OK");
            }
        }

        /// <summary>
        /// Recomputes the receipt from StaffTable as a whole, not only the current invoice. The
        /// subtotal is the sum of the amount after the last "=" in each FullName, and the total
        /// adds the others field. Nothing here awaits, so the method finishes synchronously.
        /// </summary>
        public async Task RecalculateTotals()
        {
            // Get all staff table items (current receipt)
            var items = _sqLiteConnection.Table<StaffTable>().ToList();
    
            decimal subTotal = 0;
    
            foreach (var item in items)
            {
                var fullName = item.FullName;
        
                if (string.IsNullOrEmpty(fullName))
                    continue;
            
                // Look for the pattern "= 30.00" or "= 300,000.00"
                var matches = System.Text.RegularExpressions.Regex.Matches(fullName, @"=\s*([0-9,]+\.?[0-9]*)");
        
                // The last match is used, so in "A = 1 x 2 = 30.00" only 30.00 counts. Commas are
                // stripped, so "300,000.00" adds 300000.00.
                if (matches.Count > 0)
                {
                    // Get the last match (total after =)
                    var lastMatch = matches[matches.Count - 1];
                    string priceStr = lastMatch.Groups[1].Value.Replace(",", "");
            
                    // Amounts that do not parse, and names with no "=", add nothing.
                    if (decimal.TryParse(priceStr, out decimal price))
                    {
                        subTotal += price;
                    }
                }
            }
    
            // Get other requests
            decimal otherRequests = 0;
            // An empty or non-numeric others field adds 0 to the total.
            if (decimal.TryParse(others.Text?.Replace(",", ""), out decimal otherValue))
            {
                otherRequests = otherValue;
            }
    
            decimal grandTotal = subTotal + otherRequests;
    
            // Update UI with proper formatting
            total.Text = grandTotal.ToString("N2");
            subtotal.Text = subTotal.ToString("N2");
    
            // Format other requests with the same format as others
            decimal.TryParse(others.Text?.Replace(",", ""), out decimal othersValue);
            // TryParse leaves 0 on failure, so unparsable text in others is rewritten as 0.00 in
            // N2 format, for example 1,234.50 in cultures that group with commas.
            others.Text = othersValue.ToString("N2");
    
            Console.WriteLine($"Recalculated - Subtotal: {subTotal}, Others: {otherRequests}, Total: {grandTotal}");
        }
        

        /// <summary>
        /// Empties the whole StaffTable, whatever the invoice, resets the three labels and
        /// refreshes the list, which then hides the receipt area. Exceptions are swallowed.
        /// </summary>
        public async Task Deleteall()
        {
            try
            {
                _sqLiteConnection.DeleteAll<StaffTable>();
                
               total.Text = $"00.00";
               subtotal.Text = $"0.00";
               others.Text = $"0.00";
               await RefreshListView();
            }
            catch (Exception ex)
            {
            }
        }


        public async void ButtonDeleteAll_OnClicked(object sender, EventArgs e)
        {
            // Runs only after the user confirms with Yes.
            if (await DisplayAlert("Delete Record", "Delete all record", "Yes", "No"))
            {
                EnterList_Class.print_request = @"Done";

                // A new invoice number is generated before the lines are cleared, so the next
                // receipt starts under a fresh number.
                await GenerateRandomInvoiceNumber();

                await Deleteall();
            }
        }

        /// <summary>
        /// Sets totalUnitPrice to the text after the first "=" in deleteItemname: "PIE x 2 = 3.98"
        /// gives "3.98", a name with no "=" gives "0", and an empty name returns without changing
        /// it.
        /// </summary>
        public async Task Getitemname_deleted()
        {
            if (string.IsNullOrEmpty(deleteItemname))
                return;

            // Split by '=' to get total unit price
            string[] priceParts = deleteItemname.Split('=');
            // With more than one "=", only the part between the first and second is taken.
            if (priceParts.Length >= 2)
            {
                totalUnitPrice = priceParts[1].Trim();
            }
            else
            {
                totalUnitPrice = "0";
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Asks the server whether the company account has expired, using the company id as a query
        /// parameter passed through CompanyInfoClass.ServerUrl. It does nothing when the device
        /// lacks internet access.
        /// </summary>
        private async Task CheckExpiryFromCloudAsync()
        {
            try
            {
                // Return silently when there is no internet access
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return;
                }
        
                var companyxid = CompanyInfoClass.companyxid_class;
        
                using (var client = new HttpClient())
                {
                    string url = CompanyInfoClass.ServerUrl($"https://www.pos-cloud.example/CheckCompanyExpiry.ashx?companyId={companyxid}");
                    var response = await client.GetStringAsync(url);
                    var result = Newtonsoft.Json.Linq.JObject.Parse(response);
                    // Only a true "expiry" value acts. A missing key or false returns quietly,
                    // while a non-boolean value throws and ends up in the catch below.
                    if (result.TryGetValue("expiry", out var expiryValue) && expiryValue.Value<bool>())
                    {
                        string expireMessage = result.Value<string>("message") ??
                                               "This account has reached its cloud storage capacity, and some records are temporarily unavailable.\n\nLearn more about Azure storage limits.";

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert("Microsoft Azure Hosting Limit Reached", expireMessage, "OK");
                            // The alert is awaited first, and then PrintingPage is pushed modally
                            // without animation, both on the UI thread.
                            await Navigation.PushModalAsync(new PrintingPage(), false);
                        });
                        return; 
                    }
                }
            }
            catch (Exception ex)
            {
                // Network, JSON and conversion errors are all shown with the full exception text.
                await DisplayAlert("Expiry Error", ex.ToString(), "OK");
            }
        }


        private async void discount_Clicked(object sender, EventArgs e)
        {
            await Discount_method();
        }

        public async Task resetQty()
        {
            // Resets the field counter, the selected quantity and the qty Entry to 1 together, so
            // all three agree.
            varqty = 1;
            selectedQty = 1;
            qty.Text = $"1";
        }

        private async void EntryFullName_Clicked(object sender, EventArgs e)
        {
            // The minus button sets forqty to "Yes", which skips this reset for one entry. The
            // flag is cleared after blockpage_method, so the next entry resets the quantity to 1
            // again.
            if (CompanyInfoClass.forqty != "Yes")
            {
                await resetQty();
            }
            EnterList_Class.print_request = @"Done";
            await blockpage_method();

            CompanyInfoClass.forqty = "";
        }


        private void minusButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Text of "0" stops here, so this button lowers the quantity from 1 to 0 but never
                // below 0. Parse errors are only logged to the console.
                if (qty.Text == "") varqty = 0;
                if (qty.Text == "0") return;
                varqty = int.Parse(qty.Text);
                varqty--;
                qty.Text = $"{varqty}";
                CompanyInfoClass.forqty = "Yes";
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
        }

        private async void customerlist_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new customer_list());
        }

        public async Task DeleteArrangementInvoiceno_Save()
        {
            int deleteCount = 0;

            await Task.Run(() =>
            {
                // The ? placeholder binds the invoice number as a parameter. Execute returns the
                // affected row count, which only selects the console message.
                string sql = @"DELETE FROM pelvatra_acct_arrangement_save WHERE invoiceno = ?";
                deleteCount = _sqLiteConnection.Execute(sql, EnterList_Class.invoiceno);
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

        public async Task DeleteStaffTable_Save()
        {
            int deleteCount = 0;

            await Task.Run(() =>
            {
                // Removes the saved receipt lines of this invoice; like the copy methods, it
                // matches the invoice number against the Address column.
                string sql = @"DELETE FROM StaffTable_save WHERE Address = ?";
                deleteCount = _sqLiteConnection.Execute(sql, EnterList_Class.invoiceno);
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

        /////////////////// START COPYING TABLE ///////////////////////

        private async Task CopyStaffRecordsToSaveTableAsync()
        {
            // Saves the current receipt: StaffTable rows whose Address equals the invoice number
            // are copied into StaffTable_save, carrying over only SerialNumber, Address and
            // FullName. Exceptions are rethrown to the caller.
            try
            {
                // Retrieve records from StaffTable where invoiceno matches EnterList_Class.invoiceno
                await Task.Run((() =>
                {
                    var records = _sqLiteConnection.Table<StaffTable>()
                        .Where(x => x.Address == EnterList_Class.invoiceno)
                        .ToList();

                    // Insert each record into the StaffTable_Save
                    foreach (var record in records)
                    {
                        var newRecord = new StaffTable_save
                        {
                            SerialNumber = record.SerialNumber,
                            Address = record.Address,
                            FullName = record.FullName
                        };

                        // Insert the new record into StaffTable_Save
                        _sqLiteConnection.Insert(newRecord);
                    }
                }));
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private async void ExtraSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                await DisplayAlert("Switch", "Barcode Option is now enabled, click search and scan", "OK");
                // Turning the switch on sets CompanyInfoClass.barcode to "yes"; turning it off
                // only shows an alert and leaves that value as it is.
                CompanyInfoClass.barcode = "yes";
            }
            else
            {
                // Handle switch being turned off
                await DisplayAlert("Switch", "Extra option disabled", "OK");
            }
        }

        private async void save_record2_Clicked(object sender, EventArgs e)
        {
            // Refuses to save without an invoice number.
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                await DisplayAlert("Empty", "Empty Record c2", "ok");
                return;
            }

            await save_records();
            
            // The invoice number is cleared only after save_records has finished.
            EnterList_Class.invoiceno = "";
        }

        private async void save_record3_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Save_List_save());
        }

        
        private async void pay_later_Clicked(object sender, EventArgs e)
        {
            // Records the payment type before paylater runs; UpdatePelvatra_Arrangement later
            // writes this value into the barcode column.
            EnterList_Class.paymenttype = @"Paylater";
            await paylater();
        }

        private async void MenuButton_Tapped(object sender, EventArgs e)
        {
            MenuFrame.BackgroundColor = Color.FromHex("#2c5491");

            // Delay for 100 milliseconds
            await Task.Delay(100);

            // Reset the background color to its original color
            MenuFrame.BackgroundColor = Color.FromHex("#3464a4");

            await Navigation.PushAsync(new login_main());
        }



        private void uploadCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }

       

        private async void Clould_list_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new sales_list_save());
        }

        private async void Payment_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Payment());
        }

        private async void Savelist_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Save_List());
        }

        private async void PayLater_Tapped(object sender, EventArgs e)
        {
            // Same path as pay_later_Clicked, for the tap gesture.
            EnterList_Class.paymenttype = @"Paylater";
            await paylater();
        }

        private async void SalesList_Tapped(object sender, EventArgs e)
        {
            // The press animation is awaited before navigation, so the page opens after the
            // animation ends.
            await AnimatePress(saleslist);
            await Navigation.PushAsync(new sales_list());
        }

        private async void NewInventory_Tapped(object sender, EventArgs e)
        {
            await AnimatePress(AddItemContainer);
                await Navigation.PushAsync(new inventory());
        }
        
        private async void InventoryList_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Stock_List());
        }

        private async void Edit_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Edit_List());
        }

        private async void CompanyInfo_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CompanyInfo());
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }
        
        /// //////////////////////////    LOOK UP FOR RECORD TO COMPLY   COMPLY  ///////////////
        private async void GoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A blank or whitespace barcode is rejected before any query runs.
                if (string.IsNullOrWhiteSpace(barcode.Text))
                {
                    await DisplayAlert("Error", "Enter barcode", "OK");
                    return;
                }

                activ.IsRunning = true;

                // Use trimmed barcode
                string barcodeValue = barcode.Text.Trim();

                // Query for the item using exact match
                var result = await Task.Run(() =>
                {
                    // Exact match on the trimmed barcode against the local inventory_main table,
                    // run on a pool thread; only the first match is used.
                    return _sqLiteConnection.Table<inventory_main>()
                        .FirstOrDefault(x => x.barcode == barcodeValue);
                });

                activ.IsRunning = false;

                // Always check for result != null before copying to avoid exception
                if (result == null)
                {
                    await DisplayAlert("Not Found", $"No item found with barcode '{barcodeValue}'", "OK");
                    return;
                }

                // Builds the entry text in the same "name -|- value" shape that the receipt
                // parsing splits on "-|-", then sets EntryFullName and the shared description
                // before Enterlist is awaited.
                string newEnteredName = $"{result.description2}" + " -|- " + $"{result.officer}";
                EntryFullName.Text = newEnteredName;

                // Store in global
                insert_inventory_class.description2 = newEnteredName;

                await Enterlist();

                // The barcode field is cleared only after a successful add, so a failed lookup
                // keeps the typed code.
                barcode.Text = ""; // Clear entry
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        public async Task CountAndClearDatabaseAsync()
        {
            try
            {
                // Count the number of records in the table
                var recordCount = _sqLiteConnection.Table<inventory_main>().Count();


                // Check if the record count is greater than 0 before clearing the table
                if (recordCount > 0)
                {
                    // Clear the table (delete all records)
                    _sqLiteConnection.Execute("DELETE FROM inventory_main");

                    // Reclaim disk space
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info",
                        "No records found in the database.",
                        "OK");
                }
            }
            catch (Exception ex)
            {
                // Display an error message if an exception occurs
                await Application.Current.MainPage.DisplayAlert("Error",
                    "Error while counting or clearing the database: " + ex.Message, "OK");
            }
        }
        
        /// <summary>
        /// Rewrites a receipt line's quantity while keeping its unit price. For "PIE -|- 1.99
        /// [Red/M] x 2 = 3.98" with Blue, L and 3, the brackets are removed, the name part is "PIE
        /// -|- 1.99", the total is 3.98 and the quantity 2, giving a unit price of 1.99 and "PIE
        /// -|- 1.99 [Blue/L] x 3 = 5.97".
        /// </summary>
        public async Task UpdateItemQuantity(int serialNumber, string color, string size, int qty)
        {
            try
            {
                var item = _sqLiteConnection.Table<StaffTable>()
                    .FirstOrDefault(r => r.SerialNumber == serialNumber);
        
                if (item == null)
                {
                    await DisplayAlert("Not Found", "Receipt line not found.", "OK");
                    return;
                }
    
                // Get full name of item in receipt
                var fullName = item.FullName ?? "";
    
                // Remove any existing variant details (everything in brackets)
                fullName = System.Text.RegularExpressions.Regex.Replace(fullName, @"\s*\[.*?\]", "");
    
                // Find the multiplication part
                int multIndex = fullName.IndexOf(" x ");
                // A name without " x " keeps its whole text, including any "= total", as the name
                // part.
                string namePart = fullName;
    
                // If it has multiplication, split name and quantity
                if (multIndex > 0)
                {
                    namePart = fullName.Substring(0, multIndex);
                }
    
                // Extract the total price and original quantity
                double totalPrice = 0;
                // Only the text between the first and second "=" is read as the old total, and a
                // failed parse leaves it at 0.
                string[] parts = fullName.Split('=');
                if (parts.Length >= 2)
                {
                    double.TryParse(parts[1].Replace(",", "").Trim(), out totalPrice);
                }
    
                // Extract original quantity
                int originalQty = 1;
                string[] qtyParts = fullName.Split(new[] { " x " }, StringSplitOptions.None);
                if (qtyParts.Length >= 2)
                {
                    string[] qtyAndTotal = qtyParts[1].Split('=');
                    if (qtyAndTotal.Length >= 1)
                    {
                        // A quantity that fails to parse becomes 0, since TryParse writes 0 on
                        // failure. The unit price then stays 0, and so does the new total.
                        int.TryParse(qtyAndTotal[0].Trim(), out originalQty);
                    }
                }
    
                // Calculate unit price from original total
                double unitPrice = 0;
                if (originalQty > 0)
                {
                    unitPrice = totalPrice / originalQty;
                }
    
                // Calculate new total based on new quantity
                double newTotal = unitPrice * qty;
    
                // Update the item's FullName
                item.FullName = $"{namePart} [{color}/{size}] x {qty} = {newTotal:N}";
    
                // Update the record in database
                _sqLiteConnection.Update(item);
    
                // Recalculate all receipt totals
                await RecalculateTotals();
    
                // Refresh the display
                await RefreshListView();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        
        //////////////////////  SYNC INVENTORY  FROM CLOUD AND UPDATE EXISTING /////////////////
        private async void sync_record(object sender, EventArgs e)
        {
            // Full inventory resync: it clears the receipt, starts a new invoice number, clears
            // the customer name and empties inventory_main before the helper downloads and stores
            // fresh inventory, showing the activity indicator throughout.
            try
            {
                activ.IsVisible = true;
                activ.IsRunning = true;

                // The clears must come first, so receipt lines and the old inventory do not remain
                // alongside the newly fetched items.
                await Deleteall();  // delete current receipt
              
                await GenerateRandomInvoiceNumber();  // cus invoice map to inventory
                
                Salesinfo_class._customername = "";
                await CountAndClearDatabaseAsync();

                await fetchinventory_helper.FetchAndSaveDataAsync(_sqLiteConnection, activ);

                activ.IsRunning = false;
                activ.IsRunning = false;
                activ.IsVisible = false;
            }
            catch
            {

                activ.IsRunning = false;
                activ.IsVisible = false;
                await DisplayAlert("Error", "Unable to retrieve records at this time.", "OK");
            }
        }

        private void barcode_Completed(object sender, EventArgs e)
        {
            // Pressing Enter in the barcode field runs the same lookup as the Go button; the
            // handler starts without being awaited.
            GoButton_Clicked(sender, e);
        }

        private async void pack_bundle(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new bundle());
        }
    }
}
