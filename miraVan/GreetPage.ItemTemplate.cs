/*
 * Builds the list item template: each item becomes a blue, padded, 16-point label that shows the
 * bound item itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace miraVan
{
public partial class GreetPage : ContentPage
{
static DataTemplate CreateItemTemplate()
{
return new DataTemplate(() =>
{
var label = new Label
{
TextColor = Color.Blue,
Padding = new Thickness(10),
FontSize = 16
};
label.SetBinding(Label.TextProperty, new Binding("."));
return label;
});
}
}
}
