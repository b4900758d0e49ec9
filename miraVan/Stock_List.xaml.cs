/*
 * Shows a company's stock list fetched from a web handler, lets the user filter it by text, prints
 * it to a Bluetooth printer, and opens detail or customer pages. The company id comes from the
 * first row of the local SQLite companyinfo table, which the constructor copies into static
 * CompanyInfoClass fields; every fetch reads the id from there. Listsalesdb, Printing and
 * Listsalesdb_search each GET a flat JSON string array, cut it into fixed-size groups, build
 * SaleItem rows, sum the quantities into total_stock and bind the rows to MyListView. Printing
 * then builds a text report, runs selectprinter and SelectDevice to set the printer service's
 * current device, and sends the text only when printerNameEntry has a value. Row taps and buttons
 * pass values to other pages through static class fields set before the push.
 */
using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Stock_List : ContentPage
    {
        // 🔹 TaskCompletionSource to signal popup closed
        private TaskCompletionSource<bool> PageClosedTask;
        /// <summary>
        /// Obtained once in the constructor and used only by LoadCompanyInfo.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        public MasterBehavior MasterBehavior { get; private set; }
        public string printerNameEntry { get; set; }
        public bool IsPresented { get; private set; }
        public string _price { get; set; }
        public string _costprice { get; set; }
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        /// <summary>
        /// Static, so one client is reused for every request from every instance of this page.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        public Stock_List()
        {
            InitializeComponent();

            // The connection has to be assigned before LoadCompanyInfo runs, since that method
            // reads the table through it.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();

        }
        public void LoadCompanyInfo()
        {
            // Only the first row is used; with an empty table the static fields keep whatever they
            // held before, and an empty company id makes the fetch methods skip their requests.
            var info = _sqLiteConnection.Table<companyinfo>().ToList();
            if (info.Any())
            {
                var first = info.First();
                // Null columns become empty strings, so later string checks and concatenations see
                // "" rather than null.
                CompanyInfoClass.companyxid_class = first.companyxid ?? "";
                CompanyInfoClass.companyx_class = first.companyx ?? "";
                CompanyInfoClass.address_class = first.address ?? "";
                CompanyInfoClass.telephone_class = first.telephone ?? "";
                CompanyInfoClass.email_class = first.email ?? "";
            }
        }
        /// <summary>
        /// Runs each time the page shows, so the list and total are refetched whenever the page
        /// becomes visible again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            await Listsalesdb();
        }
        public async Task Listsalesdb()
        {
            // Checked before the spinner starts, so this early return leaves nothing to reset.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }

            activ.IsRunning = true;

            try
            {
                var companyId = CompanyInfoClass.companyxid_class;
                if (!string.IsNullOrEmpty(companyId))
                {
                    // The handler URL carries the company id as term1 and passes through
                    // CompanyInfoClass.ServerUrl before the request is sent.
                    var apiUrl = CompanyInfoClass.ServerUrl($"https://www.stock-service.example/Stock_List.ashx?term1={companyId}");

                    HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResponse = await response.Content.ReadAsStringAsync();
                        // The reply is a flat list of strings, not objects; row boundaries exist
                        // only by position.
                        var items = JsonConvert.DeserializeObject<List<string>>(jsonResponse);

                        if (items != null && items.Count > 0)
                        {
                            List<SaleItem> saleItems = new List<SaleItem>();
                            decimal total = 0;

                            // Each pass takes five consecutive strings in the order sn,
                            // description, quantity, selling price, cost price, so the list length
                            // is expected to be a multiple of five.
                            for (int i = 0; i < items.Count; i += 5)
                            {
                                var saleItem = new SaleItem()
                                {
                                    _sn = items[i],
                                    _description2 = items[i + 1],
                                    _balance2 = decimal.TryParse(items[i + 2], out decimal bal) ? bal : 0,
                                    _price = decimal.TryParse(items[i + 3], out decimal price)? price.ToString("N") : "0.00",
                                    _costprice = decimal.TryParse(items[i + 4], out decimal cost)? cost.ToString("N") : "0.00"
                                };

                                // _balance2 keeps the numeric quantity for summing, while _balance
                                // holds its "N" display text, e.g. 12 becomes "12.00".
                                saleItem._balance = saleItem._balance2.ToString("N");

                                // With quantities 12 and 5 the total is 17, and the label shows
                                // "17.00".
                                total += saleItem._balance2;

                                saleItems.Add(saleItem);
                            }

                            // 👉 Display total in label
                            total_stock.Text = total.ToString("N");

                            MyListView.ItemsSource = saleItems;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed request or malformed JSON, ends as an alert
                // and leaves the list as it was.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                // The finally block stops the spinner on every path once it has started.
                activ.IsRunning = false;
            }
        }
        /// <summary>
        /// Refetches the same data as Listsalesdb, refreshes the list, then prints; there is no
        /// finally, so every exit after the spinner starts turns it off by hand.
        /// </summary>
        public async Task Printing()
        {
            try
            {
                // 🔹 Check internet first
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", "No internet connection available.", "OK");
                    return;
                }

                activ.IsRunning = true;

                var companyId = CompanyInfoClass.companyxid_class;
                // Unlike the other early returns, an empty company id ends silently without an
                // alert.
                if (string.IsNullOrEmpty(companyId))
                {
                    activ.IsRunning = false;
                    return;
                }

                var apiUrl = CompanyInfoClass.ServerUrl($"https://www.stock-service.example/Stock_List.ashx?term1={companyId}");

                HttpResponseMessage response = await httpClient.GetAsync(apiUrl);

                if (!response.IsSuccessStatusCode)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Error", "Unable to load inventory.", "OK");
                    return;
                }

                var jsonResponse = await response.Content.ReadAsStringAsync();
                var items = JsonConvert.DeserializeObject<List<string>>(jsonResponse);

                if (items == null || items.Count == 0)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Info", "No inventory found.", "OK");
                    return;
                }

                // 🔥 Parse JSON (5 values per row)
                List<SaleItem> saleItems = new List<SaleItem>();
                decimal total = 0;

                for (int i = 0; i < items.Count; i += 5)
                {
                    // Price and cost are kept as the raw strings from the reply here, so a selling
                    // price of "3.5" prints as "Sell: 3.5" instead of the formatted "3.50" shown
                    // by Listsalesdb.
                    var item = new SaleItem()
                    {
                        _sn = items[i],
                        _description2 = items[i + 1],
                        _balance2 = decimal.TryParse(items[i + 2], out decimal bal) ? bal : 0,
                        _price = items[i + 3],
                        _costprice = items[i + 4]
                    };

                    // The rows replace whatever the list showed before, including results of an
                    // earlier search.
                    item._balance = item._balance2.ToString("N");

                    total += item._balance2;

                    saleItems.Add(item);
                }

                // UI Update
                total_stock.Text = total.ToString("N");
                MyListView.ItemsSource = saleItems;

                // 🔥 PRINT FORMAT
                StringBuilder printBuilder = new StringBuilder();

                printBuilder.AppendLine("INVENTORY REPORT");
                printBuilder.AppendLine("--------------------------------");
                printBuilder.AppendLine(CompanyInfoClass.companyx_class);
                // hh with tt gives a 12-hour clock with an AM/PM marker, in the device's current
                // culture.
                printBuilder.AppendLine(DateTime.Now.ToString("dd MMM yyyy hh:mm tt"));
                printBuilder.AppendLine("--------------------------------");
                printBuilder.AppendLine("");

                foreach (var item in saleItems)
                {
                    printBuilder.AppendLine(item._description2);
                    printBuilder.AppendLine("Cost: " + item._costprice + "   Sell: " + item._price);
                    // "N0" drops decimals and adds grouping, so a quantity of 1500 prints as
                    // "1,500".
                    printBuilder.AppendLine("Qty: " + item._balance2.ToString("N0"));
                    printBuilder.AppendLine("--------------------------------");
                }

                printBuilder.AppendLine("");
                printBuilder.AppendLine("TOTAL STOCK : " + total.ToString("N0"));
                printBuilder.AppendLine("");
                printBuilder.AppendLine("");
                // Trailing blank lines follow the footer in the report text.
                printBuilder.AppendLine("Powered by: pos-vendor.example");
                printBuilder.AppendLine("");
                printBuilder.AppendLine("");
                printBuilder.AppendLine("");

                // 🔌 PRINT
                await selectprinter();

                // printerNameEntry is never cleared, so a printer picked on an earlier run still
                // allows printing after "No Printer" or Cancel is chosen now.
                if (!string.IsNullOrEmpty(printerNameEntry))
                {
                    try
                    {
                        var printerService = DependencyService.Get<IBluetoothPrinterService>();
                        if (printerService == null)
                        {
                            await DisplayAlert("Error", "Printer service not found.", "OK");
                            activ.IsRunning = false;
                            return;
                        }

                        // PrintText receives only the text; the target is the service's current
                        // device that SelectDevice set, not printerNameEntry itself.
                        printerService.PrintText(printBuilder.ToString());
                    }
                    catch (Exception ex)
                    {
                        // A printing failure is caught here so the spinner is still stopped after
                        // it.
                        await DisplayAlert("Printing Error", ex.Message, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Printer", "No printer selected.", "OK");
                }

                activ.IsRunning = false;
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                // The outer catch shows the full exception text, not only its message.
                await DisplayAlert("Error", ex.ToString(), "OK");
            }
        }
        /// <summary>
        /// Offers the detected devices plus a "No Printer" choice; only a device title leads to
        /// SelectDevice, so "No Printer" and Cancel leave the current selection as it was.
        /// </summary>
        public async Task selectprinter()
        {
            try
            {
                // 1. GET AVAILABLE DEVICES
                var availableDevices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

                // 2. PREPARE CHOICES (Including the Cancel/No Printer option)
                var choices = new List<string> { "No Printer" };

                // Add the actual printers found
                if (availableDevices != null && availableDevices.Count > 0)
                {
                    // Device titles are what the user sees and what SelectDevice later passes to
                    // SetCurrentDevice, so titles identify devices.
                    choices.AddRange(availableDevices.Select(d => d.Title));
                }

                // 3. DISPLAY ACTION SHEET
                var result = await Application.Current.MainPage.DisplayActionSheet(
                    "Select printer device.",
                    "Cancel",
                    null,
                    choices.ToArray()
                );

                // 4. HANDLE SELECTION
                if (result == "No Printer")
                {
                    // OPTION 1: Handle No Printer (Skip everything)
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    // Do nothing else
                }
                else if (choices.Contains(result))
                {
                    // Handle actual printer selection
                    SelectDevice(result);
                }
                else if (result != "Cancel")
                {
                    // Handle unexpected result
                    await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, so Printing continues and decides by
                // printerNameEntry alone.
                Console.WriteLine("Error in SelectPrinter method: " + ex.Message);
            }
        }
        /// <summary>
        /// Makes the named device current on the printer service and, if that succeeds, records the
        /// title the service reports back.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                // On a false return printerNameEntry keeps its previous value.
                if (DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName))
                {
                    Models.DeviceInfo currentDevice = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();
                    if (currentDevice != null)
                    {
                        printerNameEntry = currentDevice.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }
        /// <summary>
        /// Fetches the search handler with the entry text as term2, URL-escaped, null treated as
        /// empty.
        /// </summary>
        public async Task Listsalesdb_search()
        {

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }
            activ.IsRunning = true;
            // The list is cleared before the request, so while waiting, or when the reply is empty
            // or stale, it stays empty and total_stock keeps its last value.
            MyListView.ItemsSource = null;
            try
            {
                var companyId = CompanyInfoClass.companyxid_class;
                // The text is captured before the request so it can be compared with the entry's
                // text once the reply arrives.
                var _search = running_balance.Text;
                if (!string.IsNullOrEmpty(companyId))
                {
                    var apiUrl = CompanyInfoClass.ServerUrl($"https://www.stock-service.example/Stock_List_Search.ashx?term1={companyId}&term2={Uri.EscapeDataString(_search ?? "")}");
                    HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResponse = await response.Content.ReadAsStringAsync();
                        var items = JsonConvert.DeserializeObject<List<string>>(jsonResponse);

                        // A reply for an older search text is dropped.
                        if (items != null && items.Count > 0 && _search == running_balance.Text)
                        {
                       
                            List<SaleItem> saleItems = new List<SaleItem>();

                            // ✅ used to sum total
                            decimal total = 0;

                            // The search endpoint returns three strings per item (sn, name, quantity),
                            // so price and cost stay null here and those columns show empty after a
                            // search; a list length not divisible by three throws on the last pass,
                            // which the catch below shows as an alert.
                            for (int i = 0; i < items.Count; i += 3)
                            {
                                var saleItem = new SaleItem()
                                {
                                    _sn = items[i],
                                    _description2 = items[i + 1],
                                    _balance2 = decimal.TryParse(items[i + 2], out decimal bal) ? bal : 0
                                };

                                saleItem._balance = saleItem._balance2.ToString("N");

                                // ✅ add to total if numeric
                                if (decimal.TryParse(items[i + 2], out decimal value))
                                {
                                    total += value;
                                }

                                saleItems.Add(saleItem);
                            }

                            // ✅ show total
                            total_stock.Text = total.ToString("N");

                            MyListView.ItemsSource = saleItems;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed search request or bad JSON ends as an alert with the list left empty.
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                activ.IsRunning = false;
            }
        }
        #region page close
        // 🔹 Called when popup closes
        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Signal that popup is closed
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
                PageClosedTask.SetResult(true);
        }
        #endregion
        #region Load and Datas
        /// <summary>
        /// The TaskCompletionSource is recreated on each click so the await below waits for this
        /// popup, not an earlier one.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            PageClosedTask = new TaskCompletionSource<bool>();

            // Disappearing is subscribed before the push so the close event cannot be missed;
            // OnPageBClosed completes the task, with its IsCompleted check keeping a second
            // Disappearing from calling SetResult on a finished task, which would throw.
            var popupPage = new New_Customer();

            // ✅ MUST subscribe BEFORE opening the popup
            popupPage.Disappearing += OnPageBClosed;

            // 🔹 Open popup as modal
            await Navigation.PushModalAsync(popupPage);

            // 🔥 Wait until popup is closed
            await PageClosedTask.Task;

        }
        /// <summary>
        /// The static payment type is set before GreetPage is pushed, so it already holds "Close"
        /// when that page is created.
        /// </summary>
        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            EnterList_Class.paymenttype = "Close";

            // Push into current navigation stack (not a new window)
            await Navigation.PushAsync(new GreetPage());
        }
        /// <summary>
        /// Hands the tapped row to inventory_sales_page through static Salesinfo_class fields,
        /// which must be written before the page is constructed.
        /// </summary>
        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedItem = e.SelectedItem as SaleItem;
            // A cleared selection, such as when ItemsSource is reset, raises the event with a null
            // item and is ignored here.
            if (selectedItem == null) return;

            // ✅ Store values here (this runs BEFORE popup opens)
            Salesinfo_class._invoiceno = selectedItem._sn;
            Salesinfo_class.description2 = selectedItem._description2;
            // ✅ Create page AFTER setting values
            var popupPage = new inventory_sales_page();

            // ✅ Open popup LAST
            await Navigation.PushModalAsync(popupPage);
        }
        #endregion
        /// <summary>
        /// Every keystroke starts a new request; a reply for an older text is dropped.
        /// </summary>
        private async void running_balance_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each call clears the list first, so the list empties on every keystroke until a
            // matching reply arrives.
            await Listsalesdb_search();
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            // Printing also refetches and rebinds the full list, so any current search filter is
            // replaced by the unfiltered stock.
            await Printing();
        }
        // Class to represent the data structure
        public class SaleItem
        {
            public string _customer_id { get; set; }
            public string _customer_name { get; set; }
            /// <summary>
            /// Display text of the quantity, formatted with "N" from _balance2.
            /// </summary>
            public string _balance { get; set; }
            /// <summary>
            /// Numeric quantity used for totals and for the "N0" print line.
            /// </summary>
            public decimal _balance2 { get; set; }
            public string _totalpayable { get; set; }
            public string _totalpaid { get; set; }
            /// <summary>
            /// Item identifier from the first string of each group, passed on as
            /// Salesinfo_class._invoiceno when a row is tapped.
            /// </summary>
            public string _sn { get; set; }
            public string _description2 { get; set; }
            /// <summary>
            /// Set formatted by Listsalesdb, raw by Printing, and left null by the search.
            /// </summary>
            public string _price { get; set; }
            public string _costprice { get; set; }
        }
    }
}
