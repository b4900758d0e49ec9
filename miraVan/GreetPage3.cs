/*
 * Runs a sales screen on a local SQLite database. The constructor copies company, printer and user
 * rows into shared static classes and clears working tables. Each time the page appears it starts
 * timer-driven uploaders and reloads the sales list. The uploaders move finished invoices from two
 * local arrangement tables to web services. Each one claims an invoice by switching its rows from
 * "done" to "started" and posts every line. A full success deletes or archives the invoice; a
 * failure switches the rows back to "done", so a later timer tick retries them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using miraVan.SQLite;
using miraVan.Models;
using miraVan.Views;
using System.Net;
using miraVan.Classes;
using Newtonsoft.Json;



namespace miraVan
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class GreetPage3 : ContentPage
    {
        /// <summary>
        /// Exposed as an ObservableCollection, so adding or removing items raises change
        /// notifications for anything bound to it.
        /// </summary>
        public ObservableCollection<SaleItem> Sales { get; } = new ObservableCollection<SaleItem>();

        private List<string> nameSuggestions;
        public bool _stopUploading { get; set; }
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Assigned once in the constructor and then used for every local read and write, including
        /// calls made from Task.Run and from timer callbacks on pool threads.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        public int uniqueInvoiceCount { get; set; }
        private double varqty;
        /// <summary>
        /// Recreated before each modal push and completed by OnPageBClosed, which lets paypage and
        /// paylater wait until the pushed page goes away.
        /// </summary>
        TaskCompletionSource<bool> PageClosedTask;
        public bool checkpost = true;
        private bool _isAutoRefreshing = false;
        private CancellationTokenSource _autoRefreshCts;
        private const int AutoRefreshIntervalSeconds = 10; // Adjust as needed
        
        TaskCompletionSource<bool> _pageClosedTCS;


        /// <summary>
        /// One-slot gate for the save-table uploader. It is taken with a zero timeout, so a timer
        /// tick that finds a run in progress returns at once instead of queuing.
        /// </summary>
        private readonly SemaphoreSlim _uploadGate_save = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null until StartUploadTimer_save runs. Keeping the reference is how later calls see that
        /// the timer already exists.
        /// </summary>
        private Timer _uploadTimer_save;
        /// <summary>
        /// Number of distinct invoice numbers in the save table whose rows are "started" or "done",
        /// as recomputed by ShowRecordCount_save.
        /// </summary>
        public int uniqueInvoiceCount_save { get; set; }
        /// <summary>
        /// Same zero-wait gate as _uploadGate_save, but for the main uploader.
        /// </summary>
        private readonly SemaphoreSlim _uploadGate = new SemaphoreSlim(1, 1);
        private Timer _uploadTimer;
        /// <summary>
        /// Static, so both uploaders and every instance of this page share one HttpClient.
        /// </summary>
        private static readonly HttpClient _salesHttpClient = new HttpClient();
        /// <summary>
        /// Expression-bodied, so CompanyInfoClass.ServerUrl is called again on every read instead
        /// of once.
        /// </summary>
        private static string Url3 => CompanyInfoClass.ServerUrl("https://www.sales-api.example/insert_into_payment_from_arrangement.asmx/Insertpay");

        private static string Url4 => CompanyInfoClass.ServerUrl("https://www.sales-api.example/update_arrangement.asmx/updatearrangement");

        private const int RequestBluetoothPermissionId = 0;
        public string selectedInvoiceNo2 { get; set; } // Property to hold the selected invoice number
        public string selectedInvoiceNo2_save { get; set; }

        /// <summary>
        /// Posting target for DeleteSelectedInvoicesAsync. Like the other URL properties, it is
        /// re-evaluated through CompanyInfoClass.ServerUrl on each read.
        /// </summary>
        private static string Url2 =>
        CompanyInfoClass.ServerUrl("https://www.sales-api.example/insertsales.asmx/Insertsales");

        public string deleteItemname { get; set; }
        public string print_type { get; set; }
        public string totalUnitPrice { get; set; }
        public string answer2 { get; set; }

        private int _alertCount = 0;


        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        /// <summary>
        /// Checks location by asking for a medium-accuracy fix. Returns true only if that request
        /// completes. Disabled services offer the platform's location settings, a permission
        /// refusal offers the app settings page, and any other exception shows its message; each of
        /// these returns false.
        /// </summary>
        private async Task<bool> EnsureLocationEnabledAsync()
        {
            try
            {
                // The returned location is discarded; only whether the call throws decides the
                // result.
                await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                return true;
            }
            catch (FeatureNotEnabledException)
            {
                if (await DisplayAlert("Location Disabled", "Location services are disabled. Would you like to open location settings?", "Settings", "Cancel"))
                {
                    // The null-conditional call means that when no ILocationSettingsService is
                    // registered, nothing opens and the method still returns false.
                    DependencyService.Get<ILocationSettingsService>()?.OpenLocationSettings();
                }
                return false;
            }
            catch (PermissionException)
            {
                if (await DisplayAlert("Permission Denied", "Location permissions are not granted. Would you like to open the app settings?", "Settings", "Cancel"))
                {
                    AppInfo.ShowSettingsUI();
                }
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"An error occurred while checking location: {ex.Message}", "OK");
                return false;
            }
        }

        /// <summary>
        /// Runs the setup steps in a fixed order inside one try, so a throw stops every later step
        /// and the page is still created with only the earlier steps done.
        /// </summary>
        public GreetPage3()
        {
            try
            {
                InitializeComponent();
                nameSuggestions = new List<string>();
                // Has to come before the loaders below, since each of them reads through this
                // connection.
                _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();

                // Not awaited, so its table read keeps running on a worker thread after the
                // constructor moves on, and its exceptions go to its own catch.
                LoadCompanyInfo();
                Deleteall();
                unitprice.Text = "0";
                // When a printer row exists, LoadPrinter also asks the Bluetooth service to select
                // that printer.
                LoadPrinter();
                LoadUser();
                DeletePelvatra_Arrangement();
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; nothing is shown to the user.
                Console.WriteLine($"Error : {ex.Message}");
            }
        }


        /// <summary>
        /// Sets companyx and companyxid on every row of pelvatra_acct_arrangement, since the
        /// statement has no WHERE clause. The values come from CompanyInfoClass, so they are only
        /// meaningful after LoadCompanyInfo has filled it.
        /// </summary>
        public async Task UpdatePelvatraCompanyFieldsAsync()
        {
            // Update pelvatra_acct_arrangement with the current company values
            await Task.Run(() =>
            {
                string sqlQuery = "UPDATE pelvatra_acct_arrangement SET companyx = ?, companyxid = ?";
                _sqLiteConnection.Execute(sqlQuery, CompanyInfoClass.companyx_class, CompanyInfoClass.companyxid_class);
            });
        }

        /// <summary>
        /// Asks the Bluetooth printer service to make the named printer current. Only when that
        /// succeeds does it read the current device back and show that device's Title. The Title,
        /// not the name passed in, is what ends up in the entry.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                if (DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName))
                {
                    // Get the current device information
                    miraVan.Models.DeviceInfo currentDevice = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();

                    // Update the printerNameEntry text with the selected printer name
                    if (currentDevice != null)
                    {
                        printerNameEntry.Text = currentDevice.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in SelectDevice method: {ex.Message}");
            }
        }

        

        /// <summary>
        /// Reads every companyinfo row on a worker thread and copies the first one into
        /// CompanyInfoClass, turning null columns into empty strings. With an empty table the
        /// static fields keep whatever values they already had.
        /// </summary>
        public async Task LoadCompanyInfo()
        {
            try
            {
                var companyRows = await Task.Run(() => _sqLiteConnection.Table<companyinfo>().ToList());
                if (companyRows.Any())
                {
                    var company = companyRows.First();
                    // companyxid_class becomes part of every generated invoice number and is sent
                    // by DeleteSelectedInvoicesAsync.
                    CompanyInfoClass.companyxid_class = company.companyxid ?? "";
                    CompanyInfoClass.companyx_class = company.companyx ?? "";
                    CompanyInfoClass.address_class = company.address ?? "";
                    CompanyInfoClass.telephone_class = company.telephone ?? "";
                    CompanyInfoClass.email_class = company.email ?? "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in Loading Company Info: {ex.Message}");
            }
        }
        /// <summary>
        /// Builds an invoice number from a random prefix, the company id and a timestamp down to
        /// ten-thousandths of a second. It stores the number in EnterList_Class.invoiceno and also
        /// returns it.
        /// </summary>
        public async Task<string> GenerateRandomInvoiceNumber()
        {
            try
            {
                // Get current date and time with high precision
                string invoicedate = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                // Random.Next excludes its upper bound, so the prefix runs from 1000 to 9998. For
                // example, 4821 with company id C7 gives "4821-C7-" followed by the 18-digit
                // timestamp.
                int invoicerand = new Random().Next(1000, 9999); // 4-digit random number
                EnterList_Class.invoiceno = $"{invoicerand}-{CompanyInfoClass.companyxid_class}-{invoicedate}";
                // Nothing here actually waits; the result is produced synchronously.
                await Task.CompletedTask; // Ensure the method is async
                return EnterList_Class.invoiceno;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in Generate InvoiceNumber method: {ex.Message}");
                // On failure the caller gets an empty string, and EnterList_Class.invoiceno is not
                // updated.
                return string.Empty;
            }
        }


        /// <summary>
        /// Inserts a SavePrinter row holding the entry text on a worker thread. Unlike Saveprinter,
        /// it keeps existing rows instead of clearing the table.
        /// </summary>
        public async Task SavePrinter()
        {
            try
            {
                var saveprinter = new miraVan.Models.SavePrinter()
                {
                    PrinterName = printerNameEntry.Text,
                };
                await Task.Run(() => _sqLiteConnection.Insert(saveprinter));
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in SaveUser(): {ex.Message}");
            }
        }


        /// <summary>
        /// Copies the first userinfo row into UserInfo_Class and the username label, with null
        /// columns becoming empty strings. With no rows, nothing changes.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                var userRows = _sqLiteConnection.Table<userinfo>().ToList();
                if (userRows.Any())
                {
                    var user = userRows.First();
                    // Both uploaders read UserInfo_Class.username as the posting user, so the
                    // value loaded here is what the server receives.
                    UserInfo_Class.username = user.username ?? "";
                    UserInfo_Class.password = user.password ?? "";
                    username.Text = user.username ?? "";
                }



            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in LoadUser method: {ex.Message}");


            }

        }

        /// <summary>
        /// Shows the first stored printer and tries to select it. With an empty table the entry is
        /// cleared and no device is selected.
        /// </summary>
        private void LoadPrinter()
        {
            try
            {
                var printerRows = _sqLiteConnection.Table<PrinterTable>().ToList();
                if (printerRows.Any())
                {
                    var printer = printerRows.First();

                    printerNameEntry.Text = printer.printername ?? "";
                    SelectDevice(printerNameEntry.Text);
                }
                else
                {

                    printerNameEntry.Text = "";


                }



            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in LoadPrinter method: {ex.Message}");


            }

        }
        
        /// <summary>
        /// Shows the new text, then replaces the stored printer with the current entry text.
        /// </summary>
        private void OnprinterNameEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var newText = e.NewTextValue; // The altered text
                                              // Perform the desired action with the newText
                DisplayAlert("Text Changed", "New text: " + newText, "OK");

                Saveprinter();

            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in OnprinterNameEntryTextChanged method: {ex.Message}");
            }

        }

        /// <summary>
        /// Keeps PrinterTable to a single row holding the entry's text.
        /// </summary>
        public void Saveprinter()
        {
            try
            {
                var printerRow = new PrinterTable()
                {
                    printername = printerNameEntry.Text,
                };
                // Clearing the table first leaves the new row as the only one, which is the row
                // LoadPrinter reads as the first.
                _sqLiteConnection.DeleteAll<PrinterTable>();

                // sqlite-net's Insert returns the number of rows added, so a non-zero value means
                // the row was stored.
                var id = _sqLiteConnection.Insert(printerRow);

                if (id != 0)
                {
                    var printerRows = _sqLiteConnection.Table<PrinterTable>()
                                             .OrderByDescending(x => x.ID)
                                             .ToList();

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in Saveprinter method: {ex.Message}");
            }

        }


        
        
        
        /// <summary>
        /// Parks the current sale. It runs four awaited table steps in order, then resets the
        /// shared totals, customer name and invoice number, and finally clears the working data. An
        /// exception at any point skips every later step, including the resets, and is only logged.
        /// </summary>
        public async Task save_records()
        {
            try
            {
                // A missing or empty customer name becomes "General Customer" before any table
                // step runs.
                if (clientname.Text == "" || clientname.Text is null)
                {
                    clientname.Text = "General Customer";

                }
                // OnAppearing acts only on "Print" and "Save", so setting "Done" makes the next
                // appearance take neither branch.
                EnterList_Class.print_request = "Done";
                EnterList_Class.total = total.Text;
                EnterList_Class.paymenttype = "Save";
                await DeleteStaffTable_Save();

                await  CopyStaffRecordsToSaveTableAsync();
                await UpdatePelvatra_Arrangement_save();

                await UPdateStaffTable_save();
                activ.IsRunning = false;
                Salesinfo_class._customername = "";
                Salesinfo_class.Discount = "0.00";
                total.Text = "0.00";
                Salesinfo_class.total_paid = "0.00";
                Salesinfo_class.current_balance = "0.00";
                Salesinfo_class.previous_balance = "0.00";
                Salesinfo_class.total_balance = "0.00";
                EnterList_Class.invoiceno = "";
                await Deleteall();





            }
            catch (Exception ex)
            {

                Console.WriteLine($"Error in save method: {ex.Message}");

            }


        }

        /// <summary>
        /// Completes PageClosedTask only once. The IsCompleted check prevents SetResult from
        /// throwing InvalidOperationException if Disappearing fires again for the same task.
        /// </summary>
        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Complete the task to indicate that Page B has closed
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        /// <summary>
        /// Publishes the total to EnterList_Class, pushes Sales_pay modally, and then waits until
        /// that page's Disappearing event completes the task.
        /// </summary>
        public async Task paypage()
        {
            PageClosedTask = new TaskCompletionSource<bool>();
            EnterList_Class.total = total.Text;
            var sales_pay = new Sales_pay();

            // Attach an event handler for when the popup page is dismissed
            sales_pay.Disappearing += OnPageBClosed;

            await Navigation.PushModalAsync(sales_pay);

            // Wait until the task completes indicating Page B has closed
            await PageClosedTask.Task;





        }

        
        
        /// <summary>
        /// Acts only on two values of EnterList_Class.paymenttype. "Paylater" pushes Pay_later and
        /// waits for it to disappear, "Paylater done" shows an alert, and any other value does
        /// nothing.
        /// </summary>
        public async Task paylater()
        {
            if (EnterList_Class.paymenttype == "Paylater")
            {
                PageClosedTask = new TaskCompletionSource<bool>();
                EnterList_Class.total = total.Text;
                var pay_later = new Pay_later();
                pay_later.Disappearing += OnPageBClosed;

                await Navigation.PushModalAsync(pay_later);

                // Wait until the task completes indicating Page B has closed
                await PageClosedTask.Task;
            }
            else if (EnterList_Class.paymenttype == "Paylater done")
            {
                await DisplayAlert("test", "yes", "ok");
            }

        }


        /// <summary>
        /// Unlike paypage, this returns as soon as the push completes, without waiting for the
        /// Discount page to close.
        /// </summary>
        public async Task Discount_method()
        {
            EnterList_Class.total = total.Text;
            await Navigation.PushModalAsync(new Discount());

        }


        /// <summary>
        /// Counts distinct invoice numbers, so several lines of one invoice count once. For
        /// example, two "done" rows for invoice A and one "started" row for B give a count of 2.
        /// </summary>
        private async Task ShowRecordCount_save()
        {
            try
            {
                uniqueInvoiceCount_save = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                                                                   .Where(record => record.accounttype == "started" || record.accounttype == "done")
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
        /// Calling this again does nothing once the timer exists. The callback first fires right
        /// away and then every 3000 ms on a pool thread.
        /// </summary>
        public void StartUploadTimer_save()
        {
            if (_uploadTimer_save != null) return;

            // The timer does not wait for the async callback to finish, so ticks can overlap; the
            // zero-wait gate inside the upload method turns overlapping ticks into immediate
            // returns.
            _uploadTimer_save = new Timer(async _ =>
            {
                // The catch stays inside the async callback so an exception cannot escape it.
                try { await InsertDataFromSQLiteToWebService_savelist(); }
                catch { /* swallow; page may be off-screen */ }
            },
            null,
            dueTime: 0,
            period: 3000);
        }

        /// <summary>
        /// Uploads finished invoices from the save table one at a time. Each line is sent as a form
        /// post, and an invoice is deleted locally only after every line was accepted. The first
        /// invoice that fails is rolled back and ends the run.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService_savelist()
        {
            // Acquiring the gate sits outside the try, so a run that fails to get the gate never
            // reaches the finally that releases it.
            if (!await _uploadGate_save.WaitAsync(0)) return;

            try
            {
                // Returning inside the try still goes through the finally, so the gate is released
                // when there is no internet.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;

                var client = _salesHttpClient;
                string insertUrl = CompanyInfoClass.ServerUrl("https://www.sales-api.example/salesinsert2022_save.ashx");

                while (true)
                {
                    await ShowRecordCount_save();
                    // The count includes invoices in "started" as well as "done", so the loop
                    // keeps going while one is in flight; the "done" lookup below, or a failed
                    // invoice, is what actually ends it.
                    if (uniqueInvoiceCount_save <= 0) break;

                    // Chooses the invoice of the lowest-sn "done" row, so older invoices are tried
                    // first.
                    var invoiceNo_save = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno != null && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .Select(x => x.invoiceno)
                        .Distinct()
                        .FirstOrDefault();

                    if (string.IsNullOrEmpty(invoiceNo_save)) break;

                    var lines = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == invoiceNo_save && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .ToList();

                    // An empty result means the rows changed state between the two queries, so the
                    // loop goes back and looks for an invoice again.
                    if (lines.Count == 0) continue;

                    // Mark as 'started' to avoid re-pick on next batch
                    try
                    {
                        // The claim matches only rows that are still "done", so each line goes
                        // from "done" to "started" in a single statement.
                        _sqLiteConnection.Execute(
                            "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                            "started", invoiceNo_save, "done");
                    }
                    catch { /* ignore */ }

                    bool allLinesOk = true;

                    foreach (var req in lines)
                    {
                        // ---------- Form-encoded payload ----------
                        var form = new Dictionary<string, string>
                        {
                            ["unitprice"] = req.unitprice ?? "",
                            ["unitqty"] = req.unitqty ?? "",
                            ["unittotal"] = req.unittotal ?? "",
                            ["totalpayable"] = req.totalpayable ?? "", // per-line payable from the sales row
                            ["description2"] = !string.IsNullOrEmpty(req.description2) ? req.description2 : (req.description ?? ""),
                            ["ddate"] = (req.ddate == default(DateTime)) ? "" : req.ddate.ToString("yyyy-MM-dd"),
                            ["invoiceno"] = req.invoiceno ?? "",
                            ["companyxid"] = req.companyxid ?? "",
                            ["users"] = UserInfo_Class.username ?? req.users ?? "",
                            ["clientname"] = string.IsNullOrWhiteSpace(req.clientname) ? "General Customer" : req.clientname,
                            ["companyx"] = req.companyx ?? ""
                        };

                        try
                        {
                            using (var content = new FormUrlEncodedContent(form))
                            using (var resp = await client.PostAsync(insertUrl, content))
                            {
                                // The first rejected line stops the remaining lines. Lines the
                                // server already accepted are posted again when the whole invoice
                                // is retried.
                                if (!resp.IsSuccessStatusCode)
                                {
                                    allLinesOk = false;
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            allLinesOk = false;
                            break;
                        }
                    }

                    var item_deleted = true;
                    if (allLinesOk && item_deleted)
                    {
                        // Only delete after success
                        await DeleteSelectedInvoicesAsync_save(invoiceNo_save);
                    }
                    else
                    {
                        // Roll back to 'done' so we retry later
                        try
                        {
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "done", invoiceNo_save, "started");
                        }
                        catch { /* ignore */ }
                        break; // the next tick retries it
                    }
                }
            }
            finally
            {
                _uploadGate_save.Release();
            }
        }

        /// <summary>
        /// Uploads the invoice named in Salesinfo_class._invoiceno by posting each of its "done"
        /// lines as JSON to Url2. If every line and the insertintosales summary succeed, those rows
        /// are marked "Archived" so no "done" query finds them again. Without internet it does
        /// nothing.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync()
        {
            // Check for internet connectivity
            var connectivity = Connectivity.NetworkAccess;
            if (connectivity == NetworkAccess.Internet)
            {
                string invoiceNo2 = Salesinfo_class._invoiceno;
                bool allLinesOk = false;

                try
                {
                    // Query the database
                    var arrangementTable = _sqLiteConnection.Table<pelvatra_acct_arrangement>();
                    var filteredData = await Task.Run(() => arrangementTable
                        .Where(x => x.invoiceno == invoiceNo2 && x.accounttype == "done")
                        .ToList());

                    // Starts true only when at least one line exists, so an empty invoice is never
                    // summarized or archived.
                    allLinesOk = filteredData.Any();
                    foreach (var item in filteredData)
                    {
                        // Create a client instance
                        var client = _salesHttpClient;

                        // Define URLs
                        var url = Url2;

                        // Serialize the item for the request body
                        var jsonContent = JsonConvert.SerializeObject(new
                        {

                           unitprice = item.unitprice,
                           unitqty = item.unitqty,
                           unittotal = item.unittotal,
                           totalpayable = Salesinfo_class.total_payable,
                           description2 = item.description2,
                           ddate = item.ddate.ToString("yyyy-MM-dd"),
                           invoiceno = item.invoiceno,
                           companyxid = CompanyInfoClass.companyxid_class,
                           users = UserInfo_Class.username,

                           clientname = string.IsNullOrEmpty(Salesinfo_class._customername) ? "Cash Customer" : Salesinfo_class._customername,
                           companyx = item.companyx
                        });


                        // Prepare the request content
                        var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");


                        try
                        {
                            // Initial post request
                            var primaryResponse = await client.PostAsync(url, content);
                            // The &= keeps the flag false after any failure, but the loop still
                            // posts the remaining lines.
                            allLinesOk &= primaryResponse.IsSuccessStatusCode;
                        }
                        catch
                        {
                            // Continue with the next item; the invoice stays unsent
                            allLinesOk = false;
                        }
                    }

                    if (allLinesOk)
                    {
                        // Runs once, after every line of the invoice was accepted.
                        save_table.invoiceno = invoiceNo2;
                        save_table.users = UserInfo_Class.username;
                        save_table.totalpayable = filteredData.First().totalpayable;
                        // The summary's result replaces the flag, so a failed summary also stops
                        // the archiving in the finally block.
                        allLinesOk = await insertintosales();
                        await Task.Delay(500);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Error : {ex.Message}");
                }
                finally
                {
                    // Only this invoice's "done" rows are archived, once all of it was uploaded.
                    if (allLinesOk)
                        _sqLiteConnection.Execute("UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE accounttype = ? AND invoiceno = ?", "Archived", "done", invoiceNo2);
                }
            }
        }



        public void StartUploadTimer()
        {
            if (_uploadTimer != null) return; // already running

            _uploadTimer = new Timer(async _ =>
            {
                try { await InsertDataFromSQLiteToWebService_internet(); }
                catch
                {
                    // swallow; do not stop the timer permanently, do not spam UI
                }
            },
            null,
            dueTime: 0,
            period: 3000);
        }

        /// <summary>
        /// Main uploader for pelvatra_acct_arrangement. It posts every line of a claimed invoice
        /// even after a failure. If all lines succeed and insertintosales returns true, it removes
        /// the invoice through DeleteSelectedInvoicesAsync(invoiceNoQuery). Any failure sets the
        /// claimed rows back to "done" and ends the run.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService_internet()
        {
            // single-run guard
            if (!await _uploadGate.WaitAsync(0)) return;

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return;

                while (true)
                {
                    await ShowRecordCount();
                    if (uniqueInvoiceCount <= 0) break;

                    // The inner loop drains every "done" invoice and the pass ends at a failed one.
                    // The outer loop recounts and ends once no "done" invoices remain.
                    while (true)
                    {
                        // get one invoice that's still "done"
                        var invoiceNoQuery = _sqLiteConnection
                                              .Table<pelvatra_acct_arrangement>()
                                              .Where(x => x.invoiceno != null && x.accounttype == "done")
                                              .Select(x => x.invoiceno)
                                              .FirstOrDefault();

                        if (string.IsNullOrEmpty(invoiceNoQuery)) break;

                        // fetch all lines for this invoice
                        var lines = _sqLiteConnection
                            .Table<pelvatra_acct_arrangement>()
                            .Where(x => x.invoiceno == invoiceNoQuery && x.accounttype == "done")
                            .ToList();

                        if (lines.Count == 0) continue;

                        // optimistically mark as 'started' to avoid duplicate picks
                        try
                        {
                            // Claims the invoice before posting so an overlapping pass looking for
                            // "done" rows won't pick it up as well.
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "started", invoiceNoQuery, "done");
                        }
                        catch
                        {
                            // if this fails, we may retry next loop; not fatal
                        }

                        bool allLinesOk = true;

                        // send each line; any failure marks the invoice for retry
                        foreach (var item in lines)
                        {
                            // clientname comes from the current shared state: the row holds the
                            // page's hidden label, not the sale's customer.
                            var clientunit = new
                            {
                                unitprice = item.unitprice,
                                unitqty = item.unitqty,
                                unittotal = item.unittotal,
                                totalpayable = item.totalpayable,
                                description2 = item.description2,
                                ddate = item.ddate.ToString("yyyy-MM-dd"),
                                invoiceno = item.invoiceno,
                                companyxid = item.companyxid,
                                users = item.users,
                                clientname = string.IsNullOrEmpty(Salesinfo_class._customername) ? "General Customer" : Salesinfo_class._customername,
                                companyx = item.companyx
                            };

                            var client = _salesHttpClient;
                            string url = CompanyInfoClass.ServerUrl("https://www.sales-api.example/salesinsert2022.asmx/Addsales");

                            // Wrapping the line in an anonymous object makes the body a single
                            // "clientunit" property holding the line's fields, for example
                            // {"clientunit":{"unitprice":...}}.
                            var jsonContent = JsonConvert.SerializeObject(new { clientunit });

                            using (var content = new StringContent(jsonContent, Encoding.UTF8, "application/json"))
                            {
                                try
                                {
                                    using (var resp = await client.PostAsync(url, content))
                                    {
                                        // Unlike the save-table uploader, a rejected line only
                                        // clears the flag; the remaining lines are still sent.
                                        if (!resp.IsSuccessStatusCode)
                                        {
                                            allLinesOk = false;
                                        }
                                    }
                                }
                                catch
                                {
                                    allLinesOk = false;
                                }
                            }
                        }

                        bool deleteall = false;
                        if (allLinesOk)
                        {
                            // These shared save_table fields are set to this invoice's number, the
                            // current user and the first line's totalpayable right before
                            // insertintosales runs.
                            save_table.invoiceno = invoiceNoQuery;
                            save_table.users = UserInfo_Class.username;
                            save_table.totalpayable = lines.First().totalpayable;

                            try
                            {
                                // A failed summary sends the invoice back to "done", and then all
                                // of its lines are posted again on the retry.
                                deleteall = await insertintosales();
                            }
                            catch
                            {
                                deleteall = false; // signal failure so we roll back below
                            }
                        }

                        if (allLinesOk && deleteall)
                        {
                            // remove invoice from local DB on full success
                            await DeleteSelectedInvoicesAsync(invoiceNoQuery);
                        }
                        else
                        {
                            // roll back to 'done' so we can retry later
                            try
                            {
                                _sqLiteConnection.Execute(
                                    "UPDATE pelvatra_acct_arrangement SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                    "done", invoiceNoQuery, "started");
                            }
                            catch { /* ignore */ }
                            // Returning leaves both loops, and the finally still releases the
                            // gate.
                            return; // the next tick retries it
                        }
                    }

                    await ShowRecordCount();
                }
            }
            finally
            {
                _uploadGate.Release();
            }
        }

        
        /// <summary>
        /// On each appearance: starts the uploaders, publishes the total, handles a pending print
        /// or save request, loads the sales list twice, and then restarts the auto-refresh loop
        /// with a new token.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Because the box is checked right before the test below, each appearance normally
            // starts the uploaders. The Start methods return early when their timer already
            // exists, so appearing again adds no extra timers.
            uploadCheckbox.IsChecked = true;

            if (DateTime.Today == new DateTime(2025, 12, 10))
            {
                await Navigation.PushModalAsync(new PrintingPage());
            }
            

            if (uploadCheckbox.IsChecked)
            {
                StartUploadTimer();
                // The save-table uploader starts only when EnterList_Class.save_to_cloud is
                // exactly "checked".
                if (EnterList_Class.save_to_cloud == "checked")
                {
                    StartUploadTimer_save();

                }

            }

            // The current total is published to the shared class each time the page appears.
            Salesinfo_class.total_payable = total.Text;
            
            if (EnterList_Class.print_request == "Print")
            {
                EnterList_Class.print_request = "Done";
            }
            // This test runs after "Print" has already been turned into "Done", so only a "Save"
            // request reaches insertstafftable.
            if (EnterList_Class.print_request == "Save")
            {
                await insertstafftable();
            }
            
            

            
            _isAutoRefreshing = true;
            activ.IsRunning = true;
            // This first load has no catch of its own. The second load below catches its errors,
            // writes them only to debug output, and switches the spinner on the main thread.
            await Listsalesdb();
            activ.IsRunning = false;
            
            Device.BeginInvokeOnMainThread(() =>
            {
                activ.IsRunning = true;
            });
            try
            {
                await Listsalesdb();
            }
            catch (Exception ex)
            {
                // Handle errors silently or show a subtle notification
                Debug.WriteLine($"Error in AutoRefresh: {ex.Message}");
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    activ.IsRunning = false;
                });
            }
            // Cancels and disposes the token handed to the loop started on an earlier appearance
            // before creating a fresh one for the new loop.
            _autoRefreshCts?.Cancel();
            _autoRefreshCts?.Dispose();
            _autoRefreshCts = new CancellationTokenSource();
            // Not awaited, so OnAppearing finishes while the refresh loop keeps running under the
            // new token.
            StartAutoRefreshLoopAsync(_autoRefreshCts.Token);
            
        }
        
    }
}
