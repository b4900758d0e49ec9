/*
 * Runs a point-of-sale screen that collects sale lines, shows them from a local SQLite table,
 * prints a receipt to a Bluetooth printer and posts the sale to web services. The constructor
 * clears the local tables and loads the printer, company and user into static holders before it
 * creates an invoice number. Each Enterlist call updates the running subtotal and total and stores
 * one line. When the page reappears with EnterList_Class.print_request set to "Print", printdoc
 * prints the receipt, posts every stored line, then for pay-later sales updates the arrangement
 * and records the payment, and finally posts the sales header. The static classes EnterList_Class,
 * Salesinfo_class, CompanyInfoClass, UserInfo_Class and save_table carry state between these steps
 * and the modal pay pages.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using miraVan.SQLite;
using miraVan.Models;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using miraVan.Classes;



namespace miraVan
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class inventory : ContentPage
    {


        

        private List<string> nameSuggestions;
        /// <summary>
        /// The single local database connection, fetched once through the dependency service and
        /// used for every table read and write on this page.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        private FileResult _selectedImageFile;
        private ObservableCollection<string> _allDescriptions;
        private ObservableCollection<string> _filteredDescriptions;
        /// <summary>
        /// Quantity of the line being entered, set by Enterlist, which uses 1 when the qty field is
        /// empty or still reads "Qty".
        /// </summary>
        private double varqty;

        public string type { get; set; }
        public string forvisible { get; set; }

        public double fortotal { get; set; }
        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        private string _uploadedImageUrl = "";

        /// <summary>
        /// One static client shared by access_control and all the POST methods, instead of a new
        /// client per request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        // URLs directly within the class
        private static string Url => CompanyInfoClass.ServerUrl("https://www.posbackend.example/salesinsert2022.asmx/Addsales");
        /// <summary>
        /// Like Url above, these are expression-bodied properties, so CompanyInfoClass.ServerUrl
        /// runs again on every access. Url3 takes pay-later payment inserts, Url4 the arrangement
        /// update and Url2 the sales header.
        /// </summary>
        private static string Url3 => CompanyInfoClass.ServerUrl("https://www.posbackend.example/insert_into_payment_from_arrangement.asmx/Insertpay");
        private static string Url4 => CompanyInfoClass.ServerUrl("https://www.posbackend.example/update_arrangement.asmx/updatearrangement");
        private static string Url2 => CompanyInfoClass.ServerUrl("https://www.posbackend.example/insertsales.asmx/Insertsales");
        private const int RequestBluetoothPermissionId = 0;
        private static string Urlinv => CompanyInfoClass.ServerUrl("https://www.posbackend.example/insert_inventory.asmx/Addcustomer");

        /// <summary>
        /// Recreated before each modal pay page is pushed and completed by OnPageBClosed, so
        /// paypage and paylater can await the modal's closing.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;



        public inventory()
        {
            // Must run first, because every later step reads or writes XAML controls such as qty
            // and printerNameEntry.
            InitializeComponent();

            nameSuggestions = new List<string>();

            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();

            Deleteall();

            qty.Text = "1";

            LoadPrinter();
            LoadCompanyInfo();
            LoadUser();
            DeletePelvatra_Arrangement();
            // Runs after LoadCompanyInfo because the invoice number embeds
            // CompanyInfoClass.companyxid_class.
            GenerateRandomInvoiceNumber();

        }




        /// <summary>
        /// Asks the printer service to make the named device current. Only if that succeeds does it
        /// read the device back and show the service's Title in the entry.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            if (DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName) == true)
            {
                var printer = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();

                if (printer != null)
                {
                    printerNameEntry.Text = printer.Title;
                }
            }
        }


        /// <summary>
        /// Copies the first companyinfo row into CompanyInfoClass, turning null fields into empty
        /// strings. With an empty table the static values stay as they were.
        /// </summary>
        public void LoadCompanyInfo()
        {
            List<companyinfo> listCompany = _sqLiteConnection.Table<companyinfo>().ToList();

            if (listCompany.Any())
            {
                var company = listCompany.First();

                CompanyInfoClass.companyxid_class = company.companyxid ?? "";
                CompanyInfoClass.companyx_class = company.companyx ?? "";
                CompanyInfoClass.address_class = company.address ?? "";
                CompanyInfoClass.telephone_class = company.telephone ?? "";
                CompanyInfoClass.email_class = company.email ?? "";
            }
        }

        /// <summary>
        /// Builds "random-companyid-timestamp". Random.Next(1000, 9999) gives 1000 to 9998, and the
        /// timestamp format gives 18 digits, e.g. 4821-C7- followed by 18 digits. The value is
        /// stored in EnterList_Class.invoiceno, where the posting methods read it, and is also
        /// returned.
        /// </summary>
        public static string GenerateRandomInvoiceNumber()
        {
            // Generate a date and time stamp
            string dateTimeStamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");

            // Generate a random prefix
            int randomPrefix = new Random().Next(1000, 9999);

            // Concatenate to create the invoice number
            EnterList_Class.invoiceno = $"{randomPrefix}-{CompanyInfoClass.companyxid_class}-{dateTimeStamp}";

            return EnterList_Class.invoiceno;
        }


        /// <summary>
        /// Copies the first userinfo row into UserInfo_Class. Null fields become empty strings. An
        /// empty table leaves the previous values in place.
        /// </summary>
        public void LoadUser()
        {

            List<userinfo> listUser = _sqLiteConnection.Table<userinfo>().ToList();

            if (listUser.Any())
            {
                var user = listUser.First(); // Get the first user

                UserInfo_Class.username = user.username ?? "";
                UserInfo_Class.password = user.password ?? "";

            }

        }

        /// <summary>
        /// Shows the first stored printer name and tries to make it the current device. With no
        /// stored printer the entry is cleared, which makes printdoc prompt for a device.
        /// </summary>
        private void LoadPrinter()
        {
            List<PrinterTable> listPrinter = _sqLiteConnection.Table<PrinterTable>().ToList();

            if (listPrinter.Any())
            {
                var printer = listPrinter.First();  // Get the first printer

                // Set the printer name to the entry
                printerNameEntry.Text = printer.printername ?? "";

                SelectDevice(printerNameEntry.Text);
            }
            else
            {
                printerNameEntry.Text = "";
            }
        }


        /// <summary>
        /// Shows the new text and then saves it, so each change replaces the stored printer row.
        /// </summary>
        private void OnprinterNameEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var newPrinterValue = e.NewTextValue;
            DisplayAlert("Text Changed", "New text: " + newPrinterValue, "OK");
            Saveprinter();

        }


        /// <summary>
        /// Puts an empty quantity back to "1" so that Enterlist always has a number to parse.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (qty.Text == "")
            {
                qty.Text = "1";
            }

        }
        /// <summary>
        /// Deletes every PrinterTable row before inserting, so the table holds at most one printer,
        /// which is the row LoadPrinter reads.
        /// </summary>
        public void Saveprinter()
        {

            PrinterTable _Tab = new PrinterTable()
            {
                printername = printerNameEntry.Text,
            };

            _sqLiteConnection.DeleteAll<PrinterTable>();

            if (_sqLiteConnection.Insert(_Tab) != 0)
            {
                var dbList = _sqLiteConnection.Table<PrinterTable>().OrderByDescending(x => x.ID).ToList();
            }
        }


        private void SavePrinterButton_Clicked(object sender, EventArgs e)
        {
            Saveprinter();
        }


        /// <summary>
        /// Lists the service's devices by Title. A Cancel or dismissal returns a value that is not
        /// in choices, so nothing gets selected.
        /// </summary>
        public async Task selectprinter()
        {

            List<Models.DeviceInfo> deviceList = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

            if (deviceList != null && deviceList.Count > 0)
            {
                string[] choices = deviceList.Select(d => d.Title).ToArray();
                string selectedDevice = await Application.Current.MainPage.DisplayActionSheet("Select printer device.", "Cancel", null, choices);

                if (choices.Contains(selectedDevice))
                {
                    SelectDevice(selectedDevice);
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

        /// <summary>
        /// Sends the text of EntryFullName to the printer service as a QR code.
        /// </summary>
        private void PrintQrButton_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IBluetoothPrinterService>().PrintQR(EntryFullName.Text);
        }

        //OPEN PAY PAGE TEST
        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Signal that the page is closed
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                // The IsCompleted check keeps SetResult from throwing if Disappearing fires more
                // than once for the same modal.
                PageClosedTask.SetResult(true);
            }
        }


        /// <summary>
        /// Publishes the total text through EnterList_Class.total, pushes the pay page and returns
        /// only after that modal disappears.
        /// </summary>
        public async Task paypage()
        {
            PageClosedTask = new TaskCompletionSource<bool>();
            EnterList_Class.total = total.Text;

            var page = new Sales_pay();
            page.Disappearing += OnPageBClosed; // Subscribe to the Disappearing event

            await Navigation.PushModalAsync(page);
            await PageClosedTask.Task;
        }


        /// <summary>
        /// Does nothing unless EnterList_Class.paymenttype is "Paylater". Otherwise it works like
        /// paypage, using the pay-later page.
        /// </summary>
        public async Task paylater()
        {

            if (EnterList_Class.paymenttype == "Paylater")
            {
                PageClosedTask = new TaskCompletionSource<bool>();
                EnterList_Class.total = total.Text;

                var page = new Pay_later();
                page.Disappearing += OnPageBClosed; // Subscribe to the Disappearing event

                await Navigation.PushModalAsync(page);
                await PageClosedTask.Task;
            }
        }


        /// <summary>
        /// Runs every time the page becomes visible, including after a modal pay page closes. It
        /// reloads the list newest first and copies the displayed total into
        /// Salesinfo_class.total_payable.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            RefreshListView();

            autoback.IsVisible = false;
            autoback1.IsVisible = false;
            autoback2.IsVisible = false;

            Salesinfo_class.total_payable = total.Text;

            if (Salesinfo_class._customername != "" && Salesinfo_class._customername != null)
            {
                clientname.Text = Salesinfo_class._customername;
            }

            // Setting "Done" after printing stops the next appearance from printing and posting
            // the same sale again.
            if (EnterList_Class.print_request == "Print")
            {

                await printdoc();
                EnterList_Class.print_request = "Done";

            }

        }





        /// <summary>
        /// Asks the server whether the stored user may open the "new_pos2" menu for the stored
        /// company. A non-empty JSON string list means access is granted. A null or empty list
        /// shows an alert and opens GreetPage. A non-success status only stops the spinner.
        /// </summary>
        public async Task access_control()
        {

            activ.IsRunning = true;

            var username = this.username.Text;

            String companyxid = CompanyInfoClass.companyxid_class;
            String username2 = UserInfo_Class.username;
            String menuname = "new_pos2";

            if (!string.IsNullOrEmpty(companyxid) && !string.IsNullOrEmpty(username2))
            {
                var httpClient = _httpClient;

                string website = CompanyInfoClass.ServerUrl(@"https://www.posbackend.example/access_control.ashx?term1=") + companyxid + "&term2=" + username2 + "&term3=" + menuname;

                var response = await httpClient.GetAsync(website);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();

                    var getUsers = JsonConvert.DeserializeObject<List<string>>(content);

                    if (getUsers != null && getUsers.Count > 0)
                    {

                        var username3 = getUsers[0];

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
                    activ.IsRunning = false;
                }
            }



        }

        /// <summary>
        /// A paymenttype of "Close" skips everything. Any other value prints the receipt, posts the
        /// sale, clears the local sale and starts a new invoice number.
        /// </summary>
        private async Task printdoc()
        {

            if (EnterList_Class.paymenttype == "Close")
            {


            }
            else
            {

                activ.IsRunning = true;

                // The receipt lists items in ascending ID order, while RefreshListView shows them
                // newest first.
                var dbList = _sqLiteConnection.Table<StaffTable>().OrderBy(x => x.ID).ToList();
                MyListView.ItemsSource = dbList;

                // Reading ItemsSource back gives the same ascending list that was just assigned.
                List<StaffTable> itemList = MyListView.ItemsSource as List<StaffTable>;

                companyinfo listCompany = new companyinfo();

                if (itemList != null)
                {
                    StringBuilder printText = new StringBuilder();

                    printText.AppendLine("********************************"); // Asterisks for the bill
                    printText.AppendLine(CompanyInfoClass.companyx_class);
                    printText.AppendLine(CompanyInfoClass.address_class);
                    printText.AppendLine(CompanyInfoClass.telephone_class);
                    printText.AppendLine("********************************");

                    printText.AppendLine("" + Salesinfo_class._customername);
                    printText.AppendLine("--------------------------------"); // Hyphen separator

                    // Each stored line prints its prebuilt FullName label, followed by a short
                    // separator.
                    foreach (StaffTable item in itemList)
                    {

                        printText.AppendLine(item.FullName ?? "");
                        printText.AppendLine("----");
                    }

                    printText.AppendLine("--------------------------------"); // Hyphen separator
                    printText.AppendLine("Subtotal: " + subtotal.Text + "");
                    printText.AppendLine("Total Payable: " + total.Text + "");
                    printText.AppendLine("--------------------------------"); // Hyphen separator


                    printText.AppendLine("Total Paid: " + Salesinfo_class.total_paid + "");
                    printText.AppendLine("Current Balance: " + Salesinfo_class.current_balance + "");
                    printText.AppendLine("Previous Balance: " + Salesinfo_class.previous_balance + "");
                    printText.AppendLine("Total Balance: " + Salesinfo_class.total_balance + "");

                    printText.AppendLine("--------------------------------"); // Hyphen separator
                    printText.AppendLine("Powered by: posvendor.example");
                    printText.AppendLine("********************************");

                    printText.AppendLine("");
                    printText.AppendLine("");

                    // With no printer stored, the user is prompted. Printing happens only if a
                    // name exists afterwards, so a cancelled prompt skips printing but still posts
                    // the sale.
                    if (printerNameEntry.Text == "")
                    {

                        await selectprinter();

                    }

                    if (!string.IsNullOrEmpty(printerNameEntry.Text))
                    {
                        try
                        {
                            DependencyService.Get<IBluetoothPrinterService>().PrintText(printText.ToString());
                        }
                        catch (Exception ex)
                        {
                            // A printing failure is shown but does not stop the posting steps that
                            // follow.
                            await DisplayAlert("Printing error", ex.Message, "OK");
                        }
                    }

                    clientname.Text = "General Customer";

                }

                // The order matters: insertintosales reads save_table, which the last loop pass of
                // InsertDataFromSQLiteToWebService fills. With no stored lines, save_table keeps
                // whatever values it held before.
                await InsertDataFromSQLiteToWebService();

                // For pay-later sales the arrangement is updated before the payment is inserted.
                // The category is then cleared so the next sale does not repeat these calls.
                if (EnterList_Class.paymenttype_category == "Paylater")
                {
                    await update_arrangement_method();
                    await insertpay_arrangement_method();
                    EnterList_Class.paymenttype_category = "";
                }

                await insertintosales();

                // The local sale is cleared and a new invoice number is made, so the next sale's
                // lines carry a fresh number.
                Deleteall();

                GenerateRandomInvoiceNumber();

                activ.IsRunning = false;

                await DisplayAlert("Transaction", "Record Posted", "OK");
                Salesinfo_class._customername = "";
            }
        }

        /// <summary>
        /// Posts each pelvatra_acct_arrangement row as a separate request. The fields go through
        /// the static save_table first, so they remain there for insertintosales. A failure on one
        /// row is shown and the loop goes on to the next.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService()
        {
            var dataList = _sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList();

            foreach (var data in dataList)
            {
                save_table.unitprice = data.unitprice;
                save_table.unitqty = data.unitqty;
                save_table.unittotal = data.unittotal;
                save_table.totalpayable = data.totalpayable;
                save_table.description2 = data.description2;
                save_table.ddate = data.ddate.ToString("yyyy-MM-dd");
                save_table.invoiceno = data.invoiceno;
                save_table.companyxid = data.companyxid;
                save_table.users = UserInfo_Class.username;

                // An empty customer becomes "General Customer" in Salesinfo_class itself, so
                // update_arrangement_method later sends that name too.
                if (Salesinfo_class._customername == "" || Salesinfo_class._customername == null)
                {

                    Salesinfo_class._customername = "General Customer";

                }

                save_table.clientname = Salesinfo_class._customername;

                save_table.companyx = data.companyx;



                try
                {

                    // Sends the page-wide Salesinfo_class.total_payable as totalpayable, not the
                    // row's own value, which save_table keeps.
                    var content = new
                    {
                        postadd = new
                        {
                            unitprice = save_table.unitprice,
                            unitqty = save_table.unitqty,
                            unittotal = save_table.unittotal,
                            totalpayable = Salesinfo_class.total_payable,
                             description2 = save_table.description2,
                            ddate = save_table.ddate,
                            invoiceno = save_table.invoiceno,
                            companyxid = save_table.companyxid,
                            users = save_table.users,
                            clientname = save_table.clientname,
                            companyx = save_table.companyx
                        }
                    };

                    var httpClient = _httpClient;

                    var json = JsonConvert.SerializeObject(content);
                     var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                     var response = await httpClient.PostAsync(Url, httpContent);



                    if (!response.IsSuccessStatusCode)
                     {
                        await DisplayAlert("Error", "NP 001 178 , Record is not posted, ensure that you are properly logged in", "OK");
                     }



                }
                catch (Exception ex)
                {
                    await DisplayAlert("ERROR LOG NP 00317", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Sends only the user and company id. The server side receives no amount or invoice in
        /// this payload.
        /// </summary>
        public async Task insertpay_arrangement_method()
        {

            try
            {
                var content = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,
                };

                var httpClient = _httpClient;

                var json = JsonConvert.SerializeObject(content);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(Url3, httpContent);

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
        /// Sends the current invoice number with the paid and payable totals and the customer name
        /// taken from the static holders.
        /// </summary>
        public async Task update_arrangement_method()
        {

            try
            {

                var content = new
                {
                    users = UserInfo_Class.username,
                    companyxid = CompanyInfoClass.companyxid_class,
                    invoiceno = EnterList_Class.invoiceno,
                    total_paid = Salesinfo_class.total_paid,
                     total_payable = Salesinfo_class.total_payable,
                    clientname = Salesinfo_class._customername,
                };

                var httpClient = _httpClient;

                var json = JsonConvert.SerializeObject(content);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(Url4, httpContent);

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


        /// <summary>
        /// Posts the sales header using save_table values, so it carries the last posted row's
        /// invoice number and totalpayable.
        /// </summary>
        public async Task insertintosales()
        {

            try
            {

                var content = new
                {
                    postadd = new
                    {
                        invoiceno = save_table.invoiceno,
                      
                        users = save_table.users,
                        companyxid = save_table.companyxid,
                        totalpayable = save_table.totalpayable
                    }
                };

                var httpClient = _httpClient;

                var json = JsonConvert.SerializeObject(content);
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(Url2, httpContent);

                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Error", "NP 002", "OK");
                }

            }
            catch (Exception ex)
            {

                await DisplayAlert("ERROR CODE NP 00172", ex.Message, "OK");

            }

        }


        /// <summary>
        /// Shows the stored lines newest first. printdoc swaps in ascending order while it builds
        /// the receipt.
        /// </summary>
        private void RefreshListView()
        {
            MyListView.ItemsSource = _sqLiteConnection.Table<StaffTable>().OrderByDescending(x => x.ID).ToList();
        }



        /// <summary>
        /// Splits the entry on "-|-" and, when there are exactly two parts, parses the second part
        /// as the unit price. For example, "Rice . -|- 12.50" gives " 12.50", which sets unitprice
        /// to "12.5". Parsing follows the current culture.
        /// </summary>
        public void Getitemname()
        {
            string input = EntryFullName.Text;

            // Remove the ". -|-" pattern from the input text
            string[] parts1 = input.Split(new string[] { "-|-" }, StringSplitOptions.RemoveEmptyEntries);
            string[] parts = input.Split(new string[] { ". -|-" }, StringSplitOptions.RemoveEmptyEntries);

            if (parts1.Length == 2)
            {

                string item = parts[0].Trim();
                double unitprice1 = Convert.ToDouble(parts1[1].Trim());

                unitprice.Text = unitprice1.ToString();



            }


        }


        /// <summary>
        /// Adds one line. The line total is qty times unit price, formatted with "N", so 2 x 12.5
        /// gives "25.00". The running subtotal is parsed from its own "N" text and increased, and
        /// total then mirrors subtotal.
        /// </summary>
        public async Task Enterlist()
        {

            if (qty.Text == "" || qty.Text == "Qty")
            {
                varqty = 1.0;
                qty.Text = "1";
            }
            else
            {
                varqty = double.Parse(qty.Text);
            }

            double unitPriceValue = double.Parse(unitprice.Text);
            double lineTotal = (varqty * unitPriceValue);
            var unittotal = lineTotal.ToString("N");
            EnterList_Class.unittotal = lineTotal.ToString("N");

            double newSubtotal = double.Parse(subtotal.Text) + lineTotal;
            subtotal.Text = newSubtotal.ToString("N");

            total.Text = subtotal.Text;

            EnterList_Class.currentDate = DateTime.Now;



            // With an empty table the maximum is null, so the fallback is 1. The row is stored
            // with SerialNumber 2 but labelled "1. …". The next line reads a maximum of 2, is
            // stored as 3 and labelled "2. …", so labels stay one below the stored number.
            int CurrentSerialNumber = this._sqLiteConnection.Table<StaffTable>().Max(x => (int?)x.SerialNumber) ?? 1;
            StaffTable _Table = new StaffTable()
            {
                description = description.Text,
                SerialNumber = CurrentSerialNumber + 1,
                FullName = "" + CurrentSerialNumber + ". " + description2.Text + " x " + varqty.ToString() + " = " + unittotal,
                description2 = description2.Text,
                sellingprice = price.Text,
                costprice = costprice.Text,
                quantity = unitqty.Text,
                barcode = barcode.Text,
                expiryDate = btnExpiryDate.Text

            };



            int result = this._sqLiteConnection.Insert(_Table);

            // Awaited whether or not the StaffTable insert succeeded. Only the list refresh
            // depends on the result.
            await SavePelvatra_Arrangement();

            if (result != 0)
            {
                RefreshListView();
            }



            EntryFullName.Text = "";

        }

        /// <summary>
        /// Empties the arrangement table that InsertDataFromSQLiteToWebService and
        /// SaveAllToInventoryMain read. The constructor calls it so each page instance starts with
        /// no stored lines.
        /// </summary>
        public void DeletePelvatra_Arrangement()
        {

            this._sqLiteConnection.DeleteAll<pelvatra_acct_arrangement>();

        }

        /// <summary>
        /// Deletes the selected list row and refreshes the list. Any exception is caught and
        /// ignored, leaving the list as it was.
        /// </summary>
        private void ButtonDelete_OnClicked(object sender, EventArgs e)
        {


            try
            {

                StaffTable _Table = MyListView.SelectedItem as StaffTable;

                if (this._sqLiteConnection.Delete(_Table) != 0)
                {
                    RefreshListView();
                }

            }
            catch (Exception)
            {

            }




        }



        /// <summary>
        /// Copies every arrangement row into inventory_main, reading and writing the database on
        /// background tasks. InsertOrReplace overwrites a row that has the same primary key. An
        /// empty table returns without writing.
        /// </summary>
        public async Task SaveAllToInventoryMain()
        {
            try
            {
                // Fetch all data from the pelvatra_acct_arrangement table
                var dataList = await Task.Run(() =>
                    _sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList()
                );

                if (dataList == null || dataList.Count == 0)
                {

                    return; // No data to save
                }

                // Map each item from pelvatra_acct_arrangement to inventory_main
                var inventoryList = new List<inventory_main>();

                foreach (var data in dataList)
                {
                    // unitqty must be an integer string: Convert.ToInt32("2.5") throws, and the
                    // catch below reports it, so the Task.Run write is skipped and no row is
                    // saved.
                    var inventoryItem = new inventory_main
                    {
                        description = data.description,
                        description2 = data.description2,
                        unityqty = string.IsNullOrEmpty(data.unitqty) ? 0 : Convert.ToInt32(data.unitqty),
                        officer = data.price,                    // Map price to the officer                      
                        barcode = data.barcode
                    };

                    inventoryList.Add(inventoryItem);
                }

                // Execute SQLite save operation on a background thread
                await Task.Run(() =>
                {
                    foreach (var inventory in inventoryList)
                    {
                        _sqLiteConnection.InsertOrReplace(inventory);
                    }
                });

            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }




    }
}
