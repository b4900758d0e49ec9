/*
 * Modal page that collects a new customer's details, fills blank optional fields with placeholder
 * values and posts them as JSON to a server endpoint. The constructor opens the local SQLite
 * connection and copies the first stored company record into static CompanyInfoClass fields; the
 * company id is later sent with each customer. Saving applies the defaults, then sends the POST,
 * then pops the modal and completes the page-closed source. Closing without saving clears the
 * shared payment type first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using miraVan.SQLite;
using miraVan.Models;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class New_Customer : ContentPage
    {
        private TaskCompletionSource<bool> PageClosedTask = null;

        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }

        /// <summary>
        /// Completed with true right after the modal is popped, by either the close or the save
        /// button.
        /// </summary>
        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

        readonly SQLiteConnection _sqLiteConnection;

        /// <summary>
        /// Expression-bodied, so ServerUrl is called again on every access rather than once.
        /// </summary>
        static string AddCustomerUrl => CompanyInfoClass.ServerUrl("https://www.customer-api.example/insert_customer.asmx/Addcustomer");  //add customer
        public New_Customer()
        {
            InitializeComponent();

            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            // Must follow the connection assignment, because LoadCompanyInfo reads
            // _sqLiteConnection.
            LoadCompanyInfo();
        }

        async void closebtn_Clicked(object sender, EventArgs e)
        {
            EnterList_Class.paymenttype = "";
            await Navigation.PopModalAsync();
            this.pageClosedTaskCompletionSource.SetResult(true);
        }

        public void LoadCompanyInfo()
        {
            List<companyinfo> dataset = this._sqLiteConnection.Table<companyinfo>().ToList();
            // An empty table leaves the static fields as they were. Otherwise only the first row
            // is used, and null columns become empty strings.
            if (dataset.Any())
            {
                var datasetsingle = dataset.First();
                CompanyInfoClass.companyxid_class = datasetsingle.companyxid ?? "";
                CompanyInfoClass.companyx_class = datasetsingle.companyx ?? "";
                CompanyInfoClass.address_class = datasetsingle.address ?? "";
                CompanyInfoClass.telephone_class = datasetsingle.telephone ?? "";
                CompanyInfoClass.email_class = datasetsingle.email ?? "";
            }
        }

        /// <summary>
        /// Customer id and name get no default. The alert is shown even when no field was blank.
        /// </summary>
        public async Task EnsureDefaults()
        {
            if (string.IsNullOrWhiteSpace(customer_email.Text))
            {
                customer_email.Text = "Example@gmail.com";
            }

            if (string.IsNullOrWhiteSpace(mobile_number.Text))
            {
                mobile_number.Text = "+234 8000000000 (Support)";
            }

            if (string.IsNullOrWhiteSpace(address.Text))
            {
                address.Text = "World";
            }

            if (string.IsNullOrWhiteSpace(note.Text))
            {
                note.Text = "Note";
            }

            if (string.IsNullOrWhiteSpace(running_balance.Text))
            {
                running_balance.Text = "0";
            }

            await DisplayAlert("Info", "Defaults have been applied to fill the blank space", "OK");
        }

        public async Task InsertCustomer()
        {
            await EnsureDefaults();

            // Reset after the try/catch, so the spinner stops on success, on an HTTP error status
            // and on an exception.
            activ.IsRunning = true;

            try
            {
                // Property names become the JSON keys. All values are sent as strings, so a blank
                // balance goes out as "0".
                var customer = new
                {
                    companyxid = CompanyInfoClass.companyxid_class,
                    customer_id = customer_id.Text,
                    customer_name = customer_name.Text,
                    customer_email = customer_email.Text,
                    mobile_number = mobile_number.Text,
                    address = address.Text,
                    note = note.Text,
                    running_balance = running_balance.Text
                };

                var client = new HttpClient();
                var contentstring = new StringContent(JsonConvert.SerializeObject(customer), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(AddCustomerUrl, contentstring);
                // A non-success status only shows an alert. Exceptions, such as network failures,
                // are caught below and their message is shown.
                if (response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Customer", "A new customer has been added successfully", "OK");
                }
                else
                {
                    await DisplayAlert("Contact your software vendor", "NP 002", "OK");
                }
            }
            catch (Exception ee)
            {
                await DisplayAlert("error code 786", ee.Message, "OK");
            }

            activ.IsRunning = false;
        }

        async void save_record_Clicked(object sender, EventArgs e)
        {
            await InsertCustomer();
            // The page closes whatever the outcome, because InsertCustomer reports failure only
            // through alerts.
            await Navigation.PopModalAsync();
            this.pageClosedTaskCompletionSource.SetResult(true);
        }
    }
}
