/*
 * Defines the row shapes a bundle page lists, with every value held as a string, and builds the
 * list cell that shows them. The template binds by property name, so any item with _description2,
 * _costprice, _barcode and _merge_code can be shown, and both SaleItem and maindescription have
 * all four.
 */
using Xamarin.Forms;

namespace miraVan
{
    public partial class bundle : ContentPage
    {
        public class category
        {
            public string _description { get; set; }
        }

        public class SaleItem
        {
            public string _sn { get; set; }
            public string _description2 { get; set; }
            public string _category { get; set; }
            /// <summary>
            /// Prices are kept as text, so the cell shows them exactly as stored, with no number
            /// formatting.
            /// </summary>
            public string _costprice { get; set; }
            public string _barcode { get; set; }
            public string _price { get; set; }
            public string _merge_code { get; set; }

        }

        public class maindescription
        {
            public string _description2 { get; set; }

            public string _description { get; set; }
            public string _sellingprice { get; set; }
            public string _barcode { get; set; }
            public string _costprice { get; set; }
            public string _merge_code { get; set; }
        }

        /// <summary>
        /// The factory lambda runs once for each cell the list creates, so every row gets its own
        /// Grid and labels, and nothing is shared between rows or with the page.
        /// </summary>
        private static DataTemplate CreateBundleItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 8),
                    RowSpacing = 2
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Tail truncation keeps a long description on one line, ending in an ellipsis.
                var descriptionLabel = new Label
                {
                    TextColor = Color.DimGray,
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetRow(descriptionLabel, 0);
                // Binding paths are matched by name against each cell's BindingContext, and a path
                // the item lacks leaves the label empty instead of throwing.
                descriptionLabel.SetBinding(Label.TextProperty, "_description2");
                grid.Children.Add(descriptionLabel);

                var costPriceLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12
                };
                Grid.SetRow(costPriceLabel, 1);
                costPriceLabel.SetBinding(Label.TextProperty, "_costprice");
                grid.Children.Add(costPriceLabel);

                var barcodeLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12
                };
                Grid.SetRow(barcodeLabel, 2);
                barcodeLabel.SetBinding(Label.TextProperty, "_barcode");
                grid.Children.Add(barcodeLabel);

                var mergeCodeLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 12
                };
                Grid.SetRow(mergeCodeLabel, 3);
                mergeCodeLabel.SetBinding(Label.TextProperty, "_merge_code");
                grid.Children.Add(mergeCodeLabel);

                // A ViewCell wrapper is needed for this layout to be used as a list row.
                return new ViewCell { View = grid };
            });
        }
    }
}
