/*
 * Lets the user rename the item held in Salesinfo_class, change its selling price, or delete
 * inventory by invoice number, each by a GET request to a server handler. The constructor reads
 * the company id from the local companyinfo table into CompanyInfoClass, and every request sends
 * it as term1. If that id is empty, the request methods send nothing. Each request method starts
 * the activ spinner, builds a query string with escaped values, awaits the response and reports
 * the result in an alert.
 */
using miraVan.Classes;
using miraVan.SQLite;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Edit_main : ContentPage
    {
        /// <summary>
        /// Obtained through DependencyService in the constructor; LoadCompanyInfo is the only code
        /// here that queries it.
        /// </summary>
        SQLiteConnection _sqLiteConnection;
        ObservableCollection<string> listItemNames = new ObservableCollection<string>();
        List<string> nameSuggestions;


        public Edit_main()
        {
            InitializeComponent();
            // Must be assigned before LoadCompanyInfo runs, because that method reads through this
            // connection.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
        public void LoadCompanyInfo()
        {
            // Only the first row is used. If the table is empty, companyxid_class keeps whatever
            // value it already had.
            var info = _sqLiteConnection.Table<Models.companyinfo>().ToList();
            if (info.Any())
            {
                // A null companyxid becomes an empty string, which makes every request method skip
                // its server call.
                CompanyInfoClass.companyxid_class = info.First().companyxid ?? "";
            }

            // This label holds the current item name, which updateitemname sends as the old name
            // and updatesellingprice sends as the item to reprice.
            description2.Text = Salesinfo_class.description2;

        }
        private async void menu_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void Delete_Clicked(object sender, EventArgs e)
        {
            // The delete request and its alert finish before the modal closes, so the page closes
            // whether the delete succeeded or failed.
            await deletebyinvoice();
            await Navigation.PopModalAsync();
        }
        /// <summary>
        /// Renames the item on the server from description2 to description3. On success it copies
        /// the new name into Salesinfo_class.description2; the description2 label on this page is
        /// not changed.
        /// </summary>
        public async Task updateitemname()
        {
            activ.IsRunning = true;
            string cid = CompanyInfoClass.companyxid_class;
            string oldName = description2.Text;
            string newName = description3.Text;

            if (!string.IsNullOrEmpty(cid))
            {
                var client = new HttpClient();

                // Each value passes through Uri.EscapeDataString, so a name such as A&B is sent as
                // A%26B and cannot add extra query parameters. A null value is sent as an empty
                // string.
                var url = CompanyInfoClass.ServerUrl($"https://www.stockserver.example/edit_itemname.ashx?term1={Uri.EscapeDataString(cid)}&term2={Uri.EscapeDataString(oldName ?? "")}&term3={Uri.EscapeDataString(newName ?? "")}");

                try
                {
                    var response = await client.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        activ.IsRunning = false;
                        Salesinfo_class.description2 = description3.Text;
                        await DisplayAlert("Upate", "Record Updated Successfully", "OK");
                    }
                    else
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                    }
                }
                catch (Exception ex)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }
        /// <summary>
        /// Sends the price text exactly as typed. Numeric checking happens beforehand in
        /// Sellingprice_Clicked.
        /// </summary>
        public async Task updatesellingprice()
        {
            // The spinner is cleared once a response arrives or the request fails.
            activ.IsRunning = true;
            string cid = CompanyInfoClass.companyxid_class;
            string itemname = description2.Text;
            string newsellingprice = txtsellingprice.Text;

            if (!string.IsNullOrEmpty(cid))
            {
                var client = new HttpClient();

                var url = CompanyInfoClass.ServerUrl($"https://www.stockserver.example/update_sellingprice.ashx?term1={Uri.EscapeDataString(cid)}&term2={Uri.EscapeDataString(itemname ?? "")}&term3={Uri.EscapeDataString(newsellingprice ?? "")}");

                try
                {
                    var response = await client.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Upate", "Record Updated Successful", "OK");
                    }
                    else
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                    }
                }
                catch (Exception ex)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }
        /// <summary>
        /// Deletes by the invoice number held in Salesinfo_class._invoiceno, not by item name.
        /// </summary>
        public async Task deletebyinvoice()
        {
            activ.IsRunning = true;
            string cid = CompanyInfoClass.companyxid_class;
            string invoiceno = Salesinfo_class._invoiceno;

            if (!string.IsNullOrEmpty(cid))
            {
                var client = new HttpClient();

                var url = CompanyInfoClass.ServerUrl($"https://www.stockserver.example/delete_inventory.ashx?term1={Uri.EscapeDataString(cid)}&term2={Uri.EscapeDataString(invoiceno ?? "")}");

                try
                {
                    var response = await client.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Delete", "Record deleted", "OK");
                    }
                    else
                    {
                        activ.IsRunning = false;
                        await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                    }
                }
                catch (Exception ex)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Triggers only the rename; the price is changed through its own button.
        /// </summary>
        private async void Update_Clicked(object sender, EventArgs e)
        {
            await updateitemname();
        }
        /// <summary>
        /// Every field is held as a string, including the quantity and total.
        /// </summary>
        public class SaleItem2x
        {
            public string _sn { get; set; }
            public string _unitqty { get; set; }
            public string _description2 { get; set; }
            public string _unittotal { get; set; }
        }
        /// <summary>
        /// Static properties, so one set of values is shared by the whole app rather than kept per
        /// instance.
        /// </summary>
        public static class SalesItem3x
        {
            public static string _invoiceno { get; set; }
            public static string _ddate { get; set; }
            public static string _users { get; set; }
            public static string _status { get; set; }
        }

        private async void Sellingprice_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only input stops here, before any request is made.
            if (string.IsNullOrWhiteSpace(txtsellingprice.Text))
            {
                await DisplayAlert("Error", "Please enter an item name.", "OK");
                return;
            }

            // The parsed number is discarded and only the check matters: 12.50 passes and abc is
            // rejected. Parsing follows the current culture's number format.
            if (!double.TryParse(txtsellingprice.Text, out double _))
            {
                await DisplayAlert("Error", "Please enter a numeric value.", "OK");
                return;
            }

            await updatesellingprice();
        }
    }
}
