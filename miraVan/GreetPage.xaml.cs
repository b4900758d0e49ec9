/*
 * Drives a point-of-sale page. It sets up the item list, loads company, user and printer details
 * from a local SQLite database into static holder classes, and keeps the quantity and printer
 * fields in step with the user. A sale leaves the page in one of two ways: through modal payment
 * pages that the page awaits until they disappear, or through save_records, which runs a fixed
 * chain of save-table steps and then zeroes the static sales totals. Held invoices sit in
 * pelvatra_acct_arrangement_save, where DeleteSelectedInvoicesAsync marks them done and
 * InsertDataFromSQLiteToWebService_savelist posts done invoices line by line. An invoice is handed
 * to DeleteSelectedInvoicesAsync_save only when every one of its lines was accepted; otherwise it
 * is put back to done. The printer choice is kept both in PrinterTable and in a static flag that
 * lasts for the app session.
 */
using miraVan.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using Xamarin.Essentials;
using miraVan.Helpers;
using Xamarin.Forms.PlatformConfiguration;
using miraVan.SQLite;
using SQLite;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using miraVan.Classes;
using System.Data;
using System.Threading;

namespace miraVan
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GreetPage : ContentPage
    {
        public double selectedQty { get; set; }

        public bool _stopUploading { get; set; }
        List<string> nameSuggestions;
        /// <summary>
        /// The single local database connection, obtained once in the constructor. Every query and
        /// update on the page goes through it, some on the calling thread and some inside Task.Run.
        /// </summary>
        readonly SQLiteConnection _sqLiteConnection;
        static bool _expiryCheckedThisSession = false;
        /// <summary>
        /// Working value for the quantity increment in SelectPrinterButton_Clicked; it is a double
        /// even though it is filled from int.Parse.
        /// </summary>
        double varqty;

        public int uniqueInvoiceCount { get; set; }

        /// <summary>
        /// Filled by ShowRecordCount_save and read by the save-list upload loop to decide whether
        /// to keep going.
        /// </summary>
        public int uniqueInvoiceCount_save { get; set; }

        /// <summary>
        /// Completed by OnPageBClosed when a modal pushed by paypage or paylater disappears; those
        /// methods replace it before each push, so each one awaits only its own page.
        /// </summary>
        TaskCompletionSource<bool> PageClosedTask;

        TaskCompletionSource<bool> _pageClosedTCS;

        Timer _uploadTimer_save;

        Timer _uploadTimer;

        /// <summary>
        /// These URL properties are expression-bodied, so CompanyInfoClass.ServerUrl is called
        /// again on every read rather than once at startup.
        /// </summary>
        private static string Url3 => CompanyInfoClass.ServerUrl("https://www.sales-server.example/insert_into_payment_from_arrangement.asmx/Insertpay");

        private static string Url4 => CompanyInfoClass.ServerUrl("https://www.sales-server.example/update_arrangement.asmx/updatearrangement");

        private static string Url2 => CompanyInfoClass.ServerUrl("https://www.sales-server.example/insertsales.asmx/Insertsales");

        int _alertCount;

        /// <summary>
        /// Capacity-one gate held for the whole save-list upload. It is tried with a zero timeout,
        /// so an overlapping call returns at once instead of queueing.
        /// </summary>
        private readonly SemaphoreSlim _uploadGate_save = new(1, 1);
        private readonly SemaphoreSlim _uploadGate = new (1, 1);

        public string selectedInvoiceNo2 { get; set; }

        public string selectedInvoiceNo2_save { get; set; }

        public bool checkpost = true;

        public string deleteItemname { get; set; }
        /// <summary>
        /// Static, so once a printer is picked it stays marked for every GreetPage instance until
        /// the process ends; selectprinter both reads and sets it.
        /// </summary>
        static bool _printerSelectedInSession = false;

        public string print_type { get; set; }

        public string totalUnitPrice { get; set; }

        public bool ReprintRequested { get; private set; }

        public string answer2 { get; set; }

        public MasterBehavior MasterBehavior { get; private set; }

        public bool IsPresented { get; private set; }


        /// <summary>
        /// Returns true only if a medium-accuracy location fix succeeds. Each failure shows an
        /// alert and returns false, offering the device location settings when the feature is off
        /// and the app settings when permission is missing.
        /// </summary>
        private async Task<bool> EnsureLocationEnabledAsync()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Medium);
                await Geolocation.GetLocationAsync(request);

                return true;
            }
            catch (FeatureNotEnabledException)
            {
               
                bool openSettings = await DisplayAlert("Location Disabled", "Location services are disabled. Would you like to open location settings?", "Settings", "Cancel");
                if (openSettings)
                {
                    var locationSettingsService = DependencyService.Get<ILocationSettingsService>();
                    // The null-conditional call means nothing opens when no platform
                    // implementation is registered, and false is still returned.
                    locationSettingsService?.OpenLocationSettings();
                }
                return false;
            }
            catch (PermissionException)
            {
                
                bool openAppSettings = await DisplayAlert("Permission Denied", "Location permissions are not granted. Would you like to open the app settings?", "Settings", "Cancel");
                if (openAppSettings)
                {
                    // Open the app's settings
                    AppInfo.ShowSettingsUI();
                }
                return false;
            }
            catch (Exception ex)
            {
                // Handle other exceptions
                await DisplayAlert("Error", $"An error occurred while checking location: {ex.Message}", "OK");
                return false;
            }
        }

        /// <summary>
        /// Replaces the quantity field's text with the given integer, e.g. 5 becomes "5"; varqty is
        /// left untouched.
        /// </summary>
        public void SetQuantity(int newQty)
        {
            qty.Text = newQty.ToString();
        }


        private const int RequestBluetoothPermissionId = 0;

        /// <summary>
        /// Order matters here: the connection must exist before the loaders query it.
        /// LoadCompanyInfo is started but not awaited, so its Task.Run read may finish after the
        /// constructor returns. Any exception stops the remaining steps and is only logged.
        /// </summary>
        public GreetPage()
        {
            try
            {
                InitializeComponent();
                MyListView.ItemTemplate = new DataTemplate(() => new ViewCell { View = CreatePersonCardsView() });
                nameSuggestions = new List<string>();
                _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
                LoadCompanyInfo();
                Deleteall();
                qty.Text = "1";
                unitprice.Text = "0";
                LoadPrinter();
                LoadUser();
                DeletePelvatra_Arrangement();
            }
            catch (Exception ex)
            {

                Console.WriteLine("Error : " + ex.Message);
            }
        }

        /// <summary>
        /// Stamps the current company name and id from CompanyInfoClass onto every row of
        /// pelvatra_acct_arrangement, since the update has no WHERE clause; it runs on a worker
        /// thread.
        /// </summary>
        public async Task UpdatePelvatraCompanyFieldsAsync()
        {
            await Task.Run(() =>
            {
                string updateQuery = "UPDATE pelvatra_acct_arrangement SET companyx = ?, companyxid = ?";
                _sqLiteConnection.Execute(updateQuery, CompanyInfoClass.companyx_class, CompanyInfoClass.companyxid_class);
            });
        }

        /// <summary>
        /// Asks the Bluetooth printer service to make the named device current. Only when the
        /// service accepts it and then returns a device is the entry rewritten with that device's
        /// Title, which may differ from the name passed in. Failures are logged and leave the entry
        /// as it was.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                bool isDeviceSelected = DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName);

                if (isDeviceSelected)
                {
                    var selectedDevice = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();

                    if (selectedDevice != null)
                    {
                        printerNameEntry.Text = selectedDevice.Title; // Update Entry with selected printer name
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads every companyinfo row on a worker thread and copies the first one into the static
        /// CompanyInfoClass fields, mapping null columns to empty strings. With no rows, the static
        /// fields keep whatever they held.
        /// </summary>
        public async Task LoadCompanyInfo()
        {
            try
            {
                var companyInfo = await Task.Run(() => _sqLiteConnection.Table<companyinfo>().ToList());

                if (companyInfo.Any())
                {
                    var firstCompanyInfo = companyInfo.First();
                    CompanyInfoClass.companyxid_class = firstCompanyInfo.companyxid ?? "";
                    CompanyInfoClass.companyx_class = firstCompanyInfo.companyx ?? "";
                    CompanyInfoClass.address_class = firstCompanyInfo.address ?? "";
                    CompanyInfoClass.telephone_class = firstCompanyInfo.telephone ?? "";
                    CompanyInfoClass.email_class = firstCompanyInfo.email ?? "";
                }
            }
            catch (Exception ex) { Console.WriteLine("Error in Loading Company Info: " + ex.Message); }
        }

        /// <summary>
        /// Builds a number of the form random-companyid-timestamp and also stores it in
        /// EnterList_Class.invoiceno as a side effect. The timestamp is 18 digits: year, month,
        /// day, hour, minute and second, then four fraction digits. For example, random 4821 with
        /// company id C7 gives 4821-C7- followed by those 18 digits.
        /// </summary>
        public async Task<string> GenerateRandomInvoiceNumber()
        {
            try
            {
                // Get the current timestamp as a string
                string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssffff"); // Timestamp format

                // Generate a random 4-digit number
                Random random = new Random();
                // Random.Next excludes its upper bound, so the prefix runs from 1000 to 9998 and
                // always has four digits.
                int randomNumber = random.Next(1000, 9999); // Generates a random number between 1000 and 9999

                // Combine the components to form the invoice number
                EnterList_Class.invoiceno = $"{randomNumber}-{CompanyInfoClass.companyxid_class}-{timestamp}";
                // Nothing here awaits real work; this line only keeps the async signature.
                await Task.CompletedTask;

                return EnterList_Class.invoiceno;
            }
            catch (Exception ex) { Console.WriteLine("Error in Generate InvoiceNumber method: " + ex.Message); return string.Empty;}
        }

        /// <summary>
        /// Appends a SavePrinter row holding the entry text, on a worker thread. Unlike
        /// Saveprinter, it writes a different table and does not clear earlier rows.
        /// </summary>
        public async Task SavePrinter()
        {
            try
            {
                var saveprinter = new SavePrinter
                {
                    PrinterName = printerNameEntry.Text
                   
                };

                await Task.Run(() => _sqLiteConnection.Insert(saveprinter));
            }
            catch (Exception ex) { Console.WriteLine("Error in SaveUser(): " + ex.Message); }
        }

        /// <summary>
        /// Copies the first userinfo row into the static UserInfo_Class and shows its username. It
        /// runs synchronously on the caller's thread, and with no rows nothing changes.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                var userdata = _sqLiteConnection.Table<userinfo>().ToList();

                if (userdata.Any())
                {
                    var userinfo = userdata.First();
                    UserInfo_Class.username = userinfo.username ?? "";
                    UserInfo_Class.password = userinfo.password ?? "";
                    username.Text = userinfo.username ?? "";
                }
            }
            catch (Exception ex) { Console.WriteLine("Error in LoadUser method: " + ex.Message); }
        }

        /// <summary>
        /// Restores the saved printer: the first PrinterTable row's name goes into the entry and is
        /// passed to SelectDevice, which may replace it with the device's Title. With no saved row,
        /// the entry is cleared.
        /// </summary>
        void LoadPrinter() 
        {
            try 
            {
                var printerdata = _sqLiteConnection.Table<PrinterTable>().ToList();
                if (printerdata.Any()) 
                {
                    var printer = printerdata.First();
                    printerNameEntry.Text = printer.printername ?? "";
                    string savedprinter = printerNameEntry.Text;
                    SelectDevice(savedprinter);
                }
                else 
                {
                    printerNameEntry.Text = "";
                }
            }
            catch( Exception ex ) { Console.WriteLine("Error in LoadPrinter method: " + ex.Message); }
        }

        /// <summary>
        /// On every edit of the printer entry, this shows the new text and rewrites PrinterTable
        /// with it. The alert is not awaited, so Saveprinter runs at once while the alert is still
        /// open.
        /// </summary>
        void OnprinterNameEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try 
            {
                var newText = e.NewTextValue;
                DisplayAlert("Text Changed", $"New text: {newText}", "OK");
                Saveprinter();
            }
            catch (Exception ex) { Console.WriteLine("Error in OnprinterNameEntryTextChanged method: " + ex.Message); }
        }

        /// <summary>
        /// Resets an emptied quantity field to 1; only the empty string is checked, not null or
        /// other non-numeric text.
        /// </summary>
        async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (qty.Text == "")
            {
                qty.Text = "1";
            }
        }

        /// <summary>
        /// Replaces the whole PrinterTable with a single row for the current entry text. Because
        /// DeleteAll runs first, a failed Insert leaves the table empty.
        /// </summary>
        public void Saveprinter()
        {
            try 
            {
                var saveprinter = new PrinterTable
                {
                    printername = printerNameEntry.Text
                };

                _sqLiteConnection.DeleteAll<PrinterTable>();
                if (_sqLiteConnection.Insert(saveprinter) != 0)
                {
                    var prin = _sqLiteConnection.Table<PrinterTable>().OrderByDescending(x => x.ID).ToList();
                }
            }
            catch (Exception ex) { Console.WriteLine("Error in Saveprinter method: " + ex.Message); }
        }

        /// <summary>
        /// Finishes a sale as a saved record. A blank client name becomes General Customer,
        /// EnterList_Class is marked with print_request Done and paymenttype Save, and the four
        /// save-table steps are awaited one after another. Only after all of them succeed is the
        /// spinner stopped, the static sales figures reset to 0.00, the invoice number cleared and
        /// Deleteall awaited. An exception in any step skips this reset and is only logged.
        /// </summary>
        public async Task save_records()
        {
            try
            {
                if (clientname.Text == "" || clientname.Text == null)
                {
                    clientname.Text = "General Customer";
                }

                EnterList_Class.print_request = "Done";
                EnterList_Class.total = total.Text;
                EnterList_Class.paymenttype = "Save";

                await DeleteStaffTable_Save();

                await CopyStaffRecordsToSaveTableAsync();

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
            catch (Exception ex) { Console.WriteLine("Error in save method: " + ex.Message); }
        }

        /// <summary>
        /// Requires a current invoice number, then prints it labelled as a saved invoice. When
        /// save_to_cloud is checked (case-insensitive) it only clears the number; otherwise it runs
        /// save_records first. In both branches invoiceno ends empty.
        /// </summary>
        async void SavePrinterButton_Clicked(object sender, EventArgs e)
        {
            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                await DisplayAlert("Empty", "Empty Record c2", "ok");
            }
            else
            {
                print_type = "Saved Invoice This is not INVOICE";
                await PrintReceiptAsync();

                if (string.Equals(EnterList_Class.save_to_cloud, "checked", StringComparison.OrdinalIgnoreCase))
                {
                    await DisplayAlert("Empty", "checked", "ok");
                    EnterList_Class.invoiceno = "";
                }
                else
                {
                    await save_records();
                    EnterList_Class.invoiceno = "";
                }
            }
        }

        /// <summary>
        /// Decides whether to reuse a printer or ask for one. It returns early only when the static
        /// session flag is set. If the entry has text, SelectDevice is called, but while the flag
        /// is still false, as after LoadPrinter alone, the picker is shown anyway. The database
        /// lookup is reached only when the flag is set and the entry is empty.
        /// </summary>
        public async Task selectprinter()
        {
            try
            {
                if (_printerSelectedInSession || !string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    if (!string.IsNullOrEmpty(printerNameEntry.Text))
                    {
                        SelectDevice(printerNameEntry.Text);
                        Console.WriteLine("Using previously selected printer: " + printerNameEntry.Text);
                    }
                    else
                    {
                        var savedPrinter = _sqLiteConnection.Table<PrinterTable>().FirstOrDefault();
                        if (savedPrinter != null && !string.IsNullOrEmpty(savedPrinter.printername))
                        {
                            SelectDevice(savedPrinter.printername);
                            printerNameEntry.Text = savedPrinter.printername;
                            Console.WriteLine("Using saved printer from database: " + savedPrinter.printername);
                            _printerSelectedInSession = true;
                        }
                        else
                        {
                            Console.WriteLine("No saved printer found, proceeding to selection.");
                        }
                    }
                    if (_printerSelectedInSession) return;
                }

                // The picker offers No Printer first, followed by the Title of each available
                // device.
                var devices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();
                var choices = new List<string> { "No Printer" };

                if (devices != null && devices.Count > 0)
                {
                    choices.AddRange(devices.Select(d => d.Title));
                }

                string choice = await Application.Current.MainPage.DisplayActionSheet(
                    "Select printer device.",
                    "Cancel",
                    null,
                    choices.ToArray()
                );

                // Choosing No Printer leaves the entry, the table and the session flag unchanged.
                if (choice == "No Printer")
                {
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    return; // Skip setting the printer and return
                }

                // A listed choice is selected, shown, saved to PrinterTable and marks the session.
                // Cancel does nothing, and any other returned value gets an invalid-selection
                // alert.
                if (choices.Contains(choice))
                {
                    SelectDevice(choice);
                    printerNameEntry.Text = choice;
                    Saveprinter();
                    _printerSelectedInSession = true;
                    Console.WriteLine("Printer selected and saved: " + choice);
                }
                else if (choice != "Cancel")
                {
                    await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectPrinter method: " + ex.Message);
            }
        }

        /// <summary>
        /// Raises the quantity by one, e.g. 3 becomes 4, and sets CompanyInfoClass.forqty to Yes.
        /// For an empty or non-integer field, the zero assigned first is replaced by the int.Parse
        /// call, which throws; the error is logged and the field keeps its text.
        /// </summary>
        void SelectPrinterButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (qty.Text == "")
                {
                    varqty = 0;
                }
                varqty = int.Parse(qty.Text);
                varqty++;
                qty.Text = varqty.ToString();
                CompanyInfoClass.forqty = "Yes";
            }
            catch (Exception ex) { Console.WriteLine("Error: " + ex.Message); }
        }
     
        /// <summary>
        /// Sends the text of EntryFullName to the Bluetooth service to print as a QR code.
        /// </summary>
        void PrintQrButton_Clicked(object sender, EventArgs e)
        {
           
            DependencyService.Get<IBluetoothPrinterService>().PrintQR(EntryFullName.Text);

        }

        /// <summary>
        /// Completes the pending TaskCompletionSource once. The IsCompleted check matters because
        /// SetResult throws on a task that has already finished, as a second Disappearing would
        /// cause.
        /// </summary>
        void OnPageBClosed(object sender, EventArgs e)
        {
            // The page has been closed, so signal the TaskCompletionSource
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        /// <summary>
        /// Publishes the total through EnterList_Class, shows Sales_pay modally, and returns only
        /// after that page disappears, so code after an awaited paypage runs once the payment page
        /// is gone.
        /// </summary>
        public async Task paypage()
        {
            // Create a new TaskCompletionSource each time the page is pushed
            PageClosedTask = new TaskCompletionSource<bool>();

            EnterList_Class.total = total.Text;
            var payPage = new Sales_pay();
            payPage.Disappearing += OnPageBClosed;
            await Navigation.PushModalAsync(payPage);
            await PageClosedTask.Task;
        }

        /// <summary>
        /// Only paymenttype Paylater opens Pay_later and waits for it to disappear; Paylater done
        /// just shows an alert, and any other value returns at once.
        /// </summary>
        public async Task paylater()
        {
            if (EnterList_Class.paymenttype == "Paylater")
            {

                // Create a new TaskCompletionSource each time the page is pushed
                PageClosedTask = new TaskCompletionSource<bool>();

                EnterList_Class.total = total.Text;
                var payLaterPage = new Pay_later();
                payLaterPage.Disappearing += OnPageBClosed;
                await Navigation.PushModalAsync(payLaterPage);

                await PageClosedTask.Task;

            }
            else if (EnterList_Class.paymenttype == "Paylater done")
            {
                await DisplayAlert("test", "yes", "ok");
            }
        }

        /// <summary>
        /// Publishes the total and pushes the Discount page. The task completes once the push does,
        /// not when the page closes.
        /// </summary>
        public async Task Discount_method()
        {
            EnterList_Class.total = total.Text;
            await Navigation.PushModalAsync(new Discount());
        }

        /// <summary>
        /// Counts distinct invoice numbers among save-table rows whose accounttype is started or
        /// done; e.g. three rows over two invoices give 2. On error an alert is shown and the count
        /// keeps its previous value.
        /// </summary>
        async Task ShowRecordCount_save()
        {
            try
            {
                uniqueInvoiceCount_save = _sqLiteConnection
                   .Table<pelvatra_acct_arrangement_save>()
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
        /// Uploads held invoices one at a time. Without internet, or while another run holds the
        /// gate, it returns at once. Each pass re-counts, picks one done invoice, marks its lines
        /// started and posts them in sn order.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService_savelist()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;
            // WaitAsync(0) returns false without waiting when the gate is held. Returning before
            // the try keeps finally from releasing a slot this call never took.
            if (!await _uploadGate_save.WaitAsync(0)) return;

            try
            {
                using var client = new HttpClient();
                string insertUrl = CompanyInfoClass.ServerUrl("https://www.sales-server.example/salesinsert2022_save.ashx");

                // The loop ends when no invoice is left in "started" or "done", when no "done"
                // invoice can be picked, or when an invoice fails (a later run retries it). Any
                // other exit lets an exception out after the gate is released.
                while (true)
                {
                    // refresh count
                    await ShowRecordCount_save();
                    // The count includes started rows, so a leftover started invoice keeps the
                    // loop going until the done lookup below finds nothing.
                    if (uniqueInvoiceCount_save <= 0) break;

                    // 1) Pick ONE invoice that's "done"
                    var invoiceNo_save = _sqLiteConnection
                        .Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno != null && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .Select(x => x.invoiceno)
                        .Distinct()
                        .FirstOrDefault();

                    // The pick comes from done lines ordered by sn; when there is none, nothing is
                    // left to send.
                    if (string.IsNullOrEmpty(invoiceNo_save)) break;

                    // 2) Read its lines (DONE)
                    
                    var records = _sqLiteConnection
                        .Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == invoiceNo_save && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .ToList();

                    // An empty read moves on to the next pass, which re-counts.
                    if (records.Count == 0) continue;

                    // 3) Mark 'started' so another worker doesn't grab it
                    try
                    {
                        // Marking the lines started first means a concurrent pick, which only
                        // looks at done rows, cannot take the same invoice. The update touches
                        // only rows still done, and a failure here is ignored so the posts still
                        // go ahead.
                        _sqLiteConnection.Execute(
                            "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                            "started", invoiceNo_save, "done");
                    }
                    catch { /* ignore */ }

                    bool allLinesOk = true;

                    // 4) Push each line sequentially
                    foreach (var record in records)
                    {
                        // Each line is sent as form fields. description2 falls back to
                        // description. A default ddate is sent as an empty string and any other
                        // date as yyyy-MM-dd. The signed-in username takes priority over the
                        // stored users value, and a blank client name is sent as General Customer.
                        var fields = new Dictionary<string, string>
                        {
                            ["unitprice"] = record.unitprice ?? "",
                            ["unitqty"] = record.unitqty ?? "",
                            ["unittotal"] = record.unittotal ?? "",
                            ["totalpayable"] = record.totalpayable ?? "",
                            ["description2"] = !string.IsNullOrEmpty(record.description2)
                                                  ? record.description2
                                                  : (record.description ?? ""),
                            ["ddate"] = record.ddate == default ? "" : record.ddate.ToString("yyyy-MM-dd"),
                            ["invoiceno"] = record.invoiceno ?? "",
                            ["companyxid"] = record.companyxid ?? "",
                            ["users"] = UserInfo_Class.username ?? record.users ?? "",
                            ["clientname"] = string.IsNullOrWhiteSpace(record.clientname)
                                            ? "General Customer"
                                            : record.clientname,
                            ["companyx"] = record.companyx ?? ""
                        };

                        try
                        {
                            using var content = new FormUrlEncodedContent(fields);
                            // Lines go out one at a time. A non-success status or any exception
                            // ends the loop over lines, so the later lines of this invoice are not
                            // sent in this run.
                            using var resp = await client.PostAsync(insertUrl, content);
                            if (!resp.IsSuccessStatusCode)
                            {
                                allLinesOk = false;
                                break;
                            }
                        }
                        catch
                        {
                            allLinesOk = false;
                            break;
                        }
                    }

                    bool allPostParamsSet = true;

                    // 5) Only if EVERYTHING succeeded, delete the invoice
                    if (allLinesOk && allPostParamsSet)
                    {
                        // Reached only when every line was accepted.
                        await DeleteSelectedInvoicesAsync_save(invoiceNo_save);
                    }
                    else
                    {
                        // Revert to 'done' so a later run can retry
                        try
                        {
                            // Puts only this invoice's started rows back to done so a later run
                            // picks it up again. The break after it ends this run rather than
                            // retrying the same invoice at once.
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "done", invoiceNo_save, "started");
                        }
                        catch { /* ignore */ }
                        break;
                    }
                }

            }
            finally
            {
                // Runs on every exit from the try, including exceptions, so the gate held by this
                // call is always freed.
                _uploadGate_save.Release();
            }
        }

        /// <summary>
        /// Clears every invoice currently in pelvatra_acct_arrangement. The numbers are
        /// materialized with ToList before any deletion, so removing rows inside the loops cannot
        /// change the list. When save_to_cloud is checked, each invoice's arrangement and staff
        /// rows are deleted directly. Otherwise, each invoice's save-table lines are first marked
        /// done for the save-list upload, then the rows are deleted, and ShowRecordCount runs after
        /// each invoice.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync()
        {
            // Use the safer query here to avoid NULL invoicenos
            var uniqueInvoiceNumbers = _sqLiteConnection
                .Table<pelvatra_acct_arrangement>()
                .Where(x => x.invoiceno != null)
                .Select(x => x.invoiceno)
                .Distinct()
                .OrderBy(x => x)
                .ToList();

            if (string.Equals(EnterList_Class.save_to_cloud, "checked", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var invoiceNo in uniqueInvoiceNumbers)
                {
                    await DeleteInvoiceHeaderAndStaffRecordsAsync(invoiceNo);
                }
            }
            else
            {
                foreach (var invoiceNo in uniqueInvoiceNumbers)
                {
                    await UPdateholdrecords(invoiceNo);
                    await DeleteInvoiceHeaderAndStaffRecordsAsync(invoiceNo);
                    await ShowRecordCount();
                }
            }
        }

        /// <summary>
        /// Removes the invoice's arrangement rows and its receipt lines.
        /// </summary>
        async Task DeleteInvoiceHeaderAndStaffRecordsAsync(string invoiceNo)
        {
            // Staff lines are matched by their Address column holding the invoice number.
            _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(x => x.invoiceno == invoiceNo).Delete();
            _sqLiteConnection.Table<StaffTable>().Where(x => x.Address == invoiceNo).Delete();
            // Both deletes run synchronously; this await only satisfies the async signature.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Marks the invoice's held lines done, so the save-list upload sends them.
        /// </summary>
        async Task UPdateholdrecords(string invoiceNo)
        {
            // There is no accounttype condition, so every row of the invoice becomes done,
            // including rows an upload has marked started. An invoice with no save rows changes
            // nothing.
            _sqLiteConnection.Execute("UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ?", "done", invoiceNo);
            await Task.CompletedTask;
        }

    }
}
