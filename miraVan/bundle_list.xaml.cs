/*
 * Shows a list of bundle records downloaded from a web endpoint and keeps that list refreshed
 * while the page is visible. The constructor reads the company id from local SQLite into
 * CompanyInfoClass and binds the Sales collection to MyListView. OnAppearing does one load, then
 * starts a loop that calls SafeRefreshAsync every 10 seconds. A semaphore skips any refresh that
 * would overlap one already running, and OnDisappearing cancels the loop's token. Separate helpers
 * let the user pick a Bluetooth printer and copy the stored user into UserInfo_Class.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Collections.ObjectModel;
using miraVan.Models;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bundle_list : ContentPage
    {
        /// <summary>
        /// Set by SelectDevice to the title of the printer service's current device, or null if
        /// that device is null.
        /// </summary>
        public string printerNameEntry { get; set; }
        
        private readonly global::SQLite.SQLiteConnection _sqLiteConnection;
        
        public ObservableCollection<SaleItem> Sales { get; } = new ObservableCollection<SaleItem>();
        
        private bool _isAutoRefreshing = false;
        private TaskCompletionSource<bool> PageClosedTask;
        public bool IsPresented { get; private set; }
        /// <summary>
        /// Created once per page instance and completed with true by closebtn_Clicked_1 after the
        /// modal pop has finished.
        /// </summary>
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

        private readonly object _dbLock = new object();
        /// <summary>
        /// Initial and maximum count of 1, so only one SafeRefreshAsync runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);
        CancellationTokenSource _autoRefreshCts;
        /// <summary>
        /// The delay starts after each refresh ends, so the real period is 10 seconds plus however
        /// long the refresh took.
        /// </summary>
        const int AutoRefreshIntervalSeconds = 10;

        /// <summary>
        /// Static, so all instances of this page share one client and its connections.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        

        public bundle_list()
        {
            InitializeComponent();

            _sqLiteConnection = DependencyService.Get<SQLite.iSQLite>().GetConnection();
            // Must run before any Listsalesdb call, because the request URL is built from
            // CompanyInfoClass.companyxid_class.
            LoadCompanyInfo();

            // Sales is an ObservableCollection, so the Clear and Add calls in Listsalesdb update
            // the list view without rebinding.
            MyListView.ItemsSource = Sales;
        }

        private async Task SafeRefreshAsync()
        {
            // Prevent overlapping refreshes without blocking the UI/OnAppearing.
            if (!await _refreshLock.WaitAsync(0))   // 0ms => if already running, skip
                return;

            try
            {
                // Do UI-bound work on the main thread
                Device.BeginInvokeOnMainThread(() => activ.IsRunning = true);

                // Any failure is swallowed by the empty catch, so the auto-refresh loop keeps
                // running after a bad request.
                await Listsalesdb();
            }
            catch (Exception)
            {
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => activ.IsRunning = false);
                // Releasing in finally matters: if a failed refresh kept the slot, every later
                // WaitAsync(0) would return false and the list would never refresh again.
                _refreshLock.Release();
            }
        }


        /// <summary>
        /// SafeRefreshAsync catches all exceptions itself, so cancellation is seen only at the loop
        /// check or during the delay. The token is not passed into Listsalesdb, so a refresh
        /// already in progress always finishes.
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
                catch (Exception)
                {
                }

                try
                {
                    // Passing the token lets OnDisappearing end the wait at once instead of after
                    // up to 10 seconds.
                    await Task.Delay(TimeSpan.FromSeconds(AutoRefreshIntervalSeconds), token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The first load calls Listsalesdb directly rather than through SafeRefreshAsync, so it
        /// does not take the semaphore.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Set before the first await, so an OnDisappearing that runs during the initial load
            // clears it and no loop is started.
            _isAutoRefreshing = true;
            activ.IsRunning = true;

            // give the page the chance to render before you run network/db
            Device.BeginInvokeOnMainThread(() => activ.IsRunning = true);

            try
            {
                await Listsalesdb();  // initial load while indicator is visible
            }
            catch (Exception)
            {
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => activ.IsRunning = false);
            }

            // the page was left while the first load ran: no loop for it
            if (!_isAutoRefreshing) return;

            // create a new cancellation token for this “appearance”
            _autoRefreshCts?.Cancel();
            // Any earlier source is cancelled and disposed before it is replaced, so at most one
            // loop from this page keeps running.
            _autoRefreshCts?.Dispose();
            _autoRefreshCts = new CancellationTokenSource();

            // start a non-blocking loop – NO await here
#pragma warning disable CS4014
            StartAutoRefreshLoopAsync(_autoRefreshCts.Token);
#pragma warning restore CS4014
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the flag-driven loop in StartAutoRefresh; the token loop is stopped by the
            // cancel below.
            _isAutoRefreshing = false;
            try
            {
                _autoRefreshCts?.Cancel();
                _autoRefreshCts?.Dispose();
                _autoRefreshCts = null;
            }
            catch (Exception)
            {
                // ignore
            }
        }



        /// <summary>
        /// Loops while _isAutoRefreshing is true, every 5 s. OnAppearing sets that flag to true and
        /// OnDisappearing sets it back to false.
        /// </summary>
        private async Task StartAutoRefresh()
        {
            // Stops on the flag rather than a token, so a pass already in its 5-second delay still
            // runs one more load after the flag is cleared.
            while (_isAutoRefreshing)
            {
                try
                {
                    await Listsalesdb();
                }
                catch (Exception ex)
                {
                }

                await Task.Delay(5000); // Refresh every 5 seconds
            }
        }



        private void LoadCompanyInfo()
        {
            try
            {
                // sqlite-net's CreateTable creates the table only if it is missing, so the query
                // below works on a fresh database.
                _sqLiteConnection.CreateTable<companyinfo>();
                var company = _sqLiteConnection.Table<companyinfo>().FirstOrDefault();

                // Only the first row is used; with an empty table, companyxid_class keeps whatever
                // value it had before.
                if (company != null)
                {
                    CompanyInfoClass.companyxid_class = company.companyxid;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public async Task Listsalesdb()
        {
            // When offline, this returns before Sales is touched, so the list keeps its previous
            // contents.
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                return;

            string companyxid = CompanyInfoClass.companyxid_class; 
            string shared_merge_code = CompanyInfoClass.shared_merge_code;
            // companyxid parameter accepts either companyxid or mergecode
            string url = CompanyInfoClass.ServerUrl($"https://api.service.example/list_bundle.ashx?companyxid={Uri.EscapeDataString(companyxid)}&merge_code={Uri.EscapeDataString(shared_merge_code)}");

            // Network and HTTP exceptions are not caught here; they propagate to SafeRefreshAsync
            // or OnAppearing, which swallow them.
            var response = await _httpClient.GetAsync(url);
            if (!response.IsSuccessStatusCode) return;

            string json = await response.Content.ReadAsStringAsync();
            // Json.NET matches JSON keys to CloudRecord's properties by name.
            var cloudRecords = JsonConvert.DeserializeObject<List<CloudRecord>>(json);

            // Clear ONCE before the loop
            Sales.Clear();

            foreach (var record in cloudRecords)
            {
                // Each record is copied field by field into a SaleItem, so the private CloudRecord
                // type never reaches the list.
                var saleItem = new SaleItem
                {
                    Description2 = record.Description2,
                    MergeCode = record.MergeCode,
                    CookedQty = record.CookedQty,
                    RawName = record.RawName,
                };
                Sales.Add(saleItem);
            }

            // For example, 3 downloaded records show "Item Count: 3".
            itemcount.Text = "Item Count: " + Sales.Count.ToString();
            // This method stops the indicator itself, so a direct call outside SafeRefreshAsync
            // also hides it.
            activ.IsRunning = false;
        }


        private async Task selectprinter()
        {
            try
            {
                var deviceList = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

                // "No Printer" always comes first, so the action sheet has at least one choice
                // even when no devices are found.
                List<string> printerNames = new List<string> { "No Printer" };

                if (deviceList != null && deviceList.Count > 0)
                {
                    printerNames.AddRange(deviceList.Select(d => d.Title));
                }

                string selectedPrinter = await DisplayActionSheet("Select printer device.", "Cancel", null, printerNames.ToArray());

                // Choosing "No Printer" or Cancel returns here and leaves the current printer and
                // printerNameEntry unchanged.
                if (selectedPrinter == "No Printer" || selectedPrinter == "Cancel")
                {
                    return;
                }

                SelectDevice(selectedPrinter);
            }
            catch (Exception ex)
            {

            }
        }

        private void SelectDevice(string printerName)
        {
            try
            {
                // printerNameEntry is updated only when the service reports success; on failure it
                // keeps its old value.
                bool success = DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName);

                if (success)
                {
                    DeviceInfo deviceInfo = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();
                    printerNameEntry = deviceInfo?.Title;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public async Task LoadUser()
        {
            try
            {
                // Runs the SQLite query on a thread-pool thread so the caller's thread is not
                // blocked while it reads.
                var users = await Task.Run(() => _sqLiteConnection.Table<userinfo>().ToList());

                if (users != null && users.Count > 0)
                {
                    var user = users.FirstOrDefault();
                    if (user != null)
                    {
                        // Copies only the first stored user; an empty table leaves UserInfo_Class
                        // unchanged.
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


        private async void closebtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void closebtn_Clicked_1(object sender, EventArgs e)
        {
            // Acts only when this page is the topmost modal, so a tap while another modal sits
            // above it, or after this page has already been popped, does nothing.
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            // Stores "Close" in EnterList_Class.paymenttype before the pop.
            EnterList_Class.paymenttype = "Close";
            await Navigation.PopModalAsync();
            // Completed only after PopModalAsync returns, so code awaiting this source resumes
            // once the page is off the modal stack.
            pageClosedTaskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Row type held in Sales; every value, CookedQty included, stays a string just as it
        /// arrives from the server.
        /// </summary>
        public class SaleItem
        {
            public string Description2 { get; set; }
            public string MergeCode { get; set; }
            public string CookedQty { get; set; }
            public string RawName { get; set; }
        }
        /// <summary>
        /// Shape of one element in the server's JSON array.
        /// </summary>
        private class CloudRecord
        {
            public string Description2 { get; set; }
            public string MergeCode { get; set; }
            public string CookedQty { get; set; }
            public string RawName { get; set; }
        }


        /// <summary>
        /// Every field is a string, including the date, amount, price and quantity fields.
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

        public class employee
        {
            public string invoiceno { get; set; }
            public string users { get; set; }
            public string companyxid { get; set; }
            public string totalpayable { get; set; }
        }

        /// <summary>
        /// Holds a status and a message, both as strings.
        /// </summary>
        public class SalesResponse
        {
            public string status { get; set; }
            public string message { get; set; }
        }
    }
}
