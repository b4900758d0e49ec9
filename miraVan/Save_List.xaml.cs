/*
 * Lists locally stored sales invoices, uploads them to web services and prints a summary to a
 * Bluetooth printer. Rows of the SQLite table pelvatra_acct_arrangement whose accounttype is
 * "started" or "done" are pending, and LoadData shows one entry per invoice number with a count
 * and a sum. An upload first stamps company fields on the table. It then takes each pending
 * invoice in turn, posts its rows one by one, posts a summary through insertintosales and deletes
 * the invoice's rows, stopping when none remain or a post fails. Values pass between these steps
 * through save_table, selectedInvoiceNo2 and uniqueInvoiceCount, so DeleteSelectedInvoicesAsync
 * must run only after selectedInvoiceNo2 is set. Printing lists "done" invoices and sends the text
 * only once a printer has been selected.
 */
using miraVan.Classes;
using miraVan.Helpers;
using miraVan.Models;
using miraVan.SQLite;
using Newtonsoft.Json;
using SQLite;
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
    public partial class Save_List : ContentPage
    {
        /// <summary>
        /// Obtained from the platform's iSQLite service in the constructor; every query and update
        /// on the page goes through this one connection.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Static, so one client serves every instance of the page and every post it makes.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Set by ShowRecordCount to the number of distinct invoice numbers among pending rows; the
        /// upload loop lowers it only on passes that find no pending invoice.
        /// </summary>
        public int uniqueInvoiceCount { get; set; }
        /// <summary>
        /// Invoice currently being uploaded; set by the upload loop and read by
        /// DeleteSelectedInvoicesAsync to choose which rows to remove.
        /// </summary>
        public string selectedInvoiceNo2 { get; set; }
        public string companyx { get; set; }
        public string companyxid { get; set; }
        /// <summary>
        /// Title of the device set through SelectDevice; printsales sends text only while this is
        /// non-empty.
        /// </summary>
        public string printerNameEntry { get; set; }

        /// <summary>
        /// Expression-bodied, so CompanyInfoClass.ServerUrl is called again on each read of Url2.
        /// </summary>
        static string Url2 => CompanyInfoClass.ServerUrl("https://sales.example/insertsales.asmx/Insertsales");

        public Save_List()
        {
            InitializeComponent();
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
        }

        /// <summary>
        /// Posts the summary of one invoice after its rows were posted and reports whether the
        /// server accepted it; it returns false, with an alert, when there is no network, when the
        /// status is not a success or when any exception is thrown.
        /// </summary>
        public async Task<bool> insertintosales()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", "No internet connection available.", "OK");
                    return false;
                }

                // Values come from save_table as the last row posted in the upload loop left them,
                // so totalpayable is that row's figure.
                var data = new { invoiceno = save_table.invoiceno, users = save_table.users, companyxid = save_table.companyxid, totalpayable = save_table.totalpayable };

                // Wrapping the values in new { data } nests them under a property named data,
                // giving a body like
                // {"data":{"invoiceno":...,"users":...,"companyxid":...,"totalpayable":...}}.
                var json = JsonConvert.SerializeObject(new { data });
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await httpClient.PostAsync(Url2, content);

                if (!response.IsSuccessStatusCode)
                {
                    await DisplayAlert("Error", "NP 002", "OK");
                }
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                await DisplayAlert("ERROR CODE NP 00172", e.Message, "OK");
                return false;
            }
        }

        /// <summary>
        /// Removes the pending rows of selectedInvoiceNo2. A failure is shown as an alert and not
        /// passed on, so the upload loop carries on and its next query picks up any rows left
        /// behind.
        /// </summary>
        public async Task DeleteSelectedInvoicesAsync()
        {
            try
            {
                //bulk delete after success
                // Delete using a filter
                _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                .Where(x => x.invoiceno == selectedInvoiceNo2 && (x.accounttype == "started" || x.accounttype == "done"))
                .Delete();
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", e.Message, "OK");
            }
        }

        /// <summary>
        /// Takes companyxid from the first companyinfo row only, turning a null into an empty
        /// string; companyx comes from CompanyInfoClass, not from that row.
        /// </summary>
        public void LoadCompanyInfo()
        {
            var companies = _sqLiteConnection.Table<companyinfo>().ToList();
            if (companies.Any())
            {
                var company = companies.First();
                companyxid = company.companyxid ?? "";
                companyx = CompanyInfoClass.companyx_class;
            }
        }

        /// <summary>
        /// Runs before an upload so that each row read afterwards carries the current company
        /// values.
        /// </summary>
        public async Task UpdatePelvatraCompanyFieldsAsync()
        {
            // If companyinfo has no rows, LoadCompanyInfo leaves companyx and companyxid as they were,
            // possibly null, and those values are written to every row.
            LoadCompanyInfo();
            // The update runs on a thread-pool thread through Task.Run, using the page's shared
            // connection.
            await Task.Run(() =>
            {
                string sql = "UPDATE pelvatra_acct_arrangement SET companyx = ?, companyxid = ?";
                _sqLiteConnection.Execute(sql, companyx, companyxid);
            });
        }

        /// <summary>
        /// Drives the whole upload: it counts pending invoices, then handles one invoice per pass
        /// and returns at the first failure, leaving that invoice's rows on the device. An
        /// exception not caught further in ends the run with an alert and no success message.
        /// </summary>
        public async Task InsertDataFromSQLiteToWebService()
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await DisplayAlert("Error", "No internet connection available.", "OK");
                    return;
                }

                // Get the count of unique invoice numbers from the database
                await ShowRecordCount();

                // Check if the uniqueInvoiceCount is zero
                if (uniqueInvoiceCount == 0)
                {
                    await DisplayAlert("Info", "No invoices found, all invoices have been uploaded", "OK");
                    return;
                }

                // Retrieve the invoice numbers from the SQLite database based on the conditions
                while (true)
                {
                    // Takes whichever pending invoice number the query returns first. Uploaded
                    // invoices are deleted, so each pass gets a new one, and the query gives null
                    // once none is left.
                    selectedInvoiceNo2 = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(x => x.invoiceno != null && (x.accounttype == "started" || x.accounttype == "done")).Select(x => x.invoiceno).FirstOrDefault();
                    // Reset for each invoice; any row whose post fails or throws sets it.
                    bool uploadFailed = false;

                    // Retrieve the records from the SQLite database based on the conditions
                    if (!string.IsNullOrEmpty(selectedInvoiceNo2))
                    {
                        // The rows are read into a list before any upload; every row of the
                        // invoice is posted even after one fails.
                        var records2 = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(item => item.invoiceno == selectedInvoiceNo2 && (item.accounttype == "started" || item.accounttype == "done")).ToList();

                        if (records2.Any())
                        {
                            foreach (var record2 in records2)
                            {
                                save_table.unitprice = record2.unitprice;
                                save_table.unitqty = record2.unitqty;
                                save_table.unittotal = record2.unittotal;
                                save_table.totalpayable = record2.totalpayable;
                                save_table.description2 = record2.description2;
                                // The date is sent as text in year-month-day form, with a
                                // two-digit month and day.
                                save_table.ddate = record2.ddate.ToString("yyyy-MM-dd");
                                save_table.invoiceno = record2.invoiceno;
                                save_table.companyxid = record2.companyxid;
                                // The user sent is the logged-in user from UserInfo_Class, not the
                                // row's users column.
                                save_table.users = UserInfo_Class.username;
                                // The row's own customer goes; without one, the shared customer
                                // name, "General Customer" when that is empty too.
                                if (Salesinfo_class._customername == "" || Salesinfo_class._customername == null)
                                {
                                    Salesinfo_class._customername = "General Customer";
                                }
                                save_table.clientname = string.IsNullOrWhiteSpace(record2.clientname) ? Salesinfo_class._customername : record2.clientname;
                                save_table.companyx = record2.companyx;

                                try
                                {
                                    // The posted total is the row's own totalpayable.
                                    var requestData = new
                                    {
                                        unitprice = save_table.unitprice,
                                        unitqty = save_table.unitqty,
                                        unittotal = save_table.unittotal,
                                        totalpayable = save_table.totalpayable,
                                        description2 = save_table.description2,
                                        ddate = save_table.ddate,
                                        invoiceno = save_table.invoiceno,
                                        companyxid = save_table.companyxid,
                                        users = save_table.users,
                                        clientname = save_table.clientname,
                                        companyx = save_table.companyx
                                    };

                                    // Make the API request with the modified record2
                                    var apiUrl = CompanyInfoClass.ServerUrl("https://sales.example/salesinsert2022.asmx/Addsales");
                                    // As in insertintosales, the row is nested under a property,
                                    // here one named requestData.
                                    var json = JsonConvert.SerializeObject(new { requestData });
                                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                                    var response = await httpClient.PostAsync(apiUrl, content);

                                    if (!response.IsSuccessStatusCode)
                                    {
                                        // Handle the API response error
                                        var responseContent = await response.Content.ReadAsStringAsync();
                                        await DisplayAlert("Error", "Failed to post record: " + responseContent, "OK");
                                        uploadFailed = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    await DisplayAlert("ERROR LOG NP Q00317", e.Message, "OK");
                                    uploadFailed = true;
                                }
                            }
                        }

                        // Stops at the first failed invoice: its rows stay on the device for the
                        // next upload. Once every row posted, the summary, built from the
                        // save_table values of the last row, is sent, and only then are the
                        // invoice's rows removed locally.
                        if (uploadFailed || !await insertintosales())
                        {
                            // Ends the upload without the success alert; the click handler still
                            // reloads the list.
                            return;
                        }
                        await DeleteSelectedInvoicesAsync();

                        // selectedInvoiceNo2 has not changed since the check above, so after a
                        // successful invoice this always continues to the next query without
                        // touching uniqueInvoiceCount.
                        if (!string.IsNullOrEmpty(selectedInvoiceNo2))
                        {
                            continue; // Continue processing the next iteration if there's still a selectedInvoiceNo
                        }
                    }
                    // Decrement the uniqueInvoiceCount after processing each selectedInvoiceNo
                    uniqueInvoiceCount--;

                    // Check if there are no more distinct invoice
                    if (uniqueInvoiceCount <= 0)
                    {
                        // Reached only on passes where the query finds no pending invoice, and
                        // each such pass lowers the count by one. With a count of 3, all three
                        // invoices are uploaded first, then three empty passes take the count to 0
                        // and end the loop.
                        break; // All invoices have been processed, exit the loop
                    }
                }
                // Reached only through the break above.
                await DisplayAlert("Success", "All invoices UPLOADED successfully!", "OK");
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", e.Message, "OK");
            }
        }

        /// <summary>
        /// async void override that reloads the list every time the page comes into view; LoadData
        /// reports its own errors.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Load the data into the ListView
            await LoadData();
        }

        /// <summary>
        /// Offers "No Printer" plus each available device title and hands a device pick to
        /// SelectDevice. "No Printer" and Cancel leave printerNameEntry as it was, so a device
        /// chosen earlier stays in use.
        /// </summary>
        public async Task selectprinter()
        {
            try
            {
                // Get the available devices
                var devices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();

                // Create an array of choices to display
                var choices = new List<string> { "No Printer" };
                if (devices != null && devices.Count > 0)
                {
                    choices.AddRange(devices.Select(d => d.Title));
                }

                // Show the printer selection dialog
                var selectedPrinter = await Application.Current.MainPage.DisplayActionSheet("Select printer device.", "Cancel", null, choices.ToArray());

                // Handle the "No Printer" case
                if (selectedPrinter == "No Printer")
                {
                    // Do nothing and exit the method
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    return;
                }

                if (choices.Contains(selectedPrinter))
                {
                    // Select the chosen printer
                    SelectDevice(selectedPrinter);
                }
                else if (selectedPrinter != "Cancel")
                {
                    // Reached for any answer that is neither a listed choice nor Cancel.
                    await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
                }
            }
            catch (Exception e)
            {
                // Handle the error gracefully
                Console.WriteLine("Error in SelectPrinter method: " + e.Message);
            }
        }

        /// <summary>
        /// Makes the printer service use the named device and, on success, reads the device back to
        /// store its Title in printerNameEntry. Failures are only logged to the console, and
        /// printerNameEntry keeps its old value.
        /// </summary>
        private void SelectDevice(string printerName)
        {
            try
            {
                // Select the device and retrieve the user's choice
                bool success = DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName);

                if (success)
                {
                    // Get the current device
                    var device = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();

                    // Update the printerNameEntry property with the device title
                    if (device != null)
                    {
                        printerNameEntry = device.Title;
                    }
                }
            }
            catch (Exception e)
            {
                // Handle the error gracefully
                Console.WriteLine("Error in SelectDevice method: " + e.Message);
            }
        }

        /// <summary>
        /// CreateTable first makes sure the table exists. The method then shows only "done"
        /// invoices, one entry per invoice number, builds the printable text, asks for a printer
        /// and prints only if one is set.
        /// </summary>
        public async Task printsales()
        {
            // Fetch all the saved sales records from SQLite
            _sqLiteConnection.CreateTable<pelvatra_acct_arrangement>();
            // Each invoice takes the values of the first row in its group, so its total is that
            // row's totalpayable. An empty client name shows as General Customer, and the barcode
            // column is shown as the payment type.
            var salesRecords = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(item => item.accounttype == "done").GroupBy(item => item.invoiceno).Select(group => group.First()).Select(item => new PelvatraRecord
            {
                Clientname = string.IsNullOrEmpty(item.clientname) ? "General Customer" : item.clientname,
                Users = item.users,
                Invoiceno = item.invoiceno,
                Ddate = item.ddate.ToString("yyyy-MM-dd"),
                Totalpayable = item.totalpayable,
                PaymentType = item.barcode
            }).ToList();

            // Calculate the grand total
            var grandTotal = salesRecords.Where(record => decimal.TryParse(record.Totalpayable, out _))
                                               .Sum(record => decimal.Parse(record.Totalpayable));

            // Totals that fail decimal.TryParse are left out: "100.50", "abc" and "20" give Sum:
            // 120.50 under a culture that uses a dot for decimals.
            grandTotalLabel.Text = $"Sum: {grandTotal:N2}";

            RecordsListView.ItemsSource = salesRecords;


            // Update the Grand Total label
            var totalAmount = salesRecords.Where(record => decimal.TryParse(record.Totalpayable, out _))
                                            .Sum(record => decimal.Parse(record.Totalpayable));

            grandTotalLabel.Text = $"Sum: {totalAmount:N2}";

            // Update the ListView's ItemsSource property
            RecordsListView.ItemsSource = salesRecords;

            // Build the text for printing
            var printBuilder = new StringBuilder();
            printBuilder.AppendLine("******** Sales Record ********");
            printBuilder.AppendLine("");

            foreach (var record in salesRecords)
            {                                                       // Print to output
                // A null invoice number prints as an empty line.
                printBuilder.AppendLine(record.Invoiceno ?? "");
                printBuilder.AppendLine($"{record.Clientname} -- {record.Ddate}");
                printBuilder.AppendLine($"Total: {record.Totalpayable} -- {record.PaymentType}");
                printBuilder.AppendLine("------------------------------");
            }

            // Add the grand total to the print content
            printBuilder.AppendLine($"Grand Total: {grandTotal:N2}");
            printBuilder.AppendLine("");
            printBuilder.AppendLine("Thank you!");
            printBuilder.AppendLine("");
            printBuilder.AppendLine("");

            // The list and label were already updated above, so the printer choice decides only
            // whether the text is sent.
            await selectprinter();

            // Stays empty until SelectDevice succeeds once; after that it remains set for later
            // prints on this page.
            if (!string.IsNullOrEmpty(printerNameEntry))
            {
                try
                {
                    // Print the text
                    DependencyService.Get<IBluetoothPrinterService>().PrintText(printBuilder.ToString());
                }
                catch (Exception e)
                {
                    await DisplayAlert("Printing error", e.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Shows every pending invoice, "started" or "done", once each. The count is of invoices,
        /// not rows, and the sum adds the first row's total of each invoice.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                // Fetch all the saved sales records from SQLite
                _sqLiteConnection.CreateTable<pelvatra_acct_arrangement>();
                var salesRecords = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(item => item.accounttype == "started" || item.accounttype == "done").GroupBy(item => item.invoiceno).Select(group => group.First()).Select(item => new PelvatraRecord
                {
                    Clientname = string.IsNullOrEmpty(item.clientname) ? "General Customer" : item.clientname,
                    Users = item.users,
                    Invoiceno = item.invoiceno,
                    Ddate = item.ddate.ToString("yyyy-MM-dd"),
                    Totalpayable = item.totalpayable,
                    PaymentType = item.barcode,
                    Companyxid = item.companyxid,
                    AccountType = item.accounttype
                }).ToList();

                // Calculate and display the count of records
                var count = salesRecords.Count;
                countlb.Text = $"Items Count: {count}";

                // Calculate the grand total
                var grandTotal = salesRecords.Where(record => decimal.TryParse(record.Totalpayable, out _))
                                                   .Sum(record => decimal.Parse(record.Totalpayable));

                grandTotalLabel.Text = $"Sum: {grandTotal:N2}";

                // Update the ListView's ItemsSource property
                RecordsListView.ItemsSource = salesRecords;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Counts distinct invoice numbers over pending rows; on an error it shows an alert, and
        /// uniqueInvoiceCount keeps its earlier value.
        /// </summary>
        private async Task ShowRecordCount()
        {
            try
            {
                // Get the count of unique invoice numbers from the database
                uniqueInvoiceCount = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Where(record => record.accounttype == "started" || record.accounttype == "done").Select(record => record.invoiceno).Distinct().Count();
            }
            catch (Exception e)
            {
                await DisplayAlert("Error", e.Message, "OK");
            }
        }

        /// <summary>
        /// Checks the network and asks for confirmation before uploading; while the upload runs,
        /// the spinner is on and both the upload button and the back button are off.
        /// </summary>
        private async void upload_sales_Clicked(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }
            var confirmed = await DisplayAlert("Confirmation", "Do you want to start uploading invoices?", "Yes", "No");
            if (confirmed)
            {
                try
                {
                    activ.IsRunning = true;
                    await DisplayAlert("Note", "Please do not navigate away from this page while the upload is in progress.", "OK");
                    // Disable the back button navigation
                    // Get the current page
                    var currentPage = this;
                    uploadRecordButton.IsEnabled = false;

                    NavigationPage.SetHasBackButton(currentPage, false);
                    // Company fields are stamped before any row is read for upload, so the posted
                    // rows carry them.
                    await UpdatePelvatraCompanyFieldsAsync();
                    await InsertDataFromSQLiteToWebService();
                    // These restoring steps run only when both awaits finish without throwing;
                    // InsertDataFromSQLiteToWebService catches its own errors.
                    uploadRecordButton.IsEnabled = true;
                    NavigationPage.SetHasBackButton(currentPage, true);
                    activ.IsRunning = false;
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "OK");
                }
                // Runs after success, failure or an error alike, so the list shows whatever rows
                // are still on the device.
                await LoadData();
            }
        }

        private async void Print_Clicked(object sender, EventArgs e)
        {
            await printsales();
        }

        /// <summary>
        /// One display and print entry per invoice; every value, including Totalpayable, is held as
        /// text.
        /// </summary>
        public class PelvatraRecord
        {
            public string Companyx { get; set; }
            public string Companyxid { get; set; }
            public string Clientname { get; set; }
            public string Users { get; set; }
            public string Invoiceno { get; set; }
            public string Ddate { get; set; }
            /// <summary>
            /// Kept as text, so the sums parse it and skip values that are not numbers.
            /// </summary>
            public string Totalpayable { get; set; }
            public string PaymentType { get; set; }
            public string AccountType { get; set; }
        }
    }
}
