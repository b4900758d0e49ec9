using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace miraVan
{
	public partial class Cloud_Savings : ContentPage
	{
		private global::Xamarin.Forms.Button pay_later;
		private global::Xamarin.Forms.Button save_record;
		private global::Xamarin.Forms.Button save_record2;
		private global::Xamarin.Forms.Button save_record3;
		private global::Xamarin.Forms.Button post_sale;
		private global::Xamarin.Forms.Button minusButton;
		private global::miraVan.CustomEntry qty;
		private global::Xamarin.Forms.Button menu_click;
		private global::Xamarin.Forms.Button EntryFullName;
		private global::Xamarin.Forms.ListView MyListView;
		private global::Xamarin.Forms.ListView AutoCompleteListView;
		private global::Xamarin.Forms.CheckBox uploadCheckbox;
		private global::Xamarin.Forms.Switch extraSwitch;
		private global::Xamarin.Forms.Label subtotal;
		private global::Xamarin.Forms.Label others;
		private global::Xamarin.Forms.Label total;
		private global::Xamarin.Forms.Button discount;
		private global::Xamarin.Forms.Frame MenuFrame;
		private global::Xamarin.Forms.Button block_page;
		private global::Xamarin.Forms.Button delete_all;
		private global::Xamarin.Forms.ActivityIndicator activ;
		private global::Xamarin.Forms.Entry printerNameEntry;
		private global::Xamarin.Forms.Label unitprice;
		private global::Xamarin.Forms.Label itemname;
		private global::Xamarin.Forms.Label username;
		private global::Xamarin.Forms.Label clientname;

		/// <summary>
		/// Builds the sale screen in code and registers each named control so it can be found by
		/// name.
		/// </summary>
		private void InitializeComponent()
		{
			var columnDefinition1 = new global::Xamarin.Forms.ColumnDefinition();
			var columnDefinition2 = new global::Xamarin.Forms.ColumnDefinition();
			var label1 = new global::Xamarin.Forms.Label();
			var image1 = new global::Xamarin.Forms.Image();
			var grid1 = new global::Xamarin.Forms.Grid();
			var stackLayout1 = new global::Xamarin.Forms.StackLayout();
			var rowDefinition1 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition2 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition3 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition4 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition5 = new global::Xamarin.Forms.RowDefinition();
			var columnDefinition3 = new global::Xamarin.Forms.ColumnDefinition();
			pay_later = new global::Xamarin.Forms.Button();
			var grid3 = new global::Xamarin.Forms.Grid();
			save_record = new global::Xamarin.Forms.Button();
			save_record2 = new global::Xamarin.Forms.Button();
			save_record3 = new global::Xamarin.Forms.Button();
			post_sale = new global::Xamarin.Forms.Button();
			var grid2 = new global::Xamarin.Forms.Grid();
			var rowDefinition6 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition7 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition8 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition9 = new global::Xamarin.Forms.RowDefinition();
			var columnDefinition4 = new global::Xamarin.Forms.ColumnDefinition();
			var columnDefinition5 = new global::Xamarin.Forms.ColumnDefinition();
			var columnDefinition6 = new global::Xamarin.Forms.ColumnDefinition();
			var columnDefinition7 = new global::Xamarin.Forms.ColumnDefinition();
			minusButton = new global::Xamarin.Forms.Button();
			qty = new miraVan.CustomEntry();
			menu_click = new global::Xamarin.Forms.Button();
			EntryFullName = new global::Xamarin.Forms.Button();
			var grid4 = new global::Xamarin.Forms.Grid();
			var dataTemplate1 = CreateCardPairTemplate();
			MyListView = new global::Xamarin.Forms.ListView();
			var grid5 = new global::Xamarin.Forms.Grid();
			var dataTemplate2 = CreateTextTemplate();
			AutoCompleteListView = new global::Xamarin.Forms.ListView();
			var grid6 = new global::Xamarin.Forms.Grid();
			var relativeLayout1 = new global::Xamarin.Forms.RelativeLayout();
			var rowDefinition10 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition11 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition12 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition13 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition14 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition15 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition16 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition17 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition18 = new global::Xamarin.Forms.RowDefinition();
			var rowDefinition19 = new global::Xamarin.Forms.RowDefinition();
			var boxView1 = new global::Xamarin.Forms.BoxView();
			var boxView2 = new global::Xamarin.Forms.BoxView();
			uploadCheckbox = new global::Xamarin.Forms.CheckBox();
			var label2 = new global::Xamarin.Forms.Label();
			var label3 = new global::Xamarin.Forms.Label();
			extraSwitch = new global::Xamarin.Forms.Switch();
			var stackLayout2 = new global::Xamarin.Forms.StackLayout();
			var image2 = new global::Xamarin.Forms.Image();
			var label4 = new global::Xamarin.Forms.Label();
			subtotal = new global::Xamarin.Forms.Label();
			var image3 = new global::Xamarin.Forms.Image();
			var label5 = new global::Xamarin.Forms.Label();
			others = new global::Xamarin.Forms.Label();
			var image4 = new global::Xamarin.Forms.Image();
			var label6 = new global::Xamarin.Forms.Label();
			total = new global::Xamarin.Forms.Label();
			var boxView3 = new global::Xamarin.Forms.BoxView();
			var boxView4 = new global::Xamarin.Forms.BoxView();
			var boxView5 = new global::Xamarin.Forms.BoxView();
			discount = new global::Xamarin.Forms.Button();
			var columnDefinition8 = new global::Xamarin.Forms.ColumnDefinition();
			var columnDefinition9 = new global::Xamarin.Forms.ColumnDefinition();
			var tapGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
			var image5 = new global::Xamarin.Forms.Image();
			var label7 = new global::Xamarin.Forms.Label();
			var grid7 = new global::Xamarin.Forms.Grid();
			MenuFrame = new global::Xamarin.Forms.Frame();
			block_page = new global::Xamarin.Forms.Button();
			delete_all = new global::Xamarin.Forms.Button();
			var grid8 = new global::Xamarin.Forms.Grid();
			activ = new global::Xamarin.Forms.ActivityIndicator();
			var grid9 = new global::Xamarin.Forms.Grid();
			printerNameEntry = new global::Xamarin.Forms.Entry();
			unitprice = new global::Xamarin.Forms.Label();
			itemname = new global::Xamarin.Forms.Label();
			username = new global::Xamarin.Forms.Label();
			clientname = new global::Xamarin.Forms.Label();
			var stackLayout3 = new global::Xamarin.Forms.StackLayout();
			var stackLayout4 = new global::Xamarin.Forms.StackLayout();

			// Set properties, fields, bindings, resources, etc.

			this.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			stackLayout1.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, (object)(global::Xamarin.Forms.StackOrientation.Horizontal));

			stackLayout1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.FillAndExpand));

			grid1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid1.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(20.0, 0.0, 0.0, 0.0));

			columnDefinition1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("1*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition1);

			columnDefinition2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0.2*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition2);

			label1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			label1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			label1.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"Credit Reader Accounting Pro 2.1");

			label1.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			label1.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));

			label1.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			label1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.CenterAndExpand));

			grid1.Children.Add(label1);

			image1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			image1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			image1.SetValue(global::Xamarin.Forms.Image.SourceProperty, ((global::Xamarin.Forms.ImageSourceConverter)new global::Xamarin.Forms.ImageSourceConverter()).ConvertFromInvariantString("tellerio_logo.png"));

			image1.SetValue(global::Xamarin.Forms.Image.AspectProperty, (object)(global::Xamarin.Forms.Aspect.AspectFit));

			image1.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)30.0));

			image1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Start));

			image1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.CenterAndExpand));

			image1.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)30.0));

			image1.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			grid1.Children.Add(image1);

			stackLayout1.Children.Add(grid1);

			this.SetValue(global::Xamarin.Forms.NavigationPage.TitleViewProperty, (object)stackLayout1);

			stackLayout4.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0));

			stackLayout4.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.9607843160629272, 0.9607843160629272, 0.9607843160629272, 1.0));

			grid9.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.9215686321258545, 0.9411764740943909, 0.9647058844566345, 1.0));

			rowDefinition1.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0.40*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition1);

			rowDefinition2.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0.002*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition2);

			rowDefinition3.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0.30*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition3);

			rowDefinition4.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("1*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition4);

			rowDefinition5.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0.7*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition5);

			columnDefinition3.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("1*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid9.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition3);

			grid2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(10.0));

			grid2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			grid2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			grid2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.White);

			grid3.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			grid3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			pay_later.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			pay_later.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			pay_later.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"More Options");

			pay_later.Clicked += pay_later_Clicked;

			pay_later.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Start));

			pay_later.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.Red);

			pay_later.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			pay_later.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			pay_later.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("16"));

			pay_later.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			pay_later.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)160.0));

			pay_later.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			pay_later.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			pay_later.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			pay_later.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid3.Children.Add(pay_later);

			grid2.Children.Add(grid3);

			save_record.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			save_record.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(1));

			save_record.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"Save and Print");

			save_record.Clicked += save_record_Clicked;

			save_record.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Start));

			save_record.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			save_record.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			save_record.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			save_record.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("16"));

			save_record.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			save_record.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)160.0));

			save_record.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			save_record.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			save_record.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			save_record.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid2.Children.Add(save_record);

			save_record2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			save_record2.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 85.0, 0.0));

			save_record2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(1));

			save_record2.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"SAVE");

			save_record2.Clicked += save_record2_Clicked;

			save_record2.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			save_record2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.4431372582912445, 0.5764706134796143, 0.7490196228027344, 1.0));

			save_record2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			save_record2.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			save_record2.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			save_record2.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			save_record2.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)75.0));

			save_record2.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)35.0));

			save_record2.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			save_record2.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			save_record2.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid2.Children.Add(save_record2);

			save_record3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			save_record3.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(1));

			save_record3.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"VIEW");

			save_record3.Clicked += save_record3_Clicked;

			save_record3.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			save_record3.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.4431372582912445, 0.5764706134796143, 0.7490196228027344, 1.0));

			save_record3.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			save_record3.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			save_record3.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			save_record3.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			save_record3.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)75.0));

			save_record3.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)35.0));

			save_record3.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			save_record3.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			save_record3.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid2.Children.Add(save_record3);

			post_sale.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"Pay Cash");

			post_sale.Clicked += PrintTextButton_Clicked;

			post_sale.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			post_sale.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			post_sale.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			post_sale.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			post_sale.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("16"));

			post_sale.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			post_sale.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)160.0));

			post_sale.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			post_sale.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			post_sale.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			post_sale.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid2.Children.Add(post_sale);

			grid9.Children.Add(grid2);

			grid4.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			grid4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			grid4.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(10.0, 0.0, 0.0, 0.0));

			grid4.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.9215686321258545, 0.9411764740943909, 0.9647058844566345, 1.0));

			rowDefinition6.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("70"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition6);

			rowDefinition7.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("70"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition7);

			rowDefinition8.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("70"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition8);

			rowDefinition9.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("70"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition9);

			columnDefinition4.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("50"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition4);

			columnDefinition5.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("50"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition5);

			columnDefinition6.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("50"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition6);

			columnDefinition7.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid4.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition7);

			minusButton.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			minusButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			minusButton.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"-");

			minusButton.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"));

			minusButton.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			minusButton.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)50.0));

			minusButton.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)70.0));

			minusButton.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			minusButton.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.White);

			minusButton.Clicked += minusButton_Clicked;

			minusButton.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			minusButton.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid4.Children.Add(minusButton);

			qty.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			qty.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			qty.SetValue(global::Xamarin.Forms.Entry.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			qty.SetValue(global::Xamarin.Forms.Entry.TextColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			qty.SetValue(global::Xamarin.Forms.Entry.PlaceholderProperty, (object)"Qty");

			qty.SetValue(global::Xamarin.Forms.Entry.PlaceholderColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			qty.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.White);
			grid4.Children.Add(qty);

			menu_click.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			menu_click.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(2));

			menu_click.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"+");

			menu_click.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"));

			menu_click.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			menu_click.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)50.0));

			menu_click.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)70.0));

			menu_click.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			menu_click.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.White);

			menu_click.Clicked += plusButton_Clicked;

			menu_click.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			menu_click.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid4.Children.Add(menu_click);

			EntryFullName.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			EntryFullName.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(3));

			EntryFullName.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"Search");

			EntryFullName.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"));

			EntryFullName.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)70.0));

			EntryFullName.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			EntryFullName.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.White);

			EntryFullName.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			EntryFullName.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)1.0);

			EntryFullName.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			EntryFullName.Clicked += EntryFullName_Clicked;

			EntryFullName.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.FillAndExpand));

			EntryFullName.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid4.Children.Add(EntryFullName);

			grid9.Children.Add(grid4);

			relativeLayout1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			relativeLayout1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			relativeLayout1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.White);

			relativeLayout1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(10.0));

			grid5.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(15.0));

			MyListView.SetValue(global::Xamarin.Forms.ListView.HasUnevenRowsProperty, (object)(true));

			MyListView.SetValue(global::Xamarin.Forms.ListView.SeparatorVisibilityProperty, (object)(global::Xamarin.Forms.SeparatorVisibility.None));

			MyListView.SetValue(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemTemplateProperty, dataTemplate1);

			grid5.Children.Add(MyListView);

			relativeLayout1.Children.Add(grid5, (global::Xamarin.Forms.Constraint)null);

			grid6.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			AutoCompleteListView.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.White);

			AutoCompleteListView.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			AutoCompleteListView.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			AutoCompleteListView.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("False"));

			AutoCompleteListView.SetValue(global::Xamarin.Forms.ItemsView<global::Xamarin.Forms.Cell>.ItemTemplateProperty, dataTemplate2);

			grid6.Children.Add(AutoCompleteListView);

			relativeLayout1.Children.Add(grid6, (global::Xamarin.Forms.Constraint)null);

			grid9.Children.Add(relativeLayout1);

			grid8.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(4));

			grid8.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			grid8.SetValue(global::Xamarin.Forms.VisualElement.BackgroundProperty, (object)global::Xamarin.Forms.Brush.White);

			rowDefinition10.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("2"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition10);

			rowDefinition11.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("5"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition11);

			rowDefinition12.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("20"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition12);

			rowDefinition13.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("20"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition13);

			rowDefinition14.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("20"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition14);

			rowDefinition15.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("2"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition15);

			rowDefinition16.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition16);

			rowDefinition17.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("0"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition17);

			rowDefinition18.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("15"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition18);

			rowDefinition19.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("20"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.RowDefinition>)(object)grid8.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(rowDefinition19);

			boxView1.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(4));

			boxView1.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(0));

			boxView1.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			boxView1.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.7176470756530762, 0.886274516582489, 0.9529411792755127, 1.0));

			grid8.Children.Add(boxView1);

			boxView2.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(4));

			boxView2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(1));

			boxView2.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			grid8.Children.Add(boxView2);

			uploadCheckbox.CheckedChanged += uploadCheckbox_CheckedChanged;

			uploadCheckbox.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			uploadCheckbox.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			grid8.Children.Add(uploadCheckbox);

			label2.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"Sync");

			label2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			label2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			label2.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(-60.0, 0.0, 0.0, 0.0));

			label2.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			label2.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			label2.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			label2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid8.Children.Add(label2);

			stackLayout2.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(2));

			stackLayout2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			stackLayout2.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, (object)(global::Xamarin.Forms.StackOrientation.Horizontal));

			stackLayout2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(10.0, 5.0));

			stackLayout2.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, (object)((double)15.0));

			label3.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"Extra Option");

			label3.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			label3.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.StartAndExpand));

			label3.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			label3.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			stackLayout2.Children.Add(label3);

			extraSwitch.Toggled += ExtraSwitch_Toggled;

			extraSwitch.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			extraSwitch.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			stackLayout2.Children.Add(extraSwitch);

			grid8.Children.Add(stackLayout2);

			image2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			image2.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			image2.SetValue(global::Xamarin.Forms.Image.SourceProperty, ((global::Xamarin.Forms.ImageSourceConverter)new global::Xamarin.Forms.ImageSourceConverter()).ConvertFromInvariantString("subtotal.png"));

			image2.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			image2.SetValue(global::Xamarin.Forms.Image.AspectProperty, (object)(global::Xamarin.Forms.Aspect.AspectFit));

			grid8.Children.Add(image2);

			label4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			label4.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			label4.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"SUB TOTAL");

			label4.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Start"));

			label4.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("18"));

			label4.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			label4.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			label4.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label4);

			subtotal.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(2));

			subtotal.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(2));

			subtotal.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"00.00");

			subtotal.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			subtotal.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("18"));

			subtotal.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			subtotal.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			grid8.Children.Add(subtotal);

			image3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			image3.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			image3.SetValue(global::Xamarin.Forms.Image.SourceProperty, ((global::Xamarin.Forms.ImageSourceConverter)new global::Xamarin.Forms.ImageSourceConverter()).ConvertFromInvariantString("vat.png"));

			image3.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			image3.SetValue(global::Xamarin.Forms.Image.AspectProperty, (object)(global::Xamarin.Forms.Aspect.AspectFit));

			grid8.Children.Add(image3);

			label5.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			label5.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			label5.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"VAT (OTHERS) ");

			label5.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Start"));

			label5.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			label5.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			label5.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label5);

			others.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(2));

			others.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			others.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"0.00");

			others.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			others.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			others.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(others);

			image4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			image4.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(4));

			image4.SetValue(global::Xamarin.Forms.Image.SourceProperty, ((global::Xamarin.Forms.ImageSourceConverter)new global::Xamarin.Forms.ImageSourceConverter()).ConvertFromInvariantString("total.png"));

			image4.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.End));

			image4.SetValue(global::Xamarin.Forms.Image.AspectProperty, (object)(global::Xamarin.Forms.Aspect.AspectFit));

			grid8.Children.Add(image4);

			label6.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			label6.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(4));

			label6.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"TOTAL");

			label6.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Start"));

			label6.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			label6.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			label6.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(label6);

			total.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(2));

			total.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(4));

			total.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"0.00");

			total.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, ((global::Xamarin.Forms.TextAlignmentConverter)new global::Xamarin.Forms.TextAlignmentConverter()).ConvertFromInvariantString("Center"));

			total.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("14"));

			total.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)new global::Xamarin.Forms.Color(0.3137255012989044, 0.3137255012989044, 0.3137255012989044, 1.0));

			grid8.Children.Add(total);

			boxView3.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(4));

			boxView3.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(5));

			boxView3.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			boxView3.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.7176470756530762, 0.886274516582489, 0.9529411792755127, 1.0));

			grid8.Children.Add(boxView3);

			boxView4.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(4));

			boxView4.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(6));

			boxView4.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			boxView4.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			grid8.Children.Add(boxView4);

			boxView5.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, (object)(int)(4));

			boxView5.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(7));

			boxView5.SetValue(global::Xamarin.Forms.View.MarginProperty, (object)new global::Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0));

			boxView5.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.Gray);

			grid8.Children.Add(boxView5);

			discount.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (object)(int)(26));

			discount.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(2));

			discount.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"Discount");

			discount.Clicked += discount_Clicked;

			discount.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)global::Xamarin.Forms.Color.Red);

			discount.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			discount.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			discount.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));

			discount.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			discount.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)20.0));

			discount.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			discount.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			discount.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			discount.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid8.Children.Add(discount);

			MenuFrame.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (object)(int)(26));

			MenuFrame.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			MenuFrame.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(0.0));

			MenuFrame.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, (object)(false));

			MenuFrame.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, (object)5.0f);

			MenuFrame.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			MenuFrame.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			MenuFrame.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			grid7.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (object)new global::Xamarin.Forms.Thickness(8.0));

			grid7.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)120.0));

			grid7.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			columnDefinition8.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("Auto"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid7.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition8);

			columnDefinition9.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, ((global::Xamarin.Forms.GridLengthTypeConverter)new global::Xamarin.Forms.GridLengthTypeConverter()).ConvertFromInvariantString("*"));
			((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(object)grid7.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(columnDefinition9);

			tapGestureRecognizer.Tapped += MenuButton_Tapped;
			((global::Xamarin.Forms.View)grid7).GestureRecognizers.Add(tapGestureRecognizer);

			image5.SetValue(global::Xamarin.Forms.Image.SourceProperty, ((global::Xamarin.Forms.ImageSourceConverter)new global::Xamarin.Forms.ImageSourceConverter()).ConvertFromInvariantString("delete.png"));

			image5.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(0));

			image5.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)20.0));

			image5.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)20.0));

			image5.SetValue(global::Xamarin.Forms.Image.AspectProperty, (object)(global::Xamarin.Forms.Aspect.AspectFit));

			image5.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			image5.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Start));
			grid7.Children.Add(image5);

			label7.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"MENU");

			label7.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			label7.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("11"));

			label7.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			label7.SetValue(global::Xamarin.Forms.Label.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			label7.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			label7.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));
			grid7.Children.Add(label7);

			MenuFrame.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, grid7);

			grid8.Children.Add(MenuFrame);

			block_page.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (object)(int)(26));

			block_page.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(1));

			block_page.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"Customer");

			block_page.Clicked += customerlist_Clicked;

			block_page.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			block_page.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			block_page.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			block_page.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("11"));

			block_page.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			block_page.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)20.0));

			block_page.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			block_page.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			block_page.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			block_page.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid8.Children.Add(block_page);

			delete_all.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, (object)(int)(26));

			delete_all.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, (object)(int)(3));

			delete_all.SetValue(global::Xamarin.Forms.Button.TextProperty, (object)"New");

			delete_all.Clicked += ButtonDeleteAll_OnClicked;

			delete_all.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, (object)new global::Xamarin.Forms.Color(0.20392157137393951, 0.3921568691730499, 0.6431372761726379, 1.0));

			delete_all.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			delete_all.SetValue(global::Xamarin.Forms.Button.TextColorProperty, (object)global::Xamarin.Forms.Color.White);

			delete_all.SetValue(global::Xamarin.Forms.Button.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));

			delete_all.SetValue(global::Xamarin.Forms.Button.FontAttributesProperty, ((global::Xamarin.Forms.FontAttributesConverter)new global::Xamarin.Forms.FontAttributesConverter()).ConvertFromInvariantString("Bold"));

			delete_all.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)10.0));

			delete_all.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)40.0));

			delete_all.SetValue(global::Xamarin.Forms.Button.CornerRadiusProperty, (object)5);

			delete_all.SetValue(global::Xamarin.Forms.Button.BorderWidthProperty, (object)0.0);

			delete_all.SetValue(global::Xamarin.Forms.Button.BorderColorProperty, (object)global::Xamarin.Forms.Color.Transparent);

			grid8.Children.Add(delete_all);

			grid9.Children.Add(grid8);

			activ.SetValue(global::Xamarin.Forms.ActivityIndicator.IsRunningProperty, (object)(false));

			activ.SetValue(global::Xamarin.Forms.ActivityIndicator.ColorProperty, (object)global::Xamarin.Forms.Color.Blue);

			activ.SetValue(global::Xamarin.Forms.Grid.RowProperty, (object)(int)(3));

			activ.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			activ.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Center));

			activ.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (object)((double)100.0));

			activ.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (object)((double)100.0));

			grid9.Children.Add(activ);

			stackLayout4.Children.Add(grid9);

			stackLayout3.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.CenterAndExpand));
			stackLayout3.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("false"));

			printerNameEntry.SetValue(global::Xamarin.Forms.Entry.TextColorProperty, (object)global::Xamarin.Forms.Color.Black);
			printerNameEntry.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, (object)(global::Xamarin.Forms.LayoutOptions.Start));
			printerNameEntry.SetValue(global::Xamarin.Forms.InputView.IsReadOnlyProperty, (object)(true));
			printerNameEntry.TextChanged += OnTextChanged;
			printerNameEntry.SetValue(global::Xamarin.Forms.Entry.PlaceholderProperty, (object)"Please select printer.");
			stackLayout3.Children.Add(printerNameEntry);

			unitprice.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"amount.");
			unitprice.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(unitprice);

			itemname.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"amount.");
			itemname.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(itemname);

			username.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"Administrator");
			username.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(username);

			clientname.SetValue(global::Xamarin.Forms.Label.TextProperty, (object)"Administrator");
			clientname.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, ((global::Xamarin.Forms.VisualElement.VisibilityConverter)new global::Xamarin.Forms.VisualElement.VisibilityConverter()).ConvertFromInvariantString("false"));
			stackLayout3.Children.Add(clientname);

			stackLayout4.Children.Add(stackLayout3);

			this.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, stackLayout4);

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
