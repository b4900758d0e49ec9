/*
 * Lists rows of the local inventory_main table, filtered by the search box and ordered by
 * description2, and hands a tapped row back through the static
 * insert_inventory_class.description2. The list reloads on every appearance and every keystroke.
 * Each exit goes through Close, which pops the page from whichever stack holds it and only then
 * completes the optional TaskCompletionSource, so an awaiting opener resumes after the page is
 * gone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using miraVan.Classes;
using miraVan.Models;
using miraVan.SQLite;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    /// <summary>
    /// The item picker: lists the local items, and a pick leaves "name -|- price" in
    /// insert_inventory_class.description2 for the page that opened it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GreetPage2 : ContentPage
    {
        readonly SQLiteConnection _sqLiteConnection;
        readonly TaskCompletionSource<bool> _pageClosedTCS;

        public GreetPage2() : this(null)
        {
        }

        public GreetPage2(TaskCompletionSource<bool> pageClosedTCS)
        {
            InitializeComponent();
            _pageClosedTCS = pageClosedTCS;
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadItems();
        }

        void LoadItems()
        {
            var text = SearchEntry.Text?.Trim() ?? "";
            // The whole table is loaded before filtering. An empty search keeps every row;
            // otherwise a row stays if description2 contains the text in any case or barcode
            // equals it exactly, so "cola" finds "Diet COLA" but a barcode must be typed in full.
            ItemsListView.ItemsSource = _sqLiteConnection.Table<inventory_main>().ToList()
                .Where(x => text == "" || (x.description2 ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || x.barcode == text)
                .OrderBy(x => x.description2)
                .ToList();
        }

        void OnSearchTextChanged(object sender, TextChangedEventArgs e) => LoadItems();

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (inventory_main)e.Item;
            // The pick is written before closing so the shared value is already set when the
            // opener's await resumes.
            insert_inventory_class.description2 = item.description2 + " -|- " + item.officer;
            await Close(true);
        }

        async void OnEditClicked(object sender, EventArgs e)
        {
            var item = (inventory_main)((Button)sender).BindingContext;
            await Navigation.PushModalAsync(new ModernPopPage(item.description2 + " -|- " + item.officer, item.officer));
        }

        async void OnCloseClicked(object sender, EventArgs e) => await Close(false);

        protected override bool OnBackButtonPressed()
        {
            _ = Close(false);
            return true;
        }

        // Without a pick the shared value is "Search", which the caller reads as no selection.
        async Task Close(bool picked)
        {
            if (!picked)
                insert_inventory_class.description2 = "Search";
            if (Navigation.ModalStack.Contains(this))
                await Navigation.PopModalAsync(false);
            else
                await Navigation.PopAsync(false);
            // TrySetResult ignores a source that is already completed; the parameterless
            // constructor leaves no source to signal.
            _pageClosedTCS?.TrySetResult(picked);
        }
    }
}
