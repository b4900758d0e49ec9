/*
 * Runs a stock-entry form: an item is picked from server or local SQLite suggestions or typed in,
 * validated, and staged in local tables that feed MyListView. Posting sends each staged
 * pelvatra_acct_arrangement record to the server one at a time. Only after every record succeeds
 * does it run SaveAllToInventoryMain and then clear the staging tables. The string flag forvisible
 * lets a handler that fills text fields make the next description text-change skip its lookup. All
 * the methods share _sqLiteConnection, the save_table fields and one static HttpClient.
 */
namespace miraVan;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using miraVan.Classes;
using miraVan.Models;

using Newtonsoft.Json;

using SQLite;

using Xamarin.Essentials;
using Xamarin.Forms;

public partial class inventory
{
	/// <summary>
	/// One client is shared by every page instance for both the search GET and the record POSTs,
	/// instead of a new client per request.
	/// </summary>
	private static readonly HttpClient _inventoryHttpClient = new HttpClient();

	/// <summary>
	/// Copies the form's current fields into one staging record and inserts it on a thread-pool
	/// task so the SQLite write does not block the UI thread. A blank client name is replaced
	/// first, so customer_name and clientname both get "General Customer".
	/// </summary>
	public async Task SavePelvatra_Arrangement()
	{
		if (this.clientname.Text is "" or null)
		{
			this.clientname.Text = "General Customer";
		}

		// The expiry button keeps its caption "Expiry Date" until DoneExpiry_Clicked writes a date
		// onto it, so an untouched button stores an empty expiry string.
		var pelvatra_arrangement = new pelvatra_acct_arrangement
		{
			companyxid = CompanyInfoClass.companyxid_class,
			companyx = CompanyInfoClass.companyx_class,
			customer_name = clientname.Text,
			clientname = clientname.Text,
			ddate = EnterList_Class.currentDate,
			description = description.Text,
			description2 = description2.Text,
			invoiceno = EnterList_Class.invoiceno,
			account_type = "Account Payable",
			costprice = costprice.Text,
			price = price.Text,
			unitqty = unitqty.Text,
			barcode = barcode.Text,
			totalpayable = this.subtotal.Text,
			accounttype = "inventory",
			unittotal = this.unittotal.Text,
			expiryDate = btnExpiryDate.Text == "Expiry Date" ? "" : btnExpiryDate.Text
		};

		await Task.Run(() => _sqLiteConnection.Insert(pelvatra_arrangement));
	}

	/// <summary>
	/// Clears both staging tables without asking. If a delete throws, the exception is swallowed
	/// and the total labels and list are left unchanged.
	/// </summary>
	private void Deleteall()
	{
		try
		{
			_sqLiteConnection.DeleteAll<StaffTable>();
			_sqLiteConnection.DeleteAll<pelvatra_acct_arrangement>();

			this.total.Text = "00.00";
			this.subtotal.Text = "0.00";
			this.unittotal.Text = "0.00";
			RefreshListView();
		}
		catch (Exception) { }
	}

	public void ButtonDeleteAll_OnClicked(object sender, EventArgs e) => Deleteall();

