/*
 * Recalls one invoice's sale lines from a server, shows them with the invoice header, and prints
 * them as a receipt on a Bluetooth printer. The constructor opens the SQLite connection and,
 * through LoadUser, sets the shared company id that Listsalesdb later reads when the page appears,
 * so that order matters. The server returns a flat JSON array of strings that Listsalesdb cuts
 * into 12-field groups, one per sale line. The print button builds the receipt from the loaded
 * list, picks a printer through selectprinter (remembered in PrinterTable and in a static flag),
 * prints, then sets EnterList_Class.print_request and closes the modal page.
 */
using miraVan.Classes;
using miraVan.Models;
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

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sales_recall : ContentPage
    {
        /// <summary>
        /// Set once in the constructor from the platform iSQLite service; LoadUser, selectprinter,
        /// Saveprinter and SavePrinter all read and write through it.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Static, so it outlives this page and is seen by every later instance; once true,
        /// selectprinter can return without showing the action sheet.
        /// </summary>
        private static bool _printerSelectedInSession = false;
        /// <summary>
        /// One static client serves both the recall and the delete requests.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// One shown and printed sale line; every field stays a string, and _unittotal is only
        /// parsed to a number when the total is printed.
        /// </summary>
        public class SaleItem2x
        {
            public string _sn { get; set; }
            public string _unitqty { get; set; }
            public string _description2 { get; set; }
            public string _unittotal { get; set; }
        }


        public static class SalesItem3x
        {
            public static string _invoiceno { get; set; }
            public static string _ddate { get; set; }
            public static string _users { get; set; }
            public static string _status { get; set; }
        }


        ObservableCollection<string> listItemNames = new ObservableCollection<string>();
        List<string> nameSuggestions;

        public sales_recall()
        {
            InitializeComponent();

            // Must run before LoadUser, which queries through this connection.
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();

            // Fills CompanyInfoClass.companyxid_class, which Listsalesdb needs; the constructor
            // finishes before OnAppearing runs.
            LoadUser();
        }

        /// <summary>
        /// Being async void, any exception from Listsalesdb is caught here, where the spinner is
        /// stopped and the message shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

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

        /// <summary>
        /// Clears the list, then sends a GET with the company id as term1 and
        /// Salesinfo_class._invoiceno as term2. In each 12-string group, offset 0 is the serial
        /// number, 3 the description, 5 the quantity and 6 the line total. With an empty company
        /// id, a non-success status, or a null or empty array, the list just stays empty.
        /// </summary>
        public async Task Listsalesdb()
        {
            activ.IsRunning = true;
            MyListView.ItemsSource = null;

            string companyId = CompanyInfoClass.companyxid_class;
            string invoiceNo = Salesinfo_class._invoiceno;

            if (!string.IsNullOrEmpty(companyId))
            {
                string url = CompanyInfoClass.ServerUrl("https://www.pos-backend.example/listsales_recall.ashx?term1=") + companyId + "&term2=" + invoiceNo;
                HttpResponseMessage response = await _httpClient.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    string jsonString = await response.Content.ReadAsStringAsync();
                    List<string> salesData = JsonConvert.DeserializeObject<List<string>>(jsonString);

                    // nullcheck
                    if (salesData != null && salesData.Count > 0)
                    {
                        var items = new List<SaleItem2x>();
                        int i = 0;
                        // The test i + 11 < Count only takes whole groups. With 25 strings, i = 0
                        // and i = 12 make two items, and at i = 24 the test 35 < 25 fails, so the
                        // last string is dropped.
                        for (i = 0; i + 11 < salesData.Count; i += 12)
                        {
                            var si = new SaleItem2x
                            {
                                _sn = salesData[i],
                                _unitqty = salesData[i + 5],
                                _description2 = salesData[i + 3],
                                _unittotal = salesData[i + 6]
                            };
                            items.Add(si);
                        }
                        // Only the same server line (same serial number) is collapsed, so two
                        // identical sale lines both show and print.
                        items = items.GroupBy(x => new { x._sn, x._description2, x._unitqty, x._unittotal }).Select(g => g.First()).ToList();

                        // print_button_Clicked casts ItemsSource back to List<SaleItem2x>, so it
                        // must stay a List of that type.
                        MyListView.ItemsSource = items;
                        // Header fields come from fixed positions in the first 12-field group, so
                        // these reads need at least 12 strings. Fewer strings still reach here
                        // with an empty item list and throw out of the awaited call, which
                        // OnAppearing shows as an alert.
                        invoiceno.Text = salesData[7];
                        ddate.Text = salesData[11];
                        status.Text = salesData[10];

                    }
                }
            }
            // Only reached when nothing threw; on a throw, OnAppearing stops the spinner instead.
            activ.IsRunning = false;
        }


        /// <summary>
        /// Sets the same shared flag that the print handler sets before closing, but without
        /// printing anything.
        /// </summary>
        private async void menu_Clicked(object sender, EventArgs e)
        {
            EnterList_Class.print_request = "recall_print";
            await Navigation.PopModalAsync();
        }

        async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }



        /// <summary>
        /// Takes the first userinfo row and turns its null username or company id into an empty
        /// string. With no rows, or on any exception, the user label and company id keep their
        /// earlier values.
        /// </summary>
        public void LoadUser()
        {
            try
            {
                var userRows = this._sqLiteConnection.Table<userinfo>().ToList();
                if (userRows.Any())
                {
                    userinfo user = userRows.First();

                    users.Text = user.username ?? "";
                    CompanyInfoClass.companyxid_class = user.companyid ?? "";
                }

            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Only shows an alert; it does not call deletebyinvoice.
        /// </summary>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Delete", "No Access", "ok");
        }


        /// <summary>
        /// Sends a GET to the delete endpoint with the same term1 and term2 as the recall. It shows
        /// a confirmation on success and a vendor error alert otherwise. The list cleared at the
        /// start is not reloaded.
        /// </summary>
        public async Task deletebyinvoice()
        {
            activ.IsRunning = true;
            MyListView.ItemsSource = null;


            string companyId = CompanyInfoClass.companyxid_class;
            string invoiceNo = Salesinfo_class._invoiceno;

            if (!string.IsNullOrEmpty(companyId))
            {
                string url = CompanyInfoClass.ServerUrl("https://www.pos-backend.example/delete_sales.ashx?term1=") + companyId + "&term2=" + invoiceNo;
                HttpResponseMessage response = await _httpClient.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    activ.IsRunning = false;
                    await DisplayAlert("Delete", "Record deleted", "OK");
                }
                else
                {
                    await DisplayAlert("Contact your software vendor", "Error code IPAM del 00218", "OK");
                }
            }

        }


        /// <summary>
        /// Asks the Bluetooth service to make the named printer current. On success it copies that
        /// device's Title into printerNameEntry, which can differ from the name passed in. Errors
        /// are only logged.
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
                        printerNameEntry.Text = device.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SelectDevice method: " + ex.Message);
            }
        }

        public async Task selectprinter()
        {
            try
            {
                // Entered when a printer was chosen earlier in the session or the entry already
                // holds a name.
                if (_printerSelectedInSession || !string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    if (!string.IsNullOrEmpty(printerNameEntry.Text))
                    {
                        // Use previously selected printer
                        SelectDevice(printerNameEntry.Text);
                        Console.WriteLine("Using previously selected printer: " + printerNameEntry.Text);
                    }
                    else
                    {
                        // Try to retrieve from database
                        var savedPrinter = this._sqLiteConnection.Table<PrinterTable>().FirstOrDefault();
                        if (savedPrinter != null && !string.IsNullOrEmpty(savedPrinter.printername))
                        {
                            SelectDevice(savedPrinter.printername);
                            printerNameEntry.Text = savedPrinter.printername;
                            Console.WriteLine("Using saved printer from database: " + savedPrinter.printername);
                            _printerSelectedInSession = true;
                        }
                        else
                        {
                            Console.WriteLine("No saved printer found, proceeding to selection.");
                        }
                    }

                    // If the flag is false but the entry held a name, that device was selected
                    // above, yet the action sheet below is still shown.
                    if (_printerSelectedInSession) return; // Skip popup if printer is already selected
                }

                // Get available devices for selection
                var availableDevices = DependencyService.Get<IBluetoothPrinterService>().GetAvailableDevices();
                // The list of choices also serves below to check that the returned text was one of
                // the offered entries.
                var choices = new List<string> { "No Printer" }; // Always include "No Printer" option

                if (availableDevices != null && availableDevices.Count > 0)
                {
                    choices.AddRange(availableDevices.Select(d => d.Title));
                }

                // Show selection dialog
                string result = await Application.Current.MainPage.DisplayActionSheet("Select printer device.", "Cancel", null, choices.ToArray());

                // Returns without clearing printerNameEntry, so print_button_Clicked still prints
                // if the entry holds a name from before.
                if (result == "No Printer")
                {
                    Console.WriteLine("No Printer selected. The rest of the code is skipped.");
                    return; // Skip all code execution
                }

                if (choices.Contains(result))
                {
                    SelectDevice(result);
                    // Overwrites the Title that SelectDevice wrote, so the entry and the saved row
                    // hold the chosen text.
                    printerNameEntry.Text = result;
                    Saveprinter();
                    _printerSelectedInSession = true;
                    Console.WriteLine("Printer selected and saved: " + result);
                }
                else if (result != "Cancel")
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
        /// Deletes every PrinterTable row before the insert, so the table only keeps the latest
        /// printer name. Errors are logged, not raised.
        /// </summary>
        public void Saveprinter()
        {
            try
            {
                // create
                var model = new PrinterTable()
                {
                    printername = this.printerNameEntry.Text,
                };

                this._sqLiteConnection.DeleteAll<PrinterTable>();

                // insert
                int inserted = this._sqLiteConnection.Insert(model);

                if (inserted != 0)
                {
                    var where = this._sqLiteConnection.Table<PrinterTable>().OrderByDescending(x => x.ID).ToList();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in Saveprinter method: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes into the separate SavePrinter model's table and adds a row without removing
        /// earlier ones, unlike Saveprinter.
        /// </summary>
        public async Task SavePrinter()
        {
            try
            {
                var model = new miraVan.Models.SavePrinter()
                {
                    PrinterName = this.printerNameEntry.Text,
                };

                await Task.Run(() => this._sqLiteConnection.Insert(model));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in SaveUser(): " + ex.Message);
            }
        }


        /// <summary>
        /// Builds the receipt from the loaded list, lets selectprinter choose a device, and prints
        /// only if printerNameEntry ends up non-empty. It then closes the page.
        /// </summary>
        private async void print_button_Clicked(object sender, EventArgs e)
        {
            try
            {
                activ.IsRunning = true;

                // The cast gives null when ItemsSource is not a List<SaleItem2x>, for example
                // after a failed load. The early return still runs the finally block but skips the
                // closing lines, so the page stays open.
                var salesItems = MyListView.ItemsSource as List<SaleItem2x>;
                if (salesItems == null || !salesItems.Any())
                {
                    await DisplayAlert("No Data", "There are no sales to print.", "OK");
                    return;
                }

                System.Text.StringBuilder printText = new System.Text.StringBuilder();
                printText.AppendLine("PAID PAID PAID PAID PAID PAID  ");
                printText.AppendLine("PAID PAID PAID PAID PAID PAID  ");

                printText.AppendLine("********************************");

                printText.AppendLine(CompanyInfoClass.companyx_class);
                printText.AppendLine("08000000001 || 08000000002");


                string fullInvoiceNo = invoiceno.Text;
                string shortenedInvoiceNo;
                // Long invoice numbers keep the first and last four characters: "ABCD12345678" (12
                // characters) prints as "ABCD...5678", while one of exactly 8 characters prints
                // whole.
                if (fullInvoiceNo.Length > 8)
                {
                    shortenedInvoiceNo = fullInvoiceNo.Substring(0, 4) + "..." + fullInvoiceNo.Substring(fullInvoiceNo.Length - 4);
                }
                else
                {
                    shortenedInvoiceNo = fullInvoiceNo;
                }
                printText.AppendLine("Invoice No: " + shortenedInvoiceNo);
                printText.AppendLine("User: " + users.Text);
                printText.AppendLine("Status: " + status.Text);
                printText.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));


                printText.AppendLine("********************************");

                foreach (var item in salesItems)
                {
                    printText.AppendLine(item._unitqty + "   " + item._description2 + "   " + item._unittotal);
                }

                printText.AppendLine("--------------------------------");
                // A total that fails to parse counts as 0. Parsing follows the current culture, so
                // with a period decimal separator "12.50" and "7.5" sum to 20.00.
                decimal totalSale = salesItems.Sum(x => { decimal val; decimal.TryParse(x._unittotal, out val); return val; });
                printText.AppendLine($"TOTAL: {totalSale:F2}");

                printText.AppendLine("********************************");
                printText.AppendLine("");
                printText.AppendLine("********************************");

                // Awaited only after the text is built, and it may show the action sheet to the
                // user.
                await selectprinter();

                // Only attempt to print if printer name is not empty
                if (!string.IsNullOrEmpty(printerNameEntry.Text))
                {
                    try
                    {
                        // The whole receipt goes to the service in one call; a failure here gets
                        // its own alert and does not reach the outer catch.
                        DependencyService.Get<IBluetoothPrinterService>().PrintText(printText.ToString());
                    }
                    catch (Exception printEx)
                    {
                        await DisplayAlert("Printing error", printEx.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
            finally
            {
                activ.IsRunning = false;
            }
            // Runs after normal completion and after a caught exception, but not after the "No
            // Data" return. The page therefore closes even when no printer was used or printing
            // failed.
            EnterList_Class.print_request = "recall_print";
            await Navigation.PopModalAsync();
        }


    }

}
