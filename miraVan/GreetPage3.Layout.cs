/*
 * Builds the whole page in code: a title bar with caption and logo, then a five-row grid holding
 * an actions and sales-summary panel, an item list with a loading spinner, and a totals and
 * bottom-button panel that starts hidden, followed by an invisible block of helper fields. The
 * private fields keep references to the controls that the rest of the partial class reads or
 * updates.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using SQLite;

namespace miraVan
{
    public partial class GreetPage3 : ContentPage
    {
        private global::Xamarin.Forms.Button pay_later;
        private global::Xamarin.Forms.Label totalpaidtxt;
        private global::Xamarin.Forms.Label itemcount;
        private global::Xamarin.Forms.Button save_record;
        private global::Xamarin.Forms.Button save_record2;
        private global::Xamarin.Forms.Button save_record3;
        private global::Xamarin.Forms.Button post_sale;
        private global::Xamarin.Forms.ListView MyListView;
        private global::Xamarin.Forms.ActivityIndicator activ;
        private global::Xamarin.Forms.CheckBox uploadCheckbox;
        private global::Xamarin.Forms.Switch extraSwitch;
        private global::Xamarin.Forms.Label subtotal;
        private global::Xamarin.Forms.Label others;
        private global::Xamarin.Forms.Label total;
        private global::Xamarin.Forms.Button discount;
        private global::Xamarin.Forms.Frame MenuFrame;
        private global::Xamarin.Forms.Button block_page;
        private global::Xamarin.Forms.Button delete_all;
        private global::Xamarin.Forms.Entry printerNameEntry;
        private global::Xamarin.Forms.Label unitprice;
        private global::Xamarin.Forms.Label itemname;
        private global::Xamarin.Forms.Label username;
        private global::Xamarin.Forms.Label clientname;

        /// <summary>
        /// Every field above stays null until this method assigns it, so it must run before any of
        /// them is used. It also attaches all the click, toggle and tap handlers.
        /// </summary>
        private void InitializeComponent()
        {
            Color brandBlue = Color.FromRgb(52, 100, 164);
            Color lightBlue = Color.FromRgb(113, 147, 191);
            Color panelBackground = Color.FromRgb(235, 240, 246);
            Color separatorBlue = Color.FromRgb(183, 226, 243);
            Color darkGray = Color.FromRgb(80, 80, 80);

            BackgroundColor = brandBlue;

            // Title bar
            var titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 0, 0)
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });

            var titleLabel = new Label
            {
                Text = "Credit Reader Accounting Pro 2.1",
                TextColor = Color.White,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 0);
            titleGrid.Children.Add(titleLabel);

            var logoImage = new Image
            {
                Source = "tellerio_logo.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetRow(logoImage, 0);
            Grid.SetColumn(logoImage, 1);
            titleGrid.Children.Add(logoImage);

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            titleView.Children.Add(titleGrid);
            NavigationPage.SetTitleView(this, titleView);

            // Page body
            var rootLayout = new StackLayout
            {
                Margin = new Thickness(0),
                BackgroundColor = Color.FromRgb(245, 245, 245)
            };

            var mainGrid = new Grid { BackgroundColor = panelBackground };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.40, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.002, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.30, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.7, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Top panel with sales summary and actions
            var topPanel = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Color.White
            };
            Grid.SetRow(topPanel, 0);
            Grid.SetColumn(topPanel, 0);

            var optionsGrid = new Grid();
            Grid.SetRow(optionsGrid, 0);
            Grid.SetColumn(optionsGrid, 0);

            pay_later = new Button
            {
                Text = "More Options",
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Red,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 160,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetColumn(pay_later, 0);
            Grid.SetRow(pay_later, 0);
            pay_later.Clicked += pay_later_Clicked;
            optionsGrid.Children.Add(pay_later);
            topPanel.Children.Add(optionsGrid);

            var summaryGrid = new Grid
            {
                Padding = new Thickness(15),
                BackgroundColor = panelBackground
            };
            Grid.SetRow(summaryGrid, 1);
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            totalpaidtxt = new Label
            {
                Text = "Total Sales: 0.00",
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(totalpaidtxt, 0);
            summaryGrid.Children.Add(totalpaidtxt);

            itemcount = new Label
            {
                Text = "Profit: 0.00",
                TextColor = Color.Black,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(itemcount, 1);
            summaryGrid.Children.Add(itemcount);
            topPanel.Children.Add(summaryGrid);

            save_record = new Button
            {
                Text = "Save and Print",
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = brandBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 160,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetColumn(save_record, 0);
            Grid.SetRow(save_record, 1);
            topPanel.Children.Add(save_record);

            save_record2 = new Button
            {
                Margin = new Thickness(0, 0, 85, 0),
                Text = "SAVE",
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = lightBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 75,
                HeightRequest = 35,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetColumn(save_record2, 0);
            Grid.SetRow(save_record2, 1);
            save_record2.Clicked += save_record2_Clicked;
            topPanel.Children.Add(save_record2);

            save_record3 = new Button
            {
                Text = "VIEW",
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = lightBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 75,
                HeightRequest = 35,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetColumn(save_record3, 0);
            Grid.SetRow(save_record3, 1);
            save_record3.Clicked += save_record3_Clicked;
            topPanel.Children.Add(save_record3);

            post_sale = new Button
            {
                Text = "Pay Cash",
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = brandBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 160,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            post_sale.Clicked += PrintTextButton_Clicked;
            topPanel.Children.Add(post_sale);

            mainGrid.Children.Add(topPanel);

            // Item list
            var listGrid = new Grid();
            Grid.SetRow(listGrid, 3);

            MyListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None
            };
            MyListView.ItemTemplate = CreateInvoiceTemplate();
            listGrid.Children.Add(MyListView);

            activ = new ActivityIndicator
            {
                IsRunning = false,
                Color = Color.Blue,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 80,
                WidthRequest = 80
            };
            listGrid.Children.Add(activ);
            mainGrid.Children.Add(listGrid);

            // Totals and bottom actions
            var totalsGrid = new Grid
            {
                IsVisible = false,
                Background = new SolidColorBrush(Color.White)
            };
            Grid.SetRow(totalsGrid, 4);
            Grid.SetColumn(totalsGrid, 0);
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            var topSeparator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = separatorBlue
            };
            Grid.SetColumnSpan(topSeparator, 4);
            Grid.SetRow(topSeparator, 0);
            totalsGrid.Children.Add(topSeparator);

            var spacerBox = new BoxView { Margin = new Thickness(0, 0, 0, 0) };
            Grid.SetColumnSpan(spacerBox, 4);
            Grid.SetRow(spacerBox, 1);
            totalsGrid.Children.Add(spacerBox);

            uploadCheckbox = new CheckBox();
            uploadCheckbox.CheckedChanged += uploadCheckbox_CheckedChanged;
            Grid.SetColumn(uploadCheckbox, 0);
            Grid.SetRow(uploadCheckbox, 2);
            totalsGrid.Children.Add(uploadCheckbox);

            var syncLabel = new Label
            {
                Text = "Sync",
                Margin = new Thickness(-60, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(syncLabel, 1);
            Grid.SetRow(syncLabel, 2);
            totalsGrid.Children.Add(syncLabel);

            var extraOptionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5),
                Spacing = 15
            };
            Grid.SetColumnSpan(extraOptionLayout, 2);
            Grid.SetRow(extraOptionLayout, 3);

            var extraOptionLabel = new Label
            {
                Text = "Extra Option",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = 14,
                TextColor = Color.Gray
            };
            extraOptionLayout.Children.Add(extraOptionLabel);

            extraSwitch = new Switch
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            extraSwitch.Toggled += ExtraSwitch_Toggled;
            extraOptionLayout.Children.Add(extraSwitch);
            totalsGrid.Children.Add(extraOptionLayout);

            var subtotalImage = new Image
            {
                Source = "subtotal.png",
                HorizontalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(subtotalImage, 0);
            Grid.SetRow(subtotalImage, 2);
            totalsGrid.Children.Add(subtotalImage);

            var subtotalCaption = new Label
            {
                Text = "SUB TOTAL",
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = darkGray
            };
            Grid.SetColumn(subtotalCaption, 1);
            Grid.SetRow(subtotalCaption, 2);
            totalsGrid.Children.Add(subtotalCaption);

            subtotal = new Label
            {
                Text = "00.00",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = darkGray,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(subtotal, 2);
            Grid.SetRow(subtotal, 2);
            totalsGrid.Children.Add(subtotal);

            var vatImage = new Image
            {
                Source = "vat.png",
                HorizontalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(vatImage, 0);
            Grid.SetRow(vatImage, 3);
            totalsGrid.Children.Add(vatImage);

            var vatCaption = new Label
            {
                Text = "VAT (OTHERS) ",
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = darkGray
            };
            Grid.SetColumn(vatCaption, 1);
            Grid.SetRow(vatCaption, 3);
            totalsGrid.Children.Add(vatCaption);

            others = new Label
            {
                Text = "0.00",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = darkGray
            };
            Grid.SetColumn(others, 2);
            Grid.SetRow(others, 3);
            totalsGrid.Children.Add(others);

            var totalImage = new Image
            {
                Source = "total.png",
                HorizontalOptions = LayoutOptions.End,
                Aspect = Aspect.AspectFit
            };
            Grid.SetColumn(totalImage, 0);
            Grid.SetRow(totalImage, 4);
            totalsGrid.Children.Add(totalImage);

            var totalCaption = new Label
            {
                Text = "TOTAL",
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = darkGray
            };
            Grid.SetColumn(totalCaption, 1);
            Grid.SetRow(totalCaption, 4);
            totalsGrid.Children.Add(totalCaption);

            total = new Label
            {
                Text = "0.00",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = darkGray
            };
            Grid.SetColumn(total, 2);
            Grid.SetRow(total, 4);
            totalsGrid.Children.Add(total);

            var bottomSeparator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = separatorBlue
            };
            Grid.SetColumnSpan(bottomSeparator, 4);
            Grid.SetRow(bottomSeparator, 5);
            totalsGrid.Children.Add(bottomSeparator);

            var grayLine1 = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Gray
            };
            Grid.SetColumnSpan(grayLine1, 4);
            Grid.SetRow(grayLine1, 6);
            totalsGrid.Children.Add(grayLine1);

            var grayLine2 = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.Gray
            };
            Grid.SetColumnSpan(grayLine2, 4);
            Grid.SetRow(grayLine2, 7);
            totalsGrid.Children.Add(grayLine2);

            discount = new Button
            {
                Text = "Discount",
                BackgroundColor = Color.Red,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 20,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetRowSpan(discount, 26);
            Grid.SetColumn(discount, 2);
            discount.Clicked += discount_Clicked;
            totalsGrid.Children.Add(discount);

            MenuFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                CornerRadius = 5f,
                BackgroundColor = brandBlue,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(MenuFrame, 26);
            Grid.SetColumn(MenuFrame, 0);

            var menuGrid = new Grid
            {
                Padding = new Thickness(8),
                WidthRequest = 120,
                HeightRequest = 40
            };
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var menuTap = new TapGestureRecognizer();
            menuTap.Tapped += MenuButton_Tapped;
            menuGrid.GestureRecognizers.Add(menuTap);

            var menuIcon = new Image
            {
                Source = "delete.png",
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(menuIcon, 0);
            menuGrid.Children.Add(menuIcon);

            var menuLabel = new Label
            {
                Text = "MENU",
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(menuLabel, 1);
            menuGrid.Children.Add(menuLabel);

            MenuFrame.Content = menuGrid;
            totalsGrid.Children.Add(MenuFrame);

            block_page = new Button
            {
                Text = "Customer",
                BackgroundColor = brandBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 20,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetRowSpan(block_page, 26);
            Grid.SetColumn(block_page, 1);
            block_page.Clicked += customerlist_Clicked;
            totalsGrid.Children.Add(block_page);

            delete_all = new Button
            {
                Text = "New",
                BackgroundColor = brandBlue,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 10,
                HeightRequest = 40,
                CornerRadius = 5,
                BorderWidth = 0,
                BorderColor = Color.Transparent
            };
            Grid.SetRowSpan(delete_all, 26);
            Grid.SetColumn(delete_all, 3);
            delete_all.Clicked += ButtonDeleteAll_OnClicked;
            totalsGrid.Children.Add(delete_all);

            mainGrid.Children.Add(totalsGrid);
            rootLayout.Children.Add(mainGrid);

            // Hidden helper fields
            var hiddenLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            printerNameEntry = new Entry
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                IsReadOnly = true,
                Placeholder = "Please select printer."
            };
            hiddenLayout.Children.Add(printerNameEntry);

            unitprice = new Label { Text = "amount.", IsVisible = false };
            hiddenLayout.Children.Add(unitprice);

            itemname = new Label { Text = "amount.", IsVisible = false };
            hiddenLayout.Children.Add(itemname);

            username = new Label { Text = "Administrator", IsVisible = false };
            hiddenLayout.Children.Add(username);

            clientname = new Label { Text = "Administrator", IsVisible = false };
            hiddenLayout.Children.Add(clientname);

            rootLayout.Children.Add(hiddenLayout);

            Content = rootLayout;
        }
    }
}