	/// <summary>
	/// Searches the server by the typed name and binds the matches as SaleItem rows. Clearing the
	/// field hides the list and its backdrop.
	/// </summary>
	private async void OnSearchEntryTextChanged(object sender, TextChangedEventArgs e)
	{
		string searchText = this.EntryFullName.Text;
		if (!string.IsNullOrEmpty(searchText))
		{
			this.autoback.IsVisible = true;
			this.AutoCompleteListView.IsVisible = true;

			try
			{
				var httpClient = _inventoryHttpClient;
				// The term is escaped so spaces, '&' or '=' in a name cannot break the query
				// string.
				string apiUrl = CompanyInfoClass.ServerUrl("https://www.stock-service.example/searchinventory.ashx?term1=") + Uri.EscapeDataString(searchText);

				HttpResponseMessage response = await httpClient.GetAsync(apiUrl);

				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();

					// Deserialize the JSON response into a list of strings
					List<string> results = JsonConvert.DeserializeObject<List<string>>(json);

					if (results != null && results.Count > 0)
					{
						List<SaleItem> saleItems = new();

						// The reply is a flat list with four strings per item, in the order
						// description2, cost price, price, barcode. For example, 8 strings give
						// two items, read at i = 0 and i = 4.
						for (int i = 0; i < results.Count; i += 4)
						{
							var saleItem = new SaleItem
							{
								_description2 = results[i], // Description2
								_costprice = results[i + 1], // Costprice
								_barcode = results[i + 3], // Barcode
								_price = results[i + 2] // Price
							};

							saleItems.Add(saleItem);
						}

						// On an empty result or a failed status, the list stays visible with
						// whatever ItemsSource it had before.
						this.AutoCompleteListView.ItemsSource = saleItems;
						this.AutoCompleteListView.IsVisible = true;
						this.autoback.IsVisible = true;
					}
				}
			}
			catch (Exception ex)
			{
				// The handler is async void, so network and JSON errors are shown as an alert here
				// rather than thrown.
				await this.DisplayAlert("Error", ex.Message, "OK");
			}
		}
		else
		{
			this.autoback.IsVisible = false;
			this.AutoCompleteListView.IsVisible = false;
		}
	}

	private void CancelExpiry_Clicked(object sender, EventArgs e)
	{
		this.expiryPopup.IsVisible = false;
	}

	private void btnExpiryDate_Clicked(object sender, EventArgs e)
	{
		expiryPopup.IsVisible = true;
	}

	private void DoneExpiry_Clicked(object sender, EventArgs e)
	{
		// The chosen date is written onto the button in yyyy-MM-dd form, and that caption becomes
		// expiryDate in SavePelvatra_Arrangement.
		btnExpiryDate.Text = this.expiryDatePicker.Date.ToString("yyyy-MM-dd");
		this.expiryPopup.IsVisible = false;
	}

	/// <summary>
	/// Empties StaffTable and the arrangement table with SQL DELETE, running VACUUM after each to
	/// give back file space. Each empty table raises its own info alert, so two empty tables show
	/// two alerts.
	/// </summary>
	public async Task deletefromarrangement()
	{
		try
		{
			if (_sqLiteConnection.Table<StaffTable>().Count() > 0)
			{
				_sqLiteConnection.Execute("DELETE FROM StaffTable");

				_sqLiteConnection.Execute("VACUUM");
			}
			else
			{
				await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
			}

			if (_sqLiteConnection.Table<pelvatra_acct_arrangement>().Count() > 0)
			{
				// Delete all records from the arrangement table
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
	/// Same count-then-delete-then-VACUUM pattern as deletefromarrangement, applied to
	/// inventory_main.
	/// </summary>
	public async Task CountAndClearDatabaseAsync()
	{
		try
		{
			if (_sqLiteConnection.Table<inventory_main>().Count() > 0)
			{
				_sqLiteConnection.Execute("DELETE FROM inventory_main");

				// Optionally vacuum the database to reclaim space (for SQLite)

				_sqLiteConnection.Execute("VACUUM");
			}
			else
			{
				await Application.Current.MainPage.DisplayAlert("Info", "No records found in the database.", "OK");
			}
		}
		catch (Exception ex)
		{
			await Application.Current.MainPage.DisplayAlert("Error",
				"Error while counting or clearing the database: " + ex.Message, "OK");
		}
	}

	public async Task<bool> insertinventory()
	{
		// The indicator is switched off by the caller after posting, not here, so an early return
		// leaves it spinning only until the caller finishes. It answers whether every record posted.
		activ.IsRunning = true; // start the activity indicator

		// Retrieve the arrangement records from the database

		List<pelvatra_acct_arrangement> arrangementRecords =
			_sqLiteConnection.Table<pelvatra_acct_arrangement>().ToList();

		// Each record is copied into the shared save_table fields, then into an anonymous object
		// serialized as JSON. Every POST is awaited before the next record is sent.
		foreach (var record in arrangementRecords)
		{
			save_table.companyxid = record.companyxid;

			if (Salesinfo_class._customername is "" or null)
			{
				Salesinfo_class._customername = "General Customer";
			}

			// clientname is set again from the record further down, and that later value is the
			// one posted.
			save_table.clientname = Salesinfo_class._customername;

			// The record's date is sent as text in yyyy-MM-dd form.
			save_table.ddate = record.ddate.ToString("yyyy-MM-dd");
			save_table.description = record.description;
			save_table.description2 = record.description2;

			save_table.invoiceno = record.invoiceno; save_table.account_type = record.account_type;
			save_table.costprice = record.costprice;
			save_table.price = record.price;
			save_table.unitqty = record.unitqty; save_table.barcode = record.barcode;

			// An empty or null barcode is sent as the literal text "Barcode".
			if (save_table.barcode is "" or null)
			{
				save_table.barcode = "Barcode";
			}

			save_table.totalpayable = record.totalpayable;
			save_table.accounttype = record.accounttype; save_table.unittotal = record.unittotal;
			save_table.users = UserInfo_Class.username; save_table.companyx = record.companyx;
			save_table.companyxid = record.companyxid; save_table.clientname = record.clientname;
            save_table.expiryDate = record.expiryDate;

			try
			{
				// POST request
				var postdata = new
				{
					clientname = save_table.clientname,
					ddate = save_table.ddate,
					description = save_table.description,
					description2 = save_table.description2,
					invoiceno = save_table.invoiceno,
					account_type = save_table.account_type,
					costprice = save_table.costprice,
					price = save_table.price,
					unitqty = save_table.unitqty,
					barcode = save_table.barcode,
					totalpayable = save_table.totalpayable,
					accounttype = save_table.accounttype,
					unittotal = save_table.unittotal,
					users = save_table.users,
					companyx = save_table.companyx,
					companyxid = save_table.companyxid,
					exiryDate = save_table.expiryDate
				};

				var httpClient = _inventoryHttpClient;

				var content = new StringContent(JsonConvert.SerializeObject(postdata), Encoding.UTF8, "application/json");

				var response = await httpClient.PostAsync(Urlinv, content);

				if (!response.IsSuccessStatusCode)
				{
					// A failed status stops the loop at this record; records before it were
					// already posted and those after it are not sent, and the caller keeps the
					// local list.
					await this.DisplayAlert("Error", "Failed to post record: " + await response.Content.ReadAsStringAsync(), "OK");
					return false;
				}
			}
			catch (Exception x)
			{
				// An exception, such as a network failure, also stops the loop at this record and
				// returns false, with the same effect as a failed status.
				await this.DisplayAlert("ERROR LOG NP 500317", x.Message, "OK");
				return false;
			}
		}
		// Also true when there are no staged records, though the post button checks for an empty
		// list before calling this.
		return true;
	}

	/// <summary>
	/// On a tapped row, offers deletion. After confirmation it removes the StaffTable row, then the
	/// first arrangement record with the same description2 and the current invoice number, and
	/// lowers the subtotal by the row's amount.
	/// </summary>
	private async void MyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		if (e.SelectedItem == null)
		{
			return;
		}

		// Type cast the selected item to StaffTable
		var selectedItem = e.SelectedItem as StaffTable;

		if (selectedItem == null)
		{
			return;
		}

		string actionSheet = await this.DisplayActionSheet(
		 "Item Options",
		 "Cancel",
		 null,
		 "Delete Item");

		if (actionSheet == "Delete Item")
		{
			// Optionally show confirm dialog
			bool confirm = await this.DisplayAlert("Delete", "Delete " + selectedItem.description2 + " ?",
			 "Yes", "No");

			if (!confirm)
			{
				MyListView.SelectedItem = null;
				return;
			}

			try
			{
				// Delete from database using SQLite
				_sqLiteConnection.Delete(selectedItem);

				// Remove the matching arrangement record
				var match = _sqLiteConnection.Table<pelvatra_acct_arrangement>().FirstOrDefault(x =>
									 x.description2 == selectedItem.description2 &&
									 x.invoiceno == EnterList_Class.invoiceno);

				if (match != null)
				{
					_sqLiteConnection.Delete(match);
				}
				// Its amount comes off the totals.
				this.subtotal.Text = (double.Parse(this.subtotal.Text) - double.Parse(selectedItem.FullName.Substring(selectedItem.FullName.LastIndexOf('=') + 1))).ToString("N");
				this.total.Text = this.subtotal.Text;
				RefreshListView();
				await DisplayAlert("Deleted", "Item removed successfully", "OK");
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", ex.Message, "OK");
			}
		}
		// Clearing the selection lets the same row raise ItemSelected again on the next tap,
		// including after Cancel.
		this.MyListView.SelectedItem = null;
	}

	/// <summary>
	/// Copies cost and quantity into unitprice and qty before validating, so the unit-price check
	/// really tests the cost field. Fields are checked in the order quantity, name, unit price,
	/// cost, selling price, and the first empty one alerts and stops.
	/// </summary>
	private async void Button_Clicked(object sender, EventArgs e)
	{
		this.unitprice.Text = this.costprice.Text; this.qty.Text = this.unitqty.Text;

		if (string.IsNullOrWhiteSpace(unitqty.Text))
		{
			await DisplayAlert("Empty", "Add Quantity", "Okay");
			return;
		}
		if (string.IsNullOrWhiteSpace(this.description2.Text))
		{
			await DisplayAlert("Empty", "Add Item Name", "Okay");
			return;
		}

		if (string.IsNullOrWhiteSpace(this.unitprice.Text))
		{
			await DisplayAlert("Empty", "Add Unit Price", "Okay");
			return;
		}

		if (string.IsNullOrWhiteSpace(this.costprice.Text))
		{
			await DisplayAlert("Empty", "Add Cost Price", "Okay");
			return;
		}

		if (string.IsNullOrWhiteSpace(this.price.Text))
		{
			await DisplayAlert("Empty", "Add Selling Price", "Okay");
			return;
		}

		if (this.clientname.Text is "" or null)
		{
			this.clientname.Text = "General Vendor";
		}

		await Enterlist();
		// Resets the entry fields once the item has been added, ready for the next one.
		await cleartext();
	}

	public async Task cleartext()
	{
		description2.Text = "";
		costprice.Text = "";
		price.Text = "";
		barcode.Text = "";
		unitqty.Text = "";
		// qty restarts at "1", which OnAutoCompleteListViewItemSelected copies into unitqty when a
		// search result is picked.
		qty.Text = "1";
		EntryFullName.Text = "";
	}

	/// <summary>
	/// Sets unittotal to quantity times unit cost and keeps the raw product in fortotal. For
	/// example, 3 × 2.5 shows "7.50", and a negative input leaves the previous total in place.
	/// </summary>
	public async Task cal()
	{
		double quantity = double.Parse(unitqty.Text);
		double unitCost = double.Parse(costprice.Text);

		if (quantity >= 0 && unitCost >= 0)
		{
			this.fortotal = quantity * unitCost;
			this.unittotal.Text = this.fortotal.ToString("N");
		}
	}

	private void unitqty_TextChanged(object sender, TextChangedEventArgs e) => cal();

	private void costprice_TextChanged(object sender, TextChangedEventArgs e) => cal();

	/// <summary>
	/// Posting needs Internet access and at least one listed item before anything is sent.
	/// </summary>
	private async void Post_Inventory_Main_Clicked(object sender, EventArgs e)
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			await DisplayAlert("Error", "No internet connection available.", "OK");
			return;
		}

		if (this.MyListView.ItemsSource is null || this.MyListView.ItemsSource.Cast<object>().Count() == 0)
		{
			await DisplayAlert("Empty", "Add an Item", "Okay");
			return;
		}
		// Order matters: items are posted first, then copied into inventory_main, and only then is
		// the local list cleared, so a cleared list always follows a complete post.
		if (!await insertinventory())
		{
			// Stops the indicator here because insertinventory starts it but leaves it running.
			this.activ.IsRunning = false;
			return;
		}
		await SaveAllToInventoryMain();
		await deletefromarrangement();
		await this.DisplayAlert("Inventory", "Record added succefully", "Okay");
		this.activ.IsRunning = false;
	}

	/// <summary>
	/// Reads the distinct descriptions on a background task and binds the search list to an empty
	/// filtered collection.
	/// </summary>
	private async Task LoadDescriptionsAsync()
	{
		var distinctDescriptions = await Task.Run(() => _sqLiteConnection.Table<inventory_main>()
											   .Select(item => item.description)
											   .Distinct()
											   .ToList());

		_allDescriptions = new ObservableCollection<string>(distinctDescriptions);
		_filteredDescriptions = new ObservableCollection<string>();

		this.AutoCompleteListView.ItemsSource = this._filteredDescriptions;
	}

	//put this part for autocomplete entry
	private void description_selectedchange(object sender, SelectedItemChangedEventArgs e)
	{
		// Fills description from a picked category and hides the category suggestions whether or
		// not the cast succeeded.
		if (e.SelectedItem != null)
		{
			// Get the selected inventory
			var selectedCategory = e.SelectedItem as category;
			if (selectedCategory != null)
			{
				this.description.Text = selectedCategory._description;
			}
			this.autoback1.IsVisible = false;
			this.AutoCompleteListView1.IsVisible = false;
		}
	}   //put this part for autocomplete entry

	/// <summary>
	/// A "false" flag marks a text change made by code after a suggestion was picked. It is used up
	/// and reset to "true" without searching.
	/// </summary>
	private async void OnDescriptionTextChanged(object sender, TextChangedEventArgs e)
	{
		if (forvisible == "false")
		{
			forvisible = "true";
			return;
		}

		string searchText = this.description.Text;
		if (!string.IsNullOrEmpty(searchText))
		{
			this.autoback1.IsVisible = true;
			this.AutoCompleteListView1.IsVisible = true;
			try
			{
				// The trailing '%' makes this a prefix match, so "ri" finds "Rice". The NULL test
				// keeps rows with no raw_type, which a bare <> comparison would drop.
				var query = "SELECT * FROM inventory_main WHERE description LIKE ? AND (raw_type <> 'cooked' OR raw_type IS NULL)";
				// Grouping keeps the first row for each description, so every suggestion appears
				// once.
				List<inventory_main> data = _sqLiteConnection
					.Query<inventory_main>(query, searchText + "%")
					.GroupBy(record => record.description) // Group by the combined string
					.Select(group => group.First())         // Select the first record from each group
					.ToList();

				if (data.Any())
				{
					List<category> categories = data.Select(r => new category
					{
						_description = r.description // Ensure combined string is available
					}).ToList();

					this.AutoCompleteListView1.ItemsSource = categories; // Bind the combined string to the ListView
					this.AutoCompleteListView1.IsVisible = true;
				}
				else
				{
					// No matches hides all three backdrops, not only this list's.
					this.AutoCompleteListView1.IsVisible = false;
					this.autoback.IsVisible = false;
					this.autoback1.IsVisible = false;
					this.autoback2.IsVisible = false;
				}
			}
			catch (Exception ex)
			{
				await this.DisplayAlert("Error", ex.Message, "OK");
			}
		}
		else
		{
			this.autoback1.IsVisible = false;
			this.AutoCompleteListView1.IsVisible = false;
		}
	}

	/// <summary>
	/// Unlike the description handler, the flag is checked only when the text is non-empty, so
	/// clearing the field leaves the flag unchanged.
	/// </summary>
	private async void OnDescription2TextChanged(object sender, TextChangedEventArgs e)
	{
		string searchText = this.description2.Text;
		if (!string.IsNullOrEmpty(searchText))
		{
			if (forvisible == "false")
			{
				forvisible = "true";
				return;
			}
			this.autoback2.IsVisible = true;
			this.AutoCompleteListView2.IsVisible = true;

			try
			{
				var query = "SELECT * FROM inventory_main WHERE description2 LIKE ? AND (raw_type <> 'cooked' OR raw_type IS NULL)";
				List<inventory_main> data = _sqLiteConnection
					.Query<inventory_main>(query, searchText + "%")
					.GroupBy(record => record.description2) // Group by the combined string
					.Select(group => group.First())         // Select the first record from each group
					.ToList();

				if (data.Any())
				{
					// The suggested selling price comes from the officer column of inventory_main.
					List<maindescription> itemNames = data.Select(r => new maindescription
					{
						_description2 = r.description2, // Ensure combined string is available
                        _sellingprice = r.officer, // Ensure combined string is available
                        _description = r.description,
						_barcode = r.barcode
					}).ToList();

					this.AutoCompleteListView2.ItemsSource = itemNames; // Bind the combined string to the ListView
					this.AutoCompleteListView2.IsVisible = true;
				}
				else
				{
					this.autoback2.IsVisible = false;
					this.AutoCompleteListView2.IsVisible = false;
				}
			}
			catch (Exception ex)
			{
				await this.DisplayAlert("Error", ex.Message, "OK");
			}
		}
	}

	//put this part for autocomplete entry
	private void description2_selectedchange(object sender, SelectedItemChangedEventArgs e)
	{
		if (e.SelectedItem != null)
		{
			// Get the selected inventory
			var selectedItem = e.SelectedItem as maindescription;
			if (selectedItem != null)
			{
				this.description2.Text = selectedItem._description2;
				// Set just before description changes, so the description handler's next run skips
				// its category lookup.
				forvisible = "false";
				this.description.Text = selectedItem._description;
				this.price.Text = selectedItem._sellingprice;
				this.barcode.Text = selectedItem._barcode;
			}
			// Reset afterwards in case the description text did not change and the flag was never
			// used up.
			forvisible = "true";
			this.autoback2.IsVisible = false;
			this.AutoCompleteListView2.IsVisible = false;
		}
	}   //put this part for autocomplete entry

	private async void OnAutoCompleteListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		// Set before fields are filled, so the first description handler that runs after this
		// skips its lookup.
		forvisible = "false";
		// Check if the selected item is not null

		if (e.SelectedItem != null)
		{
			//need here to copy the qty of the search one
			unitqty.Text = qty.Text;
			var selectedInventoryName = e.SelectedItem as SaleItem;
			this.description2.Text = selectedInventoryName._description2;
			this.unitprice.Text = selectedInventoryName._costprice;
			this.itemname.Text = selectedInventoryName._description2; // details popup
			this.description.Text = selectedInventoryName._category;

			this.barcode.Text = selectedInventoryName._barcode;
			this.costprice.Text = selectedInventoryName._costprice;
			this.price.Text = selectedInventoryName._price;

			this.autoback.IsVisible = false;
			this.AutoCompleteListView.IsVisible = false;
			// Recomputes the line total from the copied quantity and cost price.
			await this.cal();
		}
	}

	/// <summary>
	/// Picking a category suggestion reloads the description cache for the main search list.
	/// </summary>
	private async void AutoCompleteListView1_ItemSelected(object sender, SelectedItemChangedEventArgs e) => await LoadDescriptionsAsync();

	private void AutoCompleteListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
	}

	/// <summary>
	/// Keeps the picked photo in _selectedImageFile. Cancelling returns null and leaves any earlier
	/// pick in place, and picker errors are shown as alerts.
	/// </summary>
	private async void btnAddImage_Clicked(object sender, EventArgs e)
	{
		try
		{
			var result = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
			{
				Title = "Select item image"
			});
			if (result is null)
			{
				return;
			}
			_selectedImageFile = result;
		}
		catch (FeatureNotSupportedException)
		{
			await this.DisplayAlert("Not Supported", "Photo picker is not supported on this device.", "OK");
		}
		catch (PermissionException)
		{
			await this.DisplayAlert("Permission", "Permission was denied.", "OK");
		}
		catch (Exception ex)
		{
			await this.DisplayAlert("Error", ex.Message, "OK");
		}
	}
}
