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
    public partial class inventory_sales_page : ContentPage
    {
        // Define a TaskCompletionSource to track the asynchronous completion of the page's closure
        TaskCompletionSource<bool> PageClosedTask;
        /// <summary>
        /// Connection comes from the platform-specific iSQLite implementation through
        /// DependencyService and is opened once, in the constructor.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;

        // Class to represent a sale item
        public class SaleItem2
        {
            // Properties to store sale item details
            public string _Invoiceno { get; set; }
            public string _Description2 { get; set; }
            public string _InvDate { get; set; }
            public string _Quantity { get; set; }
        }

        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        /// <summary>
        /// Completed once, by closebtn_Clicked after the modal is popped; calling SetResult on an
        /// already completed source throws.
        /// </summary>
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

        /**
        * Constructor for inventory_sales_page.
        * Initializes the page components, establishes a database connection,
        * and loads company information.
        */
        public inventory_sales_page()
        {
            InitializeComponent();

            // Initialize database connection
            _sqLiteConnection = DependencyService.Get<SQLite.iSQLite>().GetConnection();
            // Load company information
            LoadCompanyInfo();
        }
        /*
      * Loads the company information from the local SQLite database.
      * Retrieves company details such as ID, name, address, telephone, and email,
      * and assigns them to the CompanyInfoClass properties.
      */
        public void LoadCompanyInfo()
        {
            // Retrieve company information from the SQLite database
            var companyInfoList = _sqLiteConnection.Table<companyinfo>().ToList();

            // Check if there are any records
            if (companyInfoList.Any())
            {
                // Get the first record
                var companyInfo = companyInfoList.First();

                // Null fields become empty strings so later readers of CompanyInfoClass, such as
                // the query string built in Listsalesbyclient, never receive null.
                CompanyInfoClass.companyxid_class = companyInfo.companyxid != null ? companyInfo.companyxid : "";
                CompanyInfoClass.companyx_class = companyInfo.companyx != null ? companyInfo.companyx : "";
                CompanyInfoClass.address_class = companyInfo.address != null ? companyInfo.address : "";
                CompanyInfoClass.telephone_class = companyInfo.telephone != null ? companyInfo.telephone : "";
                CompanyInfoClass.email_class = companyInfo.email != null ? companyInfo.email : "";
            }
        }
        /**
 * Event handler triggered when the Inventory page appears.
 * Calls the Listsalesbyclient method to retrieve sales data related to the inventory.
 */
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Call method to retrieve sales data when the page appears
            await Listsalesbyclient();
        }

        /**
         * Asynchronously retrieves sales data related to the inventory from the server.
         * Processes the retrieved data and populates the list view with sales items.
         */
        public async Task Listsalesbyclient()
        {

            // The spinner is switched off once a successful response has been read, whether or not
            // it holds rows.
            activ.IsRunning = true;
            // Retrieve description and company ID
            string description2 = Salesinfo_class.description2;
            // Set by LoadCompanyInfo in the constructor, which runs before OnAppearing; with no
            // companyinfo row the static keeps whatever value it already had.
            string companyxid = CompanyInfoClass.companyxid_class;

            // Check if description is not empty
            if (!String.IsNullOrEmpty(description2))
            {
              

                // Create an HttpClient
                var httpClient = new HttpClient();
                // Define the URL to fetch data from the server
                var url = CompanyInfoClass.ServerUrl("https://www.inventory-service.example/inventory_sales.ashx?term1=") + Uri.EscapeDataString(description2) + "&term2=" + Uri.EscapeDataString(companyxid ?? "");

                // Make an HTTP GET request to the server
                var response = await httpClient.GetAsync(url);

                // Check if the response is successful
                if (response.IsSuccessStatusCode)
                {
                    // Read the content of the response
                    var results = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());

                    // Check if the retrieved data is not empty
                    if (results != null && results.Count > 0)
                    {
                        // Create a list to store sale items
                        List<SaleItem2> saleItems = new List<SaleItem2>();

                        // Iterate through the retrieved data and create sale items
                        for (var i = 0; i < results.Count; i += 4)
                        {
                            // The response is a flat list read four strings per row in the order
                            // invoice, item, date, quantity, so its length must be a multiple of
                            // four; eight strings give two rows.
                            SaleItem2 saleItem = new SaleItem2
                            {
                                _Invoiceno = results[i],
                                _Description2 = results[i + 1],
                                _InvDate = results[i + 2],
                                _Quantity = results[i + 3]
                            };

                            saleItems.Add(saleItem);
                        }


                        // Set the item source of MyListView to saleItems
                        MyListView.ItemsSource = saleItems;

                      

                        activ.IsRunning = false;


                    }
                    else
                    {
                        // A null or empty body leaves the previous ItemsSource on screen.
                        activ.IsRunning = false;
                    }


                }
            }

        }


        // Event handler for the closure of PageB
        private void OnPageBClosed(object sender, EventArgs e)
        {
            // Guards both a missing source and a second close, since SetResult throws on a
            // completed task.
            if (PageClosedTask != null && !PageClosedTask.Task.IsCompleted)
            {
                PageClosedTask.SetResult(true);
            }
        }


        private async void closebtn_Clicked(object sender, EventArgs e)
        {

            // Set before the modal is popped so the value is already in place once this page
            // closes.
            EnterList_Class.paymenttype = "Close";
            // Close the current page
            await Navigation.PopModalAsync();

            // Signal that the page has closed
            pageClosedTaskCompletionSource.SetResult(true);


        }



        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            var datarow = e.SelectedItem as SaleItem2; // Get the selected item
            // ItemSelected also fires with a null item when the selection is cleared.
            if (datarow == null)
                return;

            // These statics pass the row to inventory_recall; description2 is also this page's
            // query term, so when the detail page closes, OnAppearing reloads sales for the tapped
            // row's item.
            Salesinfo_class.description2 = datarow._Description2;
            Salesinfo_class._invoiceno = datarow._Invoiceno;
            Salesinfo_class.date = datarow._InvDate;
            Salesinfo_class.quantity = datarow._Quantity;

            // Navigate to another page with the selected item
            await Navigation.PushModalAsync(new inventory_recall());

        }

    }
}
