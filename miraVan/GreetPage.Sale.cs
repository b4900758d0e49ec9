/*
 * Runs the sale screen: it builds an invoice line by line in local SQLite, prints a receipt to a
 * Bluetooth printer, and uploads finished invoices to a web service in the background. Enterlist
 * turns the picked item text into a name, price and line total, then writes the line to StaffTable
 * and the arrangement tables. Printing reads StaffTable back into ESC/POS text for the saved paper
 * width. A three-second timer runs the uploader, which claims each invoice by moving its rows from
 * "done" to "started", posts every line and then a summary, and deletes the rows on success or
 * moves them back to "done" for the next tick. Sale state is shared through static holder classes
 * and page fields, so the order in which these methods run matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Http;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using static miraVan.GreetPage2;
using miraVan.Models;
using System.Net.Http.Headers;
using miraVan.Classes;
using Xamarin.Essentials;
namespace miraVan
{
    public partial class GreetPage : ContentPage
    {
        public async Task blockpage_method()
        {
            // A fresh completion source is made for each popup, so an earlier, already completed
            // task can't let this wait finish at once.
            _pageClosedTCS = new TaskCompletionSource<bool>();
            await Navigation.PushModalAsync(new GreetPage2(_pageClosedTCS), false);
            // Stops here until the task handed to GreetPage2 is completed, so the item choice
            // below is read only after the popup has finished with it.
            await _pageClosedTCS.Task;
            Device.BeginInvokeOnMainThread(() =>
            {
                EntryFullName.Text = insert_inventory_class.description2;
            });
            // Only a real choice adds a line: an empty value or the "Search" placeholder means
            // nothing was picked, so the entry is updated but no item is added.
            if (!string.IsNullOrEmpty(insert_inventory_class.description2) && insert_inventory_class.description2 != "Search")
            {                
                await Enterlist();
                await resetQty();
                // forpop is cleared after the line is added; Getitemname reads description2
                // directly only while forpop is "yes".
                insert_inventory_class.forpop = "";
            }
        }
       /// <summary>
       /// Uploads every local invoice whose rows are in the "done" state. Each invoice goes up as
       /// one POST per line, then one summary POST through insertintosales. Its rows are deleted
       /// only when all of these succeed. If any POST fails, the invoice is moved back to "done"
       /// and the whole run stops. The next timer tick tries again.
       /// </summary>
       public async Task InsertDataFromSQLiteToWebService_internet()
        {
            // When offline, the method returns without touching the gate, so no rows change state.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                return;

            // A zero timeout makes this a try-lock: if a run still holds the gate when the timer
            // fires again, the new tick returns at once instead of queueing behind it.
            if (!await _uploadGate.WaitAsync(0))
                return;

            try
            {
                while (true)
                {
                    // Recounts the distinct "done" invoice numbers into uniqueInvoiceCount; the
                    // outer loop ends when none are left.
                    await ShowRecordCount();
                    if (uniqueInvoiceCount <= 0)
                        break;

                    while (true)
                    {
                        // Takes the first invoice that still has "done" rows. Claimed invoices are
                        // in "started", so this query does not return them again.
                        string invoiceNo = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                            .Where(x => x.invoiceno != null && x.accounttype == "done")
                            .Select(x => x.invoiceno)
                            .FirstOrDefault();

                        if (string.IsNullOrEmpty(invoiceNo))
                            break;

                        // Loads the full set of "done" rows for this invoice before they are
                        // claimed, so each row is sent once as it stood at this point.
                        var lines = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                            .Where(x => x.invoiceno == invoiceNo && x.accounttype == "done")
                            .ToList();

                        if (lines.Count == 0)
                            continue;

                        // lock the invoice to "started" before upload so it can't be picked again
                        try
                        {
                            // Moves only rows that are still "done", so the later rollback and
                            // delete match exactly the rows claimed here. Errors are swallowed and
                            // the upload goes ahead anyway.
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "started", invoiceNo, "done");
                        }
                        catch
                        {
                        }

                        // Becomes false if any line gets a non-success status or throws. The loop
                        // still posts the remaining lines, so one failed line does not stop the
                        // others from being sent.
                        bool allLinesOk = true;

                        // Each row is posted as its own request. The customer name, company id and
                        // username come from shared session values, not from the row itself.
                        foreach (var r in lines)
                        {
                            // strip internal fields before sending to the server
                            var lineForServer = new
                            {
                                unitprice = r.unitprice,
                                unitqty = r.unitqty,
                                unittotal = r.unittotal,
                                totalpayable = r.totalpayable,
                                description2 = r.description2,
                                ddate = r.ddate.ToString("yyyy-MM-dd"),
                                invoiceno = r.invoiceno,
                                companyxid = CompanyInfoClass.companyxid_class,
                                username = UserInfo_Class.username,
                                customername = string.IsNullOrEmpty(Salesinfo_class._customername) ? "General Customer" : Salesinfo_class._customername,
                                companyx = r.companyx
                            };

                            var httpClient = new HttpClient();
                            var url = CompanyInfoClass.ServerUrl("https://www.salesapi.example/salesinsert2026.ashx");
                            // The server expects the line wrapped in a "newin" property, the same
                            // envelope insertintosales uses for the summary.
                            var data = new { newin = lineForServer };
                            using (var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"))
                            {
                                try
                                {
                                    using (var response = await httpClient.PostAsync(url, content))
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

                        // only touch the summary table on a fully confirmed upload
                        bool transactionOk = false;
                        // The summary is posted only after every line has succeeded. Its total is
                        // the first row's totalpayable, so all rows of one invoice are taken to
                        // carry the same invoice total.
                        if (allLinesOk)
                        {
                            // insertintosales reads these fields from save_table, so they must be
                            // set before it is called.
                            save_table.invoiceno = invoiceNo;
                            save_table.users = UserInfo_Class.username;
                            save_table.totalpayable = lines.First().totalpayable;

                            try
                            {
                                transactionOk = await insertintosales();
                            }
                            catch
                            {
                                transactionOk = false;
                            }
                        }

                        // Both the lines and the summary must succeed before the local rows are
                        // deleted; a partial upload keeps the rows.
                        if (allLinesOk && transactionOk)
                        {
                            // Removes the invoice's rows in either state, so the rows claimed as
                            // "started" above are cleared too.
                            await DeleteSelectedInvoicesAsync(invoiceNo);
                        }
                        else
                        {
                            // either some line failed or the transaction row write failed – flip back so it's retried, never orphaned
                            try
                            {
                                _sqLiteConnection.Execute(
                                    "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                    "done", invoiceNo, "started");
                            }
                            catch
                            {
                            }
                            // the next timer tick retries it
                            return;
                        }
                    }

                    // Recounts before the outer loop checks again, to pick up invoices that
                    // reached "done" during this pass.
                    await ShowRecordCount();
                }
            }
            finally
            {
                // Releasing in finally frees the gate even when a step throws, so later ticks are
                // not locked out.
                _uploadGate.Release();
            }
        }

      
        /// <summary>
        /// Starts the three-second upload timer once per page instance; a later call returns while
        /// a timer already exists. dueTime 0 runs the first cycle at once. Callbacks run on
        /// thread-pool threads, and the gate in the upload method keeps them from overlapping.
        /// </summary>
        public void StartUploadTimer()
        {
            if (_uploadTimer != null)
                return;

            _uploadTimer = new Timer(
                async _ =>
                {
                    try
                    {
                        await InsertDataFromSQLiteToWebService_internet();
                    }
                    catch
                    {
                        // swallow so one bad cycle doesn't stop the timer from firing again
                    }
                },
                null,
                dueTime: 0,
                period: 3000
            );
        }
        /// <summary>
        /// Starts a second three-second timer on the same pattern for the saved-list upload. It
        /// runs alongside the main timer and has its own field, so each can be started once.
        /// </summary>
        public void StartUploadTimer_save()
        {
            if (_uploadTimer_save != null)
                return;
            _uploadTimer_save = new Timer(
                async _ =>
                {
                    try
                    {
                        await InsertDataFromSQLiteToWebService_savelist();
                    }
                    catch
                    {
                        // swallow so one bad cycle doesn't stop the timer from firing again
                    }
                },
                null,
                dueTime: 0,
                period: 3000
            );
        }

        /// <summary>
        /// Runs each time the page is shown. It starts the upload timers, checks expiry once, then
        /// either opens printer selection or finishes a pending print or save request and refreshes
        /// the item list, depending on print_request.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            uploadCheckbox.IsChecked = true;
            // The flag makes the cloud expiry check start only once. The call is not awaited, so
            // page setup carries on while it runs.
            if (!_expiryCheckedThisSession)
            {
                _expiryCheckedThisSession = true;
                CheckExpiryFromCloudAsync(); 
            }
            
            if (uploadCheckbox.IsChecked)
            {
                StartUploadTimer();
                // The saved-list uploader starts only when the cloud-save setting holds "checked".
                if (EnterList_Class.save_to_cloud == "checked")
                {
                    StartUploadTimer_save();
                }
            }


            // print_request works as a small state flag shared with other screens. "ready" opens
            // printer selection. "Print" and "Save" are settled here and then set to "Done".
            if (EnterList_Class.print_request == "ready")
            {
                await selectprinter();
            }
            else
            {
                // Copies the on-screen total into the shared sale state before any pending request
                // is handled.
                Salesinfo_class.total_payable = total.Text;
                if (EnterList_Class.print_request == "Print")
                {
                    EnterList_Class.print_request = "Done";
                }
                if(EnterList_Class.print_request == "Save")
                {
                    // save to stafftable
                    await insertstafftable();
                    EnterList_Class.print_request = "Done";
                }

                // Reloads the item list, so lines added or removed while away from the page appear
                // again.
                await RefreshListView();
                
            }
           

        }

        /// <summary>
        /// Gives a short press effect: the view dims and shrinks, then springs back over 70 ms and
        /// 120 ms, and full opacity is restored at the end.
        /// </summary>
        private async Task AnimatePress(View view)
        {
            view.Opacity = 0.8;
            await view.ScaleTo(0.88, 70);
            await view.ScaleTo(1, 120, Easing.SpringOut);
            view.Opacity = 1;
        }

        /// <summary>
        /// Cash checkout: makes sure there is an invoice number, prints, clears the save tables and
        /// then clears the invoice number, so the next sale gets a new one.
        /// </summary>
        private async void PrintTextButton_Clicked(object sender, EventArgs e)
        {
            await AnimatePress(PayCashContainer);
            // checkpost acts as a busy flag: it is false while a checkout runs, so a second tap is
            // refused until the flag is set back to true.
            if (checkpost == false)
            {
                await DisplayAlert("Wait", "Last Transaction is processing ", "ok");
                return;
            }

            checkpost = false;

            // Generate invoice number if not exists
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                await GenerateRandomInvoiceNumber();
            }

            // If no number could be made, the busy flag is reset before returning, so the button
            // still works.
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                checkpost = true;
                return;
            }

            if (clientname.Text == "" || clientname.Text == null)
            {
                clientname.Text = "General Customer";
            }

            // Set totals and payment method
            EnterList_Class.total = total.Text;
            EnterList_Class.paymenttype = "Cash";
            EnterList_Class.print_request = "Print";

            if (EnterList_Class.print_request == "Print")
            {
                // printdoc settles the sale, prints and resets totals. The save-table deletes come
                // after it, so the printed data is read before it is removed.
                await printdoc();
                await DeleteArrangementInvoiceno_Save();
                await DeleteStaffTable_Save();
                EnterList_Class.print_request = "Done";
                EnterList_Class.invoiceno = "";
            }
            checkpost = true;
        }

        /// <summary>
        /// Records the reprint choice in ReprintRequested and closes the popup; No_Clicked does the
        /// same with false.
        /// </summary>
        private async void Yes_Clicked(object sender, EventArgs e)
        {
            ReprintRequested = true;
            await Navigation.PopModalAsync();
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            ReprintRequested = false;
            await Navigation.PopModalAsync();
        }
        /// <summary>
        /// Left-pads text so it sits in the middle of a line of the given width; no spaces are
        /// added on the right. Example: "ABC" at width 10 gives (10-3)/2 = 3 spaces, so "   ABC".
        /// Text as long as the width or longer comes back trimmed but not cut, and blank or null
        /// text gives "".
        /// </summary>
        private string CenterText(string text, int width)
        {
            if (string.IsNullOrWhiteSpace(text)) return "";
            text = text.Trim();

            if (text.Length >= width)
                return text;

            int padding = (width - text.Length) / 2;
            return new string(' ', padding) + text;
        }

        /// <summary>
        /// Builds a 32-column receipt from the StaffTable rows, sends it to the Bluetooth printer
        /// when one is named, then opens the reprint popup with the same text. print_80mm follows
        /// the same steps at 48 columns.
        /// </summary>
        public async Task print58mm()
        {
          

            activ.IsRunning = true;
            // The rows are read on a background thread, ordered by ID so the receipt lists items
            // in the order they were added, and the result is set as the list source.
            var staffData = await Task.Run(() =>
                    _sqLiteConnection.Table<StaffTable>()
                        .OrderBy(x => x.ID)
                        .ToList());
            MyListView.ItemsSource = staffData;

            var staffList = MyListView.ItemsSource as List<StaffTable>;
            // The cast gets back the list just set as the source; if it is null, nothing is
            // printed and no popup is shown.
            if (staffList != null)
            {
                StringBuilder printText = new StringBuilder();

                // ESC/POS commands
                string boldOn = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x45, 0x01 });
                string boldOff = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x45, 0x00 });
                string normal = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x00 });
                string ultra = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x30 });
                string cut = Encoding.ASCII.GetString(new byte[] { 0x1D, 0x56, 0x00 });

                // 58mm ~ 32 chars
                string storeName = (CompanyInfoClass.companyx_class?.ToUpper() ?? "");
                // The store name is printed in the enlarged mode set by ultra, so it is limited to
                // 16 characters, half the 32 columns, before it is centred.
                int COLUMN_WIDTH1 = 16;
                if (storeName.Length > COLUMN_WIDTH1) storeName = storeName.Substring(0, COLUMN_WIDTH1);
                printText.AppendLine(ultra + boldOn + CenterText(storeName, COLUMN_WIDTH1) + boldOff + normal);
                if (!string.IsNullOrWhiteSpace(CompanyInfoClass.address_class))
                    printText.AppendLine(CenterText(CompanyInfoClass.address_class, 32));
                if (!string.IsNullOrWhiteSpace(CompanyInfoClass.telephone_class))
                    printText.AppendLine(CenterText(CompanyInfoClass.telephone_class, 32));

                printText.AppendLine(new string('=', 32));

                string invoice = EnterList_Class.invoiceno ?? "";
                string date = DateTime.Now.ToString("dd MMM yyyy hh:mm tt");
                string customer = string.IsNullOrEmpty(Salesinfo_class._customername) ? "General Customer" : Salesinfo_class._customername;

                // shorten invoice & date if needed
                if (invoice.Length > 19) invoice = invoice.Substring(0, 19);

                printText.AppendLine("Inv No : " + invoice);
                printText.AppendLine("Date   : " + date.Substring(0, Math.Min(date.Length, 19)));
                printText.AppendLine("Cust   : " + customer.ToUpper().Substring(0, Math.Min(customer.Length, 19)));
                printText.AppendLine(new string('=', 32));
                printText.AppendLine("");

                // --- Items ---
                foreach (var staff in staffList)
                {
                    // Each StaffTable row's FullName already holds the whole item text from
                    // insertintostafftable, so it is printed as one line cut to the paper width,
                    // followed by a blank line.
                    string nameText = staff.FullName ?? "";
                    if (nameText.Length > 32) nameText = nameText.Substring(0, 32);
                    printText.AppendLine(nameText);
                    printText.AppendLine("");
                }


                printText.AppendLine(new string('=', 32));

                // TOTAL AMOUNT
                string totalAmountStr = "N" + subtotal.Text;
                // 18 columns for the label plus 14 for the right-aligned amount fill the 32-column
                // line exactly; an amount longer than 14 pushes the line past the edge.
                printText.AppendLine(boldOn + "TOTAL AMOUNT".PadRight(18) + totalAmountStr.PadLeft(14) + boldOff);
                printText.AppendLine(new string('=', 32));
                printText.AppendLine("Served By : " + username.Text);
                printText.AppendLine("");

                // Footer
                printText.AppendLine(CenterText("THANK YOU FOR YOUR PATRONAGE", 32));
                printText.AppendLine(CenterText("Powered By: tillpoint.example", 32));
                printText.AppendLine("");
                printText.AppendLine("");
                printText.AppendLine("");
                printText.AppendLine("");
                // The text ends with the cut sequence after four blank lines that feed the paper.
                printText.Append(cut);                // Send to Bluetooth printer
                // Printer selection runs after the text is built. Sending happens only if
                // selection leaves a name in printerNameEntry; otherwise the text still goes to
                // the reprint popup.
                await selectprinter();
                var finalText = printText.ToString();
                if (!string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    var printerService = DependencyService.Get<IBluetoothPrinterService>();
                    try
                    {
                        printerService.PrintText(finalText);
                    }
                    catch (Exception ex)
                    {
                        // After a print error the method returns before resetting the client name
                        // and before the reprint popup.
                        await DisplayAlert("Printing error", ex.Message, "OK");
                        return;
                    }
                }
               
                clientname.Text = "General Customer";
                await Navigation.PushModalAsync(new ReprintPopup(finalText));

            }
            return;
        }
        /// <summary>
        /// Returns the paper type stored on the PrinterTable row whose description is
        /// "set_printer". A missing row, an empty value or a read error all give "80mm".
        /// </summary>
        public string GetSavedPaperSize()
        {
            try
            {
                var d = _sqLiteConnection.Table<PrinterTable>()
                                         .FirstOrDefault(x => x.paperdescription == "set_printer");
                if (d != null && !string.IsNullOrEmpty(d.papertype))
                    return d.papertype; // "58mm" or "80mm"
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error reading paper size: " + ex.Message);
            }

            return "80mm"; // default fallback
        }

        public async Task PrintReceiptAsync()
        {
            string paper = GetSavedPaperSize();

            // Only the exact value "58mm" picks the narrow layout; any other stored value prints
            // at 80 mm.
            if (paper == "58mm")
                await print58mm();
            else
                await print_80mm();
        }

        public async Task print_80mm()
        {

            activ.IsRunning = true;
            var staffData = await Task.Run(() =>
                    _sqLiteConnection.Table<StaffTable>()
                        .OrderBy(x => x.ID)
                        .ToList());
            MyListView.ItemsSource = staffData;
            var staffList = MyListView.ItemsSource as List<StaffTable>;
            if (staffList != null)
            {
                StringBuilder printText = new StringBuilder();

                string boldOn = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x45, 0x01 }); // ESC E 1
                string boldOff = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x45, 0x00 }); // ESC E 0
                string normal = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x00 }); // normal size
                string medium = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x10 }); // double height
                string large = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x20 }); // double width
                string ultra = Encoding.ASCII.GetString(new byte[] { 0x1B, 0x21, 0x30 }); // double width + height
                string cut = Encoding.ASCII.GetString(new byte[] { 0x1D, 0x56, 0x00 });   // cut paper


                // Store Name (Uppercase, large)
                // ---- Store Name ----
                string storeName = (CompanyInfoClass.companyx_class?.ToUpper() ?? "");
                // At 48 columns, the enlarged store name is limited to 24 characters, half the
                // line width.
                int COLUMN_WIDTH1 = 24;
                if (storeName.Length > COLUMN_WIDTH1) storeName = storeName.Substring(0, COLUMN_WIDTH1);
                printText.AppendLine(ultra + boldOn + CenterText(storeName, COLUMN_WIDTH1) + boldOff + normal);

                // ---- Address ----
                if (!string.IsNullOrWhiteSpace(CompanyInfoClass.address_class))
                    printText.AppendLine(CenterText(CompanyInfoClass.address_class, 48));

                // ---- Phone ----
                if (!string.IsNullOrWhiteSpace(CompanyInfoClass.telephone_class))
                    printText.AppendLine(CenterText(CompanyInfoClass.telephone_class, 48));

                printText.AppendLine(new string('=', 48));

                // Invoice No / Date / Customer
                string invoice = EnterList_Class.invoiceno ?? "";
                string customer = string.IsNullOrEmpty(Salesinfo_class._customername) ? "General Customer" : Salesinfo_class._customername;

                // Unlike the 58 mm layout, the invoice number, date and customer are not shortened
                // here, so long values wrap on the printer.
                printText.AppendLine("Invoice No : " + invoice);
                printText.AppendLine("Date       : " + DateTime.Now.ToString("dd MMM yyyy hh:mm tt"));
                printText.AppendLine("Customer   : " + customer.ToUpper());

                printText.AppendLine(new string('=', 48));
                printText.AppendLine("");
                // Add items
                foreach (var staff in staffList)
                {
                    string nameText = staff.FullName ?? "";
                    if (nameText.Length > 48) nameText = nameText.Substring(0, 48);
                    printText.AppendLine(nameText);
                    printText.AppendLine("");
                }

                printText.AppendLine(new string('=', 48));

                // TOTAL AMOUNT
                string totalAmountStr = "N" + subtotal.Text;
                // 34 label columns plus 14 amount columns make up the 48-column line.
                printText.AppendLine(boldOn + "TOTAL AMOUNT".PadRight(34) + totalAmountStr.PadLeft(14) + boldOff);
                printText.AppendLine(new string('=', 48));
                printText.AppendLine("Served By : " + username.Text);


                printText.AppendLine("");

                // Footer
                printText.AppendLine(CenterText("THANK YOU FOR YOUR PATRONAGE", 48));
                printText.AppendLine(CenterText("Powered By: tillpoint.example", 48));
                printText.AppendLine("");
                printText.AppendLine("");
                printText.AppendLine("");
                printText.AppendLine("");
                printText.Append(cut);                // Send to Bluetooth printer
                await selectprinter();
                var finalText = printText.ToString();
                if (!string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    var printerService = DependencyService.Get<IBluetoothPrinterService>();
                    try
                    {
                        printerService.PrintText(finalText);
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Printing error", ex.Message, "OK");
                        return;
                    }
                }

                clientname.Text = "General Customer";
                await Navigation.PushModalAsync(new ReprintPopup(finalText));

            }
            return;
        }
        /// <summary>
        /// Wraps text in the bold-on and bold-off sequences, turned into a string with UTF-8; the
        /// 58 mm and 80 mm layouts build their own copies with ASCII instead.
        /// </summary>
        private string BoldText(string text)
        {
            byte[] boldOn = { 27, 69, 1 };  // Bold ON
            byte[] boldOff = { 27, 69, 0 }; // Bold OFF
            return Encoding.UTF8.GetString(boldOn) + text + Encoding.UTF8.GetString(boldOff);
        }

       
       
        /// <summary>
        /// Settles and prints the current sale. A "Close" payment type returns at once. A
        /// "Paylater" sale first posts the arrangement update and payment record. Then the local
        /// arrangement is updated, the receipt is printed for the saved paper size, and the sale
        /// totals and local list are reset.
        /// </summary>
        private async Task printdoc()
        {
            if (EnterList_Class.paymenttype == "Close") { return; }


            if (EnterList_Class.paymenttype_category == "Paylater")
            {
                await update_arrangement_method();

                await DisplayAlert("Transaction", "paylater yes 2", "OK");
                await insertpay_arrangement_method();

                // The category is cleared after use, so the next sale isn't treated as pay-later
                // by default.
                EnterList_Class.paymenttype_category = "";
            }
            await UpdatePelvatra_Arrangement();
            print_type = "INVOICE";
            await PrintReceiptAsync();

           
            // The busy indicator turned on by the print methods is turned off here, after printing
            // ends.
            activ.IsRunning = false;
            // Reset UI
            Salesinfo_class._customername = "";
            Salesinfo_class.Discount = "0.00";
            total.Text = "0.00";
            Salesinfo_class.total_paid = "0.00";
            Salesinfo_class.current_balance = "0.00";
            Salesinfo_class.previous_balance = "0.00";
            Salesinfo_class.total_balance = "0.00";
            // Deleteall runs after printing, which has already read StaffTable into the receipt.
            await Deleteall();


        }
       
        /// <summary>
        /// Posts the username and company id to Url3. It does nothing when offline, shows an error
        /// code when the status is not success, and shows the exception message when the request
        /// throws.
        /// </summary>
        public async Task insertpay_arrangement_method()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return;
                var client = new HttpClient();

                var postData = new
                {
                    username = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class
                };

                var jsonRequest = JsonConvert.SerializeObject(postData);
                var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");

                var response = await client.PostAsync(Url3, content);

                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM 00218", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("error code 786", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Posts the invoice number, amounts paid and payable, and customer name from the shared
        /// sale state to Url4, with the same offline and error handling as
        /// insertpay_arrangement_method.
        /// </summary>
        public async Task update_arrangement_method()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return;
                var client = new HttpClient();

                var postData = new
                {
                    username = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,
                    invoiceno = EnterList_Class.invoiceno,
                    total_paid = Salesinfo_class.total_paid,
                    total_payable = Salesinfo_class.total_payable,
                    customername = Salesinfo_class._customername
                };

                var jsonRequest = JsonConvert.SerializeObject(postData);
                var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");

                var response = await client.PostAsync(Url4, content);

                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM 00117", "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("error code 786", ex.Message, "OK");
            }
        }
        public async Task<bool> insertintosales()
        {
            try
            {
                // True only when the server accepted the summary; offline or on any error it is false.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return false;
                var client = new HttpClient();
                // Every value except the company id comes from save_table, so the caller must fill
                // it in first; the upload loop does this just before calling.
                var postData = new
                {
                    newin = new { invoiceno = save_table.invoiceno, users = save_table.users, companyxid = CompanyInfoClass.companyxid_class, totalpayable = save_table.totalpayable }
                };
                var jsonRequest = JsonConvert.SerializeObject(postData);
                var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(Url2, content);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }
     

        /// <summary>
        /// Deletes the saved-list rows of one invoice in either the "started" or "done" state. Any
        /// error is swallowed, so the caller cannot tell whether the rows were removed.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync_save(string invoiceNo)
        {
            try
            {
                await Task.Run(() =>
                {
                    _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == invoiceNo &&
                                    (x.accounttype == "started" || x.accounttype == "done"))
                        .Delete();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as the saved-list version but for pelvatra_acct_arrangement. It runs on a
        /// background thread and swallows errors, so rows that fail to delete stay in the table.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync(string invoiceNo)
        {
            try
            {
                await Task.Run(() =>
                {
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                        .Where(x => x.invoiceno == invoiceNo &&
                                    (x.accounttype == "started" || x.accounttype == "done"))
                        .Delete();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts the distinct invoice numbers that have "done" rows into uniqueInvoiceCount. If
        /// the query throws, the count keeps its last value and an alert is shown.
        /// </summary>
        private async Task ShowRecordCount()
        {
            try
            {
                uniqueInvoiceCount = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                             .Where(record => record.accounttype == "done")
                             .Select(record => record.invoiceno)
                             .Distinct() // Ensure unique values
                             .Count();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Removes the first StaffTable row with this serial number; if no row matches, nothing
        /// happens.
        /// </summary>
        private void DeleteRecord(int serialNumber)
        {
            var record = _sqLiteConnection.Table<StaffTable>().FirstOrDefault(r => r.SerialNumber == serialNumber);
            if (record != null)
            {
                _sqLiteConnection.Delete(record);
            }
        }
        /// <summary>
        /// Splits the picked item text into a name and a unit price on "-|-". Example: "Rice -|-
        /// 1,200.50 x 3" gives name "Rice" and price text "1,200.50". The " x " quantity part and
        /// the comma are removed, so the price is 1200.5. Text without the separator becomes the
        /// name with a price of "0", and price text that can't be parsed gives 0.
        /// </summary>
        public async Task Getitemname()
        {           
            await Task.Delay(100);
            EntryFullName.Text = insert_inventory_class.description2;
            await Task.Run(() =>
            {
                try
                {
                    string inputString;

                    // With forpop set to "yes", the value from the popup is used directly rather
                    // than the entry text.
                    if (insert_inventory_class.forpop == "yes")
                    {
                        inputString = insert_inventory_class.description2;
                    }
                    else
                    {
                        inputString = EntryFullName.Text;
                    }
                    if (string.IsNullOrWhiteSpace(inputString))
                    {
                        return;
                    }
                  
                    string[] parts = inputString.Split(new[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);

                    if (parts.Length >= 2)
                    {
                        string itemPart = parts[0].Trim();
                        string pricePart = parts[1].Trim();
                        int xIndex = pricePart.IndexOf(" x ");
                        // xIndex > 0 drops everything from " x " onward, keeping only the price.
                        if (xIndex > 0)
                        {
                            pricePart = pricePart.Substring(0, xIndex).Trim();
                        }
                        double numericValue = 0;
                        double.TryParse(pricePart.Replace(",", ""), out numericValue);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            unitprice.Text = numericValue.ToString();
                            itemname.Text = itemPart;
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            unitprice.Text = "0";
                            itemname.Text = inputString;                   
                        });
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
            // The labels above are posted to the main thread: let them land before the caller reads them.
            await Task.Yield();
        }
        public async Task insertintostafftable()
        {
            try
            {
                await Task.Run(() =>
                {
                    var maxSerial = _sqLiteConnection.Table<StaffTable>().Max(x => (int?)x.SerialNumber) ?? 1;

                    var mydata = new StaffTable
                    {
                        Address = EnterList_Class.invoiceno,
                        SerialNumber = maxSerial + 1,
                        FullName = maxSerial.ToString() + ". " + 
                        EntryFullName.Text + 
                        " x " + varqty.ToString() + 
                        " = " + answer2, 
                    };
                    _sqLiteConnection.Insert(mydata); // Insert into SQLite
                });
            }
            catch (SQLiteException ex)
            {
                Console.WriteLine("SQLite Exception: " + ex.ToString());
                await DisplayAlert("Error", "Database error: " + ex.Message, "OK");
            }
            catch (Exception ex)
            {
                Console.WriteLine("InsertStaffTable Exception: " + ex.ToString());
                await DisplayAlert("Error", "Failed to insert record: " + ex.Message, "OK");
            }
        }


        /// <summary>
        /// Adds one line to the current sale. It makes sure there is an invoice number, parses the
        /// item, works out the line total and adds it to the subtotal. Then it writes the line to
        /// StaffTable and both arrangement tables and refreshes the list. Any exception shows an
        /// alert.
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
                // An empty box or the "Qty" placeholder counts as 1. Text that can't be parsed
                // stops the add with an alert before anything is written.
                if (string.IsNullOrEmpty(qty.Text) || qty.Text == "Qty")
                {
                    Device.BeginInvokeOnMainThread(() => qty.Text = 1.ToString());

                    varqty = 1;
                }
                else if (!double.TryParse(qty.Text, out varqty))
                {
                    await DisplayAlert("Error", "Invalid quantity format.", "OK");
                    return;
                }

                // A price that is missing or can't be parsed becomes 0, so the line is still added
                // with a zero total.
                if (string.IsNullOrEmpty(unitprice.Text) || !double.TryParse(unitprice.Text, out double up))
                {
                    up = 0;
                    Device.BeginInvokeOnMainThread(() => unitprice.Text = "0");
                    Console.WriteLine("Invalid unit price format, defaulting to 0.");
                }

                // Example: quantity 2 at price 150 gives 300, kept as "300.00" with "N" formatting
                // in both answer2 and the shared unit total.
                double sum = varqty * up;
                answer2 = sum.ToString("N");
                EnterList_Class.unittotal = sum.ToString("N");
                // The subtotal label holds "N"-formatted text. Default double parsing accepts
                // group separators, so "1,000.00" reads back as 1000 and, with the 300 above,
                // becomes "1,300.00".
                if (!double.TryParse(subtotal.Text, out double currentSubtotal))
                {
                    currentSubtotal = 0;
                }

                double subtotal2 = currentSubtotal + sum;
                Device.BeginInvokeOnMainThread(() => subtotal.Text = subtotal2.ToString("N"));
                // This is posted after the subtotal update, so when the two run in order it copies
                // the new subtotal into the total.
                Device.BeginInvokeOnMainThread(() => total.Text = subtotal.Text);

                EnterList_Class.currentDate = DateTime.Now;
                // insertintostafftable reads answer2, varqty and EntryFullName, so it has to run
                // after they are set above and before the entry is reset to "Search".
                await insertintostafftable();

                // Insert into local pelvatra_acct_arrangement
                await SavePelvatra_Arrangement();
                await SavePelvatra_Arrangement_save();
                // The quantity just used is kept and put back in the box, so the next item starts
                // with the same quantity.
                selectedQty = varqty;
                await RefreshListView();
                Device.BeginInvokeOnMainThread(() => EntryFullName.Text = "Search");
                Device.BeginInvokeOnMainThread(() => qty.Text = selectedQty.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Enterlist Exception: " + ex.ToString());
                await DisplayAlert("Error", "Failed to add item: " + ex.Message, "OK");
            }
        }
    }
}
