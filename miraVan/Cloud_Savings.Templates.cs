/*
 * Builds list-view item templates in code. One template lays out two side-by-side tappable cards
 * bound to paired name and address properties of each item. The other shows each item itself as
 * blue text. The card factory attaches the given page tap handler and binds the card's command
 * parameter to its name path.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    public partial class Cloud_Savings : ContentPage
    {
        private DataTemplate CreateCardPairTemplate()
        {
            // The factory lambda runs for each cell created, so every row gets its own grid and
            // cards. The two star columns split the width equally.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnSpacing = 10,
                    Padding = new Thickness(10)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Column 0 binds FullName1/Address1 and column 1 binds FullName2/Address2, so each
                // item supplies two records.
                grid.Children.Add(CreateCard(0, "FullName1", "Address1", OnFirstCardTapped));
                grid.Children.Add(CreateCard(1, "FullName2", "Address2", OnSecondCardTapped));

                return new ViewCell { View = grid };
            });
        }

        private Frame CreateCard(int column, string namePath, string addressPath, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            // Binding the parameter to the name path makes the tapped recognizer carry that card's
            // name.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, namePath);

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                FontSize = 18
            };
            nameLabel.SetBinding(Label.TextProperty, namePath);

            var addressLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = 18,
                IsVisible = false,
                FontAttributes = FontAttributes.Italic
            };
            // The address is bound but starts hidden, and nothing here makes it visible.
            addressLabel.SetBinding(Label.TextProperty, addressPath);

            var frame = new Frame
            {
                Padding = new Thickness(10),
                BackgroundColor = Color.FromRgb(235, 240, 246),
                CornerRadius = 10,
                HasShadow = true,
                Content = new StackLayout
                {
                    Children = { nameLabel, addressLabel }
                }
            };
            frame.GestureRecognizers.Add(tap);
            // Without this both cards would sit in column 0 and overlap.
            Grid.SetColumn(frame, column);
            return frame;
        }

        private DataTemplate CreateTextTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new TextCell { TextColor = Color.Blue };
                // "." binds to the whole item, so the cell shows the item's string form.
                cell.SetBinding(TextCell.TextProperty, ".");
                return cell;
            });
        }
    }
}
