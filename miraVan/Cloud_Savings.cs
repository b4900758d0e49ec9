/*
 * Runs a sales-entry page that keeps its working data in a local SQLite database and in shared
 * static classes such as EnterList_Class, CompanyInfoClass and Salesinfo_class. The constructor
 * loads company, printer and user rows, calls Deleteall and DeletePelvatra_Arrangement, and sets
 * default quantity and price. Saving prints the receipt, runs save_records' chain of save-table
 * steps and then resets the page state. A repeating timer uploads the
 * pelvatra_acct_arrangement_save table one invoice at a time, switching its rows from "done" to
 * "started" and passing the invoice to DeleteSelectedInvoicesAsync_save only after every line
 * posts. Modal pages are awaited through TaskCompletionSource objects that are completed when the
 * modal closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using miraVan.Classes;
using miraVan.Models;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Security.Cryptography;
using System.Text;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;

using System.Net;
using System.Net.Http;
using Xamarin.Forms.Xaml;
using Encoding = System.Text.Encoding;


namespace miraVan
{ 
    [System.ComponentModel.DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cloud_Savings : ContentPage
    {
        public bool _stopUploading { get; set; }
        public int uniqueInvoiceCount { get; set; }
        /// <summary>
        /// Set by ShowRecordCount_save to the number of distinct invoices still in the save table
        /// with accounttype "started" or "done"; the upload loop reads it right after each call.
        /// </summary>
        public int uniqueInvoiceCount_save { get; set; }
        public string selectedInvoiceNo2 { get; set; }
        public string selectedInvoiceNo2_save { get; set; }
        public string deleteItemname { get; set; }

        public string print_type { get; set; }
        private List<string> nameSuggestions;
        private readonly SQLiteConnection _sqLiteConnection;

        public string totalUnitPrice { get; set; }

        private double varqty;
        /// <summary>
        /// Shared by paypage and paylater and completed by OnPageBClosed; each call replaces it
        /// with a fresh source, so only the latest modal's close is awaited.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;



        public string answer2 { get; set; }
        /// <summary>
        /// Static, so a printer chosen on one instance of this page is remembered by every later
        /// instance until the process ends; selectprinter uses it to skip the device prompt.
        /// </summary>
        static bool _printerSelectedInSession;

        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        /// <summary>
        /// Handed to GreetPage2 by blockpage_method, which waits on its task until the popup
        /// completes it.
        /// </summary>
        private TaskCompletionSource<bool> _pageClosedTCS;
        /// <summary>
        /// Null until StartUploadTimer_save runs; once it is set, later calls to that method do
        /// nothing.
        /// </summary>
        private Timer _uploadTimer_save;
        /// <summary>
        /// Initial and maximum count of one: at most one InsertDataFromSQLiteToWebService_savelist
        /// run per page instance proceeds at a time, and extra timer ticks return at once instead
        /// of queuing.
        /// </summary>
        private readonly SemaphoreSlim _uploadGate_save = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static, so all instances of the page share one HttpClient for save-table uploads and
        /// reuse its connections.
        /// </summary>
        private static readonly HttpClient _uploadClient_save = new HttpClient();

        private static string Url3 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/insert_into_payment_from_arrangement.asmx/Insertpay");
        private static string Url4 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/update_arrangement.asmx/updatearrangement");
        private const int RequestBluetoothPermissionId = 0;
        private int _alertCount;
        public bool checkpost = true;

        /// <summary>
        /// Reports whether a location fix can be obtained: the fix itself is thrown away, and only
        /// whether GetLocationAsync throws decides the result. Each failure type gets its own
        /// prompt, and every failure path returns false, including when the user goes to settings,
        /// so a later call is needed once the user returns.
        /// </summary>
        private async Task<bool> EnsureLocationEnabledAsync()
        {
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.Best);
                await Geolocation.GetLocationAsync(request);
                return true;
            }
            catch (FeatureNotEnabledException)
            {
                var shouldOpenSettings = await DisplayAlert("Location Disabled",
                                                            "Location services are disabled. Would you like to open location settings?",
                                                            "Settings", "Cancel");
                if (shouldOpenSettings)
                {
                    var service = DependencyService.Get<ILocationSettingsService>();
                    service?.OpenLocationSettings();
                }
                return false;
            }
            catch (PermissionException)
            {
                var shouldOpenSettings = await DisplayAlert("Permission Denied",
                                                            "Location permissions are not granted. Would you like to open the app settings?",
                                                            "Settings", "Cancel");
                if (shouldOpenSettings)
                {
                    AppInfo.ShowSettingsUI();
                }
                return false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "An error occurred while checking location: " + ex.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Order matters: the connection must exist before any loader runs. LoadCompanyInfo is
        /// started without being awaited and does its read on a worker thread, so the
        /// CompanyInfoClass fields may still be unset while the remaining steps run. Any exception
        /// stops the remaining steps and is only written to the console, leaving the page partly
        /// initialised.
        /// </summary>
        public Cloud_Savings()
        {
            try
            {
                InitializeComponent();
                nameSuggestions = new List<string>();
                _sqLiteConnection = DependencyService.Get<miraVan.SQLite.iSQLite>().GetConnection();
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



        private readonly SemaphoreSlim _uploadGate = new SemaphoreSlim(1, 1);
        private Timer _uploadTimer;

        private static string Url2 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/insertsales.asmx/Insertsales");


        /// <summary>
        /// The update has no WHERE clause, so every row in pelvatra_acct_arrangement receives the
        /// current company name and id from CompanyInfoClass, which LoadCompanyInfo must have
        /// filled first.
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
        /// Asks the printer service to make the named device current and, if it reports success and
        /// returns a device, replaces the entry text with that device's Title, which may differ
        /// from the name passed in. On failure the entry keeps its old text and the error is only
        /// logged.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                var printerService = DependencyService.Get<IBluetoothPrinterService>();
                bool success = printerService.SetCurrentDevice(printerName);
                if (success)
                {
                    var currentDevice = printerService.GetCurrentDevice();
                    if (currentDevice != null)
                    {
                        printerNameEntry.Text = currentDevice.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the whole companyinfo table on a worker thread and copies only the first row into
        /// the static CompanyInfoClass fields, turning null columns into empty strings. With no
        /// rows the static fields keep whatever they already held.
        /// </summary>
        public async Task LoadCompanyInfo()
        {
            try
            {
                var _existingRecord = await Task.Run(() => _sqLiteConnection.Table<companyinfo>().ToList());

                if (_existingRecord.Any())
                {
                    var record = _existingRecord.First(); // Assuming there is only one record
                    CompanyInfoClass.companyxid_class = record.companyxid ?? "";
                    CompanyInfoClass.companyx_class = record.companyx ?? "";
                    CompanyInfoClass.address_class = record.address ?? "";
                    CompanyInfoClass.telephone_class = record.telephone ?? "";
                    CompanyInfoClass.email_class = record.email ?? "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in Loading Company Info: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the number from three parts joined by hyphens: a random value from 1000 to 9998
        /// (Next excludes its upper bound), the company id, and the local time as 18 digits in
        /// yyyyMMddHHmmssffff form. The result is also stored in EnterList_Class.invoiceno, which
        /// save_record_Clicked later checks.
        /// </summary>
        public async Task<string> GenerateRandomInvoiceNumber()
        {
            try
            {
                string currentDateTime = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                Random random = new Random();
                int randomNumber = random.Next(1000, 9999);
                EnterList_Class.invoiceno = $"{randomNumber}-{CompanyInfoClass.companyxid_class}-{currentDateTime}";
                // Does no waiting; it only lets the method keep an async signature.
                await Task.CompletedTask;
                return EnterList_Class.invoiceno;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in Generate InvoiceNumber method: " + ex.Message);
                return string.Empty;
            }
        }



        /// <summary>
        /// Writes to the SavePrinter table, not to the PrinterTable that LoadPrinter and
        /// selectprinter read, and adds a row without clearing earlier ones.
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
            catch (Exception ex)
            {
                Console.WriteLine("Error in SaveUser(): " + ex.Message);
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, unlike LoadCompanyInfo. Only the first
        /// userinfo row is used; its username also becomes the users value sent by
        /// InsertDataFromSQLiteToWebService_savelist.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                var _existingRecord = _sqLiteConnection.Table<userinfo>().ToList();

                if (_existingRecord.Any())
                {
                    var record = _existingRecord.First(); // Assuming there is only one record
                    UserInfo_Class.username = record.username ?? "";
                    UserInfo_Class.password = record.password ?? "";
                    username.Text = record.username ?? "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in LoadUser method: " + ex.Message);
            }
        }


        /// <summary>
        /// Restores the printer chosen earlier from PrinterTable, which Saveprinter keeps to a
        /// single row, then passes the name to SelectDevice so the Bluetooth service uses that
        /// device.
        /// </summary>
        void LoadPrinter()
        {
            try
            {
                var _existingRecord = _sqLiteConnection.Table<PrinterTable>().ToList();

                if (_existingRecord.Any())
                {
                    var record = _existingRecord.First(); // Assuming there is only one record
                    printerNameEntry.Text = record.printername ?? "";

                    SelectDevice(printerNameEntry.Text);
                }
                else
                {
                    printerNameEntry.Text = ""; // Handle the case where there is no record
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in LoadPrinter method: " + ex.Message);
            }
        }
  

        void OnprinterNameEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var newTextValue = e.NewTextValue;
                // Handle text changed event
                DisplayAlert("Text Changed", "New text: " + newTextValue, "OK");

                Saveprinter();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in OnprinterNameEntryTextChanged method: " + ex.Message);
            }
        }

        /// <summary>
        /// Puts back the default quantity of 1 whenever the field is emptied, so qty does not stay
        /// blank.
        /// </summary>
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (qty.Text == "")
            {
                qty.Text = "1";
            }
        }

        
        /// <summary>
        /// Deleting every row before the insert keeps PrinterTable to one row, which is why
        /// LoadPrinter can take the first record. Insert returns the number of rows added, so zero
        /// means nothing was written.
        /// </summary>
        public void Saveprinter()
        {
            try
            {

                var saveprinter = new PrinterTable
                {

                    printername = printerNameEntry.Text,
                };

                _sqLiteConnection.DeleteAll<PrinterTable>();

                int inserted = _sqLiteConnection.Insert(saveprinter);

                if (inserted != 0)
                {
                    var lines = _sqLiteConnection.Table<PrinterTable>().OrderByDescending(x => x.ID).ToList();

                }
            }

            catch (Exception ex)
            {
                Console.WriteLine("Error in Saveprinter method: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the save steps in a fixed order: DeleteStaffTable_Save, then the copy, then the two
        /// update calls, all before any state is reset. Afterwards the customer, discount, totals,
        /// balances and invoice number are cleared so the next sale starts from zero, and Deleteall
        /// runs last. An exception at any step skips all later steps, including the reset.
        /// </summary>
        public async Task save_records()
        {
            try
            {

                // An empty or missing client name is replaced with the same "General Customer"
                // default the uploader uses.
                if (clientname.Text == "" || clientname.Text == null)
                {
                    clientname.Text = "General Customer";
                }

                EnterList_Class.print_request = "Done";
                EnterList_Class.total = total.Text;
                EnterList_Class.paymenttype = "Save";

                await DeleteStaffTable_Save();

                // Now copy the records to the save table.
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
            catch (Exception ex)
            {
                Console.WriteLine("Error in save method: " + ex.Message);
            }
        }

        /// <summary>
        /// Refuses to act without a current invoice number. The receipt is printed first; then,
        /// unless EnterList_Class.save_to_cloud is "checked" in any letter case, save_records
        /// stores the sale. Both branches clear the invoice number afterwards, so pressing the
        /// button again hits the empty-record check.
        /// </summary>
        async void save_record_Clicked(object sender, EventArgs e)
        {

            if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
            {
                await DisplayAlert("Empty", "Empty Record c2", "ok");
                return;
            }

            // 1) Print the saved invoice
            print_type = "Saved Invoice This is not INVOICE";
            await PrintReceiptAsync();

            // 2) Check if this invoice should go to cloud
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


        /// <summary>
        /// Chooses a printer with as little prompting as possible. Entry text set and the flag
        /// true: that device is selected and the method returns. Entry text set and the flag false:
        /// the device is selected, then the prompt still appears. Entry empty and the flag true:
        /// PrinterTable is read and the method returns. Entry empty and the flag false: the user
        /// picks from paired devices. A picked device is selected, written to the entry, saved by
        /// Saveprinter and remembered for the session.
        /// </summary>
        public async Task selectprinter()
        {
            try
            {


                if (_printerSelectedInSession || !string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    // If a printer is already set in the UI or was selected this session, use it.
                    if (!string.IsNullOrEmpty(printerNameEntry.Text))
                    {
                        SelectDevice(printerNameEntry.Text);
                        Console.WriteLine("Using previously selected printer: " + printerNameEntry.Text);
                    }
                    else
                    {
                        // Otherwise, check the database.
                        var savedPrinter = _sqLiteConnection.Table<PrinterTable>().FirstOrDefault();
                        if (savedPrinter != null && !string.IsNullOrEmpty(savedPrinter.printername))
                        {
                            SelectDevice(savedPrinter.printername);
                            printerNameEntry.Text = savedPrinter.printername;
                            Console.WriteLine("Using saved printer from database: " + savedPrinter.printername);
                            _printerSelectedInSession = true; // Prevent prompting in this session.

                        }
                        else
                        {
                            Console.WriteLine("No saved printer found, proceeding to selection.");
                        }
                    }

                    // If we already have a printer set, skip prompting.
                    if (_printerSelectedInSession)
                    {
                        return;
                    }
                }




                // Retrieve the available Bluetooth paired devices.
                var availableDevices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

                // Create a list of choices for the ActionSheet. Start by always including "No Printer".
                var choices = new List<string> { "No Printer" };
                // "No Printer" is always first, so the user can go on without printing even when
                // no devices are paired.
                if (availableDevices != null && availableDevices.Count > 0)
                {
                    // Add the titles of the paired devices.
                    choices.AddRange(availableDevices.Select(d => d.Title));
                }


                // Display an ActionSheet for printer selection (including "No Printer" option).
                string selectedPrinter = await Application.Current.MainPage.DisplayActionSheet(
                    "Select printer device.",
                    "Cancel",
                    null,
                    choices.ToArray());

                // If the user chooses "No Printer", simply skip printing.
                if (selectedPrinter == "No Printer")
                {
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    // Exit the method gracefully.
                    return;
                }

                // If the user selects one of the available devices:
                if (choices.Contains(selectedPrinter))
                {
                    // "No Printer" has already returned, so a match here is a paired device title;
                    // "Cancel" is not in the list and falls to the final check.
                    SelectDevice(selectedPrinter);
                    printerNameEntry.Text = selectedPrinter;
                    Saveprinter(); // Save the printer configuration to your database.
                    _printerSelectedInSession = true;
                    Console.WriteLine("Printer selected and saved: " + selectedPrinter);
                    return;
                }

                // Handle case where the user cancels the selection.
                if (selectedPrinter != "Cancel")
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
        /// Reads the quantity as a whole number, adds one and writes it back; text that is not a
        /// whole number throws, which is only logged, leaving the quantity unchanged.
        /// </summary>
        void plusButton_Clicked(object sender, EventArgs e)
        {
            try
            {



                if (qty.Text == "")
                {
                    varqty = 0;
                }

                varqty = int.Parse(qty.Text);
                varqty = varqty + 1;

                qty.Text = varqty.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: "+ex.Message);  
            }
        }

        void PrintQrButton_Clicked(object sender, EventArgs e)
        {
            // Sends the current EntryFullName text to the Bluetooth printer service to print as a
            // QR code.
            DependencyService.Get<IBluetoothPrinterService>().PrintQR(EntryFullName.Text);
        }

        /// <summary>
        /// Completes whichever PageClosedTask is current once the modal disappears; the IsCompleted
        /// check matters because SetResult throws on an already completed source and Disappearing
        /// can fire more than once.
        /// </summary>
        private void OnPageBClosed(object sender, EventArgs e)
        {
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        /// <summary>
        /// Publishes the current total to EnterList_Class, shows Sales_pay modally and returns only
        /// after it disappears, so code after the caller's await runs once the payment page is
        /// gone.
        /// </summary>
        public async Task paypage()
        {
            PageClosedTask = new TaskCompletionSource<bool>();

            EnterList_Class.total = total.Text;

            var pageB = new Sales_pay();
            pageB.Disappearing += OnPageBClosed; // Subscribe to the Disappearing event

            await Navigation.PushModalAsync(pageB);
            await PageClosedTask.Task; // Wait for the task to complete
        }

        /// <summary>
        /// Only paymenttype "Paylater" opens Pay_later and waits for it to close, as paypage does;
        /// "Paylater done" only shows an alert, and any other value does nothing.
        /// </summary>
        public async Task paylater()
        {
            if (EnterList_Class.paymenttype == "Paylater")
            {
                PageClosedTask = new TaskCompletionSource<bool>();

                EnterList_Class.total = total.Text;

                var pageB = new Pay_later();
                pageB.Disappearing += OnPageBClosed; // Subscribe to the Disappearing event

                await Navigation.PushModalAsync(pageB);
                await PageClosedTask.Task; // Wait for the task to complete
            }
            else if (EnterList_Class.paymenttype == "Paylater done")
            {
                await DisplayAlert("test", "yes", "ok");
            }
        }

        /// <summary>
        /// Unlike paypage, this returns as soon as the Discount page is pushed, without waiting for
        /// it to close.
        /// </summary>
        public async Task Discount_method()
        {

            EnterList_Class.total = total.Text;

            await Navigation.PushModalAsync(new Discount());
        }


        /// <summary>
        /// Counts distinct invoice numbers, not rows, among save-table rows in "started" or "done";
        /// an invoice with five lines counts once. The result goes into uniqueInvoiceCount_save
        /// rather than a return value, and on error the count keeps its previous value.
        /// </summary>
        private async Task ShowRecordCount_save()
        {
            try
            {
                // Only count records where accounttype equals "started" or "done"
                var distinctInvoices = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(record => record.accounttype == "started" || record.accounttype == "done")
                    .Select(record => record.invoiceno)
                    .Distinct()
                    .ToList();

                // Count the distinct invoice numbers.
                uniqueInvoiceCount_save = distinctInvoices.Count();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }




        /// <summary>
        /// Starts, at most once per page instance, a thread-pool timer that runs the save-table
        /// upload immediately and then every 3000 ms. Overlapping ticks do not upload concurrently
        /// because the upload returns at once while a previous run holds _uploadGate_save, and all
        /// exceptions are swallowed so the timer keeps running.
        /// </summary>
        public void StartUploadTimer_save()
        {
            if (_uploadTimer_save != null) return;

            _uploadTimer_save = new Timer(async _ =>
            {
                try
                {
                    await InsertDataFromSQLiteToWebService_savelist();
                }
                catch
                {
                    // ignore
                }
            }, null, dueTime: 0, period: 3000);
        }


        public async Task InsertDataFromSQLiteToWebService_savelist()
        {
            // WaitAsync(0) does not wait: when another run already holds the gate, this call
            // returns without uploading. This return sits before the try, so a call that did not
            // get the gate never releases it, while the finally below releases it even on the
            // connectivity return.
            if (!await _uploadGate_save.WaitAsync(0)) return;

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;

                var client = _uploadClient_save;
                string insertUrl = CompanyInfoClass.ServerUrl("https://www.salesbackend.example/salesinsert2022_save.ashx");

                // Drains the queue one invoice per iteration. It stops when no "started" or "done"
                // invoices remain, when none are left in "done", or when an invoice fails.
                while (true)
                {
                    await ShowRecordCount_save();
                    // Any invoice in "started" or "done" keeps the loop going, but only "done"
                    // invoices are picked next, so rows left only in "started" end the loop at the
                    // empty check below.
                    if (uniqueInvoiceCount_save <= 0) break;

                    // Fetch the invoice that has "done" records
                    string invoiceNo_save = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno != null && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .Select(x => x.invoiceno)
                        .FirstOrDefault();

                    if (string.IsNullOrEmpty(invoiceNo_save)) break;

                    // Get all “done” rows for this invoice
                    var recordsToInsert = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno == invoiceNo_save && x.accounttype == "done")
                        .OrderBy(x => x.sn)
                        .ToList();

                    if (recordsToInsert.Count == 0) continue; // nothing to send?

                    // Immediately flip all those to "started" so the UI shows “Uploading…”
                    try
                    {
                        // Marks the invoice as in progress before posting; a lock error here is
                        // ignored, so the rows may stay "done" while the posts still go ahead.
                        _sqLiteConnection.Execute(
                            "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                            "started", invoiceNo_save, "done");
                    }
                    catch
                    {
                        // ignore DB lock/busy hiccups
                    }

                    // Stays true only if every line gets a success status; the first failure stops
                    // posting the rest.
                    bool allLinesOk = true;

                    // Send each line with strict success criteria
                    foreach (var record in recordsToInsert)
                    {
                        // One form post per line. Example: a row with description2 empty and
                        // description "Rice", ddate unset and a blank clientname sends
                        // description2=Rice, an empty ddate and clientname=General Customer. The
                        // signed-in username is sent, and record.users only when that is null.
                        var v = new Dictionary<string, string>
                        {
                            ["unitprice"] = record.unitprice ?? "",
                            ["unitqty"] = record.unitqty ?? "",
                            ["unittotal"] = record.unittotal ?? "",
                            ["totalpayable"] = record.totalpayable ?? "",
                            ["description2"] = !string.IsNullOrEmpty(record.description2) ? record.description2 : (record.description ?? ""),
                            ["ddate"] = record.ddate == default(DateTime) ? "" : record.ddate.ToString("yyyy-MM-dd"),
                            ["invoiceno"] = record.invoiceno ?? "",
                            ["companyxid"] = record.companyxid ?? "",
                            ["users"] = UserInfo_Class.username ?? record.users ?? "",
                            ["clientname"] = string.IsNullOrWhiteSpace(record.clientname) ? "General Customer" : record.clientname,
                            ["companyx"] = record.companyx ?? ""
                        };

                        try
                        {
                            // Both the content and the response are disposed for each line, while
                            // the shared client is kept. IsSuccessStatusCode is true for any 2xx
                            // status, not only 200.
                            using (var content = new FormUrlEncodedContent(v))
                            using (HttpResponseMessage response = await client.PostAsync(insertUrl, content))
                            {
                                // If the server didn't say 200 OK, treat as failure
                                if (!response.IsSuccessStatusCode)
                                {
                                    allLinesOk = false;
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            // network error => treat as failure
                            allLinesOk = false;
                            break;
                        }
                    }

                    // Every line must have been accepted before the invoice leaves the upload queue
                    bool insertedSuccessfully = allLinesOk;

                    // Removal is handed off only after every line succeeded, so a failed invoice
                    // remains in the table.
                    if (insertedSuccessfully)
                    {
                        // Safe to remove from uploader queue
                        await DeleteSelectedInvoicesAsync_save(invoiceNo_save);
                    }
                    else
                    {
                        // Revert back to "done" so it can retry later
                        try
                        {
                            // Only rows this run moved to "started" are put back to "done", which
                            // makes the invoice eligible again when a later run picks the next
                            // invoice.
                            _sqLiteConnection.Execute(
                                "UPDATE pelvatra_acct_arrangement_save SET accounttype = ? WHERE invoiceno = ? AND accounttype = ?",
                                "done", invoiceNo_save, "started");
                        }
                        catch
                        {
                            // ignore
                        }
                        // Keep this invoice for the next tick
                        break;
                    }
                }
            }
            finally
            {
                _uploadGate_save.Release();
            }
        }


        /// <summary>
        /// Shows GreetPage2 without animation and waits until the popup completes the source it was
        /// given. The entry text update is queued on the main thread; Enterlist runs only when the
        /// popup left a description that is neither empty nor the "Search" placeholder.
        /// </summary>
        public async Task blockpage_method()
        {

            // Create a new TaskCompletionSource
            _pageClosedTCS = new TaskCompletionSource<bool>();

            // Navigate to the pop-up and show it
            GreetPage2 popup = new GreetPage2(_pageClosedTCS); // Pass TCS to track closure
            await Navigation.PushModalAsync(popup,false);
            await _pageClosedTCS.Task; // Wait until the pop-up is closed

            Device.BeginInvokeOnMainThread(() =>
            {
                EntryFullName.Text = insert_inventory_class.description2;
            });
            if (!string.IsNullOrEmpty(insert_inventory_class.description2) && insert_inventory_class.description2 != "Search")
            {

                await Enterlist();

            }


        }

        /// <summary>
        /// Same pattern as StartUploadTimer_save, with its own timer field so both uploads can be
        /// running: first tick immediately, then every 3000 ms, started at most once per instance,
        /// with every exception swallowed.
        /// </summary>
        public void StartUploadTimer()
        {
            if (_uploadTimer != null) return;

            _uploadTimer = new Timer(async _ =>
            {
                try
                {
                    await InsertDataFromSQLiteToWebService_internet();
                }
                catch
                {
                    //ignore
                }
            }, null, dueTime: 0, period: 3000);
        }
    }
}
