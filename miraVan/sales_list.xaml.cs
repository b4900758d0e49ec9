/*
 * Shows a company's sales for a chosen date range, fetched as flat JSON string lists from a sales
 * portal; it also ends the day's sales, runs a separate search and prints a summary to a Bluetooth
 * printer. The constructor reads the company id from the local SQLite table into CompanyInfoClass,
 * and server calls are skipped while that id is empty. MyListView is normally bound to Sales,
 * which Listsalesdb refills on load, on the refresh button, after ending sales and once a second
 * while the page is visible. Listsalesdb_search instead binds a separate list. The static
 * EnterList_Class.print_request value changes what appearing and tapping a row do.
 */
using miraVan.Classes;
using miraVan.SQLite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sales_list : ContentPage
    {
        /// <summary>
        /// Title of the Bluetooth printer chosen in the last selectprinter call; Printing prints
        /// only when it is non-empty.
        /// </summary>
        public string printerNameEntry { get; set; }
        ObservableCollection<string> listItemNames = new ObservableCollection<string>();
        /// <summary>
        /// Local database connection from the platform iSQLite service, read by LoadCompanyInfo.
        /// </summary>
        readonly global::SQLite.SQLiteConnection _sqLiteConnection;
        private List<string> nameSuggestions;
        /// <summary>
        /// Rows of the regular sales list; Listsalesdb clears and refills it in place, so the
        /// binding made in the constructor stays live.
        /// </summary>
        public ObservableCollection<SaleItem> Sales { get; set; } = new ObservableCollection<SaleItem>();

        /// <summary>
        /// One sale row built from ten consecutive strings of a server reply; values are kept
        /// exactly as the server sent them, with no parsing.
        /// </summary>
        public class SaleItem
        {
            public string _date { get; set; }
            public string _sn { get; set; }
            public string _clientname { get; set; }
            public string _invoiceno { get; set; }
            public string _totalpaid { get; set; }
        }
        /// <summary>
        /// True while the page is visible; the StartAutoRefresh loop checks it before each pass and
        /// stops once OnDisappearing clears it.
        /// </summary>
        private bool _isAutoRefreshing;
        /// <summary>
        /// One client shared by every instance of the page and every request, so repeated calls
        /// reuse it instead of creating a new client each time.
        /// </summary>
        private static readonly HttpClient portalClient = new HttpClient();

        public sales_list()
        {
            InitializeComponent();
            // Needs a registered iSQLite implementation; LoadCompanyInfo on the next line reads
            // through this connection, so these two lines must stay in this order.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
            // Initialize the ObservableCollection for the ListView's ItemsSource
            MyListView.ItemsSource = Sales;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            _isAutoRefreshing = true; // Enable refreshing

            // When the flag is "recall_print", the first load is skipped and the flag is cleared;
            // the auto refresh started below still loads the list on its first pass.
            if (EnterList_Class.print_request == "recall_print")
            {
                EnterList_Class.print_request = "";
            }
            else
            {
                // Load data when already on the page
                activ.IsRunning = true;
                await Listsalesdb(); // Initial load
                activ.IsRunning = false;
            }

            // Being async void, this returns at its first await, so OnAppearing finishes while the
            // loop keeps running.
            StartAutoRefresh(); // Start checking for new orders
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _isAutoRefreshing = false; // Stop refreshing when the page is no longer visible
        }

        /// <summary>
        /// Reloads Sales, waits one second and repeats while _isAutoRefreshing is true; an error in
        /// one pass is logged and the next pass still runs. After the flag is cleared, the loop
        /// ends once its current delay is over.
        /// </summary>
        private async void StartAutoRefresh()
        {
            while (_isAutoRefreshing)
            {
                try
                {
                    await Listsalesdb(); // Refresh the sales list
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Auto-refresh error: " + ex.Message);
                }

                await Task.Delay(1000); // Wait for 1 second before refreshing
            }
        }

        /// <summary>
        /// Copies the first companyinfo row's id into the shared CompanyInfoClass field and turns a
        /// null id into an empty string. With no rows, the field keeps whatever it held before.
        /// </summary>
        public void LoadCompanyInfo()
        {
            var companyInfoList = _sqLiteConnection.Table<Models.companyinfo>().ToList();
            if (companyInfoList.Any())
            {
                CompanyInfoClass.companyxid_class = companyInfoList.First().companyxid ?? "";
            }
        }

        /// <summary>
        /// Asks the server to end sales for today's date and the stored company id, after checking
        /// for internet. An exception ends the method without showing anything.
        /// </summary>
        public async Task endsales()
        {
            try
            {
                var networkAccess = Connectivity.NetworkAccess;

                if (networkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", "No internet connection available.", "OK");
                    return;
                }
                activ.IsRunning = true;
                // Format "M/d/yyyy" gives month and day without leading zeros; in a .NET custom
                // format, "/" is replaced by the current culture's date separator.
                DateTime newDate = DateTime.Today;

                // Convert the DateTime to a string in M/d/yyyy format
                string dateString = newDate.ToString("M/d/yyyy"); // 'M' or 'MM' for month, 'd' or 'dd' for day, and 'yyyy' for the year

                string companyId = CompanyInfoClass.companyxid_class;

                // With no company id, nothing is sent and no message is shown.
                if (!string.IsNullOrEmpty(companyId))
                {
                    // Make the HTTP request
                    string str_url = (CompanyInfoClass.ServerUrl($"https://www.salesportal.example/end_sales.ashx?term1={companyId}&term2={dateString}"));
                    HttpResponseMessage response = await portalClient.GetAsync(str_url);

                    if (response.IsSuccessStatusCode)
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Upate", "Sales Ended Successfully ", "OK");

                    }
                    else
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218x", "OK");
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches a summary for the picked date range, builds a plain-text receipt, then asks for
        /// a printer and sends the text to it. The receipt is built before the printer prompt, so
        /// choosing no printer discards it; any unexpected error stops the spinner and shows the
        /// full exception text.
        /// </summary>
        public async Task Printing()
        {
            try
            {
                var networkAccess = Connectivity.NetworkAccess;

                if (networkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", "No internet connection available.", "OK");
                    return;
                }

                activ.IsRunning = true;

                string companyId = CompanyInfoClass.companyxid_class;
                // Both dates go to the server as yyyy-MM-dd, taken from the date pickers' Date
                // values.
                string startDatex = startDate.Date.ToString("yyyy-MM-dd");
                string endDatex = endDate.Date.ToString("yyyy-MM-dd");

                if (string.IsNullOrEmpty(companyId))
                {
                    activ.IsRunning = false;
                    return;
                }

                string apiUrl = CompanyInfoClass.ServerUrl($"https://www.salesportal.example/listsales_endsales.ashx?term1={companyId}&startDate={startDatex}&endDate={endDatex}");

                HttpResponseMessage response = await portalClient.GetAsync(apiUrl);
                if (!response.IsSuccessStatusCode)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Error", "Unable to load sales report.", "OK");
                    return;
                }

                string json = await response.Content.ReadAsStringAsync();
                // The reply is a flat list read in groups of three: item name, quantity and total.
                List<string> salesData = JsonConvert.DeserializeObject<List<string>>(json);

                if (salesData == null || salesData.Count == 0)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Info", "No sales found.", "OK");
                    return;
                }

                // ---------------------------------------------------------
                // Build summary receipt for printing
                // ---------------------------------------------------------
                System.Text.StringBuilder printBuilder = new System.Text.StringBuilder();

                printBuilder.AppendLine("SALES SUMMARY REPORT");
                printBuilder.AppendLine("--------------------------------");
                printBuilder.AppendLine($"{startDatex}  TO  {endDatex}");
                printBuilder.AppendLine("--------------------------------");
                printBuilder.AppendLine("");

                string grandTotal = "";
                string salesCount = "";

                // Walks the list in triples; for example, nine strings give three rows. A row
                // named "GRAND TOTAL" or "SALES COUNT" feeds the footer instead of printing as an
                // item. Each group needs all three entries, otherwise the index throws and the
                // outer catch reports it.
                for (int i = 0; i < salesData.Count; i += 3)
                {
                    string name = salesData[i];
                    string qty = salesData[i + 1];
                    string total = salesData[i + 2];

                    // Identify grand total row
                    if (name == "GRAND TOTAL")
                    {
                        // Only the third value of the grand total row is kept; if the reply has no
                        // such row, the footer prints an empty value.
                        grandTotal = total;
                        continue;
                    }

                    // Identify sales count row
                    if (name == "SALES COUNT")
                    {
                        // Likewise, the count is taken from the third position of its row.
                        salesCount = total;
                        continue;
                    }

                    // Regular items
                    printBuilder.AppendLine(name);
                    printBuilder.AppendLine("Qty : " + qty);
                    printBuilder.AppendLine("Total : " + total);
                    printBuilder.AppendLine("--------------------------------");
                }

                // Footer lines come after all item rows, wherever the total and count rows sat in
                // the reply.
                printBuilder.AppendLine("");
                printBuilder.AppendLine("Sales Count: " + salesCount);
                printBuilder.AppendLine("GRAND TOTAL: " + grandTotal);
                printBuilder.AppendLine("--------------------------------");
                printBuilder.AppendLine("Printed: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                printBuilder.AppendLine("");
                printBuilder.AppendLine("");

                await selectprinter();

                // The name is only set by SelectDevice, so picking "No Printer" or Cancel prints
                // nothing.
                if (!string.IsNullOrEmpty(printerNameEntry))
                {
                    try
                    {
                        // Prints to whichever device SelectDevice made current; a failure here is
                        // shown to the user, and the spinner is still stopped below.
                        DependencyService.Get<IBluetoothPrinterService>()
                            .PrintText(printBuilder.ToString());
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Printing Error", ex.Message, "OK");
                    }
                }

                activ.IsRunning = false;
            }
            catch (Exception e)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", e.ToString(), "OK");
            }
        }

        /// <summary>
        /// Makes the named printer the service's current device. If the service accepts it and
        /// returns a device, that device's title is stored in printerNameEntry. Failures are only
        /// logged and leave printerNameEntry empty.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                if (DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName))
                {
                    var device = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();
                    if (device != null)
                    {
                        printerNameEntry = device.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows an action sheet with "No Printer" followed by every device title the service
        /// reports, and passes a listed printer to SelectDevice.
        /// </summary>
        public async Task selectprinter()
        {
            // A device chosen on an earlier print does not carry over.
            printerNameEntry = "";
            try
            {
                // May return null or an empty list, in which case only "No Printer" is offered.
                var devices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

                // Always include "No Printer" first
                var choices = new List<string> { "No Printer" };

                if (devices != null && devices.Count > 0)
                {
                    // Add available printer names
                    choices.AddRange(devices.Select(d => d.Title));
                }

                string selectedPrinter = await Application.Current.MainPage.DisplayActionSheet(
                    "Select printer device.",
                    "Cancel",
                    null,
                    choices.ToArray()
                );

                // Handle user selection
                if (selectedPrinter == "No Printer")
                {
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    return;
                }

                // "No Printer" has already returned above, so a match here is a device title.
                if (choices.Contains(selectedPrinter))
                {
                    SelectDevice(selectedPrinter);
                }
                else if (selectedPrinter != "Cancel")
                {
                    // Reached for any result that is neither a listed choice nor "Cancel".
                    await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectPrinter method: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the regular sales list for the picked dates into Sales and, while Sales is on
        /// screen, updates the total label. It shows no alerts and no spinner, so the one-second
        /// auto refresh can call it quietly. No internet, an empty company id or an unsuccessful
        /// reply leaves the list as it was, and exceptions are ignored.
        /// </summary>
        public async Task Listsalesdb()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                    return;

                string companyId = CompanyInfoClass.companyxid_class;
                string startDatex = startDate.Date.ToString("yyyy-MM-dd");
                string endDatex = endDate.Date.ToString("yyyy-MM-dd");

                if (!string.IsNullOrEmpty(companyId))
                {
                    string apiUrl = CompanyInfoClass.ServerUrl($"https://www.salesportal.example/listsales.ashx?term1={companyId}&startDate={startDatex}&endDate={endDatex}");

                    HttpResponseMessage response = await portalClient.GetAsync(apiUrl);
                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();
                        List<string> salesData = JsonConvert.DeserializeObject<List<string>>(json);

                        // An empty reply clears the previous rows and total; a null one leaves them.
                        if (salesData != null)
                        {
                            // CLEAR the ObservableCollection first to prevent duplicates
                            Sales.Clear();
                            // Sum of every row's paid amount that parses as a decimal, shown with
                            // "N"; for example, 1234.5 becomes 1,234.50 under an en-US culture.
                            decimal grandTotal = 0;

                            // Each sale is ten strings: index 0 is the client name, 5 the invoice
                            // number, 6 the amount paid and 9 the date; the others are skipped.
                            // For example, twenty strings give rows at i = 0 and i = 10.
                            for (int i = 0; i < salesData.Count; i += 10)
                            {
                                SaleItem sale = new SaleItem
                                {
                                    _date = salesData[i + 9],
                                    _clientname = salesData[i],
                                    _invoiceno = salesData[i + 5],
                                    _totalpaid = salesData[i + 6],
                                };

                                // A value that does not parse still adds the row but leaves the
                                // total unchanged; parsing follows the current culture.
                                if (decimal.TryParse(salesData[i + 6], out decimal totalPaid))
                                {
                                    grandTotal += totalPaid;
                                }

                                // Adding to the bound collection updates the list view one item at
                                // a time.
                                Sales.Add(sale);
                            }

                            // Attach to UI — DO NOT recreate ItemsSource! The total is Sales' only
                            // while the list shows Sales, not search results.
                            if (MyListView.ItemsSource == Sales)
                                totalpaidtxt.Text = "Total Paid: " + grandTotal.ToString("N");
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Calls the search endpoint for the picked dates and shows the results, with their own
        /// total, in a new list instead of Sales. Unlike Listsalesdb, it shows alerts and the
        /// spinner, and any exception is displayed in full.
        /// </summary>
        public async Task Listsalesdb_search()
        {
            var networkAccess = Connectivity.NetworkAccess;

            if (networkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }

            activ.IsRunning = true;
            // Because the list is unbound first, an empty or unsuccessful reply or an empty
            // company id leaves it blank with the total label unchanged.
            MyListView.ItemsSource = null; // Clear previous results

            try
            {
                string companyId = CompanyInfoClass.companyxid_class;
                string startDatex = startDate.Date.ToString("yyyy-MM-dd");
                string endDatex = endDate.Date.ToString("yyyy-MM-dd");

                if (!string.IsNullOrEmpty(companyId))
                {
                    string apiUrl = CompanyInfoClass.ServerUrl($"https://www.salesportal.example/listsales_search.ashx?term1={companyId}&startDate={startDatex}&endDate={endDatex}");
                    HttpResponseMessage response = await portalClient.GetAsync(apiUrl);

                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();
                        List<string> salesData = JsonConvert.DeserializeObject<List<string>>(json);

                        // Uses the same ten-string row layout and the same total calculation as
                        // Listsalesdb.
                        if (salesData != null && salesData.Count > 0)
                        {
                            List<SaleItem> saleItems = new List<SaleItem>();
                            decimal grandTotal = 0;

                            // Loop by 10 to include all properties
                            for (int i = 0; i < salesData.Count; i += 10)
                            {
                                SaleItem sale = new SaleItem
                                {
                                    _date = salesData[i + 9],
                                    _clientname = salesData[i],
                                    _invoiceno = salesData[i + 5],
                                    _totalpaid = salesData[i + 6],
                                };

                                if (decimal.TryParse(salesData[i + 6], out decimal totalPaid))
                                {
                                    grandTotal += totalPaid;
                                }

                                saleItems.Add(sale);
                            }

                            // Update total at period of selected sales.
                            totalpaidtxt.Text = "Total Paid: " + grandTotal.ToString("N");

                            // Search results go into a separate list, not into Sales. The one-second
                            // auto refresh does not touch ItemsSource or the total label, so these
                            // results and their total stay until end_sales or the constructor path
                            // rebinds.
                            MyListView.ItemsSource = saleItems;
                        }
                    }
                }

                activ.IsRunning = false;
            }
            catch (Exception e)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", e.ToString(), "OK");
            }
        }


        /// <summary>
        /// Stores the tapped sale's invoice number in Salesinfo_class, then either asks for a
        /// printer or opens the sales_recall page modally.
        /// </summary>
        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var data = e.SelectedItem as SaleItem;
            if (data == null)
                return;
            Salesinfo_class._invoiceno = data._invoiceno;

            // In recall-print mode, only the printer choice happens here and the flag stays set;
            // nothing is printed in this method.
            if (EnterList_Class.print_request == "recall_print")
            {
                await selectprinter();
                return;
            }
            else
            {
                // Otherwise, the flag is reset before the recall page opens.
                EnterList_Class.print_request = "";
                sales_recall page = new sales_recall();
                await Navigation.PushModalAsync(page);
            }

        }

        /// <summary>
        /// Ends sales, then rebinds the list to Sales and reloads it, even when ending failed or
        /// stopped for lack of internet.
        /// </summary>
        private async void end_sales_Clicked(object sender, EventArgs e)
        {
            await endsales();
            // After ending sales, the list is bound back to Sales and reloaded.
            activ.IsRunning = true;
            MyListView.ItemsSource = Sales;
            await Listsalesdb();
            activ.IsRunning = false;
        }

        /// <summary>
        /// Search button: replaces the list with search results.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Listsalesdb_search();
        }

        private async void print_button_Clicked(object sender, EventArgs e)
        {
            await Printing();
        }

        /// <summary>
        /// Reloads Sales with the spinner shown; if search results are bound, only Sales changes
        /// and the results stay on screen.
        /// </summary>
        private async void refresh_button_Clicked(object sender, EventArgs e)
        {
            activ.IsRunning = true;
            await Listsalesdb();
            activ.IsRunning = false;
        }
    }
}
