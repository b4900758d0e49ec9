/*
 * Builds the inventory page's controls in code: a title view, then a three-row grid with save and
 * post buttons on top, a scrolling body of search, item-detail and item-list cards, and a footer
 * showing the total. Each named control is held in a field so handlers such as Button_Clicked can
 * read and change it. The suggestion lists, their wrapper grids and the expiry popup all start
 * hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace miraVan {

    public partial class inventory : global::Xamarin.Forms.ContentPage {
        private global::Xamarin.Forms.Button save_record;
        
        private global::Xamarin.Forms.Button Post_Inventory_Main;
        
        private global::Xamarin.Forms.Button menu_click;
        
        private global::Xamarin.Forms.Entry qty;
        
        private global::miraVan.CustomEntry EntryFullName;
        
        /// <summary>
        /// Hidden wrapper for the search suggestions; this grid and AutoCompleteListView both start
        /// invisible, so both must be shown.
        /// </summary>
        private global::Xamarin.Forms.Grid autoback;
        
        private global::Xamarin.Forms.ListView AutoCompleteListView;
        
        private global::Xamarin.Forms.Grid autoback2;
        
        private global::Xamarin.Forms.ListView AutoCompleteListView2;
        
        /// <summary>
        /// Its suggestion list uses the same "_description2" template as the search list, while the
        /// category list uses the default template.
        /// </summary>
        private global::miraVan.CustomEntry3 description2;
        
        private global::Xamarin.Forms.Grid autoback1;
        
        private global::Xamarin.Forms.ListView AutoCompleteListView1;
        
        private global::miraVan.CustomEntry3 description;
        
        private global::Xamarin.Forms.Entry costprice;
        
        private global::Xamarin.Forms.Entry price;
        
        private global::Xamarin.Forms.Entry unitqty;
        
        private global::miraVan.CustomEntry3 barcode;
        
        private global::Xamarin.Forms.Image itemImagePreview;
        
        private global::Xamarin.Forms.Button btnAddImage;
        
        private global::Xamarin.Forms.Button btnExpiryDate;
        
        private global::Xamarin.Forms.Label unittotal;
        
        private global::Xamarin.Forms.ListView MyListView;
        
        private global::Xamarin.Forms.Label subtotal;
        
        private global::Xamarin.Forms.Label total;
        
        private global::Xamarin.Forms.ActivityIndicator activ;
        
        private global::Xamarin.Forms.Entry printerNameEntry;
        
        private global::Xamarin.Forms.Label unitprice;
        
        private global::Xamarin.Forms.Label itemname;
        
        private global::Xamarin.Forms.Label username;
        
        private global::miraVan.CustomEntry clientname;
        
        /// <summary>
        /// Spans all three rows with a half-transparent backdrop, and is added after the other
        /// children so it draws on top.
        /// </summary>
        private global::Xamarin.Forms.Grid expiryPopup;
        
        /// <summary>
        /// MinimumDate is fixed to today when the page is built.
        /// </summary>
        private global::Xamarin.Forms.DatePicker expiryDatePicker;

        private void InitializeComponent() {
            BackgroundColor = Color.FromHex("#F5F5F5");

            // Navigation bar title
            var title_row = new Grid {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 0, 0),
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var titleLabel = new Label {
                Text = "Credit Reader Accounting",
                TextColor = Color.White,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            title_row.Children.Add(titleLabel, 0, 0);
            var logo = new Image {
                Source = ImageSource.FromFile("tellerio_logo.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            title_row.Children.Add(logo, 1, 0);
            var toolbar_layout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            toolbar_layout.Children.Add(title_row);
            NavigationPage.SetTitleView(this, toolbar_layout);

            var mainGrid = new Grid {
                RowSpacing = 0,
                BackgroundColor = Color.FromHex("#F5F5F5"),
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Save / post buttons
            var action_buttons = new Grid {
                Padding = new Thickness(12, 10),
                BackgroundColor = Color.White,
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            save_record = new Button {
                StyleId = "save_record",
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
            save_record.Clicked += this.Button_Clicked;
            action_buttons.Children.Add(save_record, 0, 0);
            Post_Inventory_Main = new Button {
                StyleId = "Post_Inventory_Main",
                Text = "Post Inventory",
                BackgroundColor = Color.FromHex("#3464A4"),
                TextColor = Color.White,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 50,
                CornerRadius = 10,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Post_Inventory_Main.Clicked += this.Post_Inventory_Main_Clicked;
            action_buttons.Children.Add(Post_Inventory_Main, 1, 0);
            mainGrid.Children.Add(action_buttons, 0, 0);

            var innerGridRowStack = new StackLayout { Padding = new Thickness(10), Spacing = 12 };
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            // Search card
            var searchStack = new StackLayout { Spacing = 10 };
            var searchFrame = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(12)
            };
            var search_row = new Grid {
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = new GridLength(75) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            menu_click = new Button {
                StyleId = "menu_click",
                Text = "≡",
                BackgroundColor = Color.FromHex("#3464A4"),
                TextColor = Color.White,
                FontSize = 18,
                HeightRequest = 48,
                WidthRequest = 48,
                CornerRadius = 10,
                BorderWidth = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };
            menu_click.Clicked += this.menu_click_Clicked;
            search_row.Children.Add(menu_click, 0, 0);
            qty = new Entry {
                StyleId = "qty",
                HorizontalTextAlignment = TextAlignment.Center,
                Keyboard = Keyboard.Numeric,
                TextColor = Color.Black,
                Placeholder = "Qty",
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center
            };
            search_row.Children.Add(qty, 1, 0);
            EntryFullName = new CustomEntry {
                StyleId = "EntryFullName",
                Placeholder = "Search Global Record",
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                TextColor = Color.Black,
                HeightRequest = 48,
                VerticalOptions = LayoutOptions.Center
            };
            EntryFullName.TextChanged += this.OnSearchEntryTextChanged;
            search_row.Children.Add(EntryFullName, 2, 0);
            searchStack.Children.Add(search_row);

            autoback = new Grid { StyleId = "autoback", IsVisible = false };
            var searchSuggestionsFrame = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 2, 0, 0)
            };
            AutoCompleteListView = new ListView {
                StyleId = "AutoCompleteListView",
                BackgroundColor = Color.White,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 220
            };
            AutoCompleteListView.ItemSelected += this.OnAutoCompleteListViewItemSelected;
            AutoCompleteListView.ItemTemplate = CreateDescriptionTemplate("_description2");
            searchSuggestionsFrame.Content = AutoCompleteListView;
            autoback.Children.Add(searchSuggestionsFrame);
            searchStack.Children.Add(autoback);
            searchFrame.Content = searchStack;
            innerGridRowStack.Children.Add(searchFrame);

            // Item details card
            var itemFrame = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(14)
            };
            var itemNameStack = new StackLayout { Spacing = 16 };

            var descriptStack2 = new StackLayout { Spacing = 2 };
            description2 = new CustomEntry3 {
                StyleId = "description2",
                TextColor = Color.Black,
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "Enter Item Name",
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            description2.TextChanged += this.OnDescription2TextChanged;
            descriptStack2.Children.Add(description2);
            descriptStack2.Children.Add(new BoxView {
                HeightRequest = 1.2,
                BackgroundColor = Color.FromHex("#BDBDBD"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            itemNameStack.Children.Add(descriptStack2);

            autoback2 = new Grid { StyleId = "autoback2", IsVisible = false };
            var itemNameSuggestionsFrame = new Frame {
                BackgroundColor = Color.LightSkyBlue,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0)
            };
            AutoCompleteListView2 = new ListView {
                StyleId = "AutoCompleteListView2",
                BackgroundColor = Color.LightSkyBlue,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HeightRequest = 220
            };
            AutoCompleteListView2.ItemSelected += this.description2_selectedchange;
            var itemNameTemplate = CreateDescriptionTemplate("_description2");
            AutoCompleteListView2.ItemTemplate = itemNameTemplate;
            itemNameSuggestionsFrame.Content = AutoCompleteListView2;
            autoback2.Children.Add(itemNameSuggestionsFrame);
            itemNameStack.Children.Add(autoback2);

            var categoryStack = new StackLayout { Spacing = 2 };
            description = new CustomEntry3 {
                StyleId = "description",
                TextColor = Color.Black,
                FontSize = 18,
                BackgroundColor = Color.Transparent,
                Placeholder = "Category",
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            description.TextChanged += this.OnDescriptionTextChanged;
            categoryStack.Children.Add(description);
            categoryStack.Children.Add(new BoxView {
                HeightRequest = 1.2,
                BackgroundColor = Color.FromHex("#BDBDBD"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            itemNameStack.Children.Add(categoryStack);

            autoback1 = new Grid { StyleId = "autoback1", IsVisible = false };
            var categorySuggestionsFrame = new Frame {
                BackgroundColor = Color.LightSkyBlue,
                CornerRadius = 10,
                HasShadow = true,
                Padding = new Thickness(0)
            };
            AutoCompleteListView1 = new ListView {
                StyleId = "AutoCompleteListView1",
                BackgroundColor = Color.LightSkyBlue,
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HeightRequest = 220
            };
            AutoCompleteListView1.ItemSelected += this.description_selectedchange;
            var categoryTemplate = CreateDescriptionTemplate();
            AutoCompleteListView1.ItemTemplate = categoryTemplate;
            categorySuggestionsFrame.Content = AutoCompleteListView1;
            autoback1.Children.Add(categorySuggestionsFrame);
            itemNameStack.Children.Add(autoback1);

            var priceRow = new Grid {
                ColumnSpacing = 18,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var costpriceStack = new StackLayout { Spacing = 2 };
            costprice = new Entry {
                StyleId = "costprice",
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Cost Price",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            costprice.TextChanged += this.costprice_TextChanged;
            costpriceStack.Children.Add(costprice);
            priceRow.Children.Add(costpriceStack, 0, 0);
            var priceStack = new StackLayout { Spacing = 2 };
            price = new Entry {
                StyleId = "price",
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Selling Price",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            priceStack.Children.Add(price);
            priceRow.Children.Add(priceStack, 1, 0);
            itemNameStack.Children.Add(priceRow);

            var qtyBarcodeRow = new Grid {
                ColumnSpacing = 18,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var unitqtyStack = new StackLayout { Spacing = 2 };
            unitqty = new Entry {
                StyleId = "unitqty",
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Unit Qty",
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            unitqty.TextChanged += this.unitqty_TextChanged;
            unitqtyStack.Children.Add(unitqty);
            qtyBarcodeRow.Children.Add(unitqtyStack, 0, 0);
            var barcodeStack = new StackLayout { Spacing = 2 };
            barcode = new CustomEntry3 {
                StyleId = "barcode",
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Placeholder = "Barcode",
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromHex("#9E9E9E"),
                HeightRequest = 48
            };
            barcodeStack.Children.Add(barcode);
            barcodeStack.Children.Add(new BoxView {
                HeightRequest = 1.2,
                BackgroundColor = Color.FromHex("#BDBDBD"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            qtyBarcodeRow.Children.Add(barcodeStack, 1, 0);
            itemNameStack.Children.Add(qtyBarcodeRow);

            var itemOtherDetailsButtons = new StackLayout { Spacing = 8, Margin = new Thickness(0, 6, 0, 0) };
            itemOtherDetailsButtons.Children.Add(new Label {
                Text = "Item Image",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#444444")
            });
            var buttonWrapperFrame = new Frame {
                BackgroundColor = Color.FromHex("#FAFAFA"),
                BorderColor = Color.FromHex("#D9D9D9"),
                CornerRadius = 10,
                Padding = new Thickness(10),
                HasShadow = false
            };
            var itemImageButtonRow = new StackLayout { Spacing = 10, HorizontalOptions = LayoutOptions.Center };
            itemImagePreview = new Image {
                StyleId = "itemImagePreview",
                Source = ImageSource.FromFile("image_placeholder.png"),
                HeightRequest = 20,
                WidthRequest = 40,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            itemImageButtonRow.Children.Add(itemImagePreview);
            var itemImageButtonRow_grid = new Grid {
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            btnAddImage = new Button {
                StyleId = "btnAddImage",
                Text = "Add Image",
                BackgroundColor = Color.FromHex("#3464A4"),
                TextColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 44,
                CornerRadius = 8,
                BorderWidth = 0
            };
            itemImageButtonRow_grid.Children.Add(btnAddImage, 0, 0);
            btnExpiryDate = new Button {
                StyleId = "btnExpiryDate",
                Text = "Expiry Date",
                BackgroundColor = Color.FromHex("#EEEEEE"),
                TextColor = Color.FromHex("#333333"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 44,
                CornerRadius = 8,
                BorderWidth = 0
            };
            btnExpiryDate.Clicked += this.btnExpiryDate_Clicked;
            itemImageButtonRow_grid.Children.Add(btnExpiryDate, 1, 0);
            itemImageButtonRow.Children.Add(itemImageButtonRow_grid);
            buttonWrapperFrame.Content = itemImageButtonRow;
            itemOtherDetailsButtons.Children.Add(buttonWrapperFrame);
            itemNameStack.Children.Add(itemOtherDetailsButtons);

            unittotal = new Label {
                StyleId = "unittotal",
                Text = "Unit Total: 0.00",
                TextColor = Color.FromHex("#222222"),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 8, 0, 0)
            };
            itemNameStack.Children.Add(unittotal);
            itemFrame.Content = itemNameStack;
            innerGridRowStack.Children.Add(itemFrame);

            // Item list card
            var itemListFrame = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 12,
                HasShadow = true,
                Padding = new Thickness(12)
            };
            var itemListStack = new StackLayout { Spacing = 8 };
            itemListStack.Children.Add(new Label {
                Text = "Item List",
                TextColor = Color.Black,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            });
            MyListView = new ListView {
                StyleId = "MyListView",
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 260
            };
            MyListView.ItemSelected += this.MyListView_ItemSelected;
            MyListView.ItemTemplate = CreatePersonTemplate();
            itemListStack.Children.Add(MyListView);
            itemListFrame.Content = itemListStack;
            innerGridRowStack.Children.Add(itemListFrame);

            innerGridRowStack.Children.Add(new BoxView { HeightRequest = 16, Opacity = 0 });
            scrollView.Content = innerGridRowStack;
            mainGrid.Children.Add(scrollView);

            // Footer with the total
            var footerFrame = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 0,
                HasShadow = true,
                Padding = new Thickness(10),
                Margin = new Thickness(0)
            };
            Grid.SetRow(footerFrame, 2);
            var gridfooter = new Grid {
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            gridfooter.Children.Add(new Image {
                HeightRequest = 24,
                WidthRequest = 24,
                Source = ImageSource.FromFile("subtotal.png"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            }, 0, 0);
            gridfooter.Children.Add(new Label {
                Text = "TOTAL",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#505050")
            }, 1, 0);
            subtotal = new Label {
                StyleId = "subtotal",
                Text = "00.00",
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#505050"),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End
            };
            gridfooter.Children.Add(subtotal, 2, 0);
            footerFrame.Content = gridfooter;
            mainGrid.Children.Add(footerFrame);

            total = new Label { StyleId = "total", IsVisible = false, Text = "00.00" };
            mainGrid.Children.Add(total);

            activ = new ActivityIndicator {
                StyleId = "activ",
                IsRunning = false,
                Color = Color.Blue,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 70,
                WidthRequest = 70
            };
            Grid.SetRow(activ, 1);
            mainGrid.Children.Add(activ);

            // Hidden printer and session fields
            var printerStuff = new StackLayout { IsVisible = false };
            printerNameEntry = new Entry {
                StyleId = "printerNameEntry",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start,
                IsReadOnly = true,
                Placeholder = "Please select printer."
            };
            printerNameEntry.TextChanged += this.OnTextChanged;
            printerStuff.Children.Add(printerNameEntry);
            unitprice = new Label { StyleId = "unitprice", Text = "amount.", IsVisible = false };
            printerStuff.Children.Add(unitprice);
            itemname = new Label { StyleId = "itemname", Text = "amount.", IsVisible = false };
            printerStuff.Children.Add(itemname);
            username = new Label { StyleId = "username", IsVisible = false, Text = "Administrator" };
            printerStuff.Children.Add(username);
            clientname = new CustomEntry { StyleId = "clientname", IsVisible = false };
            printerStuff.Children.Add(clientname);
            mainGrid.Children.Add(printerStuff);

            // Expiry date popup
            expiryPopup = new Grid {
                StyleId = "expiryPopup",
                IsVisible = false,
                BackgroundColor = Color.FromHex("#80000000")
            };
            Grid.SetRowSpan(expiryPopup, 3);
            var frameExpiry = new Frame {
                BackgroundColor = Color.White,
                CornerRadius = 15,
                Padding = new Thickness(20),
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var contentStack = new StackLayout { Spacing = 20 };
            contentStack.Children.Add(new Label {
                Text = "Select Expiry Date",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            });
            expiryDatePicker = new DatePicker {
                StyleId = "expiryDatePicker",
                Format = "dd/MM/yyyy",
                MinimumDate = DateTime.Today
            };
            contentStack.Children.Add(expiryDatePicker);
            var buttonRow = new Grid {
                ColumnSpacing = 10,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var btnCancelExpiry = new Button {
                Text = "Cancel",
                BackgroundColor = Color.FromHex("#E5E7EB"),
                TextColor = Color.Black
            };
            btnCancelExpiry.Clicked += this.CancelExpiry_Clicked;
            buttonRow.Children.Add(btnCancelExpiry, 0, 0);
            var btnDoneExpiry = new Button {
                Text = "Done",
                BackgroundColor = Color.FromHex("#3464A4"),
                TextColor = Color.White
            };
            btnDoneExpiry.Clicked += this.DoneExpiry_Clicked;
            buttonRow.Children.Add(btnDoneExpiry, 1, 0);
            contentStack.Children.Add(buttonRow);
            frameExpiry.Content = contentStack;
            expiryPopup.Children.Add(frameExpiry);
            mainGrid.Children.Add(expiryPopup);

            Content = mainGrid;
        }
    }
}
