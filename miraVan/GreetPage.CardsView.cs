/*
 * Builds a two-column grid holding two rounded, shadowed card frames whose labels bind to
 * FullName1/Address1 and FullName2/Address2 on whatever binding context the grid inherits. Each
 * card has its own tap recognizer that calls OnFirstCardTapped or OnSecondCardTapped and carries
 * that card's bound full name as the tap's command parameter.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    public partial class GreetPage : ContentPage
    {
        // Builds the two side-by-side person cards used by the page's data template
        private View CreatePersonCardsView()
        {
            // One light tint is shared by both frames so the two cards look identical.
            var cardColor = Color.FromRgb(235, 240, 246);

            var grid = new Grid
            {
                ColumnSpacing = 10,
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Two star columns split the width equally once padding and spacing are taken out; at
            // 360 wide that is 360 - 20 - 10 = 330, so each card is 165.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // First card
            var firstFrame = new Frame
            {
                Padding = new Thickness(10),
                BackgroundColor = cardColor,
                CornerRadius = 10,
                HasShadow = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(firstFrame, 0);

            var firstTap = new TapGestureRecognizer();
            firstTap.Tapped += OnFirstCardTapped;
            // Binding the command parameter means the handler can read the tapped card's name from
            // the tap event arguments instead of reading the label.
            firstTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "FullName1");
            firstFrame.GestureRecognizers.Add(firstTap);

            // The first card's stack and its name label fill and expand vertically, while the
            // second card's stack keeps default layout options.
            var firstStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2
            };

            var firstNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            firstNameLabel.SetBinding(Label.TextProperty, "FullName1");
            firstStack.Children.Add(firstNameLabel);

            var firstAddressLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = 14,
                IsVisible = false,
                FontAttributes = FontAttributes.Italic,
                LineBreakMode = LineBreakMode.WordWrap
            };
            firstAddressLabel.SetBinding(Label.TextProperty, "Address1");
            firstStack.Children.Add(firstAddressLabel);

            firstFrame.Content = firstStack;
            grid.Children.Add(firstFrame);

            // Second card
            var secondFrame = new Frame
            {
                Padding = new Thickness(10),
                BackgroundColor = cardColor,
                CornerRadius = 10,
                HasShadow = true
            };
            Grid.SetColumn(secondFrame, 1);

            var secondTap = new TapGestureRecognizer();
            secondTap.Tapped += OnSecondCardTapped;
            // The second card binds the same way as the first, but to the FullName2 and Address2
            // properties.
            secondTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "FullName2");
            secondFrame.GestureRecognizers.Add(secondTap);

            var secondStack = new StackLayout();

            var secondNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray,
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap
            };
            secondNameLabel.SetBinding(Label.TextProperty, "FullName2");
            secondStack.Children.Add(secondNameLabel);

            var secondAddressLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = 14,
                IsVisible = false,
                FontAttributes = FontAttributes.Italic,
                LineBreakMode = LineBreakMode.WordWrap
            };
            secondAddressLabel.SetBinding(Label.TextProperty, "Address2");
            secondStack.Children.Add(secondAddressLabel);

            secondFrame.Content = secondStack;
            grid.Children.Add(secondFrame);

            // Callers get the grid with no binding context of its own, so the bindings resolve
            // only once it is placed under a context.
            return grid;
        }
    }


}
