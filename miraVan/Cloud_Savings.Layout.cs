/*
 * Builds the sale page in code. It wires button, checkbox and switch events to handlers, lays a
 * hidden suggestion list over the item list, and puts the totals panel and hidden helper labels
 * below.
 */
using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace miraVan
{
	public partial class Cloud_Savings : ContentPage
	{
		private Button pay_later;
		private Button save_record;
		private Button save_record2;
		private Button save_record3;
		private Button post_sale;
		private Button minusButton;
		private CustomEntry qty;
		private Button menu_click;
		private Button EntryFullName;
		private ListView MyListView;
		private ListView AutoCompleteListView;
		private CheckBox uploadCheckbox;
		private Switch extraSwitch;
		private Label subtotal;
		private Label others;
		private Label total;
		private Button discount;
		private Frame MenuFrame;
		private Button block_page;
		private Button delete_all;
		private ActivityIndicator activ;
		private Entry printerNameEntry;
		private Label unitprice;
		private Label itemname;
		private Label username;
		private Label clientname;

		/// <summary>
		/// Every field above stays null until this runs. It creates each one and registers it under
		/// its own name, so FindByName lookups on the page resolve to these instances.
		/// </summary>
		private void InitializeComponent()
		{
			var columnDefinition1 = new ColumnDefinition();
			var columnDefinition2 = new ColumnDefinition();
			var label1 = new Label();
			var image1 = new Image();
			var grid1 = new Grid();
			var stackLayout1 = new StackLayout();
			var rowDefinition1 = new RowDefinition();
			var rowDefinition2 = new RowDefinition();
			var rowDefinition3 = new RowDefinition();
			var rowDefinition4 = new RowDefinition();
			var rowDefinition5 = new RowDefinition();
			var columnDefinition3 = new ColumnDefinition();
			pay_later = new Button();
			var grid3 = new Grid();
			save_record = new Button();
			save_record2 = new Button();
			save_record3 = new Button();
			post_sale = new Button();
			var grid2 = new Grid();
			var rowDefinition6 = new RowDefinition();
			var rowDefinition7 = new RowDefinition();
			var rowDefinition8 = new RowDefinition();
			var rowDefinition9 = new RowDefinition();
			var columnDefinition4 = new ColumnDefinition();
			var columnDefinition5 = new ColumnDefinition();
			var columnDefinition6 = new ColumnDefinition();
			var columnDefinition7 = new ColumnDefinition();
			minusButton = new Button();
			qty = new miraVan.CustomEntry();
			menu_click = new Button();
			EntryFullName = new Button();
			var grid4 = new Grid();
			var dataTemplate1 = CreateCardPairTemplate();
			MyListView = new ListView();
			var grid5 = new Grid();
			var dataTemplate2 = CreateTextTemplate();
			AutoCompleteListView = new ListView();
			var grid6 = new Grid();
			var relativeLayout1 = new RelativeLayout();
			var rowDefinition10 = new RowDefinition();
			var rowDefinition11 = new RowDefinition();
			var rowDefinition12 = new RowDefinition();
			var rowDefinition13 = new RowDefinition();
			var rowDefinition14 = new RowDefinition();
			var rowDefinition15 = new RowDefinition();
			var rowDefinition16 = new RowDefinition();
			var rowDefinition17 = new RowDefinition();
			var rowDefinition18 = new RowDefinition();
			var rowDefinition19 = new RowDefinition();
			var boxView1 = new BoxView();
			var boxView2 = new BoxView();
			uploadCheckbox = new CheckBox();
			var label2 = new Label();
			var label3 = new Label();
			extraSwitch = new Switch();
			var stackLayout2 = new StackLayout();
			var image2 = new Image();
			var label4 = new Label();
			subtotal = new Label();
			var image3 = new Image();
			var label5 = new Label();
			others = new Label();
			var image4 = new Image();
			var label6 = new Label();
			total = new Label();
			var boxView3 = new BoxView();
			var boxView4 = new BoxView();
			var boxView5 = new BoxView();
			discount = new Button();
			var columnDefinition8 = new ColumnDefinition();
			var columnDefinition9 = new ColumnDefinition();
			var tapGestureRecognizer = new TapGestureRecognizer();
			var image5 = new Image();
			var label7 = new Label();
			var grid7 = new Grid();
			MenuFrame = new Frame();
			block_page = new Button();
			delete_all = new Button();
			var grid8 = new Grid();
			activ = new ActivityIndicator();
			var grid9 = new Grid();
			printerNameEntry = new Entry();
			unitprice = new Label();
			itemname = new Label();
			username = new Label();
			clientname = new Label();
			var stackLayout3 = new StackLayout();
			var stackLayout4 = new StackLayout();

			// Set properties, fields, bindings, resources, etc.

			this.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			stackLayout1.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

			stackLayout1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);

			grid1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);

			grid1.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid1.SetValue(View.MarginProperty, new Thickness(20.0, 0.0, 0.0, 0.0));

			columnDefinition1.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
			((DefinitionCollection<ColumnDefinition>)grid1.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition1);

			columnDefinition2.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.2*"));
			((DefinitionCollection<ColumnDefinition>)grid1.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition2);

			label1.SetValue(Grid.RowProperty, 0);

			label1.SetValue(Grid.ColumnProperty, 0);

			label1.SetValue(Label.TextProperty, "Credit Reader Accounting Pro 2.1");

			label1.SetValue(Label.TextColorProperty, Color.White);

			label1.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("12"));

			label1.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			label1.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);

			grid1.Children.Add(label1);

			image1.SetValue(Grid.RowProperty, 0);

			image1.SetValue(Grid.ColumnProperty, 1);

			image1.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("tellerio_logo.png"));

			image1.SetValue(Image.AspectProperty, Aspect.AspectFit);

			image1.SetValue(VisualElement.HeightRequestProperty, 30.0);

			image1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);

			image1.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);

			image1.SetValue(VisualElement.WidthRequestProperty, 30.0);

			image1.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			grid1.Children.Add(image1);

			stackLayout1.Children.Add(grid1);

			this.SetValue(NavigationPage.TitleViewProperty, stackLayout1);

			stackLayout4.SetValue(View.MarginProperty, new Thickness(0.0));

			stackLayout4.SetValue(VisualElement.BackgroundColorProperty, new Color(0.9607843160629272, 0.9607843160629272, 0.9607843160629272, 1.0));

			grid9.SetValue(VisualElement.BackgroundColorProperty, new Color(0.9215686321258545, 0.9411764740943909, 0.9647058844566345, 1.0));

			rowDefinition1.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.40*"));
			((DefinitionCollection<RowDefinition>)grid9.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition1);

			rowDefinition2.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.002*"));
			((DefinitionCollection<RowDefinition>)grid9.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition2);

			rowDefinition3.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.30*"));
			((DefinitionCollection<RowDefinition>)grid9.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition3);

			rowDefinition4.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
			((DefinitionCollection<RowDefinition>)grid9.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition4);

			rowDefinition5.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0.7*"));
			((DefinitionCollection<RowDefinition>)grid9.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition5);

			columnDefinition3.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
			((DefinitionCollection<ColumnDefinition>)grid9.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition3);

			grid2.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0));

			grid2.SetValue(Grid.RowProperty, 0);

			grid2.SetValue(Grid.ColumnProperty, 0);

			grid2.SetValue(VisualElement.BackgroundColorProperty, Color.White);

			grid3.SetValue(Grid.RowProperty, 0);

			grid3.SetValue(Grid.ColumnProperty, 0);

			pay_later.SetValue(Grid.ColumnProperty, 0);

			pay_later.SetValue(Grid.RowProperty, 0);

			pay_later.SetValue(Button.TextProperty, "More Options");

			pay_later.Clicked += pay_later_Clicked;

			pay_later.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);

			pay_later.SetValue(VisualElement.BackgroundColorProperty, Color.Red);

			pay_later.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			pay_later.SetValue(Button.TextColorProperty, Color.White);

			pay_later.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("16"));

			pay_later.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			pay_later.SetValue(VisualElement.WidthRequestProperty, 160.0);

			pay_later.SetValue(VisualElement.HeightRequestProperty, 40.0);

			pay_later.SetValue(Button.CornerRadiusProperty, 5);

			pay_later.SetValue(Button.BorderWidthProperty, 0.0);

			pay_later.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid3.Children.Add(pay_later);

			grid2.Children.Add(grid3);

			save_record.SetValue(Grid.ColumnProperty, 0);

			save_record.SetValue(Grid.RowProperty, 1);

			save_record.SetValue(Button.TextProperty, "Save and Print");

			save_record.Clicked += save_record_Clicked;

			save_record.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);

			save_record.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			save_record.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			save_record.SetValue(Button.TextColorProperty, Color.White);

			save_record.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("16"));

			save_record.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			save_record.SetValue(VisualElement.WidthRequestProperty, 160.0);

			save_record.SetValue(VisualElement.HeightRequestProperty, 40.0);

			save_record.SetValue(Button.CornerRadiusProperty, 5);

			save_record.SetValue(Button.BorderWidthProperty, 0.0);

			save_record.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid2.Children.Add(save_record);

			save_record2.SetValue(Grid.ColumnProperty, 0);

			save_record2.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 85.0, 0.0));

			save_record2.SetValue(Grid.RowProperty, 1);

			save_record2.SetValue(Button.TextProperty, "SAVE");

			save_record2.Clicked += save_record2_Clicked;

			save_record2.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			save_record2.SetValue(VisualElement.BackgroundColorProperty, new Color(0.4431372582912445, 0.5764706134796143, 0.7490196228027344, 1.0));

			save_record2.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			save_record2.SetValue(Button.TextColorProperty, Color.White);

			save_record2.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			save_record2.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			save_record2.SetValue(VisualElement.WidthRequestProperty, 75.0);

			save_record2.SetValue(VisualElement.HeightRequestProperty, 35.0);

			save_record2.SetValue(Button.CornerRadiusProperty, 5);

			save_record2.SetValue(Button.BorderWidthProperty, 0.0);

			save_record2.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid2.Children.Add(save_record2);

			save_record3.SetValue(Grid.ColumnProperty, 0);

			save_record3.SetValue(Grid.RowProperty, 1);

			save_record3.SetValue(Button.TextProperty, "VIEW");

			save_record3.Clicked += save_record3_Clicked;

			save_record3.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			save_record3.SetValue(VisualElement.BackgroundColorProperty, new Color(0.4431372582912445, 0.5764706134796143, 0.7490196228027344, 1.0));

			save_record3.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			save_record3.SetValue(Button.TextColorProperty, Color.White);

			save_record3.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			save_record3.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			save_record3.SetValue(VisualElement.WidthRequestProperty, 75.0);

			save_record3.SetValue(VisualElement.HeightRequestProperty, 35.0);

			save_record3.SetValue(Button.CornerRadiusProperty, 5);

			save_record3.SetValue(Button.BorderWidthProperty, 0.0);

			save_record3.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid2.Children.Add(save_record3);

			post_sale.SetValue(Button.TextProperty, "Pay Cash");

			post_sale.Clicked += PrintTextButton_Clicked;

			post_sale.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			post_sale.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			post_sale.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			post_sale.SetValue(Button.TextColorProperty, Color.White);

			post_sale.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("16"));

			post_sale.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			post_sale.SetValue(VisualElement.WidthRequestProperty, 160.0);

			post_sale.SetValue(VisualElement.HeightRequestProperty, 40.0);

			post_sale.SetValue(Button.CornerRadiusProperty, 5);

			post_sale.SetValue(Button.BorderWidthProperty, 0.0);

			post_sale.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid2.Children.Add(post_sale);

			grid9.Children.Add(grid2);

			grid4.SetValue(Grid.RowProperty, 2);

			grid4.SetValue(Grid.ColumnProperty, 0);

			grid4.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0, 0.0, 0.0, 0.0));

			grid4.SetValue(VisualElement.BackgroundColorProperty, new Color(0.9215686321258545, 0.9411764740943909, 0.9647058844566345, 1.0));

			rowDefinition6.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("70"));
			((DefinitionCollection<RowDefinition>)grid4.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition6);

			rowDefinition7.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("70"));
			((DefinitionCollection<RowDefinition>)grid4.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition7);

			rowDefinition8.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("70"));
			((DefinitionCollection<RowDefinition>)grid4.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition8);

			rowDefinition9.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("70"));
			((DefinitionCollection<RowDefinition>)grid4.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition9);

			columnDefinition4.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("50"));
			((DefinitionCollection<ColumnDefinition>)grid4.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition4);

			columnDefinition5.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("50"));
			((DefinitionCollection<ColumnDefinition>)grid4.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition5);

			columnDefinition6.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("50"));
			((DefinitionCollection<ColumnDefinition>)grid4.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition6);

			columnDefinition7.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("*"));
			((DefinitionCollection<ColumnDefinition>)grid4.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition7);

			minusButton.SetValue(Grid.RowProperty, 0);

			minusButton.SetValue(Grid.ColumnProperty, 0);

			minusButton.SetValue(Button.TextProperty, "-");

			minusButton.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("30"));

			minusButton.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			minusButton.SetValue(VisualElement.WidthRequestProperty, 50.0);

			minusButton.SetValue(VisualElement.HeightRequestProperty, 70.0);

			minusButton.SetValue(Button.CornerRadiusProperty, 5);

			minusButton.SetValue(Button.BorderColorProperty, Color.White);

			minusButton.Clicked += minusButton_Clicked;

			minusButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);

			minusButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid4.Children.Add(minusButton);

			qty.SetValue(Grid.RowProperty, 0);

			qty.SetValue(Grid.ColumnProperty, 1);

			qty.SetValue(Entry.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			qty.SetValue(Entry.TextColorProperty, Color.Gray);

			qty.SetValue(Entry.PlaceholderProperty, "Qty");

			qty.SetValue(Entry.PlaceholderColorProperty, Color.Gray);

			qty.SetValue(VisualElement.BackgroundColorProperty, Color.White);
			grid4.Children.Add(qty);

			menu_click.SetValue(Grid.RowProperty, 0);

			menu_click.SetValue(Grid.ColumnProperty, 2);

			menu_click.SetValue(Button.TextProperty, "+");

			menu_click.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("30"));

			menu_click.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			menu_click.SetValue(VisualElement.WidthRequestProperty, 50.0);

			menu_click.SetValue(VisualElement.HeightRequestProperty, 70.0);

			menu_click.SetValue(Button.CornerRadiusProperty, 5);

			menu_click.SetValue(Button.BorderColorProperty, Color.White);

			menu_click.Clicked += plusButton_Clicked;

			menu_click.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);

			menu_click.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid4.Children.Add(menu_click);

			EntryFullName.SetValue(Grid.RowProperty, 0);

			EntryFullName.SetValue(Grid.ColumnProperty, 3);

			EntryFullName.SetValue(Button.TextProperty, "Search");

			EntryFullName.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("30"));

			EntryFullName.SetValue(VisualElement.HeightRequestProperty, 70.0);

			EntryFullName.SetValue(Button.TextColorProperty, Color.White);

			EntryFullName.SetValue(Button.BorderColorProperty, Color.White);

			EntryFullName.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			EntryFullName.SetValue(Button.BorderWidthProperty, 1.0);

			EntryFullName.SetValue(Button.CornerRadiusProperty, 5);

			EntryFullName.Clicked += EntryFullName_Clicked;

			EntryFullName.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);

			EntryFullName.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid4.Children.Add(EntryFullName);

			grid9.Children.Add(grid4);

			relativeLayout1.SetValue(Grid.RowProperty, 3);

			relativeLayout1.SetValue(Grid.ColumnProperty, 0);

			relativeLayout1.SetValue(VisualElement.BackgroundColorProperty, Color.White);

			relativeLayout1.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0));

			grid5.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(15.0));

			MyListView.SetValue(ListView.HasUnevenRowsProperty, true);

			MyListView.SetValue(ListView.SeparatorVisibilityProperty, SeparatorVisibility.None);

			MyListView.SetValue(ItemsView<Cell>.ItemTemplateProperty, dataTemplate1);

			grid5.Children.Add(MyListView);

			relativeLayout1.Children.Add(grid5, (Constraint)null);

			grid6.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);

			AutoCompleteListView.SetValue(VisualElement.BackgroundColorProperty, Color.White);

			AutoCompleteListView.SetValue(Grid.RowProperty, 0);

			AutoCompleteListView.SetValue(Grid.ColumnProperty, 0);

			AutoCompleteListView.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("False"));

			AutoCompleteListView.SetValue(ItemsView<Cell>.ItemTemplateProperty, dataTemplate2);

			grid6.Children.Add(AutoCompleteListView);

			relativeLayout1.Children.Add(grid6, (Constraint)null);

			grid9.Children.Add(relativeLayout1);

			grid8.SetValue(Grid.RowProperty, 4);

			grid8.SetValue(Grid.ColumnProperty, 0);

			grid8.SetValue(VisualElement.BackgroundProperty, Brush.White);

			rowDefinition10.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("2"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition10);

			rowDefinition11.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("5"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition11);

			rowDefinition12.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("20"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition12);

			rowDefinition13.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("20"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition13);

			rowDefinition14.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("20"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition14);

			rowDefinition15.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("2"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition15);

			rowDefinition16.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition16);

			rowDefinition17.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("0"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition17);

			rowDefinition18.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("15"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition18);

			rowDefinition19.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("20"));
			((DefinitionCollection<RowDefinition>)grid8.GetValue(Grid.RowDefinitionsProperty)).Add(rowDefinition19);

			boxView1.SetValue(Grid.ColumnSpanProperty, 4);

			boxView1.SetValue(Grid.RowProperty, 0);

			boxView1.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			boxView1.SetValue(VisualElement.BackgroundColorProperty, new Color(0.7176470756530762, 0.886274516582489, 0.9529411792755127, 1.0));

			grid8.Children.Add(boxView1);

			boxView2.SetValue(Grid.ColumnSpanProperty, 4);

			boxView2.SetValue(Grid.RowProperty, 1);

			boxView2.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			grid8.Children.Add(boxView2);

			uploadCheckbox.CheckedChanged += uploadCheckbox_CheckedChanged;

			uploadCheckbox.SetValue(Grid.ColumnProperty, 0);

			uploadCheckbox.SetValue(Grid.RowProperty, 2);

			grid8.Children.Add(uploadCheckbox);

			label2.SetValue(Label.TextProperty, "Sync");

			label2.SetValue(Grid.ColumnProperty, 1);

			label2.SetValue(Grid.RowProperty, 2);

			label2.SetValue(View.MarginProperty, new Thickness(-60.0, 0.0, 0.0, 0.0));

			label2.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			label2.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			label2.SetValue(Label.TextColorProperty, Color.Gray);

			label2.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid8.Children.Add(label2);

			stackLayout2.SetValue(Grid.ColumnSpanProperty, 2);

			stackLayout2.SetValue(Grid.RowProperty, 3);

			stackLayout2.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

			stackLayout2.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0, 5.0));

			stackLayout2.SetValue(StackLayout.SpacingProperty, 15.0);

			label3.SetValue(Label.TextProperty, "Extra Option");

			label3.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			label3.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);

			label3.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			label3.SetValue(Label.TextColorProperty, Color.Gray);

			stackLayout2.Children.Add(label3);

			extraSwitch.Toggled += ExtraSwitch_Toggled;

			extraSwitch.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			extraSwitch.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			stackLayout2.Children.Add(extraSwitch);

			grid8.Children.Add(stackLayout2);

			image2.SetValue(Grid.ColumnProperty, 0);

			image2.SetValue(Grid.RowProperty, 2);

			image2.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("subtotal.png"));

			image2.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			image2.SetValue(Image.AspectProperty, Aspect.AspectFit);

			grid8.Children.Add(image2);

			label4.SetValue(Grid.ColumnProperty, 1);

			label4.SetValue(Grid.RowProperty, 2);

			label4.SetValue(Label.TextProperty, "SUB TOTAL");

			label4.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));

			label4.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("18"));

			label4.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			label4.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			label4.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label4);

			subtotal.SetValue(Grid.ColumnProperty, 2);

			subtotal.SetValue(Grid.RowProperty, 2);

			subtotal.SetValue(Label.TextProperty, "00.00");

			subtotal.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			subtotal.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("18"));

			subtotal.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			subtotal.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			grid8.Children.Add(subtotal);

			image3.SetValue(Grid.ColumnProperty, 0);

			image3.SetValue(Grid.RowProperty, 3);

			image3.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("vat.png"));

			image3.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			image3.SetValue(Image.AspectProperty, Aspect.AspectFit);

			grid8.Children.Add(image3);

			label5.SetValue(Grid.ColumnProperty, 1);

			label5.SetValue(Grid.RowProperty, 3);

			label5.SetValue(Label.TextProperty, "VAT (OTHERS) ");

			label5.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));

			label5.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			label5.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			label5.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label5);

			others.SetValue(Grid.ColumnProperty, 2);

			others.SetValue(Grid.RowProperty, 3);

			others.SetValue(Label.TextProperty, "0.00");

			others.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			others.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			others.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(others);

			image4.SetValue(Grid.ColumnProperty, 0);

			image4.SetValue(Grid.RowProperty, 4);

			image4.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("total.png"));

			image4.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);

			image4.SetValue(Image.AspectProperty, Aspect.AspectFit);

			grid8.Children.Add(image4);

			label6.SetValue(Grid.ColumnProperty, 1);

			label6.SetValue(Grid.RowProperty, 4);

			label6.SetValue(Label.TextProperty, "TOTAL");

			label6.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));

			label6.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			label6.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			label6.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label6);

			total.SetValue(Grid.ColumnProperty, 2);

			total.SetValue(Grid.RowProperty, 4);

			total.SetValue(Label.TextProperty, "0.00");

			total.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));

			total.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("14"));

			total.SetValue(Label.TextColorProperty, new Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(total);

			boxView3.SetValue(Grid.ColumnSpanProperty, 4);

			boxView3.SetValue(Grid.RowProperty, 5);

			boxView3.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			boxView3.SetValue(VisualElement.BackgroundColorProperty, new Color(0.7176470756530762, 0.886274516582489, 0.9529411792755127, 1.0));

			grid8.Children.Add(boxView3);

			boxView4.SetValue(Grid.ColumnSpanProperty, 4);

			boxView4.SetValue(Grid.RowProperty, 6);

			boxView4.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			boxView4.SetValue(VisualElement.BackgroundColorProperty, Color.Gray);

			grid8.Children.Add(boxView4);

			boxView5.SetValue(Grid.ColumnSpanProperty, 4);

			boxView5.SetValue(Grid.RowProperty, 7);

			boxView5.SetValue(View.MarginProperty, new Thickness(0.0, 0.0, 0.0, 0.0));

			boxView5.SetValue(VisualElement.BackgroundColorProperty, Color.Gray);

			grid8.Children.Add(boxView5);

			discount.SetValue(Grid.RowSpanProperty, 26);

			discount.SetValue(Grid.ColumnProperty, 2);

			discount.SetValue(Button.TextProperty, "Discount");

			discount.Clicked += discount_Clicked;

			discount.SetValue(VisualElement.BackgroundColorProperty, Color.Red);

			discount.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			discount.SetValue(Button.TextColorProperty, Color.White);

			discount.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("12"));

			discount.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			discount.SetValue(VisualElement.WidthRequestProperty, 20.0);

			discount.SetValue(VisualElement.HeightRequestProperty, 40.0);

			discount.SetValue(Button.CornerRadiusProperty, 5);

			discount.SetValue(Button.BorderWidthProperty, 0.0);

			discount.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid8.Children.Add(discount);

			MenuFrame.SetValue(Grid.RowSpanProperty, 26);

			MenuFrame.SetValue(Grid.ColumnProperty, 0);

			MenuFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0.0));

			MenuFrame.SetValue(Frame.HasShadowProperty, false);

			MenuFrame.SetValue(Frame.CornerRadiusProperty, 5.0f);

			MenuFrame.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			MenuFrame.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);

			MenuFrame.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			grid7.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(8.0));

			grid7.SetValue(VisualElement.WidthRequestProperty, 120.0);

			grid7.SetValue(VisualElement.HeightRequestProperty, 40.0);

			columnDefinition8.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
			((DefinitionCollection<ColumnDefinition>)grid7.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition8);

			columnDefinition9.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("*"));
			((DefinitionCollection<ColumnDefinition>)grid7.GetValue(Grid.ColumnDefinitionsProperty)).Add(columnDefinition9);

			tapGestureRecognizer.Tapped += MenuButton_Tapped;
			((View)grid7).GestureRecognizers.Add(tapGestureRecognizer);

			image5.SetValue(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("delete.png"));

			image5.SetValue(Grid.ColumnProperty, 0);

			image5.SetValue(VisualElement.WidthRequestProperty, 20.0);

			image5.SetValue(VisualElement.HeightRequestProperty, 20.0);

			image5.SetValue(Image.AspectProperty, Aspect.AspectFit);

			image5.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			image5.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
			grid7.Children.Add(image5);

			label7.SetValue(Label.TextProperty, "MENU");

			label7.SetValue(Grid.ColumnProperty, 1);

			label7.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("11"));

			label7.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			label7.SetValue(Label.TextColorProperty, Color.White);

			label7.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			label7.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
			grid7.Children.Add(label7);

			MenuFrame.SetValue(ContentView.ContentProperty, grid7);

			grid8.Children.Add(MenuFrame);

			block_page.SetValue(Grid.RowSpanProperty, 26);

			block_page.SetValue(Grid.ColumnProperty, 1);

			block_page.SetValue(Button.TextProperty, "Customer");

			block_page.Clicked += customerlist_Clicked;

			block_page.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			block_page.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			block_page.SetValue(Button.TextColorProperty, Color.White);

			block_page.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("11"));

			block_page.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			block_page.SetValue(VisualElement.WidthRequestProperty, 20.0);

			block_page.SetValue(VisualElement.HeightRequestProperty, 40.0);

			block_page.SetValue(Button.CornerRadiusProperty, 5);

			block_page.SetValue(Button.BorderWidthProperty, 0.0);

			block_page.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid8.Children.Add(block_page);

			delete_all.SetValue(Grid.RowSpanProperty, 26);

			delete_all.SetValue(Grid.ColumnProperty, 3);

			delete_all.SetValue(Button.TextProperty, "New");

			delete_all.Clicked += ButtonDeleteAll_OnClicked;

			delete_all.SetValue(VisualElement.BackgroundColorProperty, new Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			delete_all.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			delete_all.SetValue(Button.TextColorProperty, Color.White);

			delete_all.SetValue(Button.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("12"));

			delete_all.SetValue(Button.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Bold"));

			delete_all.SetValue(VisualElement.WidthRequestProperty, 10.0);

			delete_all.SetValue(VisualElement.HeightRequestProperty, 40.0);

			delete_all.SetValue(Button.CornerRadiusProperty, 5);

			delete_all.SetValue(Button.BorderWidthProperty, 0.0);

			delete_all.SetValue(Button.BorderColorProperty, Color.Transparent);

			grid8.Children.Add(delete_all);

			grid9.Children.Add(grid8);

			activ.SetValue(ActivityIndicator.IsRunningProperty, false);

			activ.SetValue(ActivityIndicator.ColorProperty, Color.Blue);

			activ.SetValue(Grid.RowProperty, 3);

			activ.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);

			activ.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);

			activ.SetValue(VisualElement.HeightRequestProperty, 100.0);

			activ.SetValue(VisualElement.WidthRequestProperty, 100.0);

			grid9.Children.Add(activ);

			stackLayout4.Children.Add(grid9);

			stackLayout3.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
			stackLayout3.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));

			printerNameEntry.SetValue(Entry.TextColorProperty, Color.Black);
			printerNameEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
			printerNameEntry.SetValue(InputView.IsReadOnlyProperty, true);
			printerNameEntry.TextChanged += OnTextChanged;
			printerNameEntry.SetValue(Entry.PlaceholderProperty, "Please select printer.");
			stackLayout3.Children.Add(printerNameEntry);

			unitprice.SetValue(Label.TextProperty, "amount.");
			unitprice.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(unitprice);

			itemname.SetValue(Label.TextProperty, "amount.");
			itemname.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(itemname);

			username.SetValue(Label.TextProperty, "Administrator");
			username.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(username);

			clientname.SetValue(Label.TextProperty, "Administrator");
			clientname.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(clientname);

			stackLayout4.Children.Add(stackLayout3);

			this.SetValue(ContentPage.ContentProperty, stackLayout4);

			global::Xamarin.Forms.Internals.INameScope containerNameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this);

			if (containerNameScope == null)
				containerNameScope = new global::Xamarin.Forms.Internals.NameScope();

			global::Xamarin.Forms.Internals.NameScope nameScope = ((global::Xamarin.Forms.Internals.NameScope)containerNameScope);
			global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("pay_later", pay_later);
			if (pay_later.StyleId == null)
				pay_later.StyleId = "pay_later";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("save_record", save_record);
			if (save_record.StyleId == null)
				save_record.StyleId = "save_record";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("save_record2", save_record2);
			if (save_record2.StyleId == null)
				save_record2.StyleId = "save_record2";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("save_record3", save_record3);
			if (save_record3.StyleId == null)
				save_record3.StyleId = "save_record3";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("post_sale", post_sale);
			if (post_sale.StyleId == null)
				post_sale.StyleId = "post_sale";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("minusButton", minusButton);
			if (minusButton.StyleId == null)
				minusButton.StyleId = "minusButton";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("qty", qty);
			if (qty.StyleId == null)
				qty.StyleId = "qty";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("menu_click", menu_click);
			if (menu_click.StyleId == null)
				menu_click.StyleId = "menu_click";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("EntryFullName", EntryFullName);
			if (EntryFullName.StyleId == null)
				EntryFullName.StyleId = "EntryFullName";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("MyListView", MyListView);
			if (MyListView.StyleId == null)
				MyListView.StyleId = "MyListView";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("AutoCompleteListView", AutoCompleteListView);
			if (AutoCompleteListView.StyleId == null)
				AutoCompleteListView.StyleId = "AutoCompleteListView";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("uploadCheckbox", uploadCheckbox);
			if (uploadCheckbox.StyleId == null)
				uploadCheckbox.StyleId = "uploadCheckbox";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("extraSwitch", extraSwitch);
			if (extraSwitch.StyleId == null)
				extraSwitch.StyleId = "extraSwitch";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("subtotal", subtotal);
			if (subtotal.StyleId == null)
				subtotal.StyleId = "subtotal";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("others", others);
			if (others.StyleId == null)
				others.StyleId = "others";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("total", total);
			if (total.StyleId == null)
				total.StyleId = "total";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("discount", discount);
			if (discount.StyleId == null)
				discount.StyleId = "discount";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("MenuFrame", MenuFrame);
			if (MenuFrame.StyleId == null)
				MenuFrame.StyleId = "MenuFrame";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("block_page", block_page);
			if (block_page.StyleId == null)
				block_page.StyleId = "block_page";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("delete_all", delete_all);
			if (delete_all.StyleId == null)
				delete_all.StyleId = "delete_all";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("activ", activ);
			if (activ.StyleId == null)
				activ.StyleId = "activ";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("printerNameEntry", printerNameEntry);
			if (printerNameEntry.StyleId == null)
				printerNameEntry.StyleId = "printerNameEntry";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("unitprice", unitprice);
			if (unitprice.StyleId == null)
				unitprice.StyleId = "unitprice";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("itemname", itemname);
			if (itemname.StyleId == null)
				itemname.StyleId = "itemname";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("username", username);
			if (username.StyleId == null)
				username.StyleId = "username";
			((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("clientname", clientname);
			if (clientname.StyleId == null)
				clientname.StyleId = "clientname";


			return;
		}
	}
}
