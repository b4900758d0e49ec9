/*
 * Shows the app's main menu. When the page is built, it copies the first stored user row and the
 * first stored company row from SQLite into the static holders UserInfo_Class and
 * CompanyInfoClass. Pages opened from this menu are created after that, so they can read those
 * holders. The *_Tapped handlers flash their frame gray for 100 ms, restore the #f0f0f0
 * background, and then open a page, some on the navigation stack and some modally. The Navigate*
 * handlers open pages directly, with no flash.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miraVan.Models;

namespace miraVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        List<string> nameSuggestions;
        private readonly global::SQLite.SQLiteConnection _sqLiteConnection;

        public MenuPage()
        {
            // InitializeComponent builds the XAML tree, which creates the named frames that the
            // tap handlers recolour.
            InitializeComponent();

            _sqLiteConnection = DependencyService.Get<SQLite.iSQLite>().GetConnection();
            // Both loads run here, before any handler can fire, so every page pushed from this
            // menu sees the static holders already filled.
            LoadUser();
            LoadCompanyInfo();
        }
        /// <summary>
        /// Generic handler whose target is the Button's CommandParameter, which must be a Page type
        /// with a public parameterless constructor. If the sender is not a Button or the parameter
        /// is not a Type, nothing happens. A Type that is not a Page makes the cast throw.
        /// </summary>
        async void NavigateToPage(object sender, EventArgs e)
        {
            var button = sender as Button;
            var pageType = button?.CommandParameter as Type;

            if (pageType != null)
            {
                var page = (Page)Activator.CreateInstance(pageType);
                await Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Only the first row counts. If the table is empty, the static fields keep whatever values
        /// they held before. Null columns are stored as empty strings.
        /// </summary>
        void LoadUser()
        {
            // ToList loads every row of the table, even though only the first one is used.
            var _userinfo = DependencyService.Get<SQLite.iSQLite>().GetConnection().Table<userinfo>().ToList();

            if (_userinfo.Any())
            {
                var item = _userinfo.First();

                UserInfo_Class.username = item.username ?? "";
                UserInfo_Class.password = item.password ?? "";
            }
        }
        /// <summary>
        /// Follows the same first-row, null-to-empty pattern as LoadUser, filling the five
        /// CompanyInfoClass fields.
        /// </summary>
        void LoadCompanyInfo()
        {
            var _companyinfo = DependencyService.Get<SQLite.iSQLite>().GetConnection().Table<companyinfo>().ToList();

            if (_companyinfo.Any())
            {
                var item = _companyinfo.First();

                CompanyInfoClass.companyxid_class = item.companyxid ?? "";
                CompanyInfoClass.companyx_class = item.companyx ?? "";
                CompanyInfoClass.address_class = item.address ?? "";
                CompanyInfoClass.telephone_class = item.telephone ?? "";
                CompanyInfoClass.email_class = item.email ?? "";
            }
        }
        /// <summary>
        /// Tap feedback: the frame turns LightGray, and the 100 ms await lets that colour render
        /// before it reverts. The page push therefore starts about 100 ms after the tap.
        /// </summary>
        async void NewSales_Tapped(object sender, EventArgs e)
        {
            NewSalesFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            NewSalesFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new GreetPage());

        }
        async void Payment_Tapped(object sender, EventArgs e)
        {
            PaymentFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            PaymentFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new Payment());
        }
        /// <summary>
        /// Pay_later opens modally, outside the navigation stack. Payment and the other stack pages
        /// are pushed normally instead.
        /// </summary>
        async void PayLater_Tapped(object sender, EventArgs e)
        {

            PayLaterFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            PayLaterFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushModalAsync(new Pay_later());
        }
        async void SalesList_Tapped(object sender, EventArgs e)
        {
            SalesListFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            SalesListFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new sales_list());

        }
        /// <summary>
        /// The tap opens inventory_recall modally, while NavigateToEditItem pushes the same page
        /// type onto the stack.
        /// </summary>
        async void EditItem_Tapped(object sender, EventArgs e)
        {
            EditItemFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            EditItemFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushModalAsync(new inventory_recall());

        }
        async void Discount_Tapped(object sender, EventArgs e)
        {
            DiscountFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            DiscountFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushModalAsync(new Discount());
        }
        async void StockList_Tapped(object sender, EventArgs e)
        {
            StockListFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            StockListFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new Stock_List());
        }
        async void Inventory_Tapped(object sender, EventArgs e)
        {
            InventoryFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            InventoryFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new inventory());
        }
        async void Company_Tapped(object sender, EventArgs e)
        {
            CompanyFrame.BackgroundColor = Color.LightGray;
            await System.Threading.Tasks.Task.Delay(100);
            CompanyFrame.BackgroundColor = Color.FromHex("#f0f0f0");

            await Navigation.PushAsync(new CompanyInfo());
        }
        /// <summary>
        /// login_main is wrapped in its own NavigationPage, so the modally shown login flow has a
        /// navigation stack of its own.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NavigationPage(new login_main()));

        }

        /// <summary>
        /// Each button handler creates a fresh page instance on every click, so no page state
        /// carries over between visits.
        /// </summary>
        async void NavigateToNewSales(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GreetPage());
        }
        async void NavigateToNewSalesBox(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GreetPage2());
        }

        async void NavigateToSaveList(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Save_List());
        }

        /// <summary>
        /// Reverse sales opens the same GreetPage as new sales.
        /// </summary>
        async void NavigateToReverseSales(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GreetPage());
        }

        async void NavigateToSalesList(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new sales_list());
        }

        async void NavigateToEditItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new inventory_recall());
        }

        async void NavigateToDiscount(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Discount());
        }

        async void NavigateToCompanyInfo(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CompanyInfo());
        }

        async void NavigateToNewInventory(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new inventory());
        }

        async void NavigateToInventoryList(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Stock_List());
        }

        async void NavigateToPayment(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Payment());
        }
    }
}
