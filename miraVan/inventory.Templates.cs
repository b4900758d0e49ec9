/*
 * Builds list-row templates in code for the inventory page. One shows a single truncated gray
 * label bound to a chosen property; the other stacks a name label bound to FullName above an
 * address label. Each factory returns a DataTemplate whose lambda builds a new ViewCell for every
 * row, so the bindings resolve against that row's item.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using static Xamarin.Essentials.Permissions;


namespace miraVan
{
    public partial class inventory : ContentPage
    {
        /// <summary>
        /// The path names the bound property and defaults to "_description", so callers can reuse
        /// this template for another text property.
        /// </summary>
        private static DataTemplate CreateDescriptionTemplate(string path = "_description")
        {
            return new DataTemplate(() =>
            {
                var descriptionLabel = new Label
                {
                    TextColor = Color.DimGray,
                    FontSize = 18,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, path);

                var layout = new StackLayout
                {
                    Padding = new Thickness(10, 10)
                };
                layout.Children.Add(descriptionLabel);

                return new ViewCell { View = layout };
            });
        }

        private static DataTemplate CreatePersonTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                nameLabel.SetBinding(Label.TextProperty, "FullName");

                // The label starts hidden and uses font size 2, so only the name shows even though
                // Address is bound.
                var addressLabel = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 2,
                    FontAttributes = FontAttributes.Italic,
                    IsVisible = false
                };
                addressLabel.SetBinding(Label.TextProperty, "Address");

                var layout = new StackLayout
                {
                    Padding = new Thickness(10, 6),
                    Spacing = 2
                };
                layout.Children.Add(nameLabel);
                // The order of these adds sets the vertical order inside the StackLayout, with the
                // name above the address.
                layout.Children.Add(addressLabel);

                return new ViewCell { View = layout };
            });
        }
    }
}
