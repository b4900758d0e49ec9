/*
 * Runs a sales screen that records items, prints receipts and uploads finished invoices, with
 * local SQLite as the hand-off point between these steps. Enterlist parses the search entry into
 * an item name and price and adds the amount to the on-screen subtotal. It then writes a display
 * line to StaffTable and a sales row to pelvatra_acct_arrangement, plus a copy in the _save table.
 * Printing marks that invoice's rows "done", prints the StaffTable lines through the Bluetooth
 * printer service and clears the screen. The upload routine takes "done" invoices one at a time,
 * posts every line and then a header, and deletes the rows once both succeed. State is shared
 * through the static EnterList_Class, Salesinfo_class and CompanyInfoClass fields and through page
 * fields such as save_table, checkpost and uniqueInvoiceCount.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using miraVan.Classes;
using SQLite;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace miraVan
{
    public partial class Cloud_Savings : ContentPage
    {
        
        /// <summary>
        /// Uploads every "done" invoice, one invoice at a time. WaitAsync(0) does not wait: if
        /// another run already holds _uploadGate, this call returns at once. The gate is only
        /// released in the finally block, which is reached only after a successful acquire.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService_internet()
        {
            // Prevent overlapping uploads
            if (!await _uploadGate.WaitAsync(0)) return;

            // Every return inside this try, including the network check, passes through the
            // finally, so the gate is released on each exit path.
            try
            {
                // Network check BEFORE anything else
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return;

                // The outer loop recounts pending invoices after each pass and stops only when no
                // "done" invoice numbers remain.
                while (true)
                {
                    await ShowRecordCount();
                    if (uniqueInvoiceCount <= 0)
                        break;

                    while (true)
                    {
                        // Picks any one invoice number whose rows are still "done". Rows with a
                        // null invoice number are never selected, so they are never uploaded here.
                        string invoiceNo = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                            .Where(x => x.invoiceno != null && x.accounttype == "done")
                            .Select(x => x.invoiceno)
                            .FirstOrDefault();

                        if (string.IsNullOrEmpty(invoiceNo))
                            break;

                        // Loads every line of the chosen invoice while the lines are still "done",
                        // before they are claimed below.
                        var lines = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                            .Where(x => x.invoiceno == invoiceNo && x.accounttype == "done")
                            .ToList();

                        // If the rows changed state between the two queries, the list is empty and
                        // selection starts again.
                        if (lines.Count == 0)
                            continue;

                        try
                        {
                            // Claims the invoice by moving its rows to "started", so the selection
                            // query above will not return this invoice again during this run. A
                            // failure here is ignored and the upload goes ahead.
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "started", invoiceNo, "done");
                        }
                        catch { }

                        // One failed line is enough to fail the whole invoice. The remaining lines
                        // are still posted.
                        bool allLinesOk = true;

                        foreach (var r in lines)
                        {
                            // Builds one payload per row. The date is sent as yyyy-MM-dd. The
                            // client name comes from the static current customer rather than from
                            // the row, and falls back to "General Customer" when it is empty.
                            var data = new
                            {
                                unitprice = r.unitprice,
                                unitqty = r.unitqty,
                                unittotal = r.unittotal,
                                totalpayable = r.totalpayable,
                                description2 = r.description2,
                                ddate = r.ddate.ToString("yyyy-MM-dd"),
                                invoiceno = r.invoiceno,
                                companyxid = CompanyInfoClass.companyxid_class,
                                users = UserInfo_Class.username,
                                clientname = string.IsNullOrEmpty(Salesinfo_class._customername)
                                    ? "General Customer"
                                    : Salesinfo_class._customername,
                                companyx = r.companyx
                            };

                            // A new HttpClient is created for each line posted.
                            var client = new HttpClient();
                            // The endpoint address is passed through CompanyInfoClass.ServerUrl
                            // before use.
                            var apiUrl = CompanyInfoClass.ServerUrl("https://sales.example/salesinsert2022.asmx/Addsales");

                            // The row is wrapped under a jsonData property, giving a body of the
                            // form {"jsonData":{...}}. insertintosales sends its header in the
                            // same shape.
                            var json = JsonConvert.SerializeObject(new { jsonData = data });
                            using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
                            {
                                try
                                {
                                    // A non-success status code and an exception are treated the
                                    // same way: both mark the invoice as not fully sent.
                                    using (var response = await client.PostAsync(apiUrl, content))
                                    {
                                        if (!response.IsSuccessStatusCode)
                                            allLinesOk = false;
                                    }
                                }
                                catch
                                {
                                    allLinesOk = false;
                                }
                            }
                        }

                        // The header is attempted only when every line posted successfully, so
                        // headerOk stays false otherwise.
                        bool headerOk = false;

                        if (allLinesOk)
                        {
                            // save_table is a shared field that insertintosales reads, so it must
                            // be filled before that call. The total is taken from the first line
                            // because UpdatePelvatra_Arrangement writes the same invoice total
                            // into every row of the invoice.
                            save_table.invoiceno = invoiceNo;
                            save_table.users = UserInfo_Class.username;
                            save_table.totalpayable = lines.First().totalpayable;

                            try
                            {
                                // insertintosales already turns its own exceptions into false.
                                // This catch covers anything thrown outside that.
                                headerOk = await insertintosales();
                            }
                            catch
                            {
                                headerOk = false;
                            }
                        }

                        // Local rows are removed only after both the lines and the header have
                        // been accepted.
                        if (allLinesOk && headerOk)
                        {
                            await DeleteSelectedInvoicesAsync(invoiceNo);
                        }
                        else
                        {
                            // GUARANTEED RESET
                            try
                            {
                                // Puts the claimed rows back to "done" so a later run selects this
                                // invoice again. The return also stops any other pending invoices
                                // from being processed in this run.
                                _sqLiteConnection.Execute(
                                    "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                    "done", invoiceNo, "started");
                            }
                            catch { }
                            // the next timer tick retries it
                            return;
                        }
                    }

                    // The inner loop ends when no "done" invoice is left, and this refreshes
                    // uniqueInvoiceCount for the outer loop's exit test.
                    await ShowRecordCount();
                }
            }
            finally
            {
                _uploadGate.Release();
            }
        }

      

        /// <summary>
        /// Runs whenever the page is shown. The upload checkbox is set on each appearance, so the
        /// condition below is met and the upload timer starts.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // FORCE START AFTER UI IS UP
            uploadCheckbox.IsChecked = true;
            // On one fixed calendar day, the printing page is pushed modally before the rest of
            // this method continues.
            if (DateTime.Today ==new DateTime(2025, 12, 10))
            {
                await Navigation.PushModalAsync(new PrintingPage());
            }

            // Start upload timers
            if (uploadCheckbox.IsChecked)
            {
                // The second timer starts only when save_to_cloud holds the exact text "checked".
                StartUploadTimer();
                if (EnterList_Class.save_to_cloud == "checked")
                    StartUploadTimer_save();
            }

            // A "ready" print request returns straight after printer selection, skipping the list
            // refresh at the end.
            if (EnterList_Class.print_request == "ready")
            {
                await selectprinter();
                return;
            }
            else
            {
                // Salesinfo_class.total_payable is copied from the on-screen total, and
                // update_arrangement_method later sends that value.
                Salesinfo_class.total_payable = total.Text;

                if (EnterList_Class.print_request == "Print")
                    EnterList_Class.print_request = "Done";

                // A "Save" request rebuilds the item lines for the current invoice from
                // StaffTable_save.
                if (EnterList_Class.print_request == "Save")
                    await insertstafftable();
            }

            await RefreshListView();
        }



        /// <summary>
        /// checkpost works as a busy flag. It is cleared here and set back on each normal exit, so
        /// a second tap during a print only gets the wait alert.
        /// </summary>
        private async void PrintTextButton_Clicked(object sender, EventArgs e)
        {
            if (checkpost == false)
            {
                await DisplayAlert("Wait", "Last Transaction is processing ", "ok");
                return;
            }
            checkpost = false;

            // Generate the invoice number first if it's null or empty
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                // An invoice number is created before printing so that the rows being finalised
                // share a number.
                await GenerateRandomInvoiceNumber();
            }

            // If generation still produced no number, the method gives up and frees the busy flag.
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                checkpost = true;
                return;
            }


            if (clientname.Text == "" || clientname.Text == null)
                clientname.Text = "General Customer";

            EnterList_Class.total = total.Text;
            EnterList_Class.paymenttype = "Cash";
            // print_request is set to "Print" just before this test, so the branch below is always
            // taken.
            EnterList_Class.print_request = "Print";

            if (EnterList_Class.print_request == "Print")
            {
                // printdoc finalises and prints the sale first. The _save cleanup runs afterwards,
                // and clearing the invoice number makes the next sale generate a new one.
                await printdoc();
                await DeleteArrangementInvoiceno_Save();
                await DeleteStaffTable_Save();
                EnterList_Class.print_request = "Done";
                EnterList_Class.invoiceno = "";
            }


            checkpost = true;
        }


        /// <summary>
        /// Builds and prints the receipt text from the StaffTable lines, ordered by ascending ID,
        /// which is the order they were entered. It also starts the activity indicator, which
        /// printdoc stops.
        /// </summary>
        public async Task PrintReceiptAsync()
        {
            activ.IsRunning = true;
            var staffRecords = await Task.Run(() => _sqLiteConnection.Table<StaffTable>().OrderBy(x => x.ID).ToList());
            MyListView.ItemsSource = staffRecords;

            // The cast succeeds because ItemsSource was set to a List<StaffTable> on the line
            // above, so receiptLines is not null here.
            var receiptLines = MyListView.ItemsSource as List<StaffTable>;
            companyinfo selectedcompany = new companyinfo();

            if (receiptLines != null)
            {
                var printText = new StringBuilder();
                // print_type is set by the caller (printdoc sets "INVOICE") and becomes the
                // receipt's first line.
                printText.AppendLine(print_type);
                printText.AppendLine("********************************");
                printText.AppendLine((CompanyInfoClass.companyx_class));
                printText.AppendLine((CompanyInfoClass.address_class));
                printText.AppendLine(EnterList_Class.invoiceno);


                printText.AppendLine(CompanyInfoClass.telephone_class);


                printText.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));

                printText.AppendLine("********************************");
                printText.AppendLine(Salesinfo_class._customername);

                printText.AppendLine("--------------------------------");

                // Each FullName already contains the number, item, quantity and amount in the form
                // that insertintostafftable writes.
                foreach (var item in receiptLines)
                {
                    printText.AppendLine($"{item.FullName}");
                    printText.AppendLine($"----");
                }
                printText.AppendLine("-----------------------------");


                // The printed total is taken from the subtotal label, not from total.
                printText.AppendLine($"TOTAL: {subtotal.Text}");

                printText.AppendLine("");
                printText.AppendLine($"STAFF: {username.Text}");

                printText.AppendLine("");
                printText.AppendLine("");

                printText.AppendLine("Customer: " + (Salesinfo_class._customername));
                printText.AppendLine("-");
                printText.AppendLine("-");

                // The printer is chosen before sending. Nothing is printed if printerNameEntry is
                // still empty afterwards.
                await selectprinter();

                if (!string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    try
                    {
                        // Concatenating with "" turns the StringBuilder into its string before it
                        // is handed to the printer service.
                        DependencyService.Get<IBluetoothPrinterService>().PrintText(printText + "");
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Printing error", ex.Message, "OK");
                    }
                }
                clientname.Text = "General Customer";
            }
        }

        /// <summary>
        /// Finalises the current sale. It marks the rows "done", prints, resets the per-sale
        /// amounts and clears the item list. A payment type of "Close" skips all of this.
        /// </summary>
        private async Task printdoc()
        {

            if (EnterList_Class.paymenttype == "Close")
            {
                return;
            }

            // For pay-later sales the arrangement update is posted first, then a dialog is shown,
            // then the pay record is posted. The category is cleared afterwards so the next sale
            // is not treated as pay-later.
            if (EnterList_Class.paymenttype_category == "Paylater")
            {
                await update_arrangement_method();
                await DisplayAlert("Transaction", "paylater yes 2", "OK");
                await insertpay_arrangement_method();
                EnterList_Class.paymenttype_category = "";
            }

            // Marking the rows "done" here is what makes this invoice visible to the upload loop.
            await UpdatePelvatra_Arrangement();
            print_type = "INVOICE";

            await PrintReceiptAsync();

            // Stops the indicator that PrintReceiptAsync started.
            activ.IsRunning = false;




            // Resets the static per-sale amounts to "0.00" so the next sale starts from zero.
            Salesinfo_class._customername = "";
            Salesinfo_class.Discount = "0.00";
            total.Text = "0.00";
            Salesinfo_class.total_paid = "0.00";
            Salesinfo_class.current_balance = "0.00";
            Salesinfo_class.previous_balance = "0.00";
            Salesinfo_class.total_balance = "0.00";
            // Deleteall empties StaffTable and resets the on-screen totals.
            await Deleteall();
        }


        /// <summary>
        /// Posts the username and company id to Url3. A failure is shown to the user and is not
        /// returned, so callers carry on either way.
        /// </summary>
        public async Task insertpay_arrangement_method()
        {
            // Create the HttpClient instance with cookie handling
            var client = new HttpClient();

            try
            {
                // Prepare data to be sent to MySQL
                var data = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,




                };

                // Serialize your data object into JSON
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                // Send the HTTP POST request
                HttpResponseMessage response = await client.PostAsync(Url3, content);

                // Check if the request was successful
                if (!response.IsSuccessStatusCode)
                {
                    // A non-success status shows this code. Exceptions are caught below and show
                    // their message instead.
                    await DisplayAlert("Contact your software vendor", "Error code IPAM 00218", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("error code 786", $"{ex.Message}", "OK");
            }
        }
        /// <summary>
        /// Posts the invoice number, amount paid, total payable and customer to Url4. total_payable
        /// is the value OnAppearing copied from the total label. Failures are only shown as alerts.
        /// </summary>
        public async Task update_arrangement_method()
        {
            try
            {
                // Create the HttpClient instance with cookie handling
                var client = new HttpClient();

                // Prepare data to be sent to MySQL
                var data = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,
                    invoiceno = EnterList_Class.invoiceno,
                    amountpaid = Salesinfo_class.total_paid,
                    totalpayable = Salesinfo_class.total_payable,
                    _customername = Salesinfo_class._customername,





                };

                // Serialize your data object into JSON
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                // Send the HTTP POST request
                HttpResponseMessage response = await client.PostAsync(Url4, content);

                // Check if the request was successful
                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM 00117", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("error code 786", $"{ex.Message}", "OK");
            }
        }
        /// <summary>
        /// Sends the invoice header from save_table, which must already be filled, and returns true
        /// only for a success status code. Network or serialisation exceptions return false instead
        /// of propagating.
        /// </summary>
        public async Task<bool> insertintosales()
        {
            try
            {
                var client = new HttpClient();
                // Serialize your data object into JSON
                var cache_header = new
                {
                    invoiceno = save_table.invoiceno,
                    users = save_table.users,
                    companyxid = CompanyInfoClass.companyxid_class,
                    totalpayable = save_table.totalpayable,

                };

                var content = new StringContent(JsonConvert.SerializeObject(new { jsonData = cache_header }), Encoding.UTF8, "application/json");

                // Send the HTTP POST request
                HttpResponseMessage response = await client.PostAsync(Url2, content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the _save copies of one invoice that are in "started" or "done" state. Rows in
        /// any other state are kept, and errors are swallowed.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync_save(string invoiceNo)
        {

            try
            {
                await Task.Run(() =>
                {
                    _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == invoiceNo && (x.accounttype == "started" || x.accounttype == "done"))
                        .Delete();
                });
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Deletes one invoice's local rows in "started" or "done" state. The upload loop calls it
        /// only after the lines and header were accepted.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync(string invoiceNo)
        {

            try
            {
                await Task.Run(() =>
                {
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                        .Where(x => x.invoiceno == invoiceNo && (x.accounttype == "started" || x.accounttype == "done"))
                        .Delete();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores in uniqueInvoiceCount the number of distinct invoice numbers whose rows are
        /// "done". On error it shows an alert, and the field keeps its previous value.
        /// </summary>
        private async Task ShowRecordCount()
        {
            try
            {

                uniqueInvoiceCount = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                         .Where(record => record.accounttype == "done")
                         .Select(record => record.invoiceno)
                         .Distinct()
                         .Count();


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }





        /// <summary>
        /// Removes only the first StaffTable row with this exact FullName, so duplicates beyond the
        /// first stay.
        /// </summary>
        private void DeleteRecord(string fullName)
        {
            var recordToDelete = _sqLiteConnection.Table<StaffTable>().FirstOrDefault(r => r.FullName == fullName);
            if (recordToDelete != null)
            {
                _sqLiteConnection.Delete(recordToDelete);
            }
        }



        /// <summary>
        /// Lays out StaffTable rows newest-first, two per list row. For example, five records with
        /// IDs 5 to 1 become (5,4), (3,2) and (1, blank).
        /// </summary>
        private async Task RefreshListView()
        {
            var records = _sqLiteConnection.Table<StaffTable>().OrderByDescending(x => x.ID).ToList();

            // Pair up two records per row
            var twoCardsList = new List<TwoCardsRow>();
            for (int i = 0; i < records.Count; i += 2)
            {
                var row = new TwoCardsRow
                {
                    FullName1 = records[i].FullName,
                    Address1 = records[i].Address
                };

                // With an odd count, the last row gets empty strings for its second card instead
                // of nulls.
                if (i + 1 < records.Count)
                {
                    row.FullName2 = records[i + 1].FullName;
                    row.Address2 = records[i + 1].Address;
                }
                else
                {
                    row.FullName2 = "";
                    row.Address2 = "";
                }

                twoCardsList.Add(row);
            }
            await Task.CompletedTask; // Placeholder to satisfy async/await requirements
                                      // Update UI
            Device.BeginInvokeOnMainThread(() =>
            {
                // ItemsSource is set on the main thread because callers may reach this method from
                // background work.
                MyListView.ItemsSource = twoCardsList;
            });
        }
        /// <summary>
        /// Splits the search entry into item name and price, using the "-|-" separator. For
        /// example, "Rice. -|-12.50" gives the name "Rice" and the price 12.5. For "Rice -|- 12.50"
        /// the second split finds no ". -|-", so the name becomes the whole trimmed text.
        /// </summary>
        public async Task Getitemname()
        {
            // Waits 100 ms before reading the entry text.
            await Task.Delay(100);

            await Task.Run(() =>
            {
                string inputString = EntryFullName.Text;
                string[] stringseparators2 = new string[] { "-|-" };

                // Split the input string using the "-|-" delimiter
                var resultString = inputString.Split(stringseparators2, StringSplitOptions.RemoveEmptyEntries);

                // Split the first part using the ". " delimiter
                string[] stringseparators3 = new string[] { ". -|-" };
                var resultString2 = inputString.Split(stringseparators3, StringSplitOptions.RemoveEmptyEntries);

                // Exactly two pieces are required, so text with no separator or with two
                // separators falls to the else branch. There the whole text becomes the name and
                // the price becomes 0.
                if (resultString.Length == 2 && resultString2.Length > 0)
                {
                    string valueBeforeDelimiter = resultString2[0].Trim();
                    string priceString = resultString[1].Trim();

                    // The price is parsed with the current culture. Text that is not a number
                    // gives a price of 0 and keeps the name.
                    if (double.TryParse(priceString, out double numericValue))
                    {
                        // The label updates are posted to the main thread because this code runs
                        // inside Task.Run.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            unitprice.Text = numericValue.ToString();
                            itemname.Text = valueBeforeDelimiter;
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            unitprice.Text = "0";
                            itemname.Text = valueBeforeDelimiter;
                        });
                        Console.WriteLine($"Invalid price format in input: {priceString}");
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        unitprice.Text = "0";
                        itemname.Text = inputString; // Treat the input as description
                    });
                    Console.WriteLine($"Invalid input format: {inputString}");
                }
            });
        }


		/// <summary>
		/// Adds one numbered display line for the current item. The number comes from the highest
		/// SerialNumber, or 1 when the table is empty, and the stored serial is one higher. On an
		/// empty table the line is labelled "1." with serial 2, and the next line is labelled "2."
		/// with serial 3.
		/// </summary>
		public async Task insertintostafftable()
        {
            try
            {
				await Task.Run(() =>
				{
					int maxSerialNumber = _sqLiteConnection.Table<StaffTable>()
											 .Max(x => (int?)x.SerialNumber) ?? 1; // Handle case when no items are in the table


					// The invoice number is kept in Address, which insertstafftable and
					// UPdateStaffTable_save match on. The text after the last "=" is the amount
					// that Deleteselection subtracts.
					var record = new StaffTable
					{
						Address = EnterList_Class.invoiceno,
						SerialNumber = maxSerialNumber + 1,
						FullName = $"{maxSerialNumber}. {EntryFullName.Text} x {varqty} = {answer2}"
					};

					_sqLiteConnection.Insert(record);
				});

            }
            catch (SQLiteException sqlEx)
            {
                Console.WriteLine($"SQLite Exception: {sqlEx.ToString()}");
                await DisplayAlert("Error", $"Database error: {sqlEx.Message}", "OK");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"InsertStaffTable Exception: {ex.ToString()}");
                await DisplayAlert("Error", $"Failed to insert record: {ex.Message}", "OK");
            }
        }
		

        /// <summary>
        /// Adds the entered item as a sale line. It makes sure an invoice number exists, parses the
        /// name and price, multiplies by the quantity and adds the result to the subtotal. It then
        /// writes the display line and both arrangement rows before resetting the inputs. Any
        /// exception shows an alert and stops the rest of the steps.
        /// </summary>
        public async Task Enterlist()
        {
            try
            {
                if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
                {
                    await GenerateRandomInvoiceNumber();
                }


                await Getitemname();

                // Ensure qty is valid; default to 1 if empty or invalid
                if (string.IsNullOrEmpty(qty.Text) || qty.Text=="Qty")
                {
                    varqty = 1; // Default to 1
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        qty.Text = "1"; // Update the qty field
                    });
                   
                }
                else if (!double.TryParse(qty.Text, out varqty))
                {
                    await DisplayAlert("Error", "Invalid quantity format.", "OK");
                    return;
                }

                // Ensure unitprice is valid; default to 0 if empty or invalid
                double price;
                // A missing or unparsable price becomes 0, so the line is still added with a zero
                // amount.
                if (string.IsNullOrEmpty(unitprice.Text) || !double.TryParse(unitprice.Text, out price))
                {
                    price = 0.0;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        unitprice.Text = "0"; // Update the unitprice field
                    });
                    Console.WriteLine("Invalid unit price format, defaulting to 0.");
                }

                // Calculate the answer
                double answer = varqty * price;
                // The "N" format gives two decimals and group separators. For example, quantity 3
                // at 12.5 gives 37.5, shown as "37.50". This text appears in the display line and
                // is parsed back later.
                answer2 = answer.ToString("N");

                EnterList_Class.unittotal = answer.ToString("N");

                // Update the subtotal
                if (!double.TryParse(subtotal.Text, out double currentSubtotal))
                {
                    currentSubtotal = 0.0; // Default to 0 if subtotal is invalid
                }

                double newSubtotal = currentSubtotal + answer;
                Device.BeginInvokeOnMainThread(() =>
                {
                    subtotal.Text = newSubtotal.ToString("N");
                    total.Text = subtotal.Text;
                });
               

                // Save current date and insert into staff table
                EnterList_Class.currentDate = DateTime.Now;
                // The display line is written first, then the main arrangement row, then its _save
                // copy. All of them read the static values and labels set above.
                await insertintostafftable();

                // Save to Pelvatra arrangement
                await SavePelvatra_Arrangement();
                await SavePelvatra_Arrangement_save();

                // Refresh ListView
                await RefreshListView();
                // Resets the entry and quantity so the next item starts from defaults.
                Device.BeginInvokeOnMainThread(() =>
                {
                    EntryFullName.Text = "Search";
                    qty.Text = "1";
                });
               
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Enterlist Exception: {ex.ToString()}");
                await DisplayAlert("Error", $"Failed to add item: {ex.Message}", "OK");
            }
        }

        /// <summary>
        /// Rebuilds the StaffTable display lines for the current invoice from StaffTable_save. Each
        /// copied record's description overwrites the totals, so the last record's value is the one
        /// left on screen. SerialNumber is not copied. Errors are rethrown to the caller.
        /// </summary>
        private async Task insertstafftable()
        {
             try
                {
					await Task.Run(() =>
					{
						// Iterate over saved records in the database
						foreach (var record in _sqLiteConnection.Table<StaffTable_save>().Where(x => x.Address == EnterList_Class.invoiceno).ToList())
						{
							var record2 = new StaffTable
							{
								Address = record.Address,
								FullName = record.FullName,
							};

							// Insert the updated record
							_sqLiteConnection.Insert(record2);

							Device.BeginInvokeOnMainThread(() =>
							{
								total.Text = record.description ?? "0.00";
								subtotal.Text = record.description ?? "0.00";
							});
						}

					});
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void DeletePelvatra_Arrangement()
        {
           
        }

        /// <summary>
        /// Opens the menu page. Navigation errors are ignored.
        /// </summary>
        private async void ButtonMenu_OnClicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new MenuPage());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Writes one sale line for the current invoice. accounttype is left unset, so the upload
        /// loop ignores the row until UpdatePelvatra_Arrangement marks it "done". totalpayable
        /// holds the running total at the moment the item was added.
        /// </summary>
        public async Task SavePelvatra_Arrangement()
        {

            var pelvatra_arrangement = new pelvatra_acct_arrangement
            {
                companyx = CompanyInfoClass.companyx_class!,
                clientname = clientname.Text!,
                users = UserInfo_Class.username!,
                companyxid = CompanyInfoClass.companyxid_class!,
                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text!,
                totalpayable = total.Text!,
                description2 = itemname.Text!,
                unitprice = unitprice.Text,
            };

            await Task.Run(() =>
            {
                return _sqLiteConnection.Insert(pelvatra_arrangement);
            });
        }
        /// <summary>
        /// Writes the same line into the _save table, which the cleanup and restore paths work on.
        /// </summary>
        public async Task SavePelvatra_Arrangement_save()
        {

            var pelvatra_arrangement = new pelvatra_acct_arrangement_save
            {
                companyx = CompanyInfoClass.companyx_class!,
                clientname = clientname.Text!,
                users = UserInfo_Class.username!,
                companyxid = CompanyInfoClass.companyxid_class!,
                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text!,
                totalpayable = total.Text!,
                description2 = itemname.Text!,
                unitprice = unitprice.Text,
            };

            await Task.Run(() =>
            {
                return _sqLiteConnection.Insert(pelvatra_arrangement);
            });
        }
        /// <summary>
        /// Finalises every row of the current invoice by storing the payment type in barcode,
        /// setting the status to "done" and overwriting totalpayable with the final total. This is
        /// the step that hands the invoice to the uploader.
        /// </summary>
        public async Task UpdatePelvatra_Arrangement()
        {

            // Use Task.Run to ensure thread safety
            await Task.Run(() =>
            {
                //Retrieve the list of records to be updated based on the condition
                List<pelvatra_acct_arrangement> recordsToUpdate =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(x => x.invoiceno == EnterList_Class.invoiceno).ToList();

                // Modify the retrieved records as needed
                foreach (var record in recordsToUpdate)
                {
                    record.barcode = EnterList_Class.paymenttype;
                    record.accounttype = "done";
                    record.totalpayable = total.Text;
                }

                // Update the modified records in the database
                return _sqLiteConnection.UpdateAll(recordsToUpdate);
            });
        }

        /// <summary>
        /// Moves every row of selectedInvoiceNo2 to "started", which keeps those rows out of the
        /// upload loop's selection.
        /// </summary>
        public async Task UpdatePelvatra_Arrangement_beforeposting()
        {

            // Use Task.Run to ensure thread safety
            await Task.Run(() =>
            {
                // Retrieve the list of records to be updated based on the condition
                List<pelvatra_acct_arrangement> recordsToUpdate =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(x => x.invoiceno == selectedInvoiceNo2).ToList();

                // Modify the retrieved records as needed
                foreach (var record in recordsToUpdate)
                {
                    record.accounttype = "started";
                }

                // Update the modified records in the database
                return _sqLiteConnection.UpdateAll(recordsToUpdate);
            });
        }


        /// <summary>
        /// Applies the same finalising changes to the _save copies and logs whether any row
        /// changed.
        /// </summary>
        public async Task UpdatePelvatra_Arrangement_save()
        {

            // Use Task.Run to ensure thread safety
            int rowsUpdated = await Task.Run(() =>
            {
                // Retrieve the list of records to be updated based on the condition
                List<pelvatra_acct_arrangement_save> recordsToUpdate =
                    _sqLiteConnection.Table<pelvatra_acct_arrangement_save>().Where(x => x.invoiceno == EnterList_Class.invoiceno).ToList();

                // Modify the retrieved records as needed
                foreach (var record in recordsToUpdate)
                {
                    record.barcode = EnterList_Class.paymenttype;
                    record.accounttype = "done";
                    record.totalpayable = total.Text;
                }

                // Update the modified records in the database
                return _sqLiteConnection.UpdateAll(recordsToUpdate);
            });

            // Check the result
            if (rowsUpdated > 0)
            {
                Console.WriteLine("Update successful!");
            }
            else
            {
                Console.WriteLine("No records were updated.");
            }
        }
        /// <summary>
        /// Stores the current total in each saved display line's description, which
        /// insertstafftable later reads back into the total labels. Address is set to the value it
        /// was just matched on.
        /// </summary>
        public async Task UPdateStaffTable_save()
        {
            // Use Task.Run to ensure thread safety
            int rowsUpdated = await Task.Run(() =>
            {
                // Retrieve the list of records to be updated based on the condition
                List<StaffTable_save> recordsToUpdate =
                    _sqLiteConnection.Table<StaffTable_save>().Where(x => x.Address == EnterList_Class.invoiceno).ToList();

                // Modify the retrieved records as needed
                foreach (var record in recordsToUpdate)
                {
                    record.description = total.Text;
                    record.Address = EnterList_Class.invoiceno;
                }

                // Update the modified records in the database
                return _sqLiteConnection.UpdateAll(recordsToUpdate);
            });

            // Check the result
            if (rowsUpdated > 0)
            {
                Console.WriteLine("Update successful!");
            }
            else
            {
                Console.WriteLine("No records were updated.");
            }
        }



        /// <summary>
        /// Writes the same sale line into a third table, pelvatra_acct_arrangement2.
        /// </summary>
        public async Task SavePelvatra_Arrangement2()
        {

            var pelvatra_arrangement2 = new pelvatra_acct_arrangement2
            {
                companyx = CompanyInfoClass.companyx_class!,
                clientname = clientname.Text!,
                users = UserInfo_Class.username!,
                companyxid = CompanyInfoClass.companyxid_class!,
                invoiceno = EnterList_Class.invoiceno,
                ddate = EnterList_Class.currentDate,
                unittotal = EnterList_Class.unittotal,
                unitqty = qty.Text!,
                totalpayable = total.Text!,
                description2 = itemname.Text!,
                unitprice = unitprice.Text,
            };

            await Task.Run(() =>
            {
                return _sqLiteConnection.Insert(pelvatra_arrangement2);
            });
        }





        /// <summary>
        /// Only the left card's FullName1 of the selected row is passed on for deletion.
        /// </summary>
        public async void ButtonDeleteOnClicked(object sender, EventArgs e)
        {
            // Handle the delete logic here
            var selectedItem = MyListView.SelectedItem as TwoCardsRow;
            if (selectedItem != null)
            {
                await Deleteselection(selectedItem.FullName1);

            }
            else
            {
                await DisplayAlert("No Selection", "Please select a record to delete.", "OK");
            }

        }


        /// <summary>
        /// Removes one display line and subtracts its amount from the subtotal. For example,
        /// deleting "2. Rice x 3 = 37.50" from a subtotal of "100.00" leaves "62.50". An amount
        /// that cannot be parsed counts as 0.
        /// </summary>
        public async Task Deleteselection(string fullName)
        {
            try
            {
                var recordToDelete = _sqLiteConnection.Table<StaffTable>().FirstOrDefault(r => r.FullName == fullName);
                if (recordToDelete != null)
                {
                    _sqLiteConnection.Delete(recordToDelete);
                    // The deleted line's amount, after its "=", comes off the totals; the other lines stay.
                    double.TryParse(subtotal.Text, out double currentSubtotal);
                    double.TryParse(fullName.Substring(fullName.LastIndexOf('=') + 1), out double amount);
                    subtotal.Text = (currentSubtotal - amount).ToString("N");
                }

                // total is reset to subtotal and others to zero even when no matching line was
                // found.
                total.Text = subtotal.Text;
                others.Text = "0.00";

                await RefreshListView();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"Failed to delete record: {ex.Message}", "OK");
            }
        }


        /// <summary>
        /// Empties StaffTable and zeroes the three total labels before refreshing. Errors are
        /// ignored, so a failure leaves the list as it was.
        /// </summary>
        public async Task Deleteall()
        {
            try
            {
                _sqLiteConnection.DeleteAll<StaffTable>();


                total.Text = "00.00";
                subtotal.Text = "0.00";
                others.Text = "0.00";
                await RefreshListView();
            }
            catch (Exception)
            {
            }
        }

    }
}
