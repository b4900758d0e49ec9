/*
 * Builds the row template for a list of invoices. Each row is a white card holding two parts: a
 * five-column grid of labels bound to one invoice item, and a centred row of Re-Print, Delete and
 * PAY CASH buttons. The two static helpers give the labels and buttons a shared look. Each
 * button's Clicked event goes to a page handler, and its CommandParameter is bound to the row's
 * _invoiceno.
 */
using Rg.Plugins.Popup.Services;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    public partial class GreetPage3 : ContentPage
    {
        private DataTemplate CreateInvoiceTemplate()
        {
            // The factory lambda runs once for each cell created, so every row gets its own
            // controls and handler subscriptions, and its bindings resolve against that row's
            // BindingContext item.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // Five star columns split the width equally, so a 500-unit-wide grid gives each
                // column 100 units.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var dateLabel = CreateColumnLabel("_date", 0, Color.FromHex("#666666"));
                grid.Children.Add(dateLabel);

                var clientLabel = CreateColumnLabel("_clientname", 1, Color.FromHex("#666666"));
                // Columns 1 to 4 get 10 units of space on the left and right, while the date in
                // column 0 has none.
                clientLabel.Margin = new Thickness(10, 0);
                grid.Children.Add(clientLabel);

                var companyLabel = CreateColumnLabel("_companyxid", 2, Color.FromHex("#666666"));
                companyLabel.Margin = new Thickness(10, 0);
                grid.Children.Add(companyLabel);

                var invoiceLabel = CreateColumnLabel("_invoiceno", 3, Color.FromHex("#666666"));
                invoiceLabel.Margin = new Thickness(10, 0);
                grid.Children.Add(invoiceLabel);

                var totalLabel = CreateColumnLabel("_totalpaid", 4, Color.FromHex("#333333"));
                totalLabel.Margin = new Thickness(10, 0);
                // The total is right-aligned and darker than the other four columns.
                totalLabel.HorizontalTextAlignment = TextAlignment.End;
                grid.Children.Add(totalLabel);

                var buttons = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 20
                };

                var printButton = CreateActionButton("Re-Print", Color.Blue);
                printButton.Clicked += Print_Clicked;
                // No Command is set, so this binding only puts the row's invoice number on the
                // button, where the Clicked handler can read it from its sender.
                printButton.SetBinding(Button.CommandParameterProperty, "_invoiceno");
                buttons.Children.Add(printButton);

                var deleteButton = CreateActionButton("Delete", Color.Red);
                deleteButton.Clicked += Delete_Clicked;
                deleteButton.SetBinding(Button.CommandParameterProperty, "_invoiceno");
                buttons.Children.Add(deleteButton);

                var payCashButton = CreateActionButton("PAY CASH", Color.Green);
                payCashButton.Clicked += PayCash_Clicked;
                payCashButton.SetBinding(Button.CommandParameterProperty, "_invoiceno");
                buttons.Children.Add(payCashButton);

                var content = new StackLayout { Spacing = 10 };
                content.Children.Add(grid);
                content.Children.Add(buttons);

                var frame = new Frame
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(10),
                    HasShadow = true,
                    CornerRadius = 10,
                    BackgroundColor = Color.White,
                    BorderColor = Color.FromHex("#DDDDDD"),
                    Content = content
                };

                // The card is wrapped in a ViewCell because the template returns a cell rather
                // than a bare view.
                return new ViewCell { View = frame };
            });
        }

        private static Label CreateColumnLabel(string path, int column, Color textColor)
        {
            var label = new Label
            {
                FontSize = 16,
                TextColor = textColor
            };
            // The path is resolved against whatever item is the label's BindingContext when the
            // cell is bound.
            label.SetBinding(Label.TextProperty, path);
            // The column is an attached property, so it only takes effect once the label is added
            // to the grid.
            Grid.SetColumn(label, column);
            return label;
        }

        private static Button CreateActionButton(string text, Color backgroundColor)
        {
            // A fixed width of 100 keeps the three buttons the same size, making the row about 340
            // units wide with two 20-unit gaps.
            return new Button
            {
                Text = text,
                BackgroundColor = backgroundColor,
                TextColor = Color.White,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 100
            };
        }
    }
}
