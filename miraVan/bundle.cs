/*
 * Runs a point-of-sale page backed by a local SQLite connection. Each entered item becomes a
 * StaffTable line for the on-screen list, and a running subtotal and total are kept in text
 * fields. Checkout shows modal payment pages and waits for them to close. printdoc then prints a
 * Bluetooth receipt and posts the staged pelvatra_acct_arrangement rows and the sale header to web
 * services. Company, user, invoice and sale state live in static classes (CompanyInfoClass,
 * UserInfo_Class, EnterList_Class, Salesinfo_class, save_table) that these methods read and write
 * in a fixed order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using miraVan.Models;
using Xamarin.Forms;
using SQLite;
using miraVan.Classes;
using miraVan.SQLite;

namespace miraVan
{
    public partial class bundle : ContentPage
    {
        List<string> nameSuggestions;
        /// <summary>
        /// Obtained once in the constructor through DependencyService. Every table read and write
        /// on this page goes through this connection.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        private Xamarin.Essentials.FileResult _selectedImageFile;
        public string type { get; set; }
        public string forvisible { get; set; }
        private ObservableCollection<string> _allDescriptions;
        private ObservableCollection<string> _filteredDescriptions;
        public double fortotal { get; set; }
        /// <summary>
        /// Quantity parsed in Enterlist. It is kept as a field, but it is only set and read within
        /// one call.
        /// </summary>
        private double varqty;
        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }
        /// <summary>
        /// Created fresh by paypage and paylater before each modal is pushed. OnPageBClosed
        /// completes it when that modal disappears.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;
        /// <summary>
        /// Expression-bodied, so ServerUrl is re-evaluated on every access rather than cached.
        /// </summary>
        private static string Url => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/salesinsert2022.asmx/Addsales");
        private string _uploadedImageUrl = "";
        private static string Url3 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/insert_into_payment_from_arrangement.asmx/Insertpay");
        private static string Url4 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/update_arrangement.asmx/updatearrangement");
        private static string Url2 => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/insertsales.asmx/Insertsales");
        const int RequestBluetoothPermissionId = 0;
          private static string Urlinv => CompanyInfoClass.ServerUrl("https://www.salesbackend.example/insert_inventory2.asmx/Addcustomer");

        /// <summary>
        /// The constructor order matters: LoadCompanyInfo fills companyxid_class before
        /// GenerateRandomInvoiceNumber embeds it in the invoice number.
        /// </summary>
        public bundle()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            nameSuggestions = new List<string>();
            this._sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            Deleteall();
            qty.Text = "1";
            LoadPrinter();
            LoadCompanyInfo();
            LoadUser();
            // Clears the staged arrangement rows, so a new page instance does not post rows left
            // from an earlier session.
            DeletePelvatra_Arrangement();
            GenerateRandomInvoiceNumber();
        }

        // Method to select the device in Bluetooth
        void SelectDevice(string printerName)
        {
            // Both calls go to the same platform service. GetCurrentDevice is only queried after
            // SetCurrentDevice reports success, so a failed selection leaves the entry text
            // unchanged.
            bool isSuccess = DependencyService.Get<miraVan.IBluetoothPrinterService>().SetCurrentDevice(printerName);
            if (isSuccess)
            {
                var device = DependencyService.Get<miraVan.IBluetoothPrinterService>().GetCurrentDevice();

                if (device != null)
                {
                    // The entry is overwritten with the device's Title, which may differ from the
                    // name that was requested.
                    printerNameEntry.Text = device.Title;
                }
            }
        }

        public void LoadCompanyInfo()
        {
            // Only the first row is used. If the table is empty, the static CompanyInfoClass
            // fields keep whatever values they already held.
            List<companyinfo> companyinfoTable = this._sqLiteConnection.Table<companyinfo>().ToList();
            if (companyinfoTable.Any())
            {
                var info = companyinfoTable.First();
                CompanyInfoClass.companyxid_class = info.companyxid ?? "";
                CompanyInfoClass.companyx_class = info.companyx ?? "";
                CompanyInfoClass.address_class = info.address ?? ""; // Returns empty if address is null
                CompanyInfoClass.telephone_class = info.telephone ?? "";
                CompanyInfoClass.email_class = info.email ?? "";
            }
        }

        /// <summary>
        /// Builds "{random}-{companyxid}-{timestamp}". For example, random 4821 with companyxid
        /// "C7" gives "4821-C7-" followed by the 18-digit timestamp. It is stored in
        /// EnterList_Class.invoiceno, which update_arrangement_method later sends.
        /// </summary>
        public static string GenerateRandomInvoiceNumber()
        {
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmssffff"); // Unique timestamp
            Random random = new Random();
            // Random.Next excludes the upper bound, so the value ranges from 1000 to 9998.
            int randomNumber = random.Next(1000, 9999); // Random 4-digit number

            // Combine timestamp and random number
            EnterList_Class.invoiceno = $"{randomNumber}-{CompanyInfoClass.companyxid_class}-{timestamp}";
            return EnterList_Class.invoiceno; ;
        }

        public void LoadUser()
        {
            // As with company info, only the first stored user is loaded, and nulls become empty
            // strings.
            List<userinfo> userinfoTable = this._sqLiteConnection.Table<userinfo>().ToList();
            if (userinfoTable.Any())
            {
                var info = userinfoTable.First();
                UserInfo_Class.username = info.username ?? "";
                UserInfo_Class.password = info.password ?? "";
            }

        }
        // Method to load the printer in the SQLite table
        private void LoadPrinter()
        {
            // Saveprinter keeps at most one row in this table, so First is the last saved printer.
            List<PrinterTable> PrinterTable = this._sqLiteConnection.Table<PrinterTable>().ToList();
            if (PrinterTable.Any())
            {
                var info = PrinterTable.First();
                printerNameEntry.Text = info.printername ?? "";

                string printerName = printerNameEntry.Text;
                // Re-selects the saved printer on the Bluetooth service at startup, so printdoc
                // can print without asking.
                SelectDevice(printerName);
            }
            else
            {
                printerNameEntry.Text = "";
            }
        }

        private void OnprinterNameEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            string newText = e.NewTextValue;

            // Display a popup with the new text
            DisplayAlert("Text Changed", "New text: " + newText, "OK");
            // Runs on every keystroke, so each change both shows an alert and rewrites the stored
            // printer.
            Saveprinter();
        }
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied quantity box snaps back to "1", so Enterlist rarely sees an empty value.
            if (qty.Text == "") { qty.Text = "1"; }
        }

        // Method to save the printer
        public void Saveprinter()
        {
            // The table is truncated before insert, so it holds only the newest printer name.
            var info = new PrinterTable
            {
                printername = printerNameEntry.Text,
            };
            //truncate table
            this._sqLiteConnection.DeleteAll<PrinterTable>();
            //end truncate

            int result = this._sqLiteConnection.Insert(info);
            if (result != 0)
            {
                var myPrinterTable = this._sqLiteConnection.Table<PrinterTable>().OrderByDescending(x => x.ID).ToList();
            }
        }
        private void SavePrinterButton_Clicked(object sender, EventArgs e)
        {
            Saveprinter();
        }

        public async Task selectprinter()
        {
            // Lists the devices known to the platform service. A null or empty list shows the "No
            // device." alert instead.
            var availableDevices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

            if (availableDevices != null && availableDevices.Count > 0)
            {
                var choices = availableDevices.Select(d => d.Title).ToArray();
                string selectedDeviceTitle = await Application.Current.MainPage.DisplayActionSheet("Select printer device.", "Cancel",
                    null, choices);

                // Cancel or dismissal returns a value that is not in the list, so only a real
                // device title reaches SelectDevice.
                if (choices.Contains(selectedDeviceTitle))
                {
                    SelectDevice(selectedDeviceTitle);
                }
            }
            else
            {
                await DisplayAlert("Select Printer", "No device.", "OK");
            }
        }

        private async void menu_click_Clicked(object sender, EventArgs e)
        {

            await cleartext();

        }

        private void PrintQrButton_Clicked(object sender, EventArgs e)
        {
            // Sends the raw text of EntryFullName to the printer service as QR content.
            DependencyService.Get<miraVan.IBluetoothPrinterService>().PrintQR(EntryFullName.Text);
        }


        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Checking IsCompleted prevents SetResult from throwing InvalidOperationException if
            // Disappearing fires more than once.
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }
        /// <summary>
        /// Publishes the current total for the payment page, then suspends until that modal
        /// disappears. Callers can therefore continue with payment results already in the static
        /// classes.
        /// </summary>
        public async Task paypage()
        {
            PageClosedTask = new TaskCompletionSource<bool>();
            EnterList_Class.total = total.Text;
             var payPage = new Sales_pay();
             payPage.Disappearing += this.OnPageBClosed;
             await Navigation.PushModalAsync(payPage);
             await PageClosedTask.Task;
        }

        public async Task paylater()
        {
            // Returns at once unless the payment type is "Paylater". Otherwise it mirrors paypage
            // with the Pay_later modal.
            if (EnterList_Class.paymenttype == "Paylater"){
                PageClosedTask = new TaskCompletionSource<bool>();
                EnterList_Class.total = total.Text;
                var payLaterPage = new Pay_later();
                payLaterPage.Disappearing += this.OnPageBClosed;
                await Navigation.PushModalAsync(payLaterPage);
                await PageClosedTask.Task;
            }
        }
        /// <summary>
        /// async void override: an exception thrown by printdoc here is not observed by any caller.
        /// </summary>
        protected override async void OnAppearing()
        {

            base.OnAppearing();
            RefreshListView();
            autoback.IsVisible = false;
            autoback1.IsVisible = false;
            autoback2.IsVisible = false;

            // Re-copies the total each time the page appears. InsertDataFromSQLiteToWebService and
            // update_arrangement_method send this copy rather than reading total.Text.
            Classes.Salesinfo_class.total_payable = total.Text;

            if (Classes.Salesinfo_class._customername != "" && Classes.Salesinfo_class._customername != null)
            {
                clientname.Text = Classes.Salesinfo_class._customername;
            }
            // A returning payment flow sets print_request to "Print". Marking it "Done" afterwards
            // stops the next OnAppearing from printing and posting the same sale again.
            if (EnterList_Class.print_request == "Print")
            {
                await printdoc();
                EnterList_Class.print_request = "Done";
            }
        }

        public async Task access_control()
        {
            activ.IsRunning = true;


            string caller = username.Text;
            string companyxid = CompanyInfoClass.companyxid_class;
            string username_class = UserInfo_Class.username;
            string page = "new_pos2";

            // Nothing is requested unless both the company id and the user name are present.
            if (!string.IsNullOrEmpty(companyxid) && !string.IsNullOrEmpty(username_class))
            {
                // Create HTTP client
                HttpClient client = new HttpClient();

                // The query carries the company id, the user and the fixed page key "new_pos2".
                string url = CompanyInfoClass.ServerUrl("https://www.salesbackend.example/access_control.ashx?term1=") + companyxid + "&term2=" + username_class + "&term3=" + page;
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string responseData = await response.Content.ReadAsStringAsync();

                    // Assuming the response is plain text or simple JSON with a key-value pair
                    var updatedData = JsonConvert.DeserializeObject<List<string>>(responseData);

                    if (updatedData != null && updatedData.Count > 0)
                    {
                        var data_output = updatedData[0];
                        activ.IsRunning = false;
                    }
                    else
                    {
                        await DisplayAlert("NO ACCESS", "You do not have access to this page", "ok");
                        activ.IsRunning = false;
                        await Navigation.PushAsync(new GreetPage());
                    }
                }
                else
                {
                    // A non-success status only stops the spinner. The user stays on the page.
                    activ.IsRunning = false;
                    // Handle error response
                }
            }
        }
        /// <summary>
        /// Runs the whole checkout: receipt, arrangement upload, optional pay-later calls, sale
        /// header, local reset and a new invoice number. The order matters, because insertintosales
        /// reads save_table values left by the upload loop.
        /// </summary>
        async Task printdoc()
        {
            // A "Close" payment type abandons checkout before anything is printed or posted.
            if (EnterList_Class.paymenttype == "Close")
            { return; }
            activ.IsRunning = true;
            // The list is reloaded in ascending ID order for the receipt, whereas RefreshListView
            // shows newest first.
            var myStaffTable2 = this._sqLiteConnection.Table<StaffTable>().OrderBy(x => x.ID).ToList();
            MyListView.ItemsSource = myStaffTable2;

            var currentitem = MyListView.ItemsSource as List<StaffTable>;
            var transinfo = new companyinfo();




            // ItemsSource was just set to a List<StaffTable>, so the cast succeeds and this block
            // always runs. Printing and posting are not tied to the list being non-empty.
            if (currentitem != null)
            {

                StringBuilder printText = new StringBuilder();
                // Build print text with receipt details
                printText.Append("********************************\n");
                printText.Append(CompanyInfoClass.companyx_class + "\n");
                printText.Append(CompanyInfoClass.address_class + "\n");
                printText.Append(CompanyInfoClass.telephone_class + "\n");
                printText.Append("********************************\n");
                // The customer line comes from Salesinfo_class._customername, not from the
                // clientname entry.
                printText.Append(Classes.Salesinfo_class._customername + "\n");
                printText.Append("--------------------------------\n");

                // Iterate over each item in the ListView

                foreach (var item in currentitem)
                {

                    // Each receipt line is the FullName text built in Enterlist, e.g. "1. shoe x 2
                    // = 7,000.00".
                    printText.Append(item.FullName + "\n");
                    printText.Append("----" + "\n");

                }
                printText.Append("--------------------------------\n");
                printText.Append("Subtotal: " + subtotal.Text + "\n");
                printText.Append("Total Payable: " + total.Text + "\n");
                printText.Append("--------------------------------\n");
                printText.Append("Total Paid: " + Classes.Salesinfo_class.total_paid + "\n");
                printText.Append("Current Balance: " + Classes.Salesinfo_class.current_balance + "\n");
                printText.Append("Previous Balance: " + Classes.Salesinfo_class.previous_balance + "\n");
                printText.Append("Total Balance: " + Classes.Salesinfo_class.total_balance + "\n");

                printText.Append("--------------------------------\n");
                printText.Append("Powered by: posvendor.example" + "\n");
                printText.Append("********************************\n");
                printText.Append("\n");
                printText.Append("\n");

                // With no saved printer, the user is asked to pick one. If they cancel, the entry
                // stays empty and printing is skipped, but posting still happens.
                if (printerNameEntry.Text == "")
                {
                    await selectprinter();
                }
                if (!string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    try
                    {
                        // Printer exceptions are shown to the user and not rethrown, so the sale
                        // is still posted after a print failure.
                        DependencyService.Get<miraVan.IBluetoothPrinterService>().PrintText(printText.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Handle the exception
                        await DisplayAlert("Printing error", ex.Message, "OK");
                    }
                }
                // Resets only the visible field. Uploads below still use
                // Salesinfo_class._customername, which is cleared at the very end.
                clientname.Text = "General Customer";

            }
            await InsertDataFromSQLiteToWebService();
            // Pay-later sales also update the arrangement and insert its payment, in that order.
            // The category is then cleared so the next sale does not repeat these calls.
            if (EnterList_Class.paymenttype_category == "Paylater")
            {
                await update_arrangement_method();
                await insertpay_arrangement_method();
                EnterList_Class.paymenttype_category = "";
            }

           // Must follow InsertDataFromSQLiteToWebService, because it posts the save_table fields
           // that loop left behind.
           await insertintosales();
            Deleteall();
            // A fresh invoice number is generated after posting, so the next sale is not sent
            // under the number just used.
            GenerateRandomInvoiceNumber();
            activ.IsRunning = false;

            await DisplayAlert("Transaction", "Record Posted", "OK");
            Classes.Salesinfo_class._customername = "";
        }

        /// <summary>
        /// Posts each staged arrangement row as its own request. A failure on one row shows an
        /// alert and the loop moves on to the next row, so a sale can be partly posted.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService()
        {
            // If there are no rows, nothing is posted and save_table keeps its previous values.
            var arrangementRows = this._sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList();
            foreach (var row in arrangementRows)
            {
                // save_table is a shared static holder. After the loop it holds the last row's
                // values, which insertintosales reuses.
                save_table.unitprice = row.unitprice;
                save_table.unitqty = row.unitqty;
                save_table.unittotal = row.unittotal;
                save_table.totalpayable = row.totalpayable;
                save_table.description2 = row.description2;
                save_table.raw_name = row.raw_name;
                save_table.ddate = row.ddate.ToString("yyyy-MM-dd");
                save_table.invoiceno = row.invoiceno;
                save_table.companyxid = row.companyxid;
                save_table.users = UserInfo_Class.username;
                // An empty customer becomes "General Customer" in the static class itself, so
                // later calls in printdoc also send that name.
                if (Classes.Salesinfo_class._customername == "" || Classes.Salesinfo_class._customername == null) { Classes.Salesinfo_class._customername = "General Customer"; }
                save_table.clientname = Classes.Salesinfo_class._customername;
                save_table.companyx = row.companyx;
                try
                {
                    var arrangement = new
                    {
                        unitprice = save_table.unitprice,
                        unitqty = save_table.unitqty,
                        unittotal = save_table.unittotal,
                        totalpayable = Classes.Salesinfo_class.total_payable,
                        description2 = save_table.description2,
                        raw_name = save_table.raw_name,
                        ddate = save_table.ddate,
                        invoiceno = save_table.invoiceno,
                        companyxid = save_table.companyxid,
                        users = save_table.users,
                        clientname = save_table.clientname,
                        companyx = save_table.companyx
                    };

                    // This endpoint expects the fields nested under a "params" key, like
                    // insertintosales but unlike the two arrangement endpoints.
                    var payload = new
                    {
                        @params = arrangement // Wrapping the object inside a "params" field
                    };

                    // Create HTTP client
                    HttpClient client = new HttpClient();
                    string json = JsonConvert.SerializeObject(payload);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(Url, content);


                    if (!response.IsSuccessStatusCode)
                    {
                        // Handle the case where the insertion failed
                        await DisplayAlert("Error", "NP 001 178 , Record is not posted, ensure that you are properly logged in", "OK");
                    }

                }
                catch (Exception ex)
                {
                    // Handle exceptions
                    await DisplayAlert("ERROR LOG NP 00317", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Sends only the user and the company id, with no "params" wrapper. Errors are reported by
        /// alert and never thrown to printdoc.
        /// </summary>
        public async Task insertpay_arrangement_method()
        {
            try
            {

                var payload = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class
                };
                HttpClient client = new HttpClient();
                string json = JsonConvert.SerializeObject(payload);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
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

        public async Task update_arrangement_method()
        {
            try
            {
                // Identifies the arrangement by the current invoice number. printdoc calls this
                // before GenerateRandomInvoiceNumber replaces it.
                var payload = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,
                    invoiceno = EnterList_Class.invoiceno,
                    totalpaid = Classes.Salesinfo_class.total_paid,
                    totalpayable = Classes.Salesinfo_class.total_payable,
                    clientname = Classes.Salesinfo_class._customername
                };

                HttpClient client = new HttpClient();
                string json = JsonConvert.SerializeObject(payload);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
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

        public async Task insertintosales()
        {
            try
            {
                // Every value comes from save_table, so the header matches the last arrangement
                // row posted. totalpayable is that row's own value, not the page total.
                var salesParams = new
                {
                    invoiceno = save_table.invoiceno,
                    users = save_table.users,
                    companyxid = save_table.companyxid,
                    totalpayable = save_table.totalpayable
                };

                var payload = new
                {
                    @params = salesParams
                };

                // Create HTTP client
                HttpClient client = new HttpClient();
                string json = JsonConvert.SerializeObject(payload);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(Url2, content);



                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Error", "NP 002", "OK");
                }

            }
            catch (Exception ex)
            {
                // Handle exceptions
                await DisplayAlert("ERROR CODE NP 00172", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Shows lines newest first by ID. printdoc re-sorts ascending for the receipt.
        /// </summary>
        void RefreshListView()
        {
            var myStaffTable = this._sqLiteConnection.Table<StaffTable>().OrderByDescending(x => x.ID).ToList();

            MyListView.ItemsSource = myStaffTable;
        }
        public void Getitemname()
        {
            // Get the text from the entry
            string text = EntryFullName.Text;
            string[] textArray = text.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);
            string[] textArray2 = text.Split(new string[] { ". -|-" }, StringSplitOptions.RemoveEmptyEntries);
            //[0]. shoe-|-3500 split by ". -|-"
            //[0] shoe [1] 3500 split by "-|-"
            if (textArray.Length == 2)
            {
                string itemName = textArray2[0];
                itemName = itemName.Trim(); // This trims whitespace from both ends
                double numb = Convert.ToDouble(textArray[1].Trim());
                unitprice.Text = numb.ToString();
            }
        }


        /// <summary>
        /// Adds one line: it computes qty × unit price, adds that to the subtotal, inserts a
        /// StaffTable row and stages the arrangement. For example, qty 2 at 3500 gives 7000,
        /// formatted as "7,000.00".
        /// </summary>
        public async Task Enterlist()
        {


            // Convert qty to a variable
            if (qty.Text == "" || qty.Text == "Qty")
            {
                varqty = 1;
                qty.Text = "1";
            }
            else
            {
                varqty = double.Parse(qty.Text);
            }
            //retrieve unit price and convert it to double
            var unitprice_ = double.Parse(unitprice.Text);
            //compute unittotal
            var unittotal_ = varqty * unitprice_;

            // "N" formats with group separators and two decimals, so 7000 becomes "7,000.00".
            var unittotal_to_two_decimal = unittotal_.ToString("N");
            EnterList_Class.unittotal = unittotal_.ToString("N");

            //retrieve subtotal
            var subtotal_ = double.Parse(subtotal.Text) + unittotal_;
            subtotal.Text = subtotal_.ToString("N");
            //compute total
            total.Text = subtotal.Text;

            EnterList_Class.currentDate = DateTime.Now;

            // The int? cast makes Max return null on an empty table instead of throwing. useMax
            // then defaults to 1.
            var maxSerialNumber = this._sqLiteConnection.Table<StaffTable>().Max(x => (int?)x.SerialNumber);
            int useMax = maxSerialNumber ?? 1;  // If maxSerialNumber is null, default to 1

            // SerialNumber is useMax + 1 while the label uses useMax. On an empty table the first
            // row gets SerialNumber 2 and the label "1. ". The next row gets 3 and "2. ".
            var info = new StaffTable
            {
                description = description.Text,
                raw_name = raw_name.Text,
                SerialNumber = useMax + 1,
                FullName = useMax + ". " + description2.Text + " x " + varqty + " = " + unittotal_to_two_decimal,
                description2 = description2.Text,
                sellingprice = price.Text,
                costprice = costprice.Text,
                quantity = unitqty.Text,
                barcode = barcode.Text

            };


            int result = this._sqLiteConnection.Insert(info);
            // Staging runs even when the StaffTable insert reports zero rows. Only the list
            // refresh depends on the result.
            await SavePelvatra_Arrangement();
            if (result != 0)
            {
                RefreshListView();


            }
            // Clears the item entry so the next item can be typed.
            EntryFullName.Text = "";

        }



        /// <summary>
        /// Empties the local staging table that InsertDataFromSQLiteToWebService and
        /// SaveAllToInventoryMain read.
        /// </summary>
        public void DeletePelvatra_Arrangement()
        {
            this._sqLiteConnection.DeleteAll<pelvatra_acct_arrangement>();
        }
        void ButtonDelete_OnClicked(object sender, EventArgs e)
        {
            // The selected row is deleted from SQLite first. TakeOffLine and the refresh only run
            // when the delete affected a row.
            try
            {
                var item1 = this.MyListView.SelectedItem as StaffTable;
                int result = this._sqLiteConnection.Delete(item1);
                if (result != 0)
                {
                    TakeOffLine(item1);
                    RefreshListView();
                }
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Copies every staged arrangement into inventory_main as a "cooked" item, doing the SQLite
        /// reads and writes on a background thread. Returns quietly when nothing is staged.
        /// </summary>
        public async Task SaveAllToInventoryMain()
        {
            try
            {
                // Safely retrieve data on background thread
                List<pelvatra_acct_arrangement> arrangements = await Task.Run(() =>
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList()
                );

                if (arrangements == null || arrangements.Count == 0)
                {
                    return;
                }

                List<inventory_main> inventoryList = new List<inventory_main>();

                foreach (var arrangement in arrangements)
                {
                    var inventoryItem = new inventory_main
                    {
                        description = arrangement.description,
                        description2 = arrangement.description2,
                        raw_type = "cooked",
                        unityqty = string.IsNullOrEmpty(arrangement.unitqty) ? 0 : Convert.ToInt32(arrangement.unitqty),
                        officer = arrangement.price,
                        barcode = arrangement.barcode,
                        merge_code = arrangement.merge_code
                    };

                    inventoryList.Add(inventoryItem);
                }

                await Task.Run(() =>
                {
                    foreach (var inventoryItem in inventoryList)
                    {
                        // InsertOrReplace replaces a row with the same primary key instead of
                        // failing. Rows written before an exception stay written.
                        _sqLiteConnection.InsertOrReplace(inventoryItem);
                    }
                });
            }
            catch (Exception ex)
            {
                // Errors are shown on Application.Current.MainPage rather than this page, so the
                // alert appears on whatever page is currently the main page.
                await Application.Current.MainPage.DisplayAlert(
                    "Error",
                    ex.Message,
                    "OK"
                );
            }
        }


    }
}
