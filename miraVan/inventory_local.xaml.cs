/*
 * Shows inventory rows from a local SQLite table in a list and filters them as the user types. The
 * constructor gets the connection through DependencyService and loads once, and OnAppearing
 * reloads each time the page shows. Search filters the cached list in memory, so it only sees rows
 * from the last load.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Models;
using miraVan.SQLite;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class inventory_local : ContentPage
    {
        private readonly global::SQLite.SQLiteConnection _sqLiteConnection;
        private System.Collections.Generic.List<inventory_main> _allInventory;

        public inventory_local()
        {
            InitializeComponent();

            _sqLiteConnection = DependencyService
                .Get<iSQLite>()
                .GetConnection();

            LoadInventory();
        }

        public void LoadInventory()
        {
            try
            {
                // Newest serial first; the list is kept in _allInventory so searching needs no
                // further database reads.
                _allInventory = _sqLiteConnection
                    .Table<inventory_main>()
                    .OrderByDescending(x => x.sn)
                    .ToList();

                InventoryListView.ItemsSource = _allInventory;
            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, "OK");
            }
        }
        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Both keyword and fields are lowercased, so matching ignores case.
                string keyword = e.NewTextValue?.ToLower();

                // Empty or whitespace text restores the full cached list.
                if (string.IsNullOrWhiteSpace(keyword))
                {
                    InventoryListView.ItemsSource = _allInventory;
                    return;
                }

                var query = _allInventory.Where(x =>
                    (x.description2 != null &&
                     x.description2.ToLower().Contains(keyword))
                    ||
                    (x.unityqty.ToString().Contains(keyword))
                    ||
                    (x.officer != null &&
                     x.officer.ToLower().Contains(keyword))
                    ||
                    (x.barcode != null &&
                     x.barcode.ToLower().Contains(keyword))
                ).ToList();

                InventoryListView.ItemsSource = query;
            }
            catch (Exception ex)
            {
                DisplayAlert("Search Error", ex.Message, "OK");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The constructor also loads, so the first display reads the table twice.
            LoadInventory();
        }
    }
}
