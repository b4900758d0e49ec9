/*
 * Loads the first stored company record into static CompanyInfoClass fields when the page is
 * built, then on each appearance fetches that company's customers from a web endpoint and binds
 * them to a list with a summed balance. The server returns a flat JSON string array that is read
 * in triples of id, name and balance. Choosing a customer copies its name and balance into
 * Salesinfo_class, sets EnterList_Class.paymenttype to "Close" and pops this modal page; the close
 * button does the same without copying a customer. A button opens a New_Customer modal and waits
 * for its Disappearing event.
 */
using miraVan.Classes;
using miraVan.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class customer_list : ContentPage
    {
        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }
        /// <summary>
        /// Completed when this page is closed through the close button or a selection.
        /// </summary>
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        /// <summary>
        /// Recreated on each New_Customer launch and completed by OnPageBClosed.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;
        private readonly SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// A single static client is shared by every instance of the page.
        /// </summary>
        private static readonly HttpClient saleHttpClient = new HttpClient();
        public customer_list()
        {
            InitializeComponent();

            // The connection must exist before LoadCompanyInfo runs, since it reads from it.
            _sqLiteConnection = DependencyService.Get<SQLite.iSQLite>().GetConnection();
            LoadCompanyInfo();
        }
        public void LoadCompanyInfo()
        {
            // Only the first row is used; with an empty table the static fields keep whatever
            // values they already held.
            var latestcompany = _sqLiteConnection.Table<companyinfo>().ToList();

            if (latestcompany.Any())
            {
                var item = latestcompany.First(); // get record
                // Null columns become empty strings, and an empty company id makes Listsalesdb
                // skip the request.
                CompanyInfoClass.companyxid_class = item.companyxid ?? ""; // asiggn to class
                CompanyInfoClass.companyx_class = item.companyx ?? "";
                CompanyInfoClass.address_class = item.address ?? "";
                CompanyInfoClass.telephone_class = item.telephone ?? "";
                CompanyInfoClass.email_class = item.email ?? "";
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This is called when the page is about to appear
            try
            {
                // Failures from the request, JSON parsing or indexing are shown as an alert.
                await Listsalesdb();
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        public async Task Listsalesdb()
        {
            // The spinner is stopped only after a non-empty result or by OnAppearing's catch; with
            // no company id, a failed status code or an empty list it keeps running.
            activ.IsRunning = true;
            var companyxid = CompanyInfoClass.companyxid_class;
            if (!string.IsNullOrEmpty(companyxid))
            {
                string saleapi = CompanyInfoClass.ServerUrl("https://www.salesportal.example/customer_list.ashx?term=") + companyxid;
                var saleresponse = await saleHttpClient.GetAsync(saleapi);
                if (saleresponse.IsSuccessStatusCode)
                {
                    // The expected shape is a flat array, e.g. ["7","Ann","120.50","9","Bo","30"]
                    // for two customers.
                    var saleresult = JsonConvert.DeserializeObject<List<string>>(await saleresponse.Content.ReadAsStringAsync());
                    if (saleresult != null && saleresult.Count > 0)
                    {
                        var customers = new List<SaleItem>();
                        decimal totalBalance = 0;
                        // Each pass consumes three entries in the order id, name, balance.
                        for (int i = 0; i < saleresult.Count; i += 3)
                        {
                            var customer = new SaleItem
                            {
                                _customer_id = saleresult[i],
                                _customer_name = saleresult[i + 1],
                                _balance = saleresult[i + 2],
                            };
                            // Try parsing balance to a decimal and add to total
                            if (decimal.TryParse(saleresult[i + 2], out decimal balance))
                            {
                                totalBalance += balance;
                            }

                            customers.Add(customer);
                        }
                        // "N" uses the current culture's group separator and two decimals, so
                        // 150.5 shows as "150.50" and 1500 as "1,500.00" under an English culture.
                        txttotalBalance.Text = "Total Balance: " + totalBalance.ToString("N");
                        MyListView.ItemsSource = customers;
                        activ.IsRunning = false;
                    }
                }
            }
        }
        private void OnPageBClosed(object sender, EventArgs e)
        {

            // Signal that Page B has been closed
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            // A fresh source per click keeps an earlier completion from ending this wait at once.
            PageClosedTask = new TaskCompletionSource<bool>();

            // Subscribe to the Page B's Disappearing event to track when it's closed
            var newCustomerPage = new New_Customer();
            // Disappearing fires when the modal page is popped, which ends the await below.
            newCustomerPage.Disappearing += OnPageBClosed;

            // Push the modal page
            await Navigation.PushModalAsync(newCustomerPage);

            // Wait until Page B is closed
            await PageClosedTask.Task;

        }
        async void closebtn_Clicked(object sender, EventArgs e)
        {
            // Acts only when this page is the topmost modal, so a second tap during the pop, or a
            // tap while another modal covers it, does nothing.
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            EnterList_Class.paymenttype = "Close"; // used to close 
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }
        async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A cleared selection arrives as null and is ignored.
            var cust = e.SelectedItem as SaleItem;
            if (cust == null) return;
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            // The chosen customer is passed on through static fields rather than a return value.
            Salesinfo_class._customername = cust._customer_name;
            Salesinfo_class.previous_balance = cust._balance;

            EnterList_Class.paymenttype = "Close"; // used to close 
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
            
        }
        /// <summary>
        /// The balance is kept as the raw server string; only the total parses it.
        /// </summary>
        public class SaleItem
        {
            public string _customer_id { get; set; }
            public string _customer_name { get; set; }
            public string _balance { get; set; }
        }
    }
}
