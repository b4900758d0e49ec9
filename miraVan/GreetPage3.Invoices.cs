/*
 * Pulls the company's saved sales from the cloud list endpoint into the Sales collection and
 * totals them. It also handles the per-row pay, delete and print buttons, and moves invoice rows
 * between the local SQLite tables and their _save copies. Most steps are keyed by the static
 * EnterList_Class.invoiceno, so it must be set before the table methods run, and the print and
 * save buttons clear it when they finish. Refreshes go through SafeRefreshAsync, which a semaphore
 * keeps to one at a time, and the auto-refresh loop calls it on an interval until its token is
 * cancelled. The Url2, Url3 and Url4 posts all use one shared HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Classes;
using miraVan.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;

namespace miraVan;

public partial class GreetPage3 : ContentPage
{
    /// <summary>
    /// Static, so every instance of this page and every request in this file share the same client.
    /// </summary>
    private static readonly HttpClient _cloudHttpClient = new HttpClient();

    private async Task SafeRefreshAsync()
    {
        // WaitAsync(0) tries the semaphore without waiting: if a refresh already holds it, this
        // call returns at once instead of queueing a second list read.
        if (!await _refreshLock.WaitAsync(0))
        {
            return;
        }

        // The early return above is outside the try, so Release in the finally only runs on the
        // path that actually took the semaphore, which keeps its count right.
        try
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                activ.IsRunning = true;
            });

            // Errors from the list read stop at the catch below, so the finally still hides the
            // spinner and frees the lock for the next tick.
            await Listsalesdb();
        }
        catch (Exception)
        {
        }
        finally
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                activ.IsRunning = false;
            });

            _refreshLock.Release();
        }
    }

    /// <summary>
    /// Refreshes, then waits AutoRefreshIntervalSeconds before the next pass. With 30 seconds, the
    /// next refresh starts 30 seconds after the previous one finishes, not on a fixed clock.
    /// Cancelling the token during the delay throws OperationCanceledException, which ends the
    /// loop.
    /// </summary>
    private async Task StartAutoRefreshLoopAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await SafeRefreshAsync();
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"[Payments.AutoRefresh]`r`n{ex}");
            }

            try
            {
                await Task.Delay(TimeSpan.FromSeconds(AutoRefreshIntervalSeconds), token);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    public async Task Listsalesdb()
    {
        // Read the USER CLOUD SALES table (list_save.ashx), filtered by companyxid.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            // Without internet access the list and totals keep whatever they last showed; nothing
            // is cleared.
            return;
        }

        var companyXid = CompanyInfoClass.companyxid_class;
        if (string.IsNullOrWhiteSpace(companyXid))
        {
            // A blank company id also returns before Sales is touched.
            return;
        }

        // The company id is escaped so characters such as '&' or spaces stay inside the query
        // value.
        var directUrl = CompanyInfoClass.ServerUrl("https://www.sales-cloud.example/list_save.ashx?companyxid=") + Uri.EscapeDataString(companyXid);

        var httpClient = _cloudHttpClient;
        HttpResponseMessage response;

        response = await httpClient.GetAsync(directUrl);
        // On a failed status the server's body is shown with the numeric code, and the current
        // list is left as it was.
        if (!response.IsSuccessStatusCode)
        {
            var body = await response.Content.ReadAsStringAsync();
            await DisplayAlert("Cloud Error", $"{(int)response.StatusCode}: {body}", "OK");
            return;
        }

        var responseBody = await response.Content.ReadAsStringAsync();
        // A body of "null" deserializes to null and becomes an empty list, so the steps below
        // clear Sales and show zero totals.
        var records = JsonConvert.DeserializeObject<List<CloudRecord>>(responseBody) ?? new List<CloudRecord>();

        // Cleared before rebuilding, so repeated refreshes don't pile up duplicate rows.
        Sales.Clear();

        decimal totalPaid = 0m;
        foreach (var r in records)
        {
            // Commas are dropped as thousands separators, so "1,250.50" becomes 1250.50.
            // AllowDecimalPoint permits no sign or surrounding spaces, so "-5" or " 5" fails to
            // parse and is left out of the total, but the row is still added below.
            var amt = (r.Totalpayable ?? "").Replace(",", "");
            if (decimal.TryParse(amt, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var tp))
            {
                totalPaid += tp;
            }

            // The row keeps the raw Totalpayable text even when it didn't parse, and the company
            // id falls back to Companyixd when Companyxid is null.
            Sales.Add(new SaleItem
            {
                _date = r.Ddate,
                _clientname = r.Clientname,
                _invoiceno = r.Invoiceno,
                _totalpaid = r.Totalpayable,
                _companyxid = r.Companyxid ?? r.Companyixd
            });
        }

        // "N" formats with two decimals in the current culture, for example 1250.5 shows as
        // "1,250.50" in en-US. "N0" shows the row count, as in "Items: 3".
        totalpaidtxt.Text = "Total Paid: " + totalPaid.ToString("N");
        itemcount.Text = "Items: " + Sales.Count.ToString("N0");
    }

    /// <summary>
    /// Takes the invoice number from CommandParameter first and falls back to the bound row. If
    /// there is a number but no row, a bare SaleItem carrying only that number is passed on, so its
    /// client name and total are empty.
    /// </summary>
    private async void PayCash_Clicked(object sender, EventArgs e)
    {
        string? invoiceNo = null;
        SaleItem? row = null;

        if (sender is Button btn)
        {
            invoiceNo = btn.CommandParameter as string;
            row = btn.BindingContext as SaleItem;
        }

        if (string.IsNullOrWhiteSpace(invoiceNo) && row != null)
            invoiceNo = row._invoiceno;

        if (string.IsNullOrWhiteSpace(invoiceNo))
        {
            await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
            return;
        }

        var target = row ?? new SaleItem { _invoiceno = invoiceNo };
        await HandlePayCash(target);
    }

    /// <summary>
    /// Sets the static payment context from the row, then removes the invoice's local save rows and
    /// reloads the cloud list.
    /// </summary>
    private async Task HandlePayCash(SaleItem row)
    {
        if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
        {
            await DisplayAlert("Pay Cash", "No invoice selected.", "OK");
            return;
        }

        var invoice = row._invoiceno;

        // Set context
        EnterList_Class.invoiceno = invoice;
        EnterList_Class.paymenttype = "Cash";
        // A blank client name becomes "General Customer". The total is the row's raw text and is
        // null for a bare SaleItem.
        Salesinfo_class._customername = string.IsNullOrWhiteSpace(row._clientname) ? "General Customer" : row._clientname;
        Salesinfo_class.total_payable = row._totalpaid;

        // Delete local invoice
        await DeleteInvoiceLocalAsync(invoice);
        // Calls Listsalesdb directly rather than through SafeRefreshAsync, so it takes no refresh
        // lock and shows no spinner.
        await Listsalesdb();
    }

    /// <summary>
    /// Resolves the invoice the same way as PayCash_Clicked: the button parameter first, then the
    /// bound row.
    /// </summary>
    private async void Delete_Clicked(object sender, EventArgs e)
    {
        string? invoiceNo = null;
        SaleItem? row = null;

        if (sender is Button btn)
        {
            invoiceNo = btn.CommandParameter as string;
            row = btn.BindingContext as SaleItem;
        }

        if (string.IsNullOrWhiteSpace(invoiceNo) && row != null)
            invoiceNo = row._invoiceno;

        if (string.IsNullOrWhiteSpace(invoiceNo))
        {
            await DisplayAlert("Delete", "No invoice selected.", "OK");
            return;
        }

        var target = row ?? new SaleItem { _invoiceno = invoiceNo };
        await HandleDelete(target);
    }

    private async Task DeleteInvoiceLocalAsync(string invoice)
    {
        await Task.Run(() =>
        {
            // CreateTable creates the table when it is missing, so the delete that follows has a
            // table to run against on a fresh database. Every row of the invoice is removed,
            // whatever its accounttype.
            _sqLiteConnection.CreateTable<pelvatra_acct_arrangement_save>();
            _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                .Where(x => x.invoiceno == invoice)
                .Delete();
        });
    }

    private async Task HandleDelete(SaleItem row)
    {
        if (row == null || string.IsNullOrWhiteSpace(row._invoiceno))
        {
            await DisplayAlert("Delete", "No invoice selected.", "OK");
            return;
        }

        // Nothing is deleted unless the user answers "Yes".
        bool confirm = await DisplayAlert("Delete", "Delete invoice " + row._invoiceno + " from local save table?", "Yes", "No");
        if (!confirm) return;

        await DeleteInvoiceLocalAsync(row._invoiceno);
        await Listsalesdb();
    }

    /// <summary>
    /// Only shows the resolved invoice number. A non-blank CommandParameter wins, and the bound row
    /// is read only when it is blank.
    /// </summary>
    private async void Print_Clicked(object sender, EventArgs e)
    {
        string? invoiceNo = null;
        if (sender is Button btn)
        {
            invoiceNo = btn.CommandParameter as string;
            if (string.IsNullOrWhiteSpace(invoiceNo) && btn.BindingContext is SaleItem row)
            {
                invoiceNo = row._invoiceno;
                var customerName = row._clientname;
                var totalPaid = row._totalpaid;
                var companyXid = row._companyxid;
            }
        }

        if (string.IsNullOrWhiteSpace(invoiceNo))
        {
            await DisplayAlert("Re-Print", "No invoice selected.", "OK");
            return;
        }

        await DisplayAlert("Invoice", "Invoice: " + invoiceNo, "OK");
    }

    private async void PrintTextButton_Clicked(object sender, EventArgs e)
    {
        // checkpost is false while a print is in progress, so a second tap gets the "Wait" alert
        // instead of running the steps twice.
        if (!checkpost)
        {
            await DisplayAlert("Wait", "Last Transaction is processing ", "ok");
            return;
        }

        checkpost = false;

        if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
        {
            await GenerateRandomInvoiceNumber();
        }

        // If no invoice number is available even after generating one, this returns with checkpost
        // set back, so a later tap tries again.
        if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno)) { checkpost = true; return; }

        if (clientname.Text == "" || clientname.Text == null) clientname.Text = "General Customer";

        EnterList_Class.total = total.Text;
        EnterList_Class.paymenttype = "Cash";
        EnterList_Class.print_request = "Print";
        if (EnterList_Class.print_request == "Print")
        {
            // The two deletes run before invoiceno is cleared because both use it as their key.
            // Clearing it afterwards makes the next sale start without a number.
            await DeleteArrangementInvoiceno_Save();
            await DeleteStaffTable_Save();
            EnterList_Class.print_request = "Done";
            EnterList_Class.invoiceno = "";
        }

        checkpost = true;
    }

    public async Task insertpay_arrangement_method()
    {
        var httpClient = _cloudHttpClient;
        try
        {
            // Only the user name and company id are sent. A failed status and a thrown exception
            // show different alerts.
            var payload = new { _username = UserInfo_Class.username, _companyxid = CompanyInfoClass.companyxid_class };
            var json = JsonConvert.SerializeObject(payload);

            var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(Url3, stringContent);
            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Contact your software vendor", "Error code IPAM 00218", "OK");
            }
        }
        catch (Exception ee)
        {
            await DisplayAlert("error code 786", ee.Message, "OK");
        }
    }

    public async Task update_arrangement_method()
    {
        try
        {
            var httpClient = _cloudHttpClient;
            // Every value is read from the static classes at call time, so
            // EnterList_Class.invoiceno and the Salesinfo_class totals must be set before this is
            // called.
            var payload = new
            {
                _username = UserInfo_Class.username,
                _companyxid = CompanyInfoClass.companyxid_class,
                _invoiceno = EnterList_Class.invoiceno,
                _totalpaid = Salesinfo_class.total_paid,
                _totalpayable = Salesinfo_class.total_payable,
                _customername = Salesinfo_class._customername
            };
            var json = JsonConvert.SerializeObject(payload);

            var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(Url4, stringContent);
            if (!response.IsSuccessStatusCode)
            {
                await DisplayAlert("Contact your software vendor", "Error code IPAM 00117", "OK");
            }
        }
        catch (Exception ee)
        {
            await DisplayAlert("error code 786", ee.Message, "OK");
        }
    }

    public async Task<bool> insertintosales()
    {
        try
        {
            var httpClient = _cloudHttpClient;
            // A single record is sent wrapped in _records. It answers whether the server accepted it.
            var payload = new { _records = new { _invoiceno = save_table.invoiceno, _users = save_table.users, _companyxid = CompanyInfoClass.companyxid_class, _totalvalue = save_table.totalpayable } };
            var json = JsonConvert.SerializeObject(payload);

            var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(Url2, stringContent);
            return response.IsSuccessStatusCode;
        }
        catch (Exception)
        {
            // A thrown exception, such as a network failure, also returns false, so callers can't
            // tell it from a rejected post.
            return false;
        }
    }

    public async Task DeleteSelectedInvoicesAsync_save(string selectedInvoiceNo2_save)
    {
        try
        {
            await Task.Run(() =>
            {
                // Only rows of the invoice whose accounttype is "started" or "done" are removed.
                // Other rows stay, and any error is dropped, so the caller sees no difference.
                _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                    .Where(x => x.invoiceno == selectedInvoiceNo2_save && (x.accounttype == "started" || x.accounttype == "done"))
                    .Delete();
            });
        }
        catch (Exception)
        {
        }
    }

    public async Task DeleteSelectedInvoicesAsync(string selectedInvoiceNo2)
    {
        try
        {
            await Task.Run(() =>
            {
                // Same filter as the _save variant, applied to the main arrangement table.
                _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                    .Where(x => x.invoiceno == selectedInvoiceNo2 && (x.accounttype == "started" || x.accounttype == "done"))
                    .Delete();
            });
        }
        catch (Exception)
        {
        }
    }

    private async Task ShowRecordCount()
    {
        try
        {
            // Counts distinct invoice numbers among "done" rows. Three done rows for one invoice
            // and one for another give 2. This runs on the calling thread.
            uniqueInvoiceCount = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                .Where(record => record.accounttype == "done")
                .Select(record => record.invoiceno)
                .Distinct()
                .Count();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }
    }

    private void DeleteRecord(string fullName)
    {
        // Removes only the first row with that name, so duplicates remain. No match leaves the
        // table unchanged.
        var recordToDelete = _sqLiteConnection
            .Table<StaffTable>()
            .FirstOrDefault(r => r.FullName == fullName);

        if (recordToDelete != null)
        {
            _sqLiteConnection.Delete(recordToDelete);
        }
    }

    private async Task insertstafftable()
    {
        try
        {
            await Task.Run(new Action(() =>
            {
                // Copies the current invoice's saved staff rows back into StaffTable. Address
                // holds the invoice number in these tables.
                var savedRows = _sqLiteConnection.Table<StaffTable_save>()
                    .Where(x => x.Address == EnterList_Class.invoiceno)
                    .ToList();

                foreach (var record in savedRows)
                {
                    var staffRow = new StaffTable
                    {
                        Address = record.Address,
                        FullName = record.FullName
                    };

                    this._sqLiteConnection.Insert(staffRow);

                    // Update the UI on the main thread
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Set once per copied row, so the last row's description ends up in both
                        // fields. A null description shows "0.00".
                        this.total.Text = record.description ?? "0.00";
                        this.subtotal.Text = record.description ?? "0.00";
                    });
                }
            }));
        }
        catch (Exception)
        {
            throw;
        }
    }

    public void DeletePelvatra_Arrangement()
    {
    }

    private async void ButtonMenu_OnClicked(object sender, EventArgs e)
    {
        try
        {
            // Navigation errors stop at the catch, so the page stays where it is.
            await Navigation.PushAsync(new MenuPage());
        }
        catch (Exception)
        {
        }
    }

    public async Task UpdatePelvatra_Arrangement()
    {
        await Task.Run(() =>
        {
            // Marks every row of the current invoice "done", storing the payment type in barcode
            // and the on-screen total in totalpayable. The updated-row count is returned from the
            // lambda but not used.
            var recordsToUpdate = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                .Where(x => x.invoiceno == EnterList_Class.invoiceno)
                .ToList();

            foreach (var record in recordsToUpdate)
            {
                record.barcode = EnterList_Class.paymenttype;
                record.accounttype = "done";
                record.totalpayable = this.total.Text;
            }

            return _sqLiteConnection.UpdateAll(recordsToUpdate);
        });
    }

    public async Task UpdatePelvatra_Arrangement_beforeposting()
    {
        await Task.Run(() =>
        {
            // Keys on the selectedInvoiceNo2 field, not EnterList_Class.invoiceno, and marks the
            // rows "started", one of the two states DeleteSelectedInvoicesAsync matches.
            var recordsToUpdate = _sqLiteConnection.Table<pelvatra_acct_arrangement>()
                .Where(x => x.invoiceno == selectedInvoiceNo2)
                .ToList();

            foreach (var record in recordsToUpdate)
            {
                record.accounttype = "started";
            }

            return _sqLiteConnection.UpdateAll(recordsToUpdate);
        });
    }

    public async Task UpdatePelvatra_Arrangement_save()
    {
        var recordsUpdated = await Task.Run(() =>
        {
            // Same "done" update as UpdatePelvatra_Arrangement, applied to the _save table. The
            // row count only picks the console message.
            var recordsToUpdate = _sqLiteConnection.Table<pelvatra_acct_arrangement_save>()
                .Where(x => x.invoiceno == EnterList_Class.invoiceno)
                .ToList();

            foreach (var record in recordsToUpdate)
            {
                record.barcode = EnterList_Class.paymenttype;
                record.accounttype = "done";
                record.totalpayable = this.total.Text;
            }

            return _sqLiteConnection.UpdateAll(recordsToUpdate);
        });

        if (recordsUpdated > 0)
        {
            Console.WriteLine("Update successful!");
        }
        else
        {
            Console.WriteLine("No records were updated.");
        }
    }

    public async Task UPdateStaffTable_save()
    {
        var recordsUpdated = await Task.Run(() =>
        {
            // Writes the on-screen total into each saved staff row's description, which
            // insertstafftable later reads back into total and subtotal.
            var recordsToUpdate = _sqLiteConnection.Table<StaffTable_save>()
                .Where(x => x.Address == EnterList_Class.invoiceno)
                .ToList();

            foreach (var record in recordsToUpdate)
            {
                record.description = this.total.Text;
                record.Address = EnterList_Class.invoiceno;
            }

            return _sqLiteConnection.UpdateAll(recordsToUpdate);
        });

        if (recordsUpdated > 0)
        {
            Console.WriteLine("Update successful!");
        }
        else
        {
            Console.WriteLine("No records were updated.");
        }
    }

    public async void ButtonDeleteAll_OnClicked(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Delete Record", "Delete all record", "Yes", "No");

        if (answer)
        {
            // After confirmation, a new invoice number is generated before Deleteall runs.
            EnterList_Class.print_request = "Done";
            await GenerateRandomInvoiceNumber();
            await Deleteall();
        }
    }

    private async void OnSecondCardTapped(object sender, EventArgs e)
    {
    }

    private async void OnFirstCardTapped(object sender, EventArgs e)
    {
    }



    /// <summary>
    /// Takes the text after the first '=' in deleteItemname as the unit price, so "weh = 90" gives
    /// "90". Text with no '=' is the number itself, and an empty name leaves totalUnitPrice unchanged.
    /// </summary>
    public async Task Getitemname_deleted()
    {
        // deleteItemname is in format like "weh = 90" or just number; extract numeric part after '='
        if (string.IsNullOrEmpty(deleteItemname)) return;

        // Splits on every '=' and uses only the second piece, so "a = 90 = 5" gives "90".
        var parts = deleteItemname.Split('=');
        if (parts.Length >= 2)
        {
            totalUnitPrice = parts[1].Trim();
        }
        else
        {
            totalUnitPrice = parts[0].Trim();
        }

        await Task.CompletedTask;
    }

    private async void discount_Clicked(object sender, EventArgs e)
    {
        await Discount_method();
    }

    private async void customerlist_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new customer_list());
    }

    public async Task DeleteArrangementInvoiceno_Save()
    {
        var deleteCount = 0;

        await Task.Run(() =>
        {
            string sql = "DELETE FROM pelvatra_acct_arrangement_save WHERE invoiceno = ?";
            // The invoice number is bound to '?'. If it is null, the comparison is with NULL,
            // which matches no rows in SQL.
            deleteCount = _sqLiteConnection.Execute(sql, EnterList_Class.invoiceno);
        });

        if (deleteCount > 0)
        {
            Console.WriteLine("Delete successful!");
        }
        else
        {
            Console.WriteLine("No records were deleted.");
        }
    }

    public async Task DeleteStaffTable_Save()
    {
        var deleteCount = 0;

        await Task.Run(() =>
        {
            string sql = "DELETE FROM StaffTable_save WHERE Address = ?";
            // Same delete keyed by Address, which holds the invoice number in the staff tables.
            deleteCount = _sqLiteConnection.Execute(sql, EnterList_Class.invoiceno);
        });

        if (deleteCount > 0)
        {
            Console.WriteLine("Delete successful!");
        }
        else
        {
            Console.WriteLine("No records were deleted.");
        }
    }

    private async Task CopyStaffRecordsToSaveTableAsync()
    {
        try
        {
            await Task.Run(() =>
            {
                // Copies the current invoice's StaffTable rows into StaffTable_save, keeping
                // SerialNumber. description is not copied; UPdateStaffTable_save fills it.
                var recordsToCopy = _sqLiteConnection.Table<StaffTable>()
                    .Where(x => x.Address == EnterList_Class.invoiceno)
                    .ToList();
                foreach (var record in recordsToCopy)
                {
                    var newInstance = new StaffTable_save
                    {
                        SerialNumber = record.SerialNumber,
                        Address = record.Address,
                        FullName = record.FullName
                    };
                    _sqLiteConnection.Insert(newInstance);
                }
            });
        }
        catch (Exception)
        {
            throw;
        }
    }

    private async void ExtraSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            await DisplayAlert("Switch", "Extra option enabled", "OK");
        }
        else
        {
            await DisplayAlert("Switch", "Extra option disabled", "OK");
        }
    }

    private async void save_record2_Clicked(object sender, EventArgs e)
    {
        // Requires a current invoice. After saving, the number is cleared so the next entries need
        // a new one.
        if (EnterList_Class.invoiceno == null || string.IsNullOrEmpty(EnterList_Class.invoiceno))
        {
            await DisplayAlert("Empty", "Empty Record c2", "ok");
            return;
        }

        await save_records();
        EnterList_Class.invoiceno = "";
    }

    private async void save_record3_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new Save_List_save());
    }

    private async void pay_later_Clicked(object sender, EventArgs e)
    {
        // The static payment type stays "Paylater" after this call until another handler sets it.
        EnterList_Class.paymenttype = "Paylater";
        await paylater();
    }

    private async void MenuButton_Tapped(object sender, EventArgs e)
    {
        // The frame shows a darker colour for about 100 ms as press feedback, then restores it and
        // opens the menu.
        MenuFrame.BackgroundColor = Color.FromHex("#2c5491");
        await Task.Delay(100); // Simulate button press duration
        MenuFrame.BackgroundColor = Color.FromHex("#3464a4");
        // ButtonMenu_OnClicked is async void, so this call starts navigation without awaiting it.
        ButtonMenu_OnClicked(sender, e);
    }

    private void uploadCheckbox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
    }
}
