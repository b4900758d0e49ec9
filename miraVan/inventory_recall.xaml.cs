/*
 * Shows a stored sale record and lets the user delete it on the server by its invoice number. The
 * constructor reads the company id from the local SQLite companyinfo table into shared static
 * state and copies the shared sale values into the page's labels. The Delete button awaits
 * deletebyinvoice, which sends an HTTP GET carrying the company id and invoice number and reports
 * the outcome in an alert, then closes the modal page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using SQLite;
using miraVan.Models;
using miraVan.SQLite;

namespace miraVan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class inventory_recall : ContentPage
	{
		
		private readonly SQLiteConnection _sqLiteConnection;
		ObservableCollection<string> listItemNames = new ObservableCollection<string>();
		List<string> nameSuggestions;

		public inventory_recall()
		{
			InitializeComponent();
			// The connection must be set before LoadCompanyInfo runs, because that method reads
			// the companyinfo table through it.
			_sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
			LoadCompanyInfo();
		
			
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
		}

		public void LoadCompanyInfo()
		{
			var info = _sqLiteConnection.Table<companyinfo>().ToList();
			// Only the first row is used, and a null id becomes an empty string, so
			// deletebyinvoice later skips the request instead of sending it.
			if (info.Any())
			{
				CompanyInfoClass.companyxid_class = info.First().companyxid ?? "";
			}

			description2.Text = Classes.Salesinfo_class.description2;
			invoiceno.Text = Classes.Salesinfo_class._invoiceno;
			ddate.Text = Classes.Salesinfo_class.date;
			quantity.Text = Classes.Salesinfo_class.quantity;
		}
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


		private async void menu_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		private async void Delete_Clicked(object sender, EventArgs e)
		{
			await deletebyinvoice();
			// The page closes after the delete attempt whatever its result, and only once the
			// result alert has been dismissed.
			await Navigation.PopModalAsync();
		}

		public async Task deletebyinvoice()
		{
			activ.IsRunning = true;
			string companyxid = CompanyInfoClass.companyxid_class;
			string inv = Classes.Salesinfo_class._invoiceno;
			// Without a company id no request is made and no alert is shown.
			if (!String.IsNullOrEmpty(companyxid))
			{
				HttpClient client = new HttpClient();
				// Only the invoice number is URL-escaped, and a null invoice number is sent as
				// empty.
				var url = CompanyInfoClass.ServerUrl("https://www.inventory-service.example/delete_inventory.ashx?term1=") + companyxid + "&term2=" + Uri.EscapeDataString(inv ?? "");
				try
				{
					var response = await client.GetAsync(url);
					// Any non-success status shows the vendor error code, while thrown exceptions
					// show their own message.
					if ((response != null) && ((response.IsSuccessStatusCode)))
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


	}
}
