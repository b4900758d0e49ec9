/*
 * Builds a stock pack entry: the user fills item fields, by hand or from one server and two local
 * SQLite suggestion lists, then stages lines locally and posts them to a server inventory
 * endpoint. Button_Clicked checks the entry fields and hands off to Enterlist.
 * SavePelvatra_Arrangement writes one staging row to the pelvatra_acct_arrangement table.
 * Post_Inventory_Main_Clicked posts every staged row through insertinventory, then calls
 * SaveAllToInventoryMain, then clears the local staging tables. The string field forvisible is
 * shared by the selection and text-change handlers: "false" makes the next description search skip
 * itself once, because that text was set by code and not typed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using miraVan.Classes;
using miraVan;
using System.Threading.Tasks;
using miraVan.Models;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using ListView = Xamarin.Forms.ListView;
using SQLite;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace miraVan
{
    public partial class bundle : ContentPage
    {
        /// <summary>
        /// Builds one staging row from the current entry fields and the shared company and invoice
        /// values. It fixes account_type to "Account Payable" and accounttype to "inventory", and
        /// stamps merge_code with a timestamp code.
        /// </summary>
        public async Task SavePelvatra_Arrangement()
        {

            // Only an empty or null name is replaced, not one made of spaces. The default is
            // written into the entry itself, so it stays visible and is copied into both
            // customer_name and clientname.
            if (clientname.Text == "" || clientname.Text == null)
            {
                clientname.Text = "General Customer";
            }

            pelvatra_acct_arrangement pelvatra_Arrangement = new pelvatra_acct_arrangement
            {
                companyxid = CompanyInfoClass.companyxid_class,
                companyx = CompanyInfoClass.companyx_class,
                customer_name = clientname.Text,
                clientname = clientname.Text,
                ddate = EnterList_Class.currentDate,
                description = description.Text,
                description2 = description2.Text,
                raw_name = raw_name.Text,
                invoiceno = EnterList_Class.invoiceno,
                account_type = "Account Payable",
                costprice = costprice.Text,
                price = price.Text,
                unitqty = unitqty.Text,
                barcode = barcode.Text,
                totalpayable = subtotal.Text,
                accounttype = "inventory",
                unittotal = unittotal.Text,
                merge_code = GenerateUniqueCode()
            };

            // The insert runs on a thread-pool thread so the UI thread does not block. Callers
            // should await this method before they read the table.
            await Task.Run(() => _sqLiteConnection.Insert(pelvatra_Arrangement));
        }

        /// <summary>
        /// Clears both local tables that hold the current list and resets the three total fields.
        /// Any exception is caught and ignored, so if a DeleteAll throws, the totals keep their old
        /// text and the list is not refreshed.
        /// </summary>
        private void Deleteall()
        {
            try
            {
                _sqLiteConnection.DeleteAll<StaffTable>();
                _sqLiteConnection.DeleteAll<pelvatra_acct_arrangement>();
                total.Text = "00.00";
                subtotal.Text = "0.00";
                unittotal.Text = "0.00";
                RefreshListView();

            }
            catch (Exception) 
            {

            }
        }

        public void ButtonDeleteAll_OnClicked(object sender, EventArgs e)
        {
            Deleteall();
        }

        /// <summary>
        /// Runs a server lookup on every text change of EntryFullName while the text is not empty.
        /// Each call makes a new HttpClient and replaces AutoCompleteListView's items only when the
        /// reply holds at least one string.
        /// </summary>
        private async void OnSearchEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = EntryFullName.Text;

            if (!string.IsNullOrEmpty(searchText))
            {
                autoback.IsVisible = true;
                AutoCompleteListView.IsVisible = true;

                try
                {
                    var httpClient = new HttpClient();


                    // The typed text is URL-escaped, so spaces and symbols reach the server as one
                    // term1 value.
                    string url = CompanyInfoClass.ServerUrl("https://inventory.example/searchinventory.ashx?term1=") + Uri.EscapeDataString(searchText);

                    var response = await httpClient.GetAsync(url);

                    // A non-success status or an empty list leaves the earlier suggestions in
                    // place, still visible from the lines above.
                    if (response.IsSuccessStatusCode)
                    {
                        var customItemsList = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());

                        if (customItemsList != null && customItemsList.Count > 0)
                        {
                            List<SaleItem> saleItemsList = new List<SaleItem>();

                            // The reply is a flat list read four strings at a time: description2,
                            // costprice, price, barcode. For example ["Rice","10","12","555"]
                            // gives one SaleItem with cost 10 and price 12. If the list length is
                            // not a multiple of four, the last group indexes past the end, and the
                            // catch below shows that as an alert.
                            for (int i = 0; i < customItemsList.Count; i += 4)
                            {
                                var saleItem = new SaleItem
                                {
                                    _description2 = customItemsList[i],
                                    _costprice = customItemsList[i + 1],
                                    _barcode = customItemsList[i + 3],
                                    _price = customItemsList[i + 2]
                                };
                                saleItemsList.Add(saleItem);
                            }

                            AutoCompleteListView.ItemsSource = saleItemsList;
                            AutoCompleteListView.IsVisible = true;
                            autoback.IsVisible = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Network, HTTP and JSON errors all end up here as a plain alert. The
                    // suggestion list stays visible.
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
            else
            {
                // Clearing the search text hides both the suggestion list and its backdrop.
                autoback.IsVisible = false;
                AutoCompleteListView.IsVisible = false;
            }
        }

        private void CancelExpiry_Clicked(object sender, EventArgs e)
        {
            expiryPopup.IsVisible = false;
        }

        private void btnExpiryDate_Clicked(object sender, EventArgs e)
        {
            expiryPopup.IsVisible = true;
        }

        private void DoneExpiry_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empties the local list table and the staging table with raw SQL. VACUUM after each
        /// delete gives the freed file space back. An empty table gives its own info alert, so two
        /// empty tables give two alerts. The list is refreshed only when no exception occurs.
        /// </summary>
        public async Task deletefromarrangement()
        {
            try
            {
                int rowCount = _sqLiteConnection.Table<StaffTable>().Count();
                if (rowCount > 0)
                {
                    _sqLiteConnection.Execute("DELETE FROM StaffTable");
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
                }

                int rowCount2 = _sqLiteConnection.Table<pelvatra_acct_arrangement>().Count();
                if (rowCount2 > 0)
                {
                    _sqLiteConnection.Execute("DELETE FROM pelvatra_acct_arrangement");
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
                }

                RefreshListView();
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Error while counting or clearing the database: " + ex.Message, "OK");
            }
        }
        /// <summary>
        /// Clears the local inventory_main cache the same way. It does not refresh any view, so
        /// callers must reload what they show from that table.
        /// </summary>
        public async Task CountAndClearDatabaseAsync()
        {
            try
            {
                int rowCount = _sqLiteConnection.Table<inventory_main>().Count();
                if (rowCount > 0)
                {
                    _sqLiteConnection.Execute("DELETE FROM inventory_main");
                    _sqLiteConnection.Execute("VACUUM");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
                }

            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Error while counting or clearing the database: " + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Returns local time as two-digit year, month, day, hour, minute, second and millisecond:
        /// 15 digits with no separators. Two calls in the same millisecond return the same code.
        /// </summary>
        public static string GenerateUniqueCode()
        {
            return DateTime.Now.ToString("yyMMddHHmmssfff");
        }

        /// <summary>
        /// Posts every staging row to Urlinv, one request per row, in table order. It stops and
        /// returns false at the first failed status or exception, and rows posted before that are
        /// not rolled back. It returns true when all rows post, and also when there are none. It
        /// starts the activity indicator but never stops it; the caller does that.
        /// </summary>
        public async Task<bool> insertinventory()
        {
            this.activ.IsRunning = true;
            List<pelvatra_acct_arrangement> arrangements = _sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList();
            foreach (var sale in arrangements)
            {
                save_table.companyxid = sale.companyxid;
                // This default is written into the shared Salesinfo_class value, so later readers
                // of that value see it too.
                if(Salesinfo_class._customername == "" || Salesinfo_class._customername == null)
                {
                    Salesinfo_class._customername = "General Customer";
                }
                save_table.clientname = Salesinfo_class._customername;
                // The date is sent as a yyyy-MM-dd string, not a DateTime, so the JSON carries no
                // time or offset.
                save_table.ddate = sale.ddate.ToString("yyyy-MM-dd");
                save_table.description = sale.description;
                save_table.description2 = sale.description2;
                save_table.raw_name = sale.raw_name;
                save_table.invoiceno = sale.invoiceno;
                save_table.account_type = sale.account_type;
                save_table.costprice = sale.costprice;
                save_table.price = sale.price;
                save_table.unitqty = sale.unitqty;
                save_table.barcode = sale.barcode;
                // An empty or null barcode is posted as the literal text "Barcode".
                if (save_table.barcode == "" || save_table.barcode == null) 
                {
                    save_table.barcode = "Barcode";
                }
                save_table.totalpayable = sale.totalpayable;
                save_table.accounttype = sale.accounttype;
                save_table.unittotal = sale.unittotal;
                save_table.users = UserInfo_Class.username;
                save_table.companyx = sale.companyx;
                save_table.companyxid = sale.companyxid;
                // The row's stored clientname replaces the value set from Salesinfo_class above,
                // so the row's own name is what gets posted.
                save_table.clientname = sale.clientname;
                save_table.expiryDate = sale.expiryDate;
                try
                {

                    // The anonymous type's property names become the JSON keys. description2 and
                    // merge_code each get a fresh timestamp prefix, and the plain name goes in
                    // original_description2. The two GenerateUniqueCode calls can differ if a
                    // millisecond passes between them. vat is always sent as "0".
                    var tablesave = new
                    {



                        description2 = GenerateUniqueCode() + save_table.description2,
                        merge_code = GenerateUniqueCode() + save_table.description2,
                        raw_name = save_table.raw_name,
                        unitqty = save_table.unitqty,
                        clientname = save_table.clientname,
                        ddate = save_table.ddate,
                        description = save_table.description,
                        original_description2 = save_table.description2,
                        invoiceno = save_table.invoiceno,
                        account_type = save_table.account_type,
                        costprice = save_table.costprice,
                        price = save_table.price,
                        vat = "0",
                        barcode = save_table.barcode,
                        totalpayable = save_table.totalpayable,
                        accounttype = save_table.accounttype,
                        unittotal = save_table.unittotal,
                        users = save_table.users,
                        companyx = save_table.companyx,
                        companyxid = save_table.companyxid,
                        expiryDate = save_table.expiryDate,
                    };
                    var httpClient = new HttpClient();
                    var uploadinvJson = JsonConvert.SerializeObject(tablesave);
                    var content = new StringContent(uploadinvJson, System.Text.Encoding.UTF8, "application/json");
                    var responseinv = await httpClient.PostAsync(Urlinv, content);

                    // The server's reply body goes into the alert, and the loop ends here, so
                    // later rows are not sent.
                    if (!responseinv.IsSuccessStatusCode) 
                    {
                        await DisplayAlert("Error", "Failed to post record: " + await responseinv.Content.ReadAsStringAsync(), "OK");
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("ERROR LOG NP 500317", ex.Message, "OK");
                    return false;
                }
            }
            return true;
        }
        // A line deleted from the list: its arrangement row goes too, and its amount comes off the totals.
        private void TakeOffLine(StaffTable line)
        {
            // Matches on the line's description2 and the current invoice number. Only the first
            // match is deleted, so duplicate names under one invoice leave the other rows in
            // place.
            var pelvatraRecord = _sqLiteConnection.Table<pelvatra_acct_arrangement>().FirstOrDefault(x => x.description2 == line.description2 && x.invoiceno == EnterList_Class.invoiceno);
            if (pelvatraRecord != null)
            {
                _sqLiteConnection.Delete(pelvatraRecord);
            }
            // The amount is the text after the last '=' in FullName. With subtotal "100.00" and a
            // FullName ending "=12.50", the subtotal becomes 87.50. If there is no '=',
            // LastIndexOf gives -1 and the whole FullName is parsed. "N" formatting adds group
            // separators, and the next parse reads them back under the current culture.
            subtotal.Text = (double.Parse(subtotal.Text) - double.Parse(line.FullName.Substring(line.FullName.LastIndexOf('=') + 1))).ToString("N");
            total.Text = subtotal.Text;
        }

        /// <summary>
        /// Deleting a line takes three steps in order: the list row is removed, then its staging
        /// row and amount through TakeOffLine, then the view is refreshed. The selection is cleared
        /// at the end, so tapping the same item again fires this handler again.
        /// </summary>
        private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end fires this handler again with null, and this return
            // ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }
            var selectedItem = e.SelectedItem as StaffTable;
            if (selectedItem == null)
            {
                return;
            }

            var actionResult = await DisplayActionSheet("Item Options", "Cancel", null, "Delete Item");
            if (actionResult == "Delete Item")
            {
                var confirm = await DisplayAlert("Delete", $"Delete {selectedItem.description2} ?", "Yes", "No");
                if (confirm)
                {
                    try
                    {
                        _sqLiteConnection.Delete(selectedItem);
                        TakeOffLine(selectedItem);
                        RefreshListView();
                        await DisplayAlert("Deleted", "Item removed successfully", "OK");
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("Error", ex.Message, "OK");
                    }
                }
            }

            // This runs after every path, including Cancel, so the list never keeps a highlighted
            // item.
            MyListView.SelectedItem = null;
        }

        /// <summary>
        /// Copies cost price into unitprice and pack quantity into qty before checking, so the
        /// unit-price check tests the cost price entry. The checks run in order, and the first
        /// empty field stops with its own alert. An empty client name becomes "General Vendor"
        /// here, while SavePelvatra_Arrangement would use "General Customer".
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            this.unitprice.Text = costprice.Text;
            this.qty.Text = unitqty.Text;
            if (string.IsNullOrWhiteSpace(unitqty.Text))
            {
                await DisplayAlert("Empty", "Add Quantity", "Okay");
                return;
            }
            if (string.IsNullOrWhiteSpace(description2.Text))
            {
                await DisplayAlert("Empty", "Add Item Name", "Okay");
                return;
            }
            if (string.IsNullOrWhiteSpace(unitprice.Text))
            {
                await DisplayAlert("Empty", "Add Unit Price", "Okay");
                return;
            }
            if (string.IsNullOrWhiteSpace(costprice.Text))
            {
                await DisplayAlert("Empty", "Add Cost Price", "Okay");
                return;
            }
            if (string.IsNullOrWhiteSpace(price.Text))
            {
                await DisplayAlert("Empty", "Add Selling Price", "Okay");
                return;
            }

            if (clientname.Text == "" || clientname.Text == null)
            {
                clientname.Text = "General Vendor";
            }
            await Enterlist();
            await cleartext();
        }
        /// <summary>
        /// Resets the entry fields after a line is added. qty goes back to "1", which the server
        /// suggestion handler copies into unitqty on the next pick.
        /// </summary>
        public async Task cleartext()
        {
            description2.Text = "";
            costprice.Text = "";
            price.Text = "";
            barcode.Text = "";
            unitqty.Text = "";
            qty.Text = "1";
            EntryFullName.Text = "";

        }
        /// <summary>
        /// Sets unittotal to pack quantity times cost price. For example 3 × 4.5 = 13.5, shown as
        /// "13.50". A negative input leaves the last total as it was. Non-numeric text makes
        /// double.Parse throw. Because the method is async Task, that exception is stored in the
        /// returned task, so an awaiting caller sees it and a caller that does not await never
        /// does.
        /// </summary>
        public async Task cal()
        {
            double packQty = double.Parse(unitqty.Text);

            double cost = double.Parse(costprice.Text);

            if (packQty >= 0 && cost >= 0)
            {
                fortotal = packQty * cost;
                this.unittotal.Text = fortotal.ToString("N");
            }
        }

        private void unitqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The task is not awaited, so a parse error from half-typed text stays inside the
            // discarded task and is never raised here.
            cal();
        }

        private void costprice_TextChanged(object sender, TextChangedEventArgs e)
        {
            cal();
        }

        /// <summary>
        /// The order matters. Posting comes first, and the staging and list tables are cleared only
        /// after posting and SaveAllToInventoryMain, because insertinventory reads those staging
        /// rows. On a failed post the local rows are kept, so the user can post again. The activity
        /// indicator is stopped on both the failure path and the success path.
        /// </summary>
        private async void Post_Inventory_Main_Clicked(object sender, EventArgs e)
        {
            var connectivity = Connectivity.NetworkAccess;
            if (connectivity != NetworkAccess.Internet)
            {
                await DisplayAlert("Error", "No internet connection available.", "OK");
                return;
            }
            // Cast<object>().Count() counts any kind of ItemsSource, since IEnumerable has no
            // Count of its own.
            if (MyListView.ItemsSource == null || MyListView.ItemsSource.Cast<object>().Count() == 0)
            {
                await DisplayAlert("Empty", "Add an Item", "Okay");
                return;
            }
            if (!await insertinventory())
            {
                this.activ.IsRunning = false;
                return;
            }
            await SaveAllToInventoryMain();
            await deletefromarrangement();
            await DisplayAlert("Inventory", "Record added succefully", "Okay");
            this.activ.IsRunning = false;
        }

        /// <summary>
        /// Reads distinct category descriptions from the local inventory cache off the UI thread.
        /// It then binds AutoCompleteListView to a new, empty filtered collection, which replaces
        /// any server suggestions shown there.
        /// </summary>
        private async Task LoadDescriptionsAsync()
        {
            var descriptions = await Task.Run(() =>
            _sqLiteConnection.Table<inventory_main>().Select(item => item.description).Distinct().ToList()
            );
            _allDescriptions = new ObservableCollection<string>(descriptions);
            _filteredDescriptions = new ObservableCollection<string>();
            AutoCompleteListView.ItemsSource = _filteredDescriptions;
        }

        /// <summary>
        /// Handles a pick from the category list: the chosen description fills the description
        /// entry and the list and its backdrop are hidden. A null selection does nothing.
        /// </summary>
        private void description_selectedchange(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                if (e.SelectedItem is category item)
                {
                    description.Text = item._description;
                }

                autoback1.IsVisible = false;
                AutoCompleteListView1.IsVisible = false;
            }
        }


        /// <summary>
        /// If a selection handler set forvisible to "false", this change came from code: the flag
        /// is reset and the lookup skipped once.
        /// </summary>
        private async void OnDescriptionTextChanged(object sender, TextChangedEventArgs e)
        {
            if (forvisible == "false")
            {
                forvisible = "true";
                return;
            }
            string searchText = description.Text;

            if (!string.IsNullOrEmpty(searchText))
            {
                autoback1.IsVisible = true;
                AutoCompleteListView1.IsVisible = true;
                try
                {
                    // The search is a prefix match through a bound parameter, so the typed text is
                    // never spliced into the SQL. The explicit IS NULL is needed because NULL <>
                    // 'cooked' is unknown in SQL, which would drop rows with no raw_type.
                    string query = "SELECT * FROM inventory_main WHERE description LIKE ? AND (raw_type <> 'cooked' OR raw_type IS NULL)";


                    // Several cache rows can share a description, so grouping keeps the first row
                    // of each and every category shows once.
                    var records = _sqLiteConnection.Query<inventory_main>(query, searchText + "%")
                                                   .GroupBy(record => record.description)
                                                   .Select(group => group.First())
                                                   .ToList();

                    if (records.Any())
                    {
                        var categoryItemsList = records.Select(r => new category
                        {
                            _description = r.description
                        }).ToList();

                        AutoCompleteListView1.ItemsSource = categoryItemsList;
                        AutoCompleteListView1.IsVisible = true;
                    }
                    else
                    {
                        // With no match, the three backdrops and this list are hidden, but
                        // AutoCompleteListView and AutoCompleteListView2 keep their own
                        // visibility.
                        AutoCompleteListView1.IsVisible = false;
                        autoback.IsVisible = false;
                        autoback1.IsVisible = false;
                        autoback2.IsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "OK");
                }
            }
            else
            {
                autoback1.IsVisible = false;
                AutoCompleteListView1.IsVisible = false;
            }

        }
        /// <summary>
        /// Searches the cache by item name, described2, as raw_name is typed, using the same prefix
        /// match and cooked filter as the category search. Unlike that search, it checks the skip
        /// flag only when the text is not empty.
        /// </summary>
        private async void OnDescription2TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = raw_name.Text;

            if (!string.IsNullOrEmpty(searchText))
            {
                if (forvisible == "false")
                {
                    forvisible = "true";
                    return;
                }

                autoback2.IsVisible = true;
                AutoCompleteListView2.IsVisible = true;
                try
                {

                    // The selling price shown in suggestions comes from the cache's officer
                    // column.
                    string query = "SELECT * FROM inventory_main WHERE description2 LIKE ? AND (raw_type <> 'cooked' OR raw_type IS NULL)";


                    var records = _sqLiteConnection.Query<inventory_main>(query, searchText + "%")
                                                   .GroupBy(record => record.description2)
                                                   .Select(group => group.First())
                                                   .ToList();

                    if (records.Any())
                    {


                        var categoryItemsList = records.Select(r => new maindescription
                        {
                            _description2 = r.description2,
                            _sellingprice = r.officer,
                            _description = r.description,
                            _barcode = r.barcode,
                            _merge_code = r.merge_code

                        }).ToList();

                        AutoCompleteListView2.ItemsSource = categoryItemsList;
                        AutoCompleteListView2.IsVisible = true;
                    }
                    else
                    {
                        autoback2.IsVisible = false;
                        AutoCompleteListView2.IsVisible = false;
                    }

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "OK");
                }

            }

        }
        /// <summary>
        /// Fills the entry from a cached item and stores its merge code in the shared
        /// CompanyInfoClass value that select_bundle_Clicked later shows. The item name gets a "
        /// (Pack)" suffix for the pack line.
        /// </summary>
        private void raw_name_selectedchange(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                if (e.SelectedItem is maindescription item)
                {
                    raw_name.Text = item._description2;
                    description2.Text = $"{item._description2} (Pack)";
                    // The flag is set just before description.Text is assigned, so the description
                    // search that this change triggers sees "false", resets it and skips the
                    // lookup.
                    forvisible = "false";
                    description.Text = item._description;
                    price.Text = item._sellingprice;
                    barcode.Text = item._barcode;
                    CompanyInfoClass.shared_merge_code = item._merge_code;

                }

                // Forces the flag back to "true" even when nothing used it, so the next typed
                // change searches normally.
                forvisible = "true";
                autoback2.IsVisible = false;
                AutoCompleteListView2.IsVisible = false;
            }
        }
        /// <summary>
        /// Fills every entry field from a server suggestion, then recomputes the unit total. The
        /// flag is set first so one text-change search triggered by these assignments skips itself.
        /// The server lookup fills only description2, costprice, price and barcode, so _category
        /// and _merge_code carry whatever SaleItem leaves in them.
        /// </summary>
        private async void OnAutoCompleteListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            forvisible = "false";
            if (e.SelectedItem != null)
            {
              
                // Copies the default quantity into the pack quantity before cost price changes, so
                // the awaited cal below has a number to multiply.
                unitqty.Text = qty.Text;

                var item = e.SelectedItem as SaleItem;
                description2.Text = $"{item._description2}( Pack)";
                raw_name.Text = item._description2;
                unitprice.Text = item._costprice;
                itemname.Text = item._description2;
                description.Text = item._category;
                barcode.Text = item._barcode;
                costprice.Text = item._costprice;
                price.Text = item._price;
                CompanyInfoClass.shared_merge_code = item._merge_code;

                autoback.IsVisible = false;
                AutoCompleteListView.IsVisible = false;
                // Awaited here, so a parse error in cal surfaces in this handler, unlike the
                // text-change handlers.
                await cal();

            }
        }
        /// <summary>
        /// A pick in the category list reloads the description cache from SQLite. As a side effect,
        /// AutoCompleteListView is rebound to an empty collection.
        /// </summary>
        private async void AutoCompleteListView1_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            await LoadDescriptionsAsync();
        }

     

        private void AutoCompleteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        /// <summary>
        /// Lets the user pick a photo and keeps it in _selectedImageFile. If the picker is
        /// cancelled it returns null, and the earlier selection is kept. Unsupported devices,
        /// denied permission and other errors each get their own alert.
        /// </summary>
        private async void btnAddImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                var file = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "Select item image"
                });

                if (file == null)
                {
                    return;
                }

                _selectedImageFile = file;
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Not Supported", "Photo picker is not supported on this device.", "OK");
            }
            catch (PermissionException)
            {
                await DisplayAlert("Permission", "Permission was denied.", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Shows the company id and the shared merge code in two alerts, one after the other, then
        /// opens bundle_list as a modal page.
        /// </summary>
        private async void select_bundle_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Error", CompanyInfoClass.companyxid_class, "OK");
            await DisplayAlert("Error", CompanyInfoClass.shared_merge_code, "OK");

            await Navigation.PushModalAsync(new bundle_list());
        }
    }
}
