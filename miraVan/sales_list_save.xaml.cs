/*
 * Shows the list of saved (held) sales for the current company and lets the user settle, delete or
 * inspect each one. Listsalesdb downloads the saved sales from the server and refills Sales, which
 * is bound to MyListView. Pay Cash copies a row into the local finished-sales table, removes it
 * from the local save table, reloads the list and, from PayCash_Clicked, posts the sale to the
 * server. The page shares state through static classes (CompanyInfoClass, save_table,
 * EnterList_Class, Salesinfo_class, UserInfo_Class), so field assignments must come before the
 * calls that read them. Refreshes go through a semaphore, and a cancellable loop started in
 * OnAppearing repeats them until OnDisappearing cancels it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.SQLite;
using miraVan.Models;
using miraVan.Classes;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using Xamarin.Essentials;
using System.Net;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using System.Net.Http;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;



namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sales_list_save : ContentPage
    {
        /// <summary>
        /// Connection from the platform's iSQLite service, set once in the constructor and used by
        /// every local read and write on this page.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Only StartAutoRefresh reads this flag; OnAppearing sets it to true.
        /// </summary>
        private bool _isAutoRefreshing = false;
        /// <summary>
        /// A single static client is shared by all instances of the page and reused for every
        /// request.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// One displayed row; every value is kept as the string the server sent, so totals are
        /// parsed again wherever arithmetic is needed.
        /// </summary>
        public class SaleItem
        {
            public string _date { get; set; }
            public string _sn { get; set; }
            public string _clientName { get; set; }
            public string _invoiceno { get; set; }
            public string _totalPaid { get; set; }
            public string _users { get; set; }
            public string _companyxid { get; set; }
        }

        /// <summary>
        /// Bound as the list's ItemsSource in the constructor, so clearing or adding here updates
        /// the list on screen.
        /// </summary>
        public ObservableCollection<SaleItem> Sales { get; } = new ObservableCollection<SaleItem>();

        public string printerNameEntry { get; set; }
        public bool IsPresented { get; private set; }



        /// <summary>
        /// Company info is loaded before the first refresh so that Listsalesdb has a company id to
        /// query with.
        /// </summary>
        public sales_list_save()
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
            MyListView.ItemsSource = Sales;
        }


        /// <summary>
        /// Refreshes every 5 seconds for as long as _isAutoRefreshing stays true, ignoring errors
        /// from each pass.
        /// </summary>
        private async Task StartAutoRefresh()
        {
            while (_isAutoRefreshing)
            {
                try
                {
                    await Listsalesdb();
                }
                catch { }
                await Task.Delay(5000);
            }
        }

        /// <summary>
        /// CreateTable makes sure the table exists, and only the first row is read. If the table is
        /// empty or any step fails, CompanyInfoClass.companyxid_class keeps its previous value.
        /// </summary>
        private void LoadCompanyInfo()
        {
            try
            {
                _sqLiteConnection.CreateTable<companyinfo>();
                var c = _sqLiteConnection.Table<companyinfo>().FirstOrDefault();
                if (c != null) CompanyInfoClass.companyxid_class = c.companyxid;
            }
            catch { }
        }

        /// <summary>
        /// Returns without changing the list when there is no internet access or no company id. A
        /// non-success HTTP status is reported in an alert and also leaves the list unchanged.
        /// </summary>
        public async Task Listsalesdb()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;

            var companyxid = CompanyInfoClass.companyxid_class;
            if (String.IsNullOrWhiteSpace(companyxid)) return;

            string url = CompanyInfoClass.ServerUrl("https://www.salesportal.example/list_save.ashx?companyxid=") + Uri.EscapeDataString(companyxid);
            HttpResponseMessage response = await _httpClient.GetAsync(url);
            

            if (!response.IsSuccessStatusCode)
            {
                var err = await response.Content.ReadAsStringAsync();
                await DisplayAlert("Cloud Error", $"{(int)response.StatusCode}: {err}", "OK");
                return;
            }

            var cloudText = await response.Content.ReadAsStringAsync();
            // A body of "null" becomes an empty list, which clears the display and shows zero
            // totals.
            var cloudRecords = JsonConvert.DeserializeObject<List<CloudRecord>>(cloudText) ?? new List<CloudRecord>();

            // The list is cleared only after the download has succeeded, so a failed request keeps
            // the old rows visible.
            Sales.Clear();
            decimal totalSales = 0;

            foreach (var row in cloudRecords)
            {
                // Thousands separators are stripped before parsing, e.g. "1,250.50" becomes
                // "1250.50" and adds 1250.50. Since only a decimal point is allowed, values with a
                // sign or surrounding spaces fail to parse; those rows are still listed but left
                // out of the total.
                var amt = (row.Totalpayable ?? "").Replace(",", "");
                if (decimal.TryParse(amt, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var val))
                    totalSales += val;

                // The server may send the company id under either JSON spelling, and the first
                // non-null one is used.
                Sales.Add(new SaleItem
                {
                    _date = row.Ddate,
                    _clientName = row.Clientname,
                    _invoiceno = row.Invoiceno,
                    _totalPaid = row.Totalpayable,
                    _users = row.Users,
                    _companyxid = row.Companyxid ?? row.Companyixd
                });
            }

            // "N" formats with the current culture and two decimals, so a total of 1250.5 shows as
            // "1,250.50" under en-US settings.
            totalpaidtxt.Text = "Total Paid: " + totalSales.ToString("N");
            itemcount.Text = "Items: " + Sales.Count.ToString("N0");
        }

        /// <summary>
        /// "No Printer" is always the first choice, followed by the title of each device the
        /// Bluetooth service reports. Choosing it or cancelling leaves the current printer as it
        /// is.
        /// </summary>
        private async Task selectprinter()
        {
            try
            {
                var devices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();
                var items = new List<string> { "No Printer" };
                if (devices != null && devices.Count > 0) items.AddRange(devices.Select(d => d.Title));

                var selected = await DisplayActionSheet("Select printer device.", "Cancel", null, items.ToArray());
                if (selected == "No Printer" || selected == "Cancel") return;

                SelectDevice(selected);
            }
            catch { }
        }

        /// <summary>
        /// printerNameEntry is updated only when the service accepts the device; otherwise it keeps
        /// its old value.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                var service = DependencyService.Get<IBluetoothPrinterService>();
                if (service.SetCurrentDevice(printerName))
                {
                    var dev = service.GetCurrentDevice();
                    printerNameEntry = dev?.Title;
                }
            }
            catch { }
        }

        private static string AddSalesUrl => CompanyInfoClass.ServerUrl("https://www.salesportal.example/add_sales.ashx");
        /// <summary>
        /// Sends the sale held in the static save_table fields, together with the global company
        /// id, as query parameters. Success is decided by the HTTP status alone. A null field makes
        /// Uri.EscapeDataString throw, and that exception, like any network error, ends up as
        /// false.
        /// </summary>
        public async Task<bool> InsertIntoSales()
        {
            try
            {
                var client = _httpClient;


                var queryString = $"?invoiceno={Uri.EscapeDataString(save_table.invoiceno)}" +
                                  $"&users={Uri.EscapeDataString(save_table.users)}" +
                                  $"&companyxid={Uri.EscapeDataString(CompanyInfoClass.companyxid_class)}" +
                                  $"&totalpayable={Uri.EscapeDataString(save_table.totalpayable)}";

                var response = await client.GetAsync(AddSalesUrl + queryString);

                if (response.IsSuccessStatusCode)
                {
                    var jsonResponse = await response.Content.ReadAsStringAsync();
                    var apiResult = JsonConvert.DeserializeObject<SalesResponse>(jsonResponse);
                }
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Holds the same four values that InsertIntoSales sends as query parameters.
        /// </summary>
        public class employee
        {
            public string invoiceno { get; set; }
            public string users { get; set; }
            public string companyxid { get; set; }
            public string totalpayable { get; set; }
        }

        /// <summary>
        /// Shape of the JSON body returned by the add-sales and delete-saved-sales endpoints.
        /// </summary>
        public class SalesResponse
        {
            public string status { get; set; }
            public string message { get; set; }
        }

        private static string DeleteSavedSalesUrl => CompanyInfoClass.ServerUrl("https://www.salesportal.example/delete_sales_save.ashx");
        /// <summary>
        /// Asks the server to delete every saved sale for the current company. All errors are
        /// swallowed and nothing is returned, so callers cannot tell whether the server carried out
        /// the delete.
        /// </summary>
        public async Task DeleteSavedSales()
        {
            try
            {
                var client = _httpClient;

                var queryString = $"?companyxid={Uri.EscapeDataString(CompanyInfoClass.companyxid_class)}";
                var response = await client.GetAsync(DeleteSavedSalesUrl + queryString);
                

                if (response.IsSuccessStatusCode)
                {
                    var jsonResponse = await response.Content.ReadAsStringAsync();
                    var apiResult = JsonConvert.DeserializeObject<SalesResponse>(jsonResponse);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Runs on a worker thread, creates the local save table if it is missing, and deletes
        /// every row with the given invoice number. If no row matches, nothing happens.
        /// </summary>
        private async Task DeleteInvoiceLocalAsync(string invoice)
        {
            await Task.Run(() =>
            {
                _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(x => x.invoiceno == invoice)
                    .Delete();
            });
        }

        /// <summary>
        /// Row shape with the same names as the cloud fields, plus line-item fields (description2,
        /// unitprice, unitqty).
        /// </summary>
        public class PelvatraRecord
        {
            public string Companyxid { get; set; }
            public string Clientname { get; set; }
            public string Users { get; set; }
            public string Invoiceno { get; set; }
            public string Ddate { get; set; }
            public string Totalpayable { get; set; }
            public string description2 { get; set; }
            public string PaymentType { get; set; }
            public string unitprice { get; set; }
            public string unitqty { get; set; }
        }

        /// <summary>
        /// Deserialization target for the list endpoint; both spellings of the company id field are
        /// mapped so either one can arrive populated.
        /// </summary>
        private class CloudRecord
        {
            [JsonProperty("Companyxid")]
            public string Companyxid { get; set; }
            [JsonProperty("Companyixd")]
            public string Companyixd { get; set; }
            public string Clientname { get; set; }
            public string Users { get; set; }
            public string Invoiceno { get; set; }
            public string Ddate { get; set; }
            public string Totalpayable { get; set; }
            public string PaymentType { get; set; }
        }

        /// <summary>
        /// Copies the first local userinfo row into the static UserInfo_Class fields. If the table
        /// is empty the fields stay unchanged; any failure is written to the console instead.
        /// </summary>
        public async Task LoadUser()
        {
            try
            {
                var listusers = await Task.Run(() => _sqLiteConnection.Table<userinfo>().ToList());

                if (listusers != null && listusers.Count > 0)
                {
                    var user = listusers.FirstOrDefault();
                    if (user != null)
                    {
                        UserInfo_Class.username = user.username;
                        UserInfo_Class.password = user.password;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in LoadUser: " + ex.Message);
            }
        }

        /// <summary>
        /// The user is reloaded before the check so the comparison uses the stored login. Only the
        /// two spellings "Administrator" and "administrator" are accepted. The "Done" alert follows
        /// whether or not the server delete succeeded, because DeleteSavedSales reports nothing
        /// back.
        /// </summary>
        private async void end_sales_Clicked(object sender, EventArgs e)
        {
            await LoadUser();
            bool answer = await DisplayAlert("Delete Record ALL", "Delete ALL records?", "Yes", "No");
            if (answer)
            {
                if (UserInfo_Class.username == "Administrator" || UserInfo_Class.username == "administrator")
                {
                    await DeleteSavedSales();
                    await DisplayAlert("Done", "All records deleted", "OK");
                    await SafeRefreshAsync();
                }
                else
                {
                    await DisplayAlert("Contact your software vendor", "Only administrator can delete records", "OK");
                }
            }
        }

        private async void refresh_button_Clicked(object sender, EventArgs e)
        {
            await SafeRefreshAsync();
        }

        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// The invoice comes from the button's CommandParameter first, then from its bound row; at
        /// present the resolved number is only shown in an alert.
        /// </summary>
        private async void Print_Clicked(object sender, EventArgs e)
        {
            string invoice = null;

            var btn = sender as Button;
            if (btn != null)
            {
                invoice = btn.CommandParameter as string;
                if (string.IsNullOrWhiteSpace(invoice))
                {
                    var row = btn.BindingContext as SaleItem;
                    if (row != null)
                        invoice = row._invoiceno;
                }
            }

            if (string.IsNullOrWhiteSpace(invoice))
            {
                await DisplayAlert("Re-Print", "No invoice selected.", "OK");
                return;
            }

            await DisplayAlert("Invoice", "Invoice: " + invoice, "OK");
        }

        // Copy a saved invoice into the main local table as a finished sale
        private async Task<string> MoveInvoiceFromSaveToMainAsync(SaleItem row, string paymentType)
        {
            // Returns null without touching the database when there is no row or invoice number.
            // Otherwise it returns the invoice number, whether a new row was inserted or one
            // already existed.
            if (row == null || string.IsNullOrWhiteSpace(row._invoiceno)) return null;

            string movedInvoice = null;

            await Task.Run(() =>
            {
                // _dbLock serializes moves, so two quick taps cannot both pass the existence check
                // and insert the same invoice twice.
                lock (_dbLock)
                {
                    _sqLiteConnection.CreateTable<pelvatra_acct_arrangement>();

                    DateTime dt = DateTime.Now;
                    // Only the exact "yyyy-MM-dd" form is accepted; any other date text, or none,
                    // falls back to the current local time.
                    if (!string.IsNullOrWhiteSpace(row._date) &&
                        DateTime.TryParseExact(row._date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
                    {
                        dt = parsed;
                    }

                    // Commas are removed and the text is trimmed, so " 1,200.00 " is stored as
                    // "1200.00"; empty input is stored as "0".
                    var total = (row._totalPaid ?? "").Replace(",", "").Trim();
                    if (string.IsNullOrEmpty(total)) total = "0";

                    // An invoice already recorded as "done" is not inserted again, which makes
                    // repeating the move for the same invoice harmless.
                    var exists = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                        .Any(x => x.invoiceno == row._invoiceno && x.accounttype == "done");

                    if (!exists)
                    {
                        // The payment type goes into the barcode column, and the user comes from
                        // Preferences, defaulting to "administrator" when none is stored.
                        var inv = new pelvatra_acct_arrangement
                        {
                            companyxid = row._companyxid,
                            companyx = row._companyxid,
                            clientname = string.IsNullOrWhiteSpace(row._clientName) ? "General Customer" : row._clientName,
                            users = Preferences.Get("users", "administrator"),
                            invoiceno = row._invoiceno,
                            ddate = dt,
                            description2 = "Summary from Save List",
                            unitqty = null,
                            unitprice = null,
                            unittotal = total,
                            totalpayable = total,
                            barcode = paymentType,
                            accounttype = "done"
                        };

                        _sqLiteConnection.Insert(inv);
                    }

                    movedInvoice = row._invoiceno;
                }
            });

            return movedInvoice;
        }

        // Pay Cash from Save table
        private async void PayCash_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The row is copied into save_table and the global company id before HandlePayCash
                // runs, because InsertIntoSales reads those statics afterwards. Note that this
                // overwrites CompanyInfoClass.companyxid_class with the row's company id.
                var row = (sender as Button)?.BindingContext as SaleItem;
                if (row == null) { await DisplayAlert("Error", "Row is NULL", "OK"); return; }

                save_table.invoiceno = row._invoiceno;
                save_table.users = row._users;
                CompanyInfoClass.companyxid_class = row._companyxid;
                save_table.totalpayable = row._totalPaid;

                await HandlePayCash(row);
                // Posting to the server happens after the local move and delete, so a failed post
                // still leaves the sale moved locally and only changes the alert text.
                await DisplayAlert("Pay Cash", await InsertIntoSales() ? "Sales Posted Successfully" : "Sales Not Posted", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// The invoice is resolved from CommandParameter first, then from the bound row. When only
        /// the number is known, a minimal SaleItem is built so HandleDelete can still run.
        /// </summary>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            string invoice = null;
            SaleItem row = null;

            var btn = sender as Button;
            if (btn != null)
            {
                invoice = btn.CommandParameter as string;
                row = btn.BindingContext as SaleItem;
            }

            if (string.IsNullOrWhiteSpace(invoice) && row != null)
                invoice = row._invoiceno;

            if (string.IsNullOrWhiteSpace(invoice))
            {
                await DisplayAlert("Delete", "No invoice selected.", "OK");
                return;
            }

            var saleItem = row ?? new SaleItem { _invoiceno = invoice };
            await HandleDelete(saleItem);
        }

        /// <summary>
        /// Shows an alert when the row or invoice is missing; otherwise it returns without doing
        /// anything further.
        /// </summary>
        private async Task HandleReprint(SaleItem row)
        {
            if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
            {
                await DisplayAlert("Re-Print", "No invoice selected.", "OK");
                return;
            }
        }

        // Pay Cash from Save table
        private async Task HandlePayCash(SaleItem row)
        {
            if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
            {
                await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
                return;
            }

            var invoice = row._invoiceno;

            EnterList_Class.paymenttype = "Cash";
            Salesinfo_class._customername = string.IsNullOrWhiteSpace(row._clientName) ? "General Customer" : row._clientName;
            Salesinfo_class.total_payable = row._totalPaid;

            await MoveInvoiceFromSaveToMainAsync(row, "Cash");
            await DeleteInvoiceLocalAsync(invoice);
            await Listsalesdb();
        }

        /// <summary>
        /// Removes the invoice from the local save table only. Because the list is rebuilt from the
        /// server, the refresh afterwards shows whatever the server still holds.
        /// </summary>
        private async Task HandleDelete(SaleItem row)
        {
            if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
            {
                await DisplayAlert("Delete", "No invoice selected.", "OK");
                return;
            }

            var confirm = await DisplayAlert(
                "Delete",
                $"Delete invoice {row._invoiceno} from local save table?",
                "Yes", "No");

            if (!confirm) return;

            await DeleteInvoiceLocalAsync(row._invoiceno);
            await SafeRefreshAsync();
        }

        /// <summary>
        /// Follows the same cash flow as HandlePayCash but also sets EnterList_Class.invoiceno and
        /// does not post to the server. When the button has no bound row, the invoice in
        /// CommandParameter is looked up in the current Sales list.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                // Try to get invoice from CommandParameter
                var inv = btn.CommandParameter as string;

                // Get row from BindingContext, else look it up by invoice
                var row = btn.BindingContext as SaleItem;
                if (row == null && !string.IsNullOrWhiteSpace(inv))
                    row = Sales.FirstOrDefault(s => s._invoiceno == inv);

                if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
                {
                    await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
                    return;
                }

                EnterList_Class.invoiceno = row._invoiceno;
                EnterList_Class.paymenttype = "Cash";
                Salesinfo_class._customername = string.IsNullOrWhiteSpace(row._clientName) ? "General Customer" : row._clientName;
                Salesinfo_class.total_payable = row._totalPaid;

                await MoveInvoiceFromSaveToMainAsync(row, "Cash");
                await DeleteInvoiceLocalAsync(row._invoiceno);
                await Listsalesdb();
            }
            else
            {
                await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
            }
        }

        /// <summary>
        /// Marks the payment type as "Close" before leaving. TrySetResult lets a second tap finish
        /// without throwing once the task has already completed.
        /// </summary>
        private async void closebtn_Clicked_1(object sender, EventArgs e)
        {
            EnterList_Class.paymenttype = "Close";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.TrySetResult(true);
        }
        private readonly object _dbLock = new object();

        private TaskCompletionSource<bool> PageClosedTask;
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        /// <summary>
        /// A single permit, so at most one SafeRefreshAsync runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// WaitAsync(0) does not wait: a call made while another refresh is running returns at
        /// once, so requests are dropped rather than queued. Errors are swallowed, and the spinner
        /// is always switched off and the permit released in finally.
        /// </summary>
        private async Task SafeRefreshAsync()
        {
            if (!await _refreshLock.WaitAsync(0)) return; // skip if already refreshing
            try
            {
                Device.BeginInvokeOnMainThread(() => { activ.IsRunning = true; });
                await Listsalesdb();
            }
            catch
            {
                // ignore UI refresh errors
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => { activ.IsRunning = false; });
                _refreshLock.Release();
            }
        }

        private CancellationTokenSource _autoRefreshCts;
        /// <summary>
        /// Pause in seconds between the end of one refresh and the start of the next in
        /// StartAutoRefreshLoopAsync.
        /// </summary>
        private const int AutoRefreshIntervalSeconds = 10;

        /// <summary>
        /// Refreshes, then waits the interval with the token, so a cancel during the delay throws
        /// OperationCanceledException and ends the loop at once rather than after the next refresh.
        /// </summary>
        private async Task StartAutoRefreshLoopAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await SafeRefreshAsync();
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch
                {
                    // swallow to keep loop alive
                }

                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(AutoRefreshIntervalSeconds), token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Performs an immediate guarded refresh, then a second unguarded Listsalesdb call, then
        /// starts the periodic loop. Any earlier token source is cancelled first so only one loop
        /// is left running from this page. The loop task is discarded and runs without being
        /// awaited.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            _isAutoRefreshing = true;

            // Immediate load
            activ.IsRunning = true;
            await SafeRefreshAsync();
            activ.IsRunning = false;

            // Refresh once
            Device.BeginInvokeOnMainThread(() => { activ.IsRunning = true; });
            try
            {
                await Listsalesdb();
            }
            catch
            {
                // swallow
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => { activ.IsRunning = false; });
            }

            // Periodic auto-refresh
            _autoRefreshCts?.Cancel();
            _autoRefreshCts?.Dispose();
            _autoRefreshCts = new CancellationTokenSource();
            _ = StartAutoRefreshLoopAsync(_autoRefreshCts.Token);
        }

        /// <summary>
        /// Cancelling stops the loop at its next delay or check. Setting the field to null lets the
        /// null-conditional calls in OnAppearing skip the already disposed source.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                _autoRefreshCts?.Cancel();
                _autoRefreshCts?.Dispose();
                _autoRefreshCts = null;
            }
            catch
            {
                // swallow
            }
        }
    }
}
