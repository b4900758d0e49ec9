/*
 * Shows every row of the StaffTable_save SQLite table in a list view and lets the user clear that
 * table. The constructor gets the connection once from the dependency service, and both loading
 * and deleting share it. The list is rebuilt each time the page appears and again after a delete,
 * so it matches the table after those events. A second button closes the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using miraVan.Models;
using miraVan.SQLite;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffTableSavePage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor. Reads and the delete both go through this one connection.
        /// </summary>
        private readonly SQLiteConnection _sqLiteConnection;

        public StaffTableSavePage()
        {
            InitializeComponent();

            // Get the SQLite connection
            _sqLiteConnection = DependencyService.Get<iSQLite>().GetConnection();
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading here rather than in the constructor also refreshes the list when the user
            // comes back to the page.
            LoadStaffTableSaveRecords();
        }

        private void LoadStaffTableSaveRecords()
        {

            // Retrieve all records from the StaffTable_save table

            var staffTableSaveRecords = _sqLiteConnection.Table<StaffTable_save>().ToList();
            // Assigns a whole new list, so the view shows the table as it is right now without
            // tracking changes item by item.
            StaffTableSaveListView.ItemsSource = staffTableSaveRecords;
        }



        public async Task Deletesavetable()
        {
            
            try
            {
                
                // DeleteAll runs off the UI thread; the list is reloaded afterwards.
                await Task.Run(() => {_sqLiteConnection.DeleteAll<StaffTable_save>();   }  );
                LoadStaffTableSaveRecords();
            }
            catch (Exception ex)
            {
                // If the delete throws, the reload above is skipped and the list keeps its old
                // rows.
                Console.WriteLine("Error while deleting records: " + ex.Message);
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {

            // If any modal page is open, the top modal page is popped. Otherwise the top page of
            // the navigation stack is popped.
            if (Navigation.ModalStack.Any())
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
           await  Deletesavetable();
        }
    }
}
