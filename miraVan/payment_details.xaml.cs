/*
 * Shows one customer's invoices with payable, paid and balance totals, inside a modal page. The
 * constructor copies the first stored company record into the static CompanyInfoClass. Each time
 * the page appears, Listsalesbyclient uses that company id and the customer name in
 * Salesinfo_class to fetch a flat string list over HTTP, splits it into SaleItem rows and fills
 * the list view and total labels. Choosing a row writes that customer and balance back to
 * Salesinfo_class, sets EnterList_Class.paymenttype to "Close" and pops the page. The close button
 * does the same without choosing a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Classes;
using Newtonsoft.Json;
using SQLite;
using miraVan.SQLite;
using miraVan.Models;



namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class payment_details : ContentPage
    {
        /// <summary>
        /// One invoice row bound to MyListView. Amounts stay as the text received, except the
        /// balance, which is also parsed into _balance2.
        /// </summary>
        public class SaleItem
        {
            public string _customer_id { get; set; }
            public string _customer_name { get; set; }
            public string _balance { get; set; }

            /// <summary>
            /// Parsed balance, or 0 when the text does not parse; _balance holds its "N2" text.
            /// </summary>
            public decimal _balance2 { get; set; }

            public string _totalpayable { get; set; }
            public string _totalpaid { get; set; }

            public string _invoiceno { get; set; }
        }


        /// <summary>
        /// Created anew on each Button_Clicked and completed by OnPageBClosed when the pushed page
        /// disappears.
        /// </summary>
        private TaskCompletionSource<bool> PageClosedTask;
        public MasterBehavior MasterBehavior { get; private set; }
        public bool IsPresented { get; private set; }
        readonly SQLiteConnection _sqLiteConnection;
        public payment_details() 
        {
           
            InitializeComponent();
            // LoadCompanyInfo reads through this connection, so it must be assigned before that
            // call.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
            LoadCompanyInfo();
        }


        public void LoadCompanyInfo()
        {
            var info = this._sqLiteConnection.Table<companyinfo>().ToList();
            // If the table is empty, the static company values keep whatever they held before.
            // Null columns become empty strings.
            if (info.Any())
            {
                var company = info.First();
                CompanyInfoClass.companyxid_class = company.companyxid ?? "";
                CompanyInfoClass.companyx_class = company.companyx ?? "";
                CompanyInfoClass.address_class = company.address ?? "";
                CompanyInfoClass.telephone_class = company.telephone ?? "";
                CompanyInfoClass.email_class = company.email ?? "";
            }

        }

        /// <summary>
        /// Runs on every appearance, so the list reloads after a pushed page closes. Any exception
        /// stops the spinner and shows its message.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await Listsalesbyclient();
            }
            catch (Exception ex)
            {
                activ.IsRunning = false;
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();



        public async Task Listsalesbyclient()
        {
          activ.IsRunning = true;
           
          // Get Company ID
          string companyId = CompanyInfoClass.companyxid_class ;

          // Get the Cutomer ID
          string customerName  =  Salesinfo_class._customername;


            // Without a company id no request is sent and the list stays as it was.
            if (!string.IsNullOrEmpty(companyId))
            {
                

                var client = new HttpClient();
                // term1 carries the company id and term2 the escaped customer name, with a null
                // name sent as empty.
                string url = CompanyInfoClass.ServerUrl("https://api.paydesk.example/Payment_clientname.ashx?term1=") + companyId + "&term2=" + Uri.EscapeDataString(customerName ?? "");
                var response = await client.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var sales = JsonConvert.DeserializeObject<List<string>>(content);

                    // A null or empty reply leaves the list, the totals and the spinner unchanged.
                    if (sales != null && sales.Count > 0)
                    {

                        var saleItems = new List<SaleItem>();

                        decimal totalBalance2 = 0;

                        decimal totalpaid = 0;
                        decimal totalpayable = 0;


                        // The service returns a flat list with six strings per invoice. Offset 0
                        // is the customer, 1 the payable, 3 the invoice number, 4 the paid amount
                        // and 5 the balance. For example, 12 strings give two invoices starting at indexes 0
                        // and 6.
                        for (int i = 0; i < sales.Count; i += 6)
                        {
                            var saleItem = new SaleItem
                            {
                                _customer_name = sales[i],
                                _invoiceno = sales[i + 3],
                                _totalpayable = sales[i + 1],
                                _totalpaid = sales[i+4],
                                _balance2 = decimal.TryParse(sales[i + 5], out var balance2) ? balance2 : 0,

                            };

                            // Example: "1234.5" parses to 1234.5 and shows as "1,234.50" under a
                            // culture with comma grouping.
                            saleItem._balance = saleItem._balance2.ToString("N2");


                            // Each total parses its own field, and text that does not parse adds
                            // nothing. A row can therefore show a raw amount that the totals skip.
                            if (decimal.TryParse(sales[i + 4], out var totalpaid2))
                            {
                                totalpaid += totalpaid2;

                            }

                            if (decimal.TryParse(sales[i + 1], out var totalpayable2))
                            {
                                totalpayable += totalpayable2;

                            }

                            if (decimal.TryParse(sales[i + 5], out var totalbalance3))
                            {
                                totalBalance2 += totalbalance3;
                            }


                            saleItems.Add(saleItem);
                        }



                        // "N" formats with the current culture's default number of decimal digits.
                        txttotalBalance.Text = (totalBalance2).ToString("N");
                        this.totalpaid2.Text = (totalpaid).ToString("N");
                        this.totalpayable2.Text = (totalpayable).ToString("N");

                        MyListView.ItemsSource = saleItems;


                        activ.IsRunning = false;

                    }


                }

                  

            }



        }

        /// <summary>
        /// The IsCompleted check keeps a repeated Disappearing from setting a result on a task that
        /// has already finished.
        /// </summary>
        private void OnPageBClosed(object sender, EventArgs e)
        {
            if (this.PageClosedTask != null
                && !this.PageClosedTask.Task.IsCompleted)
            {
                this.PageClosedTask.SetResult(true);
            }
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Awaiting this task keeps the handler suspended until New_Customer disappears.
            this.PageClosedTask = new TaskCompletionSource<bool>();
            var pageB = new New_Customer();
            pageB.Disappearing += this.OnPageBClosed;
            await Navigation.PushModalAsync(pageB);
            await this.PageClosedTask.Task;
        }

        async void closebtn_Clicked(object sender, EventArgs e)
        {
            // Acts only while this page is on top of the modal stack, so a tap after it has been
            // popped does nothing.
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            EnterList_Class.paymenttype = "Close" ;
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
        }

        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and the handler then returns.
            var selectedItem = e.SelectedItem as SaleItem;
            if (selectedItem == null) return;
            if (Navigation.ModalStack.LastOrDefault() != this) return;
            // The chosen customer and its formatted balance go back through the static classes
            // before the page closes.
            Salesinfo_class._customername = selectedItem._customer_name;
            Salesinfo_class.previous_balance = selectedItem._balance;

            EnterList_Class.paymenttype = "Close";
            await Navigation.PopModalAsync();
            pageClosedTaskCompletionSource.SetResult(true);
           
        }
    }
}
