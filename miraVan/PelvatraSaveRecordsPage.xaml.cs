/*
 * This page lists the invoices saved locally in the SQLite table pelvatra_acct_arrangement_save,
 * showing one summary row per invoice, and lets the user delete every row or upload the pending
 * invoices. OnAppearing and both button handlers finish by calling LoadData, which reads the whole
 * table off the UI thread and binds PelvatraSaveRowVm summaries to RecordsListView. An upload runs
 * from UploadAll_Clicked to InsertDataFromSQLiteToWebService, which counts pending invoices
 * through ShowRecordCount, posts each row of one invoice as JSON, and then calls
 * DeleteSelectedInvoicesAsync. Those methods share uniqueInvoiceCount and selectedInvoiceNo2, so
 * they must run in that order. Listsales_cloud separately fills Sales and a total label from a
 * server list.
 */
using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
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
    public partial class PelvatraSaveRecordsPage : ContentPage
    {

        /// <summary>
        /// ShowRecordCount sets this to the number of distinct pending invoice numbers, and the
        /// upload loop then lowers it by one on each pass as its counter.
        /// </summary>
        public int uniqueInvoiceCount { get; set; }

        /// <summary>
        /// Holds the invoice being uploaded. The upload loop sets it, and
        /// DeleteSelectedInvoicesAsync uses it as its delete filter, so it must not change between
        /// posting an invoice and deleting it.
        /// </summary>
        public string selectedInvoiceNo2 { get; set; }
        public string companyx { get; set; }
        public string companyxid { get; set; }
        public string printerNameEntry { get; set; }
        /// <summary>
        /// Listsales_cloud fills this collection and clears it before each fill.
        /// </summary>
        public ObservableCollection<sales_list.SaleItem> Sales { get; set; } = new ObservableCollection<sales_list.SaleItem>();
        private ObservableCollection<string> listItemNames = new ObservableCollection<string>();
        /// <summary>
        /// Obtained once in the constructor and used synchronously for every table read and delete,
        /// including inside the Task.Run in LoadData.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        private bool _isAutoRefreshing = false;



        public PelvatraSaveRecordsPage()
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadData runs on the main thread because it assigns ItemsSource and may show alerts.
            // Only its query moves to a worker thread. The list is rebuilt from the table every
            // time the page appears.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await LoadData();
            });
        }

        private async void DeleteAll_Clicked(object sender, EventArgs e)
        {
            var confirm = await DisplayAlert("Delete All", "Delete ALL records in pelvatra_acct_arrangement_save?", "Yes", "No");
            // Answering No returns without touching the table.
            if (!confirm) return;

            try
            {
                // sqlite-net CreateTable only creates the table when it is absent, so DeleteAll
                // works even on a first run.
                _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();
                _sqLiteConnection.DeleteAll<pelvatra_acct_arrangement_save>();

                // Reloading makes the list show the empty table before the confirmation appears.
                await LoadData();
                await DisplayAlert("Done", "All records deleted.", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }







        /// <summary>
        /// Leaves Sales unchanged and returns without a message when the device is offline, the
        /// company id is empty, the status is not a success, or the list is null or empty.
        /// </summary>
        public async Task Listsales_cloud()
        {
            // Check for internet connection
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                return;

            string companyId = CompanyInfoClass.companyxid_class;
            if (string.IsNullOrEmpty(companyId))
                return;

            // The company id goes in the term1 query parameter, and the address is then passed
            // through CompanyInfoClass.ServerUrl.
            string url = CompanyInfoClass.ServerUrl($"https://www.cloudpos.example/list_save.ashx?term1={companyId}");

            var httpClient = new HttpClient(); // for Internet (HTTPS)
            var response = await httpClient.GetAsync(url);


            if (!response.IsSuccessStatusCode)
                return;

            var json = await response.Content.ReadAsStringAsync();
            // The body is read as a flat JSON array of strings in which every ten consecutive
            // entries form one record.
            var items = JsonConvert.DeserializeObject<List<string>>(json);

            if (items == null || items.Count == 0)
                return;

            // Clear existing data before adding new data
            Sales.Clear();

            // Track total paid
            decimal totalPaid = 0;

            // Parse data into ObservableCollection
            for (int i = 0; i < items.Count; i += 10)
            {

                // In each block of ten, offset 0 is the client, 5 the invoice, 6 the amount paid
                // and 9 the date, and the other offsets are ignored. For example, 20 strings give
                // two sales, built from indices 0 to 9 and 10 to 19.
                var item = new sales_list.SaleItem
                {
                    _date = items[i + 9],
                    _clientname = items[i],
                    _invoiceno = items[i + 5],
                    _totalpaid = items[i + 6]
                };


                // Add to total
                if (decimal.TryParse(items[i + 6], out var paid))
                {
                    // An amount that fails to parse is still added to Sales but is left out of the
                    // total.
                    totalPaid += paid;
                }

                Sales.Add(item);
            }

            // The "N" format uses the current culture's group separators and two decimals, so
            // 1234.5 becomes "1,234.50" in an English culture.
            totalpaidtxt.Text = "Total Sales: " + totalPaid.ToString("N"); ;
        }

        // Grouped view-model for the list
        class PelvatraSaveRowVm
        {
            public int sn { get; set; }
            public string companyx { get; set; }
            public string clientname { get; set; }
            public string users { get; set; }
            public string companyxid { get; set; }
            public string invoiceno { get; set; }
            /// <summary>
            /// The representative row's raw date, used only for sorting invoices.
            /// </summary>
            public DateTime ddate { get; set; }
            public string ddate_display { get; set; }
            public string unittotal { get; set; }
            /// <summary>
            /// Holds the number of rows in the invoice, not a quantity.
            /// </summary>
            public string unitqty { get; set; }
            public string totalpayable { get; set; }
            public string description { get; set; }
            /// <summary>
            /// Holds the preview of up to four item lines.
            /// </summary>
            public string description2 { get; set; }
            public string unitprice { get; set; }
            public string item { get; set; }
            public string customer_name { get; set; }
            public string account_type { get; set; }
            public string costprice { get; set; }
            public string price { get; set; }
            public string barcode { get; set; }
            public string accounttype { get; set; }
            public string line_display { get; set; }
        }

        // Load data grouped by invoice (read-only view)
        public async Task LoadData()
        {
            try
            {
                // The read and the grouping run on a worker thread, and the await returns to the
                // caller's context before ItemsSource is set.
                var grouped = await Task.Run(() =>
                {
                    // Makes sure the table exists on a first run so that the Table query does not
                    // fail.
                    _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();

                    // The whole table is loaded into memory, so grouping, summing and sorting are
                    // done by LINQ to Objects, not SQL.
                    var all = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>().ToList();

                    // Rows with a null invoice number form one group of their own with a null key.
                    var list = all
                        .GroupBy(r => r.invoiceno)                      // ⇠ Group by invoice number
                        .Select(g =>
                        {
                            // The row with the latest date, ties broken by the highest sn,
                            // supplies the header fields. A group from GroupBy always has at least
                            // one row.
                            var first = g.OrderByDescending(x => x.ddate)
                                         .ThenByDescending(x => x.sn)
                                         .FirstOrDefault();

                            // Blank or non-numeric unittotal values are skipped. For example,
                            // "10", "" and "2.5" sum to 12.5.
                            decimal total = 0m;
                            foreach (var r in g)
                                if (decimal.TryParse(r.unittotal, out var ut)) total += ut;

                            // Up to the first four non-blank line texts are joined with " | ".
                            var itemsPreview = string.Join(" | ",
                                        g.Select(x =>
                                        {
                                            var q = string.IsNullOrWhiteSpace(x.unitqty) ? "" : x.unitqty;
                                            var p = string.IsNullOrWhiteSpace(x.unitprice) ? "" : x.unitprice;
                                            var d = string.IsNullOrWhiteSpace(x.description2) ? x.description : x.description2;
                                            // description2 is used, falling back to description,
                                            // followed by quantity, "x" and price. For example,
                                            // Rice, 2 and 5 give "Rice 2x5", and Rice with no
                                            // quantity and price 5 gives "Rice 5". A line with
                                            // nothing in it is a single space, which the Where
                                            // filter drops.
                                            return $"{d} {q}{(q != "" ? "x" : "")}{p}";
                                        })
                                         .Where(s => !string.IsNullOrWhiteSpace(s))
                                         .Take(4));

                            // A saved totalpayable on the representative row takes priority.
                            // Otherwise the computed sum is used, so 12.5 gives "12.5" and 12
                            // gives "12".
                            var payable = !string.IsNullOrWhiteSpace(first.totalpayable)
                                           ? first.totalpayable
                                           : total.ToString("0.##");

                            // Fields that have no single meaning for a whole invoice are set to
                            // null.
                            return new PelvatraSaveRowVm
                            {
                                sn = first.sn,
                                companyx = first.companyx,
                                clientname = string.IsNullOrWhiteSpace(first.clientname) ? "General Customer" : first.clientname,
                                users = first.users,
                                companyxid = first.companyxid,
                                invoiceno = g.Key,                                 // ⇠ show invoice number as title
                                ddate = first.ddate,
                                ddate_display = first.ddate == default ? string.Empty : first.ddate.ToString("yyyy-MM-dd HH:mm"),
                                unittotal = total.ToString("0.##"),
                                unitqty = g.Count().ToString(),
                                totalpayable = payable,
                                description = null,
                                description2 = itemsPreview,
                                unitprice = null,
                                item = null,
                                customer_name = first.customer_name,
                                account_type = first.account_type,
                                costprice = null,
                                price = null,
                                barcode = first.barcode,
                                accounttype = first.accounttype,
                                line_display = $"Items: {g.Count()} | Sum: {total:0.##}"
                            };
                        })
                        .OrderByDescending(vm => vm.ddate)
                        .ThenByDescending(vm => vm.sn)
                        .ToList();

                    return list;
                });

                // RecordsListView is checked for null before ItemsSource is assigned.
                if (RecordsListView != null)
                    RecordsListView.ItemsSource = grouped;
            }
            catch (Exception ex)
            {
                // An error during the read shows an alert, and the list keeps its previous
                // ItemsSource.
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }



        /// <summary>
        /// Builds a line description. For example, 2, 5 and 10 give "2 x 5 = 10"; 2, 5 and blank
        /// give "2 x 5"; blank, 5 and 10 give "Line Total: 10". A price with neither a quantity nor
        /// a total gives an empty string.
        /// </summary>
        private static string BuildLine(string qty, string price, string total)
        {
            bool hasQ = !string.IsNullOrWhiteSpace(qty);
            bool hasP = !string.IsNullOrWhiteSpace(price);
            bool hasT = !string.IsNullOrWhiteSpace(total);

            if (hasQ && hasP && hasT) return $"{qty} x {price} = {total}";
            if (hasQ && hasP) return $"{qty} x {price}";
            if (hasT) return $"Line Total: {total}";
            return string.Empty;
        }


        private async void UploadAll_Clicked(object sender, EventArgs e)
        {
            // This notice appears before the connectivity check, so it is shown even when the
            // device is offline.
            await DisplayAlert("Upload", "Starting upload of all saved records…", "OK");

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }
            else
            {
                bool answer = await DisplayAlert("Confirmation", "Do you want to start uploading invoices?", "Yes", "No");
                if (answer)
                {
                    try
                    {
                        // The spinner, the disabled button and the hidden back button keep the
                        // user on this page during the upload. They are restored once
                        // InsertDataFromSQLiteToWebService returns.
                        activ.IsRunning = true;
                        await DisplayAlert("Note", "Please do not navigate away from this page while the upload is in progress.", "OK");
                        uploadRecordButton.IsEnabled = false;
                        NavigationPage.SetHasBackButton(this, false);

                        await InsertDataFromSQLiteToWebService();

                        uploadRecordButton.IsEnabled = true;
                        NavigationPage.SetHasBackButton(this, true);
                        activ.IsRunning = false;
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Error", ex.Message, "OK");
                    }

                    // The list is reloaded whether or not the upload was confirmed to finish, so
                    // it shows the rows still pending.
                    await LoadData();
                }
            }
        }




        /// <summary>
        /// Counts distinct invoice numbers among rows whose accounttype is "started" or "done". If
        /// the count fails, an alert is shown and uniqueInvoiceCount keeps its previous value.
        /// </summary>
        private async Task ShowRecordCount()
        {
            try
            {
                uniqueInvoiceCount = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(record => record.accounttype == "started" || record.accounttype == "done")
                    .Select(record => record.invoiceno)
                    .Distinct()
                    .Count();


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }








        //                                    *** INSERT INTO WEBSERVICE ***
        public async Task InsertDataFromSQLiteToWebService()
        {
            try
            {
                // The count is taken once, before the loop, and bounds the number of passes.
                await ShowRecordCount();
                if (uniqueInvoiceCount == 0)
                {
                    // With nothing pending, the method returns before the success message.
                    await DisplayAlert("Info", "No invoices found, all invoices have been uploaded", "OK");
                    return;
                }



                // The loop runs as many passes as there were distinct pending invoices when
                // counting started, unless an invoice fails to upload, which ends it.
                while (uniqueInvoiceCount > 0)
                {

                    // Each pass takes whichever pending invoice the table returns first. Moving to
                    // the next one depends on the previous invoice's rows having been deleted
                    // after a successful post. An invoice whose post failed stays pending for the
                    // next upload.
                    selectedInvoiceNo2 = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                        .Where(x => x.invoiceno != null
                            && (x.accounttype == "started" || x.accounttype == "done"))
                        .Select(x => x.invoiceno)
                        .FirstOrDefault();


                    // When no pending row with an invoice number remains, the pass posts nothing
                    // but still lowers the count. For example, a count of 3 allows at most three
                    // passes.
                    if (!string.IsNullOrEmpty(selectedInvoiceNo2))
                    {


                        // Loads every pending row of the chosen invoice, in either the "started"
                        // or the "done" state.
                        var invoiceData2 = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                            .Where(item =>
                                item.invoiceno == selectedInvoiceNo2 &&
                                (item.accounttype == "started" ||
                                 item.accounttype == "done"))
                            .ToList();




                        // Reset for each invoice, so one invoice's failure does not carry over to
                        // the next.
                        bool uploadFailed = false;
                        if (invoiceData2.Any())
                        {
                            // Each row of the invoice is posted separately. The local rows of this
                            // invoice are deleted only after every row posted.
                            foreach (var row2 in invoiceData2)
                            {
                                // The fields of save_table are overwritten for each row and copied
                                // into the payload below. Every assignment must come before that
                                // copy.
                                save_table.unitprice = row2.unitprice;
                                save_table.unitqty = row2.unitqty;
                                save_table.unittotal = row2.unittotal;
                                save_table.totalpayable = row2.totalpayable;
                                save_table.description2 = row2.description2;
                                // Only the date part is sent, formatted as yyyy-MM-dd, and the
                                // time is dropped.
                                save_table.ddate = row2.ddate.ToString("yyyy-MM-dd");
                                save_table.invoiceno = row2.invoiceno;
                                save_table.companyxid = row2.companyxid;
                                // The sender comes from UserInfo_Class.username, not from the
                                // row's own users field.
                                save_table.users = UserInfo_Class.username;
                                // The row's own customer goes; without one, the shared customer
                                // name, written back as "General Customer" when it is empty.
                                if (Salesinfo_class._customername == "" || Salesinfo_class._customername == null) { Salesinfo_class._customername = "General Customer"; }
                                save_table.clientname = string.IsNullOrWhiteSpace(row2.clientname) ? Salesinfo_class._customername : row2.clientname;
                                save_table.companyx = row2.companyx;


                                try
                                {
                                    // Anonymous members take the property names, so the JSON has
                                    // the form {"save_table":{"unitprice":...,"companyx":...}}.
                                    var requestData = new
                                    {
                                        save_table = new
                                        {
                                            save_table.unitprice,
                                            save_table.unitqty,
                                            save_table.unittotal,
                                            save_table.totalpayable,
                                            save_table.description2,
                                            save_table.ddate,
                                            save_table.invoiceno,
                                            save_table.companyxid,
                                            save_table.users,
                                            save_table.clientname,
                                            save_table.companyx
                                        }
                                    };

                                    var httpClient = new HttpClient(); // for Internet (HTTPS)
                                    string uploadSaveUrl = CompanyInfoClass.ServerUrl("https://www.cloudpos.example/salesinsert2022_save.ashx");


                                    var content = new StringContent(
                                        JsonConvert.SerializeObject(requestData),
                                        Encoding.UTF8,
                                        "application/json"
                                    );

                                    // A non-success status shows the server's response body. The
                                    // remaining rows of the same invoice are still posted, and the
                                    // invoice is marked as failed.
                                    var response = await httpClient.PostAsync(uploadSaveUrl, content);

                                    if (!response.IsSuccessStatusCode)
                                    {
                                        var errorMessage = await response.Content.ReadAsStringAsync();

                                        await DisplayAlert("Error", "Failed to post record: " + errorMessage, "OK");
                                        uploadFailed = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception during a post, such as a network error, is
                                    // handled like a non-success status: an alert is shown and the
                                    // invoice is marked as failed.
                                    await DisplayAlert(
                                        "ERROR LOG NP Q00317",
                                        $"{ex.Message}",
                                        "OK");
                                    uploadFailed = true;
                                }
                            }
                        }

                        // A failed invoice stops the upload and keeps its rows for the next one.
                        // Relies on selectedInvoiceNo2 still naming the invoice posted, since the
                        // delete filters on that field.
                        if (uploadFailed)
                        {
                            return;
                        }
                        // Reached only when every row of the invoice posted, so only then are its
                        // local rows removed.
                        await DeleteSelectedInvoicesAsync();
                    }


                    // Runs on every pass that did not return, including passes that found no
                    // invoice.
                    uniqueInvoiceCount--;
                }

                // Shown only when the loop ends without an upload failure.
                await DisplayAlert("Success", "All invoices UPLOADED successfully!", "OK");


            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }



        /// <summary>
        /// Issues one SQL DELETE for the pending rows whose invoice number equals
        /// selectedInvoiceNo2. Errors are shown as an alert, and the upload loop still goes on to
        /// its next pass.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync()
        {
            try
            {
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(x => x.invoiceno == selectedInvoiceNo2
                        && (x.accounttype == "started" || x.accounttype == "done"))
                    .Delete();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }





    }
}
