using System;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using miraVan.Classes;
using miraVan.Models;

namespace miraVan
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Payment : ContentPage
    {
        private TaskCompletionSource<bool> PageClosedTask;
        private readonly SQLiteConnection _sqLiteConnection;

        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();
        public Payment()
        {
            InitializeComponent();

            var databaseService = DependencyService.Get<SQLite.iSQLite>();
            _sqLiteConnection = databaseService.GetConnection();

            // This runs in the constructor, before OnAppearing, so the company id is set before
            // the first load.
            LoadCompanyInfo();
        }
        public void LoadCompanyInfo()
        {
            var company = _sqLiteConnection.Table<companyinfo>().ToList();
            if (company.Any())
            {  // If there's at least one record
                var companyInfo = company.First();

                // Null columns become empty strings, so the empty check in Listsalesdb covers a
                // missing company id as well as a missing row.
                CompanyInfoClass.companyxid_class = companyInfo.companyxid ?? "";
                CompanyInfoClass.companyx_class = companyInfo.companyx ?? "";
                CompanyInfoClass.address_class = companyInfo.address ?? "";
                CompanyInfoClass.telephone_class = companyInfo.telephone ?? "";
                CompanyInfoClass.email_class = companyInfo.email ?? "";

            }
        }

        /// <summary>
        /// The list reloads each time the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // this gets called before the page comes on screen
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




        public async Task Listsalesdb()
        {
            activ.IsRunning = true;
            string companyId = CompanyInfoClass.companyxid_class;


            // Check if any required data is null or empty
            if (string.IsNullOrEmpty(companyId))
            {
                activ.IsRunning = false;
                return; // Exit if validation fails
            }

            var client = new HttpClient();
            var url = CompanyInfoClass.ServerUrl($"https://www.payments.example/Payment.ashx?term1={companyId}");

            // Send GET request
            var response = await client.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                var json = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());

                if (json != null && json.Count > 0)
                {

                    var items = new List<SaleItem>();

                    // Parse multiple sets of six fields
                    decimal totalBalance = 0;
                    decimal totalpaid = 0;
                    decimal totalpayable = 0;
                    // The service returns one flat list of strings, six per customer: index 0 is
                    // the id, 1 the name, 3 paid, 4 payable and 5 balance. A 12-item list gives two rows.
                    for (int i = 0; i < json.Count; i += 6) // Increment by 6 for each set
                    {
                        var item = new SaleItem
                        {
                            _customer_id = json[i],
                            _customer_name = json[i + 1],
                            _totalpayable = json[i + 4],
                            _totalpaid = json[i + 3],
                            _balance2 = decimal.TryParse(json[i + 5], out var balance2) ? balance2 : 0
                        };
                        // The balance is shown with two decimals in the current culture's format,
                        // e.g. 1234.5 becomes "1,234.50" under en-US.
                        item._balance = item._balance2.ToString("N2");
                        // Parse for totals (but keep as strings in SaleItem)
                        if (decimal.TryParse(json[i + 3], out var paidTotal))
                            totalpaid += paidTotal;

                        if (decimal.TryParse(json[i + 4], out var payTotal))
                            totalpayable += payTotal;
                        if (decimal.TryParse(json[i + 5], out var balanceTotal))
                            totalBalance += balanceTotal;

                        items.Add(item);
                    }


                    // "N" uses the current culture's default decimal count and group separators.
                    txttotalBalance.Text = totalBalance.ToString("N");

                    totalpaid2.Text = totalpaid.ToString("N");
                    totalpayable2.Text = totalpayable.ToString("N");

                    MyListView.ItemsSource = items;

                    activ.IsRunning = false;

                }
            }

            // This also stops the indicator when the request fails or returns no items.
            activ.IsRunning = false;
        }








        /// <summary>
        /// Disappearing can fire more than once, and SetResult on an already completed source
        /// throws, so the completion check is needed.
        /// </summary>
        void OnPageBClosed(object sender, EventArgs e)
        {
            // Perform any necessary logic on page B closed
            if (PageClosedTask != null && !(PageClosedTask.Task.IsCompleted))
            {
                PageClosedTask.SetResult(true);
            }
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Initialize TaskCompletionSource to track page closure
            PageClosedTask = new TaskCompletionSource<bool>();

            // Instantiate page B
            New_Customer pageB = new New_Customer();

            // Attach event handler for page B closure
            pageB.Disappearing += OnPageBClosed;

            // Push page B onto the navigation stack
            await Navigation.PushModalAsync(pageB);

            // Wait for page B to close
            await PageClosedTask.Task;
        }




        async void closebtn_Clicked(object sender, EventArgs e)
        {
            EnterList_Class.paymenttype = "Close";
            await Navigation.PushAsync(new GreetPage());
        }


        public class SaleItem
        {
            public string _customer_id { get; set; }
           public string _customer_name { get; set; }
            public string _balance { get; set; }
            public decimal _balance2 { get; set; }
            public string _totalpayable { get; set; }
            public string _totalpaid { get; set; }
    

        }
        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Get the selected item
            var selectedItem = e.SelectedItem as SaleItem;
            if (selectedItem == null) return;

            // Store the selected customer for the details page
            Salesinfo_class._invoiceno = selectedItem._customer_id;
            Salesinfo_class._customername = selectedItem._customer_name;

            payment_details nav = new payment_details();

            await Navigation.PushModalAsync(nav);

        }



    }

}
