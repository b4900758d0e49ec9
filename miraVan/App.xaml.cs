/*
 * Loads the app's XAML, makes sure each model table exists in the SQLite database supplied by the
 * platform, and then shows a GreetPage inside a NavigationPage.
 */
using miraVan.SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
           
            // Tables are created before the first page is built.
            CreateTable();
            MainPage = new NavigationPage(new GreetPage());
        }

        void CreateTable()
        {
            // The connection comes from the platform implementation registered with
            // DependencyService.
            var conDB = DependencyService.Get<iSQLite>().GetConnection();

            // CreateTable only creates a table when it is missing, so existing rows survive each
            // start.
            conDB.CreateTable<Models.inventory_main>();
            conDB.CreateTable<Models.StaffTable>();
            conDB.CreateTable<Models.StaffTable_save>();
            conDB.CreateTable<Models.companyinfo>();
            conDB.CreateTable<Models.DeviceInfo>();
            conDB.CreateTable<Models.userinfo>();
            conDB.CreateTable<Models.PrinterTable>();
            conDB.CreateTable<Models.pelvatra_acct_arrangement>();
            conDB.CreateTable<Models.pelvatra_acct_arrangement2>();
            conDB.CreateTable<Models.pelvatra_acct_arrangement_save>();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
