/*
 * Shows saved sales invoices (rows of the save table marked "done", one list entry per invoice
 * number) and lets the user pick, print, pay or delete them. Picking an entry copies its fields
 * into the static Salesinfo_class and EnterList_Class holders, pops the modal page and completes
 * pageClosedTaskCompletionSource, so the caller reads the choice from those statics. Printing
 * builds a plain-text bill from every line item of one invoice, then asks for a Bluetooth printer
 * through selectprinter, and prints only if SelectDevice stored a device title in
 * printerNameEntry. Paying cash prints, copies the invoice lines into the main table, deletes them
 * from the save table and reloads the list, in that order. LoadData runs on each appearance and
 * after every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using miraVan.Models;
using miraVan.SQLite;
using miraVan.Classes;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Save_List_save : ContentPage
{
    private TaskCompletionSource<bool> PageClosedTask;

    // Provides access to the SQLite database connection.
    private readonly SQLiteConnection _sqLiteConnection;

    public MasterBehavior MasterBehavior { get; private set; }

    public bool IsPresented { get; private set; }

    /// <summary>
    /// Completed with true after the page is popped by closebtn_Clicked, MyListView_ItemSelected or
    /// OnGridTapped, so an awaiting caller resumes only once the page is gone.
    /// </summary>
    private TaskCompletionSource<bool> pageClosedTaskCompletionSource = new TaskCompletionSource<bool>();

    public Save_List_save()
    {
        InitializeComponent();
        // Initialize the database connection using the dependency service.
        _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
    }

    /// <summary>
    /// Deletes the "done" rows whose invoice number equals selectedInvoiceNo2. The query runs
    /// synchronously on the calling thread, and a failure is only shown as an alert, not rethrown.
    /// </summary>
    public async Task DeleteSelectedInvoicesAsync()
    {
        // Perform the bulk delete operation
        try
        {
            _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                             .Where(x => x.invoiceno == selectedInvoiceNo2 && x.accounttype == "done")
                             .Delete();
        }
        catch (Exception ex)
        {
            // Handle exceptions
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Sets the outcome to "Close" before popping, so the value is already in place when a waiting
    /// caller resumes.
    /// </summary>
    private async void closebtn_Clicked(object sender, EventArgs e)
    {
        EnterList_Class.paymenttype = "Close";
        await Navigation.PopModalAsync();
        // Signal the task that the page has been closed
        pageClosedTaskCompletionSource.SetResult(true);
    }

    /// <summary>
    /// Copies the selected entry into the shared static holders and sets print_request to "Save",
    /// so the caller can act on this invoice after the page closes.
    /// </summary>
    private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        var selectedSale = e.SelectedItem as PelvatraRecord;
        Salesinfo_class._paymentType = selectedSale.PaymentType;
        Salesinfo_class._users = selectedSale.Users;
        EnterList_Class.invoiceno = selectedSale.Invoiceno;
        Salesinfo_class.date = selectedSale.Ddate;
        Salesinfo_class.total_payable = selectedSale.Totalpayable;
        EnterList_Class.print_request = "Save";
        await DisplayAlert("savelist", EnterList_Class.invoiceno, "OK");
        EnterList_Class.paymenttype = "Close";
        await Navigation.PopModalAsync();
        // Signal the task that the page has been closed
        pageClosedTaskCompletionSource.SetResult(true);
    }

    /// <summary>
    /// Does the same hand-off as MyListView_ItemSelected, without the alert, but is triggered by
    /// tapping a row's Frame and reads the record from its BindingContext. A tap on a sender that
    /// is not a Frame bound to a PelvatraRecord does nothing.
    /// </summary>
    private async void OnGridTapped(object sender, EventArgs e)
    {
        var frame = sender as Frame;
        if (frame != null)
        {
            var selectedSale = frame.BindingContext as PelvatraRecord;
            if (selectedSale != null)
            {
                Salesinfo_class._paymentType = selectedSale.PaymentType;
                Salesinfo_class._users = selectedSale.Users;
                EnterList_Class.invoiceno = selectedSale.Invoiceno;
                Salesinfo_class.date = selectedSale.Ddate;
                Salesinfo_class.total_payable = selectedSale.Totalpayable;
                EnterList_Class.print_request = "Save";
                EnterList_Class.paymenttype = "Close";
                await Navigation.PopModalAsync();
                // Signal the task that the page has been closed
                pageClosedTaskCompletionSource.SetResult(true);
            }
        }
    }

    /// <summary>
    /// Empties the whole save table on a worker thread. Errors are only written to the console, so
    /// callers such as DeleteAll reload the list whether or not the delete worked.
    /// </summary>
    public async Task Deletesavetable()
    {
        try
        {
            await Task.Run(() =>
            {
                // Delete all records from the 'pelvatra_acct_arrangement_save' table.
                _sqLiteConnection.DeleteAll<pelvatra_acct_arrangement_save>();
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error while deleting records: " + ex.Message);
        }
    }

    /// <summary>
    /// Removes every saved row with this invoice number, whatever its accounttype. Errors become an
    /// alert and are not rethrown, so Button_Clicked goes on to reload after a failed delete.
    /// </summary>
    public async Task DeleteInvoice(string invoice)
    {
        // Perform the bulk delete operation
        try
        {
            _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                 .Where(item => item.invoiceno == invoice)
                 .Delete();
        }
        catch (Exception ex)
        {
            // Handle exceptions
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Tapping the label area toggles the checkbox, which then raises
    /// chkSaveToCloud_CheckedChanged.
    /// </summary>
    private void SaveToCloudTap_Tapped(object sender, EventArgs e)
    {
        chkSaveToCloud.IsChecked = !chkSaveToCloud.IsChecked;
    }

    /// <summary>
    /// Stores the choice as the text "checked" or "unchecked". OnAppearing reads it back, ignoring
    /// case.
    /// </summary>
    private void chkSaveToCloud_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        EnterList_Class.save_to_cloud = e.Value ? "checked" : "unchecked";
    }

    /// <summary>
    /// Reloads the list every time the page appears, after the checkbox is set.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // restore the stored cloud-save choice every time this popup is shown
        chkSaveToCloud.IsChecked = string.Equals(EnterList_Class.save_to_cloud, "checked", StringComparison.OrdinalIgnoreCase);
        await LoadData();
    }

    /// <summary>
    /// Offers "No Printer" plus each device title in an action sheet. Only a listed device title
    /// reaches SelectDevice, which can set printerNameEntry; every other outcome leaves it empty,
    /// and printsales treats empty as "do not print".
    /// </summary>
    public async Task selectprinter()
    {
        // A device chosen on an earlier print does not carry over.
        printerNameEntry = "";
        try
        {
            var printerService = DependencyService.Get<IBluetoothPrinterService>();
            var devices = printerService.GetAvailableDevices();

            // "No Printer" is always the first choice, so the sheet still appears when the service
            // finds no devices or returns null.
            var choices = new List<string> { "No Printer" };
            if (devices != null && devices.Count > 0)
            {
                choices.AddRange(devices.Select(d => d.Title));
            }

            var selection = await Application.Current.MainPage.DisplayActionSheet(
                "Select printer device.", "Cancel", null, choices.ToArray());

            if (selection == "No Printer")
            {
                Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                return;
            }

            // "Cancel" is not in choices and is the only non-matching answer that skips the
            // "Invalid selection" alert.
            if (choices.Contains(selection))
            {
                SelectDevice(selection);
            }
            else if (selection != "Cancel")
            {
                await Application.Current.MainPage.DisplayAlert("Select Printer", "Invalid selection.", "OK");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error in SelectPrinter method: " + ex.Message);
        }
    }
    /// <summary>
    /// Asks the printer service to switch to the named device. Only if that returns true and a
    /// current device comes back is its title stored; any failure leaves printerNameEntry as
    /// selectprinter reset it.
    /// </summary>
    private void SelectDevice(string printerName)
    {
        try
        {
            if (DependencyService.Get<IBluetoothPrinterService>().SetCurrentDevice(printerName))
            {
                var device = DependencyService.Get<IBluetoothPrinterService>().GetCurrentDevice();
                if (device != null)
                {
                    printerNameEntry = device.Title;
                }

            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error in SelectDevice method: " + ex.Message);
        }
    }

    /// <summary>
    /// Set by ShowRecordCount to the number of distinct invoice numbers among "done" rows.
    /// </summary>
    public int uniqueInvoiceCount { get; set; }

    public class SaleItem
    {
        public string PaymentType { get; set; }
        public string Users { get; set; }
        public string Invoiceno { get; set; }
        public string Ddate { get; set; }
        public string Totalpayable { get; set; }
    }

    /// <summary>
    /// Each list row has its own Print button, and its BindingContext is that row's PelvatraRecord,
    /// whose invoice number is printed.
    /// </summary>
    private async void Print_Clicked(object sender, EventArgs e)
    {
        // Get the button that triggered the event
        var button = sender as Button;
        if (button != null)
        {
            // Get the data object from the button's binding context
            var boundData = button.BindingContext as PelvatraRecord;
            if (boundData != null)
            {
                await printsales(boundData.Invoiceno);
                return;
            }
        }

        await DisplayAlert("Error", "No invoice selected for printing.", "OK");
    }

    /// <summary>
    /// Read by DeleteSelectedInvoicesAsync as the invoice to delete.
    /// </summary>
    public string selectedInvoiceNo2 { get; set; }

    /// <summary>
    /// Holds the chosen printer's title. An empty value means no printer, and printsales then skips
    /// the print call.
    /// </summary>
    public string printerNameEntry { get; set; }

    /// <summary>
    /// Prints a bill for one invoice, with each "done" save row as one line item. It also sets
    /// grandTotalLabel to this invoice's sum, which replaces the whole-list sum shown by LoadData.
    /// </summary>
    public async Task printsales(string selectedInvoice)
    {
        // Creates the table if it does not exist, so the query below works on a fresh database.
        _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();

        // Check if an invoice number is selected
        if (string.IsNullOrEmpty(selectedInvoice))
        {
            await DisplayAlert("Error", "No invoice number selected for printing.", "OK");
            return;
        }

        // Here Totalpayable takes each row's unittotal (the line amount) and PaymentType takes
        // barcode, while LoadData fills Totalpayable from totalpayable.
        var formattedSales = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(item => item.accounttype == "done" && item.invoiceno == selectedInvoice)
                    .Select(item => new PelvatraRecord
                    {
                        Clientname = string.IsNullOrEmpty(item.clientname) ? "General Customer" : item.clientname,
                        Users = item.users,
                        Invoiceno = item.invoiceno,
                        Ddate = item.ddate.ToString("yyyy-MM-dd"),
                        Totalpayable = item.unittotal,
                        PaymentType = item.barcode,
                        description2 = item.description2,
                        unitprice = item.unitprice,
                        unitqty = item.unitqty
                    }).ToList();


        // Line amounts that do not parse as decimal under the current culture are left out of the
        // sum but are still printed. Example, with '.' as the decimal separator: "12.50", "abc"
        // and "7.50" give 20.00.
        var validRecords = formattedSales.Where(record => decimal.TryParse(record.Totalpayable, out _));
        decimal grandTotal = validRecords.Sum(record => decimal.Parse(record.Totalpayable));

        // Update UI
        grandTotalLabel.Text = $"Sum: {grandTotal:N2}";

        // Build the print string
        StringBuilder printBuilder = new StringBuilder();
        printBuilder.AppendLine("** BILL (THIS IS NOT RECEIPT) **");

        // Add invoice number and other relevant information
        if (formattedSales.Any()) // Check if any records match the specified invoice number
        {
            var firstRecord = formattedSales.First(); // Get the first record (assuming all records have the same invoice number)
            var invoiceno = firstRecord.Invoiceno;
            
            // A null invoice number prints as an empty line.
            printBuilder.AppendLine(invoiceno ?? "");

            

            // The client name already falls back to "General Customer" in the query, and the date
            // is already formatted as yyyy-MM-dd.
            printBuilder.AppendLine("Name: " + firstRecord.Clientname + " - " + firstRecord.Ddate);
        }

        printBuilder.AppendLine(""); // Add some spacing

        // Iterate through records for the specified invoice number and append formatted data
        foreach (var record in formattedSales)
        {
            // Append item name
            printBuilder.AppendLine($"{record.description2}");

            // Append quantity and price per item
            printBuilder.AppendLine($"{record.unitqty} x {record.unitprice} = {record.Totalpayable}");

            // Append a separator line for better readability
            printBuilder.AppendLine("------------------------------");
        }

        // Print grand total
        printBuilder.AppendLine($"Grand Total: {grandTotal:N2}");

        // Add some spacing after the last item
        printBuilder.AppendLine(""); // Add spacing at the end

        printBuilder.AppendLine("Thank you!");
        printBuilder.AppendLine(""); // Add spacing at the end
        // Print the data
        await selectprinter();

        // The printer is chosen only after the text is built. Because selectprinter first resets
        // printerNameEntry, an empty value here covers No Printer, Cancel, an invalid choice and a
        // failed device switch.
        if (!string.IsNullOrEmpty(printerNameEntry))
        {
            try
            {
                // Print failures are shown to the user; failures while choosing the device were
                // already caught inside selectprinter.
                DependencyService.Get<IBluetoothPrinterService>().PrintText(printBuilder.ToString());
            }
            catch (Exception ex)
            {
                await DisplayAlert("Printing error", ex.Message, "OK");
            }
        }
    }

    /// <summary>
    /// Fills the list with one entry per invoice number among "done" rows and shows the sum of
    /// those entries' totals.
    /// </summary>
    public async Task LoadData()
    {
        try
        {
            _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();

            // The Where filter is part of the SQLite query, while GroupBy and the later steps run
            // in memory. Each entry uses the first row's totalpayable, so two invoices of three
            // rows each add two values to the sum, not six.
            var pelvatraRecords = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                .Where(item => item.accounttype == "done")
                .GroupBy(item => item.invoiceno)
                .Select(group => group.First())
                .Select(item => new PelvatraRecord
                {
                    Clientname = string.IsNullOrEmpty(item.clientname) ? "General Customer" : item.clientname,
                    Users = item.users,
                    Invoiceno = item.invoiceno,
                    Ddate = item.ddate.ToString("yyyy-MM-dd"),
                    Totalpayable = item.totalpayable,
                    PaymentType = item.barcode
                })
                .ToList();

            // Totals that do not parse are skipped, as in printsales.
            var validRecords = pelvatraRecords.Where(record => decimal.TryParse(record.Totalpayable, out _));
            decimal grandTotal = validRecords.Sum(record => decimal.Parse(record.Totalpayable));

            // Update UI
            grandTotalLabel.Text = $"Sum: {grandTotal:N2}";

            // The bound items are PelvatraRecord objects, which is the type the row handlers cast
            // their SelectedItem or BindingContext to.
            RecordsListView.ItemsSource = pelvatraRecords;
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }


    /// <summary>
    /// Row model for the list and for printing. All values are strings, so amounts are parsed
    /// wherever they are summed.
    /// </summary>
    public class PelvatraRecord
    {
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
    /// Counts distinct invoice numbers among "done" rows and stores the count in
    /// uniqueInvoiceCount. A failure shows an alert and leaves the previous count.
    /// </summary>
    private async Task ShowRecordCount()
    {
        try
        {
            // Query the database to count the distinct invoice numbers
            var distinctCount = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                                      .Where(record => record.accounttype == "done")
                        .Select(record => record.invoiceno)
                        .Distinct()
                        .Count();

            uniqueInvoiceCount = distinctCount;
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Deletes one invoice after the user confirms, then reloads the list. Answering No does
    /// nothing.
    /// </summary>
    private async void Delte_Clicked(object sender, EventArgs e)
    {
        // Display a confirmation dialog
        bool answer = await DisplayAlert("Delete Record", "Delete this record?", "Yes", "No");

        if (answer) // User chose "Yes"
        {
            // Get the button that triggered the event
            var button = sender as Button;
            if (button != null)
            {
                // Get the data object from the button's binding context
                var boundData = button.BindingContext as PelvatraRecord;
                if (boundData != null)
                {
                    // Delete the invoice using the invoice number from the bound data
                    await DeleteInvoice(boundData.Invoiceno);

                    // Display a success message
                    await DisplayAlert("Success", $"Invoice {boundData.Invoiceno} has been deleted.", "OK");

                    // Reload the data to reflect changes
                    await LoadData();
                    return;
                }
            }

            await DisplayAlert("Error", "No invoice selected for printing.", "OK");
        }
    }

    /// <summary>
    /// Copies the first userinfo row's username and password into UserInfo_Class. With no rows, or
    /// on error, the earlier values stay.
    /// </summary>
    public async Task LoadUser()
    {
        try
        {
            // Run the database query in a background thread
            var userRecords = await Task.Run(() =>
            {
                return _sqLiteConnection.Table<userinfo>().ToList();
            });

            // Check if userRecords is not null and has items
            if (userRecords != null && userRecords.Count > 0)
            {
                // Get the first record from the database
                userinfo firstRecord = userRecords.FirstOrDefault();

                // Check if firstRecord is not null before accessing its properties
                if (firstRecord != null)
                {
                    // Parse and format the fetched data
                    UserInfo_Class.username = firstRecord.username;
                    UserInfo_Class.password = firstRecord.password;
                }
            }
        }
        catch (Exception ex)
        {
            // Handle exceptions that might occur during the database operation
            Console.WriteLine("Error in LoadUser: " + ex.Message);
        }
    }

    /// <summary>
    /// Clears the whole save table only when the user name is exactly "Administrator" or
    /// "administrator"; other casings are refused. LoadUser runs first, so the check uses the
    /// stored user whenever a userinfo row exists.
    /// </summary>
    private async void DeleteAll(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Delete Record ALL", "Delete ALL records?", "Yes", "No");

        if (answer) // User chose "Yes"
        {
            await LoadUser();

            // Check if the username is "Administrator"
            if (UserInfo_Class.username == "Administrator" || UserInfo_Class.username == "administrator")
            {
                // Perform the deletion
                await Deletesavetable();
                await LoadData();
            }
            else
            {
                // Warn only administrator is allowed to delete
                await DisplayAlert("Contact your software vendor", "Only administrator can delete records", "OK");
            }
        }
    }
    /// <summary>
    /// Copies each "done" row of the invoice from the save table into the main table on a worker
    /// thread. barcode is overwritten with the payment type and accounttype is set to "done". The
    /// saved rows stay; Button_Clicked removes them afterwards through DeleteInvoice.
    /// </summary>
    private async Task MoveInvoiceFromSaveToMainAsync(string invoice, string paymentType)
    {
        await Task.Run(() =>
        {
            // Both tables are created if missing, so the read and the inserts work on a fresh
            // database.
            _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();
            _sqLiteConnection.CreateTable<pelvatra_acct_arrangement>();

            var savedItems = _sqLiteConnection
                .Table<pelvatra_acct_arrangement_save>()
                .Where(x => x.invoiceno == invoice && x.accounttype == "done")
                .ToList();

            foreach (var item in savedItems)
            {
                var moved = new pelvatra_acct_arrangement
                {
                    companyx = item.companyx,
                    // if empty/null/whitespace -> General Customer
                    clientname = string.IsNullOrWhiteSpace(item.clientname) ? "General Customer" : item.clientname,
                    users = item.users,
                    companyxid = item.companyxid,
                    invoiceno = item.invoiceno,
                    ddate = item.ddate,
                    unittotal = item.unittotal,
                    unitqty = item.unitqty,
                    totalpayable = item.totalpayable,
                    description2 = item.description2,
                    unitprice = item.unitprice,
                    barcode = paymentType,
                    accounttype = "done"
                };
                _sqLiteConnection.Insert(moved);
            }
        });
    }

    /// <summary>
    /// Pay Cash for one row. Printing comes first so the bill is read from the save table before
    /// its rows are moved and deleted. Choosing No Printer still lets the move and delete go ahead.
    /// </summary>
    private async void Button_Clicked(object sender, EventArgs e)
    {
        var button = sender as Button;
        if (button != null)
        {
            var boundData = button.BindingContext as PelvatraRecord;
            if (boundData != null)
            {
                string invoice = boundData.Invoiceno;
                if (string.IsNullOrWhiteSpace(invoice))
                {
                    await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
                    return;
                }

                // The shared statics are set before printing, so other screens see a cash sale for
                // this row's client and total.
                EnterList_Class.paymenttype = "Cash";

                // fallback to General Customer if empty/null/whitespace
                Salesinfo_class._customername = string.IsNullOrWhiteSpace(boundData.Clientname) ? "General Customer" : boundData.Clientname;

                // This is the invoice total from LoadData, taken from the first row's
                // totalpayable, not a line amount.
                Salesinfo_class.total_payable = boundData.Totalpayable;

                // 1) Print from SAVE table
                await printsales(invoice);

                // 2) Move to MAIN table (insert) — with General Customer fallback inside this method
                await MoveInvoiceFromSaveToMainAsync(invoice, "Cash");

                // 3) Delete from SAVE
                await DeleteInvoice(invoice);

                // 4) Refresh list
                await LoadData();
                return;
            }
        }

        await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
    }

    /// <summary>
    /// Opens another list page modally, wrapped in a NavigationPage so that page has its own
    /// navigation stack.
    /// </summary>
    private async void OpenList_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new NavigationPage(new PelvatraSaveRecordsPage()));
    }

    /// <summary>
    /// Same as OpenList_Clicked, but opens sales_list_save.
    /// </summary>
    private async void OpenCloudList_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new NavigationPage(new sales_list_save()));
    }

}
