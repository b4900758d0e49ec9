/*
 * Shows the company's stock list, fetched from a web service, in a Xamarin.Forms page. The user
 * can filter the list by typed text, print it to a Bluetooth printer or open an item's detail
 * page. The constructor copies the first local SQLite companyinfo row into CompanyInfoClass static
 * fields, and the company id held there is appended to each of the three request URLs.
 * Listsalesdb, Printing and Listsalesdb_search each check connectivity, start the activ spinner,
 * GET a JSON array of strings, regroup it into SaleItem rows and bind them to MyListView. Printing
 * also builds a text report, then relies on selectprinter and SelectDevice, which signal a chosen
 * device through printerNameEntry.
 */
using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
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
    public partial class Edit_List : ContentPage
    {
        /// <summary>
        /// One client is shared by every instance of this page and by all three fetch methods, so
        /// requests reuse it instead of creating a client per call.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Replaced on each Button_Clicked and completed by OnPageBClosed when the New_Customer
        /// page disappears.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        public MasterBehavior MasterBehavior { get; private set; }
        private readonly global::SQLite.SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Cleared by selectprinter and filled by SelectDevice with the chosen device's title;
        /// Printing sends the report only when it is non-empty.
        /// </summary>
        public string printerNameEntry { get; set; }
        public bool IsPresented { get; private set; }
        public Edit_List()
        {
            InitializeComponent();
            // Initialize SQLite connection
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            // LoadCompanyInfo queries _sqLiteConnection, so it must follow the assignment above;
            // it also fills the company id before OnAppearing starts the first fetch.
            LoadCompanyInfo();
        }

        /// <summary>
        /// Reads every companyinfo row but uses only the first one. Null columns become empty
        /// strings, and with no rows the static fields are left untouched.
        /// </summary>
        public void LoadCompanyInfo()
        {
            var list = _sqLiteConnection.Table<companyinfo>().ToList();
            if (list.Any())
            {
                var company = list.First();
                CompanyInfoClass.companyxid_class = company.companyxid ?? "";
                CompanyInfoClass.companyx_class = company.companyx ?? "";
                CompanyInfoClass.address_class = company.address ?? "";
                CompanyInfoClass.telephone_class = company.telephone ?? "";
                CompanyInfoClass.email_class = company.email ?? "";
            }
        }

        /// <summary>
        /// Runs each time the page appears, including when a modal page pushed from here is closed,
        /// so the list is reloaded. Network failures, malformed JSON and out-of-range reads thrown
        /// by Listsalesdb all land in the catch below.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await Listsalesdb();
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Loads the full stock list. When the company id is empty, a status code fails or the
        /// array is empty, the rows already bound stay as they are.
        /// </summary>
        public async Task Listsalesdb()
        {
            // Check internet connectivity
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }

            // The spinner is stopped only on the success paths below, or by the caller's catch. An
            // empty company id or a failed status code leaves it running.
            activ.IsRunning = true;
            string account_company_extracted = CompanyInfoClass.companyxid_class;

            // With an empty company id, no request is made and the method ends without touching
            // MyListView.
            if (!string.IsNullOrEmpty(account_company_extracted))
            {
                // CALL FOR SALESINFO DATABASE
                string url_sale_list = CompanyInfoClass.ServerUrl("https://www.inventoryhost.example/Stock_List.ashx?term1=") + account_company_extracted;

                // A network failure throws here and propagates to OnAppearing's catch rather than
                // being handled locally.
                var response2 = await httpClient.GetAsync(url_sale_list);
                if (response2.IsSuccessStatusCode)
                {
                    var jsonString2 = await response2.Content.ReadAsStringAsync();

                    // The body must be a JSON array of strings; a literal null yields null, which
                    // the check below handles, while any other shape throws.
                    List<string> itemValues = JsonConvert.DeserializeObject<List<string>>(jsonString2);
                    if (itemValues != null && itemValues.Count > 0)
                    {
                        var saleItems = new List<SaleItem>();                
                        
                        // The service returns one flat list in which every five strings form one
                        // item: serial number, name, quantity, selling price, cost price; the
                        // first three are shown. For example ["A1","Bolt","12","5","4"] gives one
                        // row showing quantity 12.00.
                        for (int i = 0; i < itemValues.Count; i += 5)
                        {
                            // Each group reads positions i to i+2, so a short last group throws
                            // only if it has fewer than three strings. For example, 13 strings
                            // give groups at 0, 5 and 10 and three rows, while 12 strings throw at
                            // i = 10 because index 12 does not exist.
                            var saleItem = new SaleItem
                            {
                                _sn = itemValues[i],
                                _description2 = itemValues[i + 1],
                                _balance2 = decimal.TryParse(itemValues[i + 2], out decimal balance) ? balance : 0,
                            };

                            // The "N" format uses the current culture with two decimals and group
                            // separators: 1234.5 shows as "1,234.50" under en-US. An unparseable
                            // quantity becomes 0 and shows as "0.00".
                            saleItem._balance = saleItem._balance2.ToString("N");
                            saleItems.Add(saleItem);
                        }

                        // Bind data to ListView
                        MyListView.ItemsSource = saleItems;

                        activ.IsRunning = false;

                    }
                    else
                    {
                        // An empty array stops the spinner but leaves the previous rows bound.
                        activ.IsRunning = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the full list again instead of reusing the bound rows, rebinds MyListView,
        /// builds a plain-text report, and prints it only after the user picks a device.
        /// </summary>
        public async Task Printing()
        {
            // Check internet connectivity
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }

            activ.IsRunning = true;
            string account_company_extracted = CompanyInfoClass.companyxid_class;

            if (!string.IsNullOrEmpty(account_company_extracted))
            {
                // CALL FOR SALESINFO DATABASE
                string url_sale_list = CompanyInfoClass.ServerUrl("https://www.inventoryhost.example/Stock_List.ashx?term1=") + account_company_extracted;

                var response2 = await httpClient.GetAsync(url_sale_list);
                if (response2.IsSuccessStatusCode)
                {
                    var jsonString2 = await response2.Content.ReadAsStringAsync();

                    List<string> itemValues = JsonConvert.DeserializeObject<List<string>>(jsonString2);
                    if (itemValues != null && itemValues.Count > 0)
                    {
                        var saleItems = new List<SaleItem>();

                        decimal totalBalance = 0;

                        // Same five-strings-per-item layout as Listsalesdb. The total is summed
                        // in the same pass, so it always matches the printed rows.
                        for (int i = 0; i < itemValues.Count; i += 5)
                        {
                            var saleItem = new SaleItem
                            {
                                _sn = itemValues[i],
                                _description2 = itemValues[i + 1],
                                _balance2 = decimal.TryParse(itemValues[i + 2], out decimal balance) ? balance : 0,
                            };

                            saleItem._balance = saleItem._balance2.ToString("N");
                            totalBalance += saleItem._balance2;
                            saleItems.Add(saleItem);
                        }

                        // Bind data to ListView
                        MyListView.ItemsSource = saleItems;

                        // Printer Building Fields
                        StringBuilder printBuilder = new StringBuilder();
                        // Each row line joins serial, name and formatted quantity, for example "A1
                        // -- Bolt -- 12.00".
                        printBuilder.AppendLine("********* Inventory List *********");

                        foreach (var item in saleItems)
                        {
                            printBuilder.AppendLine(item._sn + " -- " + item._description2 + " -- " + item._balance);
                        }

                        printBuilder.AppendLine("------------------------------");

                        // Rows with quantities 12 and 3.5 give "Total Balance: 15.50".
                        printBuilder.AppendLine("Total Balance: " + totalBalance.ToString("N"));
                        printBuilder.AppendLine("*******************************");

                        // selectprinter only sets printerNameEntry when a device is chosen, so
                        // Cancel or "No Printer" prints nothing.
                        await selectprinter();
                        if (!string.IsNullOrEmpty(printerNameEntry))
                        {
                            try
                            {
                                // PrintText receives only the text; the target device is whichever
                                // one SelectDevice set through SetCurrentDevice. A print error is
                                // shown and does not skip the spinner stop below.
                                DependencyService.Get<IBluetoothPrinterService>().PrintText(printBuilder.ToString());
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Printing error", ex.Message, "OK");
                            }
                        }


                        activ.IsRunning = false;

                    }
                    else
                    {
                        activ.IsRunning = false;
                    }
                }
            }


        }

        /// <summary>
        /// Offers "No Printer" followed by the title of each available device in an action sheet
        /// shown on Application.Current.MainPage. An exception from the printer service is only
        /// written to the console, which leaves printerNameEntry empty.
        /// </summary>
        public async Task selectprinter()
        {
            // A device chosen on an earlier print does not carry over.
            printerNameEntry = "";
            try
            {
                var availableDevices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();
                var choices = new List<string> { "No Printer" };

                if (availableDevices != null && availableDevices.Count > 0)
                {
                    choices.AddRange(availableDevices.Select(d => d.Title));
                }

                string selectedDevice = await Application.Current.MainPage.DisplayActionSheet(
                    "Select printer device.",
                    "Cancel",
                    null,
                    choices.ToArray()
                );

                // Returning before SelectDevice keeps printerNameEntry empty, so Printing skips
                // the print.
                if (selectedDevice == "No Printer")
                {
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    return;
                }

                // "No Printer" is also in choices but was handled above, so only device titles
                // reach SelectDevice. A result that is neither a listed choice nor "Cancel" shows
                // the alert instead.
                if (choices.Contains(selectedDevice))
                {
                    SelectDevice(selectedDevice);
                }
                else if (selectedDevice != "Cancel")
                {
                    await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Handle any exceptions that might occur when using DependencyService or other operations
                Console.WriteLine("Error in SelectPrinter method: " + ex.Message);
            }
        }

        /// <summary>
        /// printerNameEntry is set only when the service accepts the name and then reports a
        /// non-null current device. A rejected name or an exception leaves it empty, so nothing
        /// prints.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                bool isSelected = DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName);
                if (isSelected)
                {
                    var currentDevice = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();
                    if (currentDevice != null)
                    {
                        // Set the default value for the Entry
                        printerNameEntry = currentDevice.Title;
                    }
                }

            }
            catch (Exception ex)
            {
                // Handle any exceptions that might occur when using DependencyService or other operations
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }

        /// <summary>
        /// Row model bound to MyListView. This page fills only _sn, _description2, _balance2 and
        /// _balance, the last being _balance2 formatted with "N" for display.
        /// </summary>
        public class SaleItem
        {
            public string _customer_id { get; set; }
            public string _customer_name { get; set; }
            public string _balance { get; set; }
            public decimal _balance2 { get; set; }
            public string _totalpayable { get; set; }
            public string _totalpaid { get; set; }
            public string _sn { get; set; }
            public string _description2 { get; set; }

        }

        /// <summary>
        /// Filtered fetch run on every keystroke. The list is cleared first, so an empty result or
        /// failed request leaves no rows. Earlier calls are not cancelled when a new keystroke
        /// arrives, so whichever response finishes last is the one bound.
        /// </summary>
        public async Task Listsalesdb_search()
        {
            // Check internet connectivity
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }

            activ.IsRunning = true;
            MyListView.ItemsSource = null;

            string account_company_extracted = CompanyInfoClass.companyxid_class;

            // running_balance is the entry whose text is the search term.
            string searchCriteria = running_balance.Text;

            if (!string.IsNullOrEmpty(account_company_extracted))
            {
                // CALL FOR SALES INFO DATABASE WITH SEARCH CRITERIA                
                // The search text is escaped because it is typed by the user; a null Text is sent
                // as an empty term2. The company id is appended as it is.
                string urlSalesListSearch = CompanyInfoClass.ServerUrl($"https://www.inventoryhost.example/Stock_List_Search.ashx?term1={account_company_extracted}&term2={Uri.EscapeDataString(searchCriteria ?? "")}");

                // Failures here propagate to running_balance_TextChanged, which stops the spinner
                // and shows the message.
                var response = await httpClient.GetAsync(urlSalesListSearch);
                if (response.IsSuccessStatusCode)
                {
                    var jsonString = await response.Content.ReadAsStringAsync();

                    List<string> itemValues = JsonConvert.DeserializeObject<List<string>>(jsonString);
                    if (itemValues != null && itemValues.Count > 0)
                    {
                        var saleItems = new List<SaleItem>();

                        // Same three-strings-per-item layout as the full list. An incomplete last
                        // triple throws ArgumentOutOfRangeException here, which the TextChanged
                        // handler shows as an alert.
                        for (int i = 0; i < itemValues.Count; i += 3)
                        {
                            // With three strings per row, 9 strings give three rows, while 10
                            // strings fail at i = 9 when reading index 10.
                            var saleItem = new SaleItem
                            {
                                _sn = itemValues[i],
                                _description2 = itemValues[i + 1],
                                _balance2 = decimal.TryParse(itemValues[i + 2], out decimal balance) ? balance : 0,
                            };

                            saleItem._balance = saleItem._balance2.ToString("N");
                            saleItems.Add(saleItem);
                        }

                        // Bind data to ListView
                        MyListView.ItemsSource = saleItems;

                        activ.IsRunning = false;
                    }
                    else
                    {
                        activ.IsRunning = false;
                    }
                }
            }
        }

        /// <summary>
        /// The IsCompleted check matters because the handler stays attached and Disappearing can
        /// fire again; a second SetResult on a completed source would throw.
        /// </summary>
        private void OnPageBClosed(object sender, EventArgs e)
        {
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }

        /// <summary>
        /// Opens New_Customer modally and waits until it disappears. Nothing follows the await, so
        /// the handler simply ends once that page closes.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            PageClosedTask = new TaskCompletionSource<bool>();
            New_Customer pageB = new New_Customer();
            pageB.Disappearing += OnPageBClosed;
            await Navigation.PushModalAsync(pageB);

            // Wait for PageB to close before continuing to process results
            await PageClosedTask.Task;
        }


        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            // Stores "Close" in the static paymenttype before pushing GreetPage. Because it is a
            // push and not a pop, this page stays on the navigation stack.
            EnterList_Class.paymenttype = "Close";
            await Navigation.PushAsync(new GreetPage());
        }

        /// <summary>
        /// ItemSelected also fires when the selection is cleared, in which case SelectedItem is
        /// null and the pattern check returns early. The chosen description is handed over through
        /// a static field rather than a constructor argument.
        /// </summary>
        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is SaleItem selectedItem))
            {
                return;
            }
            Salesinfo_class.description2 = selectedItem._description2;
            inventory_recall page1 = new inventory_recall();
            await Navigation.PushModalAsync(page1);            
        }

        private async void running_balance_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each keystroke starts a new request through Listsalesdb_search.
                await Listsalesdb_search();
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

    }
}
