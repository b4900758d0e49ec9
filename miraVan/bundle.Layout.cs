/*
 * Builds the wholesale page in code: a three-row grid holding a fixed action bar, a scrolling
 * column of search, item detail and item list cards, and a totals footer, with handlers attached
 * as each control is made.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using miraVan.Models;
using SQLite;
using miraVan.Views;



namespace miraVan
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bundle : ContentPage
    {
        private global::Xamarin.Forms.Button save_record;
        private global::Xamarin.Forms.Button Post_Inventory_Main;
        private global::Xamarin.Forms.Button menu_click;
        private global::Xamarin.Forms.Entry qty;
        private global::miraVan.CustomEntry EntryFullName;
        private global::Xamarin.Forms.Grid autoback;
        private global::Xamarin.Forms.ListView AutoCompleteListView;
        private global::miraVan.CustomEntry3 raw_name;
        private global::Xamarin.Forms.Grid autoback2;
        private global::Xamarin.Forms.ListView AutoCompleteListView2;
        private global::miraVan.CustomEntry3 description;
        private global::Xamarin.Forms.Grid autoback1;
        private global::Xamarin.Forms.ListView AutoCompleteListView1;
        private global::Xamarin.Forms.Button select_bundle;
        private global::miraVan.CustomEntry3 description2;
        private global::Xamarin.Forms.Entry costprice;
        private global::Xamarin.Forms.Entry price;
        private global::Xamarin.Forms.Entry unitqty;
        private global::miraVan.CustomEntry3 barcode;
        private global::Xamarin.Forms.Label unittotal;
        private global::Xamarin.Forms.ListView MyListView;
        private global::Xamarin.Forms.Label subtotal;
        /// <summary>
        /// Added to mainGrid with no row, so it sits hidden in row 0; the footer shows subtotal
        /// instead.
        /// </summary>
        private global::Xamarin.Forms.Label total;
        /// <summary>
        /// Placed in row 1 over the scroll view, so the spinner centres on the content.
        /// </summary>
        private global::Xamarin.Forms.ActivityIndicator activ;
        private global::Xamarin.Forms.Entry printerNameEntry;
        private global::Xamarin.Forms.Label unitprice;
        private global::Xamarin.Forms.Label itemname;
        private global::Xamarin.Forms.Label username;
        private global::miraVan.CustomEntry clientname;
        /// <summary>
        /// Spans all three rows with a half-transparent black fill and is added last, so once made
        /// visible it covers and dims the whole page.
        /// </summary>
        private global::Xamarin.Forms.Grid expiryPopup;
        private global::Xamarin.Forms.DatePicker expiryDatePicker;

        private void InitializeComponent()
        {
            Color accent = Color.FromHex("#3464A4");
            Color hint = Color.FromHex("#9E9E9E");
            Color inputBackground = Color.FromHex("#FAFAFA");
            BoxView Divider() => new BoxView
            {
                HeightRequest = 1.2,
                BackgroundColor = Color.FromHex("#BDBDBD"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            BackgroundColor = Color.FromHex("#F5F5F5");

            // Title bar
            var titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 0, 0)
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var titleLabel = new Label
            {
                Text = "Wholesales Page",
                TextColor = Color.White,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            titleGrid.Children.Add(titleLabel, 0, 0);
            var logo = new Image
            {
                Source = "tellerio_logo.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            titleGrid.Children.Add(logo, 1, 0);
            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            titleView.Children.Add(titleGrid);
            NavigationPage.SetTitleView(this, titleView);

            // Page layout
            var mainGrid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Color.FromHex("#F5F5F5")
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Action buttons
            var actionBar = new Grid
            {
                Padding = new Thickness(12, 10),
                BackgroundColor = Color.White,
                ColumnSpacing = 10
            };
            actionBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            save_record = new Button
            {
                Text = "Save Record",
                BackgroundColor = Color.FromHex("#D32F2F"),
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 50,
                CornerRadius = 10,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            save_record.Clicked += Button_Clicked;
            actionBar.Children.Add(save_record, 0, 0);
            Post_Inventory_Main = new Button
            {
                Text = "Post Inventory",
                BackgroundColor = accent,
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 50,
                CornerRadius = 10,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Post_Inventory_Main.Clicked += Post_Inventory_Main_Clicked;
            actionBar.Children.Add(Post_Inventory_Main, 1, 0);
            mainGrid.Children.Add(actionBar, 0, 0);

            // Scrollable content
            var content = new StackLayout
            {
                Padding = new Thickness(10),
                Spacing = 12
            };
            var scroll = new ScrollView();

            // Search card
            var searchStack = new StackLayout { Spacing = 10 };
            var searchCard = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(12)
            };
            var searchGrid = new Grid { ColumnSpacing = 10 };
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            menu_click = new Button
            {
                Text = "≡",
                BackgroundColor = accent,
                TextColor = Color.White,
                FontSize = 18,
                HeightRequest = 48,
                WidthRequest = 48,
                CornerRadius = 10,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };
            menu_click.Clicked += menu_click_Clicked;
            searchGrid.Children.Add(menu_click, 0, 0);
            qty = new Entry
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Keyboard = Keyboard.Numeric,
                TextColor = Color.Black,
                Placeholder = "Qty",
                PlaceholderColor = hint,
                BackgroundColor = inputBackground,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center
            };
            searchGrid.Children.Add(qty, 1, 0);
            EntryFullName = new CustomEntry
            {
                Placeholder = "Search Global Record",
                PlaceholderColor = hint,
                BackgroundColor = inputBackground,
                TextColor = Color.Black,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center
            };
            EntryFullName.TextChanged += OnSearchEntryTextChanged;
            searchGrid.Children.Add(EntryFullName, 2, 0);
            searchStack.Children.Add(searchGrid);

            autoback = new Grid { IsVisible = false };
            AutoCompleteListView = new ListView
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 220
            };
            AutoCompleteListView.ItemSelected += OnAutoCompleteListViewItemSelected;
            var autoCompleteFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 2, 0, 0),
                Content = AutoCompleteListView
            };
            autoback.Children.Add(autoCompleteFrame);
            searchStack.Children.Add(autoback);
            searchCard.Content = searchStack;
            content.Children.Add(searchCard);

            // Details card
            var detailsStack = new StackLayout { Spacing = 16 };
            var detailsCard = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(14)
            };

            var rawNameStack = new StackLayout { Spacing = 2 };
            raw_name = new CustomEntry3
            {
                TextColor = Color.Black,
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "Retail Item Name",
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            raw_name.TextChanged += OnDescription2TextChanged;
            rawNameStack.Children.Add(raw_name);
            rawNameStack.Children.Add(Divider());
            detailsStack.Children.Add(rawNameStack);

            autoback2 = new Grid { IsVisible = false };
            AutoCompleteListView2 = new ListView
            {
                BackgroundColor = Color.LightSkyBlue,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HeightRequest = 220
            };
            AutoCompleteListView2.ItemSelected += raw_name_selectedchange;
            var rawNameFrame = new Frame
            {
                BackgroundColor = Color.LightSkyBlue,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0),
                Content = AutoCompleteListView2
            };
            autoback2.Children.Add(rawNameFrame);
            detailsStack.Children.Add(autoback2);

            var descriptionStack = new StackLayout { Spacing = 2 };
            description = new CustomEntry3
            {
                TextColor = Color.Black,
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "Category",
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            description.TextChanged += OnDescriptionTextChanged;
            descriptionStack.Children.Add(description);
            descriptionStack.Children.Add(Divider());
            detailsStack.Children.Add(descriptionStack);

            autoback1 = new Grid { IsVisible = false };
            AutoCompleteListView1 = new ListView
            {
                BackgroundColor = Color.LightSkyBlue,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HeightRequest = 220
            };
            AutoCompleteListView1.ItemSelected += description_selectedchange;
            var descriptionFrame = new Frame
            {
                BackgroundColor = Color.LightSkyBlue,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0),
                Content = AutoCompleteListView1
            };
            autoback1.Children.Add(descriptionFrame);
            detailsStack.Children.Add(autoback1);

            var bundleNameStack = new StackLayout { Spacing = 2 };
            var bundleNameGrid = new Grid { ColumnSpacing = 8 };
            bundleNameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            bundleNameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            select_bundle = new Button
            {
                Text = "≡",
                BackgroundColor = accent,
                TextColor = Color.White,
                FontSize = 18,
                HeightRequest = 48,
                WidthRequest = 48,
                CornerRadius = 10,
                VerticalOptions = LayoutOptions.Center
            };
            select_bundle.Clicked += select_bundle_Clicked;
            bundleNameGrid.Children.Add(select_bundle, 0, 0);
            description2 = new CustomEntry3
            {
                TextColor = Color.Black,
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "Bundle / Pack / Wholesales Name",
                PlaceholderColor = hint,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center
            };
            bundleNameGrid.Children.Add(description2, 1, 0);
            bundleNameStack.Children.Add(bundleNameGrid);
            bundleNameStack.Children.Add(Divider());
            detailsStack.Children.Add(bundleNameStack);

            var priceGrid = new Grid { ColumnSpacing = 18 };
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var costPriceStack = new StackLayout { Spacing = 2 };
            costprice = new Entry
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Cost Price",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            costprice.TextChanged += costprice_TextChanged;
            costPriceStack.Children.Add(costprice);
            priceGrid.Children.Add(costPriceStack, 0, 0);
            var priceStack = new StackLayout { Spacing = 2 };
            price = new Entry
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Selling Price",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            priceStack.Children.Add(price);
            priceGrid.Children.Add(priceStack, 1, 0);
            detailsStack.Children.Add(priceGrid);

            var packGrid = new Grid { ColumnSpacing = 18 };
            packGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            packGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var unitQtyStack = new StackLayout { Spacing = 2 };
            unitqty = new Entry
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Qty in Pack",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            unitqty.TextChanged += unitqty_TextChanged;
            unitQtyStack.Children.Add(unitqty);
            packGrid.Children.Add(unitQtyStack, 0, 0);
            var barcodeStack = new StackLayout { Spacing = 2 };
            barcode = new CustomEntry3
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Barcode",
                BackgroundColor = Color.Transparent,
                PlaceholderColor = hint,
                HeightRequest = 48
            };
            barcodeStack.Children.Add(barcode);
            barcodeStack.Children.Add(Divider());
            packGrid.Children.Add(barcodeStack, 1, 0);
            detailsStack.Children.Add(packGrid);

            unittotal = new Label
            {
                Text = "Unit Total: 0.00",
                TextColor = Color.FromHex("#222222"),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 8, 0, 0)
            };
            detailsStack.Children.Add(unittotal);
            detailsCard.Content = detailsStack;
            content.Children.Add(detailsCard);

            // Item list card
            var itemsStack = new StackLayout { Spacing = 8 };
            var itemsCard = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(12)
            };
            itemsStack.Children.Add(new Label
            {
                Text = "Item List",
                TextColor = Color.Black,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            });
            MyListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 260
            };
            MyListView.ItemSelected += MyListView_ItemSelected;
            itemsStack.Children.Add(MyListView);
            itemsCard.Content = itemsStack;
            content.Children.Add(itemsCard);

            content.Children.Add(new BoxView { HeightRequest = 16, Opacity = 0 });
            scroll.Content = content;
            mainGrid.Children.Add(scroll, 0, 1);

            // Totals footer
            var footer = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 0,
                HasShadow = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0)
            };
            var totalGrid = new Grid { ColumnSpacing = 10 };
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            totalGrid.Children.Add(new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Source = "subtotal.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            }, 0, 0);
            totalGrid.Children.Add(new Label
            {
                Text = "TOTAL",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#505050")
            }, 1, 0);
            subtotal = new Label
            {
                Text = "00.00",
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#505050"),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End
            };
            totalGrid.Children.Add(subtotal, 2, 0);
            footer.Content = totalGrid;
            mainGrid.Children.Add(footer, 0, 2);

            total = new Label
            {
                IsVisible = false,
                Text = "00.00"
            };
            mainGrid.Children.Add(total);

            activ = new ActivityIndicator
            {
                IsRunning = false,
                Color = Color.Blue,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 70,
                WidthRequest = 70
            };
            mainGrid.Children.Add(activ, 0, 1);

            // Hidden working values
            var hiddenStack = new StackLayout { IsVisible = false };
            printerNameEntry = new Entry
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                IsReadOnly = true,
                Placeholder = "Please select printer."
            };
            printerNameEntry.TextChanged += OnTextChanged;
            hiddenStack.Children.Add(printerNameEntry);
            unitprice = new Label
            {
                Text = "amount.",
                IsVisible = false
            };
            hiddenStack.Children.Add(unitprice);
            itemname = new Label
            {
                Text = "amount.",
                IsVisible = false
            };
            hiddenStack.Children.Add(itemname);
            username = new Label
            {
                IsVisible = false,
                Text = "Administrator"
            };
            hiddenStack.Children.Add(username);
            clientname = new CustomEntry { IsVisible = false };
            hiddenStack.Children.Add(clientname);
            mainGrid.Children.Add(hiddenStack);

            // Expiry date popup
            expiryPopup = new Grid
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgba(0, 0, 0, 128)
            };
            Grid.SetRowSpan(expiryPopup, 3);
            var popupFrame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 15,
                Padding = new Thickness(20),
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var popupStack = new StackLayout { Spacing = 20 };
            popupStack.Children.Add(new Label
            {
                Text = "Select Expiry Date",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            });
            expiryDatePicker = new DatePicker
            {
                Format = "dd/MM/yyyy",
                MinimumDate = DateTime.Today
            };
            popupStack.Children.Add(expiryDatePicker);
            var popupButtons = new Grid { ColumnSpacing = 10 };
            popupButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            popupButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var cancelButton = new Button
            {
                Text = "Cancel",
                BackgroundColor = Color.FromHex("#E5E7EB"),
                TextColor = Color.Black
            };
            cancelButton.Clicked += CancelExpiry_Clicked;
            popupButtons.Children.Add(cancelButton, 0, 0);
            var doneButton = new Button
            {
                Text = "Done",
                BackgroundColor = accent,
                TextColor = Color.White
            };
            doneButton.Clicked += DoneExpiry_Clicked;
            popupButtons.Children.Add(doneButton, 1, 0);
            popupStack.Children.Add(popupButtons);
            popupFrame.Content = popupStack;
            expiryPopup.Children.Add(popupFrame);
            mainGrid.Children.Add(expiryPopup);

            // Item templates
            AutoCompleteListView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            AutoCompleteListView2.ItemTemplate = new DataTemplate(LoadDataTemplate);
            AutoCompleteListView1.ItemTemplate = new DataTemplate(LoadDataTemplate2);
            MyListView.ItemTemplate = new DataTemplate(LoadDataTemplate3);

            Content = mainGrid;
        }
    }
}
